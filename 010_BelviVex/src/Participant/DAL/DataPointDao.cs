/*
 * Stores, lists and removes excluded curve points in the ExcludedDataPoints table, with one row
 * per point holding a new GUID Id and the point's coordinate text. Reads return every row, and
 * deletes match on that same text, so insert and delete must format points identically. Every call
 * goes through HelperDBFunctions with the database type Unknown, and no state is kept between
 * calls.
 */
using System;
using System.Data;
using System.Globalization;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using Base_Lib.DB;
using SpirolaDataProviderBase.DB;
using System.Text;
using static Base_Lib.Charts.Curve;

namespace BelviVex.Participant.DAL
{
	internal class DataPointDao
	{
		public DataPointDao()
		{

        }

        public static DataTable GetAllExcludedPoints(DBConnectionOptions dbConnectionOptions)
        {
            DataTable resultTable;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(@"SELECT Id,ExcludedPoint  ");
            stringBuilder.Append(@" FROM ExcludedDataPoints");
            // Every row is returned; splitting the "X;Y" text back into coordinates is left to the
            // caller.
            resultTable = HelperDBFunctions.GetDataTable(dbConnectionOptions, SpirolaDBConnection.DatabaseType.Unknown, CommandType.Text, stringBuilder.ToString());
            return resultTable;
        }

        public static bool InsertExcludedPoint(DBConnectionOptions dbConnectionOptions,CurvePoint dataPoint)
        {
            bool result;
            // The point is stored as its coordinates, "X;Y" in the invariant culture, the text
            // that DeleteExcludedPoint compares.
            string excludedPoints = string.Format(CultureInfo.InvariantCulture, "{0};{1}", dataPoint.Coord_X, dataPoint.Coord_Y);
            
           
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("INSERT INTO  ExcludedDataPoints(");
            stringBuilder.Append(" Id,ExcludedPoint) ");
            stringBuilder.Append(" VALUES(  ");
            // A fresh GUID gives each row a distinct Id, so inserting the same point twice leaves
            // two rows with equal ExcludedPoint text.
            stringBuilder.Append("'" + Guid.NewGuid().ToString() + "',");
            stringBuilder.Append("'" + excludedPoints + "'");
            stringBuilder.Append(" ) ");
            string stringBuilderstring = stringBuilder.ToString();
            bool flag = HelperDBFunctions.ExecSQLUpdateStatements(dbConnectionOptions, SpirolaDBConnection.DatabaseType.Unknown, new string[]
					{
						stringBuilderstring
					});
            result = flag;
            return result;
        }

        public static bool DeleteExcludedPoint(DBConnectionOptions dbConnectionOptions, CurvePoint dataPoint)
        {

            bool result;
            // The format must match InsertExcludedPoint exactly: for X=1.5, Y=2 both give "1.5;2"
            // in any current culture, so the stored text is found.
            string excludedPoints = string.Format(CultureInfo.InvariantCulture, "{0};{1}", dataPoint.Coord_X, dataPoint.Coord_Y);
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("DELETE FROM ExcludedDataPoints ");
            // Every row with this text is deleted, so one call also removes a point that was
            // inserted twice.
            stringBuilder.Append(" WHERE  [ExcludedPoint]= '" + excludedPoints + "'  ");
            string stringBuilderstring = stringBuilder.ToString();
                 bool flag = HelperDBFunctions.ExecSQLUpdateStatements(dbConnectionOptions, SpirolaDBConnection.DatabaseType.Unknown, new string[]
					{
						stringBuilderstring
					});
            result = flag;
            return result;
        }

	}
}
