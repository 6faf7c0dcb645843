/*
 * Reads EasyOne spirometry test results from an Access or SQL Server database and returns them one
 * flat record at a time, merging three tables (TestDescr, PrePost, Trial) that share the key pair
 * SerNr, RecNum. Init builds a description of the tables the provider needs, and
 * GetRequiredDatabaseObjects hands that out. OnInitForDataLoading builds the SQL, finds the layout
 * of the returned record with a one-row probe query, and opens three forward-only readers, each
 * sorted by SerNr then RecNum. Each GetNextRecord call takes one TestDescr row and moves the
 * PrePost and Trial readers forward to the same key, merge-join style, until it returns null.
 * OnLoadingCompleted closes the readers and the two extra connections, so the calls must come in
 * that order.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;

using SpirolaDataProviderBase;
using SpirolaDataProviderBase.DB;



namespace EasyOneSpirolaDataProvider.SpirolaDataProvider
{
	/// <summary>
	/// Holds the three open readers, their end-of-data flags and the column positions between
	/// OnInitForDataLoading and OnLoadingCompleted, so one instance serves one loading run at a
	/// time.
	/// </summary>
	public class Provider : SpirolaDataProviderBase.ISpirolaDataProvider
	{

		/// <summary>
		/// Reader over the filtered TestDescr rows; it runs on the caller's connection and drives
		/// GetNextRecord, one row per call.
		/// </summary>
		private DbDataReader _dbDataReader_TestResults;

		/// <summary>
		/// Reader over PrePost rows with PrePost=0, sorted by SerNr, RecNum; it is only ever moved
		/// forward, toward the current test's key.
		/// </summary>
		private DbDataReader _dbDataReader_PrePost;

		/// <summary>
		/// Reader over accepted Trial rows, sorted like the other two; GetNextRecord uses up every
		/// row up to and including the current test's key.
		/// </summary>
		private DbDataReader _dbDataReader_Trial;

		/// <summary>
		/// Built by Init and returned, without a copy, by GetRequiredDatabaseObjects; it stays null
		/// until Init runs.
		/// </summary>
		private DataSet _requiredTables;

		/// <summary>
		/// Each flag is true while its reader is positioned on a valid row; once false, that reader
		/// is never read again in this run.
		/// </summary>
		protected bool _hasMoreRows_TestResults;

		protected bool _hasMoreRows_PrePost;

		protected bool _hasMoreRows_Trial;

		/// <summary>
		/// Count of leading reader columns copied as they stand into each record;
		/// OnInitForDataLoading sets it to 13, the length of its TestDescr column list.
		/// </summary>
		protected int _numberOfColumnsCopiedFromTestDescrTbl;

        /// <summary>
        /// Width of each returned record, taken from the probe table's column count: 13 TestDescr
        /// columns, FEV1, FVC and nine added columns, so 24.
        /// </summary>
        protected int _numberOfColumnsInReturnedRecord;

		/// <summary>
		/// SerNr and RecNum are the first two columns of all three queries, so these two indices
		/// serve every reader.
		/// </summary>
		protected int _recordNumberColumnIndex = 1;

		protected int _serialNumberColumnIndex = 0;

		/// <summary>
		/// Positions inside the returned record, taken from the probe table's column ordinals.
		/// </summary>
		protected int _numberOfTrialsColumnIndex;

		protected int _fev1TrialColumnIndex;
		
		protected int _fvcTrialColumnIndex;

        protected int _fev1ColumnIndex;

        protected int _fvcColumnIndex;

        protected int _fev12ColumnIndex;

        protected int _fvc2ColumnIndex;

		protected int _raceColumnIndex;

		/// <summary>
		/// The _Original indices point into the TestDescr or PrePost reader rows; the matching
		/// fields without that suffix point into the returned record.
		/// </summary>
		protected int _raceColumnIndex_Original;

        protected int _sexColumnIndex;

		protected int _sexColumnIndex_Original;

        protected int _qTestColumnIndex;

        protected int _qTestColumnIndex_Original;

        /// <summary>
        /// Position of Name in the TestDescr reader row, which sits after the 13 copied columns and
        /// is never copied into the record as it stands.
        /// </summary>
        protected int _nameColumnIndex;

		protected int _firstNameColumnIndex;

        protected int _lastNameColumnIndex;

        protected int _middleInitialCoumnlIndex;

		/// <summary>
		/// Values listed in the TypeOfTest IN filter; tests with any other type are never returned.
		/// </summary>
		protected int[] _typeOfTestValuesInTestDescrTbl = { 2, 3, 5, 6, 8, 9 };

		/// <summary>
		/// Indexed by the stored QCGrade number: 0 gives "F" and 5 gives "A"; numbers outside 0..5
		/// leave QTest empty.
		/// </summary>
		protected string[] _qualityControlGradesMapping = { "F", "D", "D not reproducible",
				                                            "C", "B", "A" };
		// First is Black, second is White, third is Mexican American, forth is Asian
		protected string[] _racesNumberToTextMapping = { "B", "W", "M", "Asian" };

		/// <summary>
		/// Separate connections, opened with the caller's connection string, for the PrePost and
		/// Trial readers, so that all three readers can stay open at the same time.
		/// </summary>
		protected DbConnection _dbConnection2;
		protected DbConnection _dbConnection3;

		public Provider()
		{}


		#region ISpirolaDataProvider Members


		public String ProviderName
		{
			get { return "EasyOne Spirometer Databases"; }
		}


		public String ProviderDescription
		{
			get 
			{ 
				return "Allows opening databases created by EasyOne Spirometer."; 
			}
		}


		/// <summary>
		/// Reports record-by-record retrieval, matching GetNextRecord; GetDataReader returns null
		/// for this provider.
		/// </summary>
		public RecordRetreiveFunctionType RecordRetreiveFunctionType
		{
			get 
			{
				return RecordRetreiveFunctionType.GetNextRecord;
			}
		}


		public String SupportedConnectionTypesDetails
		{
			get
			{
				return "SQL Server, MS Access, and ODBC connection created for " +
					   "SQL Server or MS Access databases.";
			}
		}

		public bool AllowsConfiguringProvider
		{
			get { return false; }
		}

		public void InitializeConfiguringProviderForm(Form configuringProviderForm)
		{
			return;
		}


		/// <summary>
		/// Returns true only when the options carry an MS Access or MS SQL Server query handler; a
		/// null handler or any other handler type gives false.
		/// </summary>
		public bool ConnectionTypeIsSupported(DBConnectionOptions dbConnectionOptions)
		{
			if ((dbConnectionOptions.DbmsQueryHandler != null) &&
				((dbConnectionOptions.DbmsQueryHandler is MSAccess_DBMSQueryHandler) ||
				 (dbConnectionOptions.DbmsQueryHandler is MSSQLServer_DBMSQueryHandler)))
			{
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// This provider hands out no reader; records come only from GetNextRecord.
		/// </summary>
		public DbDataReader GetDataReader()
		{
			return null;
		}

		/// <summary>
		/// Builds one record from the current TestDescr row plus any PrePost and Trial rows with
		/// the same SerNr and RecNum, then advances the TestDescr reader. It returns null once that
		/// reader is exhausted or if OnInitForDataLoading found no rows, so callers loop until
		/// null.
		/// </summary>
		public object[] GetNextRecord()
		{
			if (_hasMoreRows_TestResults)
			{
				// Keys are compared as 64-bit integers, and the merge steps below depend on all
				// three readers being sorted by this same key order.
				Int64 serialNumber = Int64.Parse(this._dbDataReader_TestResults[_serialNumberColumnIndex].ToString());
				Int64 recordNumber = Int64.Parse(this._dbDataReader_TestResults[_recordNumberColumnIndex].ToString());
				
				// Slots that no step below fills stay null, for example Race when Ethnic is
				// DBNull.
				object[] rec = new object[this._numberOfColumnsInReturnedRecord];
				int i;
				// Copies only the first 13 reader columns; Gender, Ethnic and Name follow them in
				// the reader row and are turned into Sex, Race and the name parts instead.
				for (i = 0; i < this._numberOfColumnsCopiedFromTestDescrTbl; i++) 
				{
					rec[i] = this._dbDataReader_TestResults[i];
				}

				// Split name by "first", "middle", "last"
				string patientName = (string)this._dbDataReader_TestResults[_nameColumnIndex];
				if (!String.IsNullOrEmpty(patientName))
				{
					string[] nameParts;
					char[] delimiter = {' '};
					// Splits on single spaces: "John A Smith" gives first John, middle A and last
					// Smith; "John Smith" leaves the middle name empty; "Cher" fills only the
					// first name; for four parts only the second one goes into the middle name.
					nameParts = patientName.Split(delimiter);
					int numberOfParts = nameParts.Length;
					if (numberOfParts > 0)
					{
						rec[_firstNameColumnIndex] = nameParts[0];
						if (numberOfParts >= 2)
						{
							rec[_lastNameColumnIndex] = nameParts[numberOfParts - 1];
							if (numberOfParts > 2)
							{
								rec[_middleInitialCoumnlIndex] = nameParts[1];
							}
						}
					}
				}

				// Get race name
				int raceNumber;
				// Race stays null unless Ethnic parses to 0..3; for example 1 maps to "W".
				raceNumber = -1;
				if (!this._dbDataReader_TestResults.IsDBNull(this._raceColumnIndex_Original))
				{
					if ((int.TryParse(this._dbDataReader_TestResults[_raceColumnIndex_Original].ToString(), 
					                  out raceNumber)) 
					    && (raceNumber >= 0) && 
					    (raceNumber < this._racesNumberToTextMapping.Length))
					{
						rec[this._raceColumnIndex] = this._racesNumberToTextMapping[raceNumber];
					}
				}

				// Get sex
				if (!this._dbDataReader_TestResults.IsDBNull(this._sexColumnIndex_Original))
				{
					// Gender is read as a Boolean: true gives "F" and false gives "M".
					rec[this._sexColumnIndex] = (Boolean.Parse(this._dbDataReader_TestResults[_sexColumnIndex_Original].ToString())) ? "F" : "M";
				}

				// Get QTest (if exists)
				if (this._hasMoreRows_PrePost)
				{
					// The PrePost reader already sits on a row, so the loop checks that row before
					// calling Read and stops on the first row whose key is not behind the test's
					// key.
					bool prePostRecordReached = false;
					// Rows behind the current test are passed over by the Read in the while
					// condition; a row at or ahead of the test stays current for the next call, so
					// a later test can still match it.
					do 
					{
						
						// Example: with the test at key (5, 10), a PrePost row (5, 8) is skipped,
						// (5, 10) supplies QTest, and (6, 1) stops the loop without being
						// consumed.
						Int64 pp_serialNumber = Int64.Parse(this._dbDataReader_PrePost[_serialNumberColumnIndex].ToString());
						Int64 pp_recordNumber = Int64.Parse(this._dbDataReader_PrePost[_recordNumberColumnIndex].ToString());

						// Skip records of PrePost table that precede the record in test description table;
						// In general this situation is impossible, but just in case...
						if ((pp_serialNumber > serialNumber) ||
						    ((pp_serialNumber == serialNumber) && (pp_recordNumber >= recordNumber)))
						{
							// If (record number in PrePost table = record number in test description table) and 
							// (serial numbers are the same)
							if ((pp_serialNumber == serialNumber) && (pp_recordNumber == recordNumber) && (!this._dbDataReader_PrePost.IsDBNull(this._qTestColumnIndex_Original)))
							{
								int qTestNumber;
								// QCGrade 2 maps to "D not reproducible"; a number outside 0..5
								// leaves QTest null.
								qTestNumber = int.Parse(this._dbDataReader_PrePost[this._qTestColumnIndex_Original].ToString());
								if ((qTestNumber >= 0) && (qTestNumber < this._qualityControlGradesMapping.Length))
								{
									rec[this._qTestColumnIndex] = this._qualityControlGradesMapping[qTestNumber];
								}
							}
							prePostRecordReached = true;
							break;
							
						} // end if the PrePost row is not behind the test

					} while (this._dbDataReader_PrePost.Read());

					// The loop ended because Read returned false, so no PrePost rows are left for
					// any later test.
					if (!prePostRecordReached)
					{
						this._hasMoreRows_PrePost = false;
					}

				} // end if (this._hasMoreRows_PrePost)

				
				// Get EFV1 and FVC
				int numberOfAcceptedTrials;
				// The count only reaches the record inside the Trial branch; once the Trial reader
				// is exhausted, NumOfTrials stays null instead of 0.
				numberOfAcceptedTrials = 0;
				if (this._hasMoreRows_Trial)
				{
					double maxFEV1;
					double maxFVC;
					double secondMaxFEV1;
					double secondMaxFVC;
					double currentValue;
					Int64 trial_serialNumber;
					Int64 trial_recordNumber;
					bool nextTestTrialReached = false;

					// The -1 sentinels mean "no value yet"; only values above 0 are written to the
					// record later.
					maxFEV1 = -1;
					maxFVC = -1;
					secondMaxFEV1 = -1;
					secondMaxFVC = -1;

					// Uses up every Trial row whose key is at or before the test's key, counting
					// and ranking only exact matches; rows of tests that were filtered out are
					// skipped this way.
					do 
					{
						trial_serialNumber = Int64.Parse(this._dbDataReader_Trial[_serialNumberColumnIndex].ToString());
						trial_recordNumber = Int64.Parse(this._dbDataReader_Trial[_recordNumberColumnIndex].ToString());

						// If trial record serial number is greater than the record serial number and
						// if record serial numbers are the same, but record number in Trial table is greater 
						// than that in Test description table, then there are no more trials for this test
						if ((trial_serialNumber > serialNumber) ||
						    ((trial_serialNumber == serialNumber) && 
							 (trial_recordNumber > recordNumber)))
						{
							// The first row of a later test stays current, so the next
							// GetNextRecord call starts on it.
							nextTestTrialReached = true;
							break;
						}
	
						//If record serial numbers are the same, and record number in trial description table 
						// is equal to one in test description table, then these trial record belongs ot the test
						if ((trial_serialNumber == serialNumber) && 
							(trial_recordNumber == recordNumber))
						{
							// Change number of accepted trials
							numberOfAcceptedTrials++;

							//Get FEV1 value
							if (!this._dbDataReader_Trial.IsDBNull(this._fev1TrialColumnIndex))
							{
								// Keeps the two largest values: trials 3.1, 3.4 and 3.2 give max
								// 3.4 and second 3.2, while two equal values of 3.4 fill both max
								// and second with 3.4.
								currentValue = double.Parse(this._dbDataReader_Trial[this._fev1TrialColumnIndex].ToString());
								// If current value is greater than maximum
								if (currentValue > maxFEV1)
								{
									// Save second maximum value
									secondMaxFEV1 = maxFEV1;
									// Save maximum value
									maxFEV1 = currentValue;
								}
								else if (currentValue > secondMaxFEV1)
								{
									// Save second maximum value
									secondMaxFEV1 = currentValue;
								}
							}

							// Get FVC value
							if (!this._dbDataReader_Trial.IsDBNull(this._fvcTrialColumnIndex))
							{
								currentValue = double.Parse(this._dbDataReader_Trial[this._fvcTrialColumnIndex].ToString());
								// If current value is greater than maximum
								if (currentValue > maxFVC)
								{
									// Save second maximum value
									secondMaxFVC = maxFVC;
									// Save maximum value
									maxFVC = currentValue;
								}
								else if (currentValue > secondMaxFVC)
								{
									// Save second maximum value
									secondMaxFVC = currentValue;
								}
							}

						} // end if ((trial_serialNumber == serialNumber) && (trial_recordNumber == recordNumber))

					} while (this._dbDataReader_Trial.Read());

					// Read returned false before any later key appeared, so the Trial reader is
					// finished for the rest of the run.
					if (!nextTestTrialReached)
					{
						this._hasMoreRows_Trial = false;
					}
				
					// Set calculated FEV1 and FVC in returned object
					if (maxFEV1 > 0)
					{
						// FEV12 and FVC2 hold the second-best value; a test with a single trial
						// leaves them null.
						rec[this._fev1ColumnIndex] = maxFEV1;
						if (secondMaxFEV1 > 0)
						{
							rec[this._fev12ColumnIndex] = secondMaxFEV1;
						}
					}
					if (maxFVC > 0)
					{
						rec[this._fvcColumnIndex] = maxFVC;
						if (secondMaxFVC > 0)
						{
							rec[this._fvc2ColumnIndex] = secondMaxFVC;
						}
					}
					// Counts only rows that passed the SQL filter Trial.Accept<>0.
					rec[this._numberOfTrialsColumnIndex] = numberOfAcceptedTrials;

				} // end if (this._hasMoreRows_Trial)

				// Move to next row
				if (!this._dbDataReader_TestResults.Read())
				{
					// Once Read returns false, the next call takes the else branch and returns
					// null.
					this._hasMoreRows_TestResults = false;
				}

				// Return record
				return rec;
			}
			else
			{
				// Null marks the end of the data.
				return null;
			}
		}

		
		/// <summary>
		/// Only tables are required; queries, views and stored procedures are reported as null.
		/// </summary>
		public void GetRequiredDatabaseObjects(out DataSet requiredTables,
			                                      out DataSet requiredQueriesAndViews,
			                                      out List<string> requiredStoredProcedureNames)
		{
			requiredTables = this._requiredTables;
			requiredQueriesAndViews = null;
			requiredStoredProcedureNames = null;
		}

		/// <summary>
		/// Builds the three required tables, TestDescr with 16 columns, PrePost with 4 and Trial
		/// with 6, all typed as string; the path arguments are not used.
		/// </summary>
		public void Init(string dedicatedDirectoryPath, string appConfigFilePath)
		{
			this._requiredTables = new DataSet();
			DataTable dataTable = null;
			DataColumn dataColumn = null;
			// tableCounter picks the table and colCounter walks its column names until the else
			// branch breaks out of the while loop.
			for (int tableCounter = 0; tableCounter < 3; tableCounter++)
			{
				if (tableCounter == 0)
				{
					dataTable = new DataTable("TestDescr");
				}
				else if (tableCounter == 1)
				{
					dataTable = new DataTable("PrePost");
				}
				else
				{
					dataTable = new DataTable("Trial");
				}
				this._requiredTables.Tables.Add(dataTable);

				int colCounter = 0;
				while (true)
				{
					if (tableCounter == 0)
					{
						if (colCounter == 0)
						{
							dataColumn = new DataColumn("SerNr", typeof(string));
						}
						else if (colCounter == 1)
						{
							dataColumn = new DataColumn("RecNum", typeof(string));
						}
						else if (colCounter == 2)
						{
							dataColumn = new DataColumn("PatientID", typeof(string));
						}
						else if (colCounter == 3)
						{
							dataColumn = new DataColumn("Date", typeof(string));
						}
						else if (colCounter == 4)
						{
							dataColumn = new DataColumn("BirthDate", typeof(string));
						}
						else if (colCounter == 5)
						{
							dataColumn = new DataColumn("Gender", typeof(string));
						}
						else if (colCounter == 6)
						{
							dataColumn = new DataColumn("Height", typeof(string));
						}
						else if (colCounter == 7)
						{
							dataColumn = new DataColumn("Ethnic", typeof(string));
						}
						else if (colCounter == 8)
						{
							dataColumn = new DataColumn("Name", typeof(string));
						}
						else if (colCounter == 9)
						{
							dataColumn = new DataColumn("TechnID", typeof(string));
						}
						else if (colCounter == 10)
						{
							dataColumn = new DataColumn("Weight", typeof(string));
						}
						else if (colCounter == 11)
						{
							dataColumn = new DataColumn("Smoker", typeof(string));
						}
						else if (colCounter == 12)
						{
							dataColumn = new DataColumn("Asthma", typeof(string));
						}
						else if (colCounter == 13)
						{
							dataColumn = new DataColumn("TypeOfTest", typeof(string));
						}
						else if (colCounter == 14)
						{
							dataColumn = new DataColumn("AutoQCOn", typeof(string));
						}
						else if (colCounter == 15)
						{
							dataColumn = new DataColumn("CRC", typeof(string));
						}
						else
						{
							break;
						}
					}
					else if (tableCounter == 1)
					{
						if (colCounter == 0)
						{
							dataColumn = new DataColumn("SerNr", typeof(string));
						}
						else if (colCounter == 1)
						{
							dataColumn = new DataColumn("RecNum", typeof(string));
						}
						else if (colCounter == 2)
						{
							dataColumn = new DataColumn("PrePost", typeof(string));
						}
						else if (colCounter == 3)
						{
							dataColumn = new DataColumn("QCGrade", typeof(string));
						}
						else
						{
							break;
						}
					}
					else if (tableCounter == 2)
					{
						if (colCounter == 0)
						{
							dataColumn = new DataColumn("SerNr", typeof(string));
						}
						else if (colCounter == 1)
						{
							dataColumn = new DataColumn("RecNum", typeof(string));
						}
						else if (colCounter == 2)
						{
							dataColumn = new DataColumn("TrialNum", typeof(string));
						}
						else if (colCounter == 3)
						{
							dataColumn = new DataColumn("Accept", typeof(string));
						}
						else if (colCounter == 4)
						{
							dataColumn = new DataColumn("FEV1", typeof(string));
						}
						else if (colCounter == 5)
						{
							dataColumn = new DataColumn("FVC", typeof(string));
						}
						else
						{
							break;
						}
					}
					
					// Reached only after a column was created, because each out-of-range
					// colCounter breaks before this line.
					dataTable.Columns.Add(dataColumn);
					
					colCounter++;

				} // end while (true)

			} // end for (int tableCounter = 0; tableCounter < 3; tableCounter++)

		} // end public void Init()


		/// <summary>
		/// Builds and runs the three queries and leaves each reader on its first row. The loop runs
		/// with tableIndex 1 first: the probe query then sees only the 13 TestDescr columns, and
		/// the pass with tableIndex 0 adds Gender, Ethnic and Name for the data query. This is why
		/// those three reader columns are absent from the returned layout. numOfTestResults is
		/// returned as -1 because no count query is run.
		/// </summary>
		public void OnInitForDataLoading(DbConnection dbConnection, 
		                                    DBConnectionOptions dbConnectionOptions, 
			                                IList<string> listOfPartIdsToLoad,
			                                DateTime? testResultsDate_Start, 
			                                DateTime? testResultsDate_End, 
				                            out DataColumnCollection spirolaTableColumns,
				                            out int numOfTestResults)
		{
			DBMSQueryHandler dbmsQueryHandler = dbConnectionOptions.DbmsQueryHandler;
			// Falls back to a single quote around date literals when no query handler is given.
			string dateValuesWrapper = (dbmsQueryHandler != null) ? 
				dbmsQueryHandler.DateTypeValuesWrapper : "'";
			DataTable resultTable1 = null;
			
			// Cleared first so that a failure partway through leaves GetNextRecord returning null
			// rather than reading stale readers.
			this._hasMoreRows_TestResults = false;
			this._hasMoreRows_PrePost = false;
			this._hasMoreRows_Trial = false;

			// Prepare SQL queries
			StringBuilder testDescrColumnsStrBuilder = new StringBuilder(1000);
			StringBuilder prePostColumnsStrBuilder = new StringBuilder(1000);
			StringBuilder trialColumnsStrBuilder = new StringBuilder(1000);
			// Set filter for description table: test type 
			string testDescrFilterStr = String.Format("TestDescr.TypeOfTest In ({0})",
			                                          HelperDBFunctions.ListToString(this._typeOfTestValuesInTestDescrTbl, ", ", String.Empty));
			
			string[] testDescrColumnsArray = { "TestDescr.SerNr", 
                                               "TestDescr.RecNum", 
			                                   "TestDescr.Date as TestDate", 
				                               "TestDescr.PatientID as ID",
				                               "TestDescr.BirthDate",
				                               "TestDescr.Height",
				                               "TestDescr.TechnID as Oper",
				                               "TestDescr.Weight",
				                               "TestDescr.Smoker",
				                               "TestDescr.Asthma",
				                               "TestDescr.TypeOfTest",
				                               "TestDescr.AutoQCOn",
				                               "TestDescr.CRC" };
			// Also marks where Gender, Ethnic and Name start in the TestDescr reader row: index
			// 13, 14 and 15.
			this._numberOfColumnsCopiedFromTestDescrTbl = testDescrColumnsArray.Length;
			
			for (int tableIndex = 1; tableIndex >= 0; tableIndex--)
			{
				StringBuilder strBuilder = new StringBuilder(3000);
				if (tableIndex == 1)
				{
					for (int counter = 0; counter < testDescrColumnsArray.Length; counter++)
					{
						if (counter > 0)
						{
							testDescrColumnsStrBuilder.Append(", ");
						}
						testDescrColumnsStrBuilder.Append(testDescrColumnsArray[counter]);
					}
					// Insert one space
					testDescrColumnsStrBuilder.Append(" ");

					// QCGrade is the third column of this SELECT, hence original index 2.
					prePostColumnsStrBuilder.Append("PrePost.SerNr, PrePost.RecNum, PrePost.QCGrade ");
					this._qTestColumnIndex_Original = 2;

					// FEV1 and FVC sit at index 2 and 3 of the Trial SELECT.
					trialColumnsStrBuilder.Append("Trial.SerNr, Trial.RecNum, Trial.FEV1, Trial.FVC ");
					this._fev1TrialColumnIndex = 2;
					this._fvcTrialColumnIndex = 3;
				}
				else
				{
					// Appended only after the probe query has run, so these columns reach the data
					// query but not the returned layout.
					testDescrColumnsStrBuilder.Append(", TestDescr.Gender, TestDescr.Ethnic, " + 
						"TestDescr.Name ");
					this._sexColumnIndex_Original = testDescrColumnsArray.Length;
					this._raceColumnIndex_Original = testDescrColumnsArray.Length + 1;
					this._nameColumnIndex = testDescrColumnsArray.Length + 2;
				}

				if (tableIndex == 1)
				{
					// One joined row is enough to learn the database's data types for FEV1 and
					// FVC; its values are never used.
					strBuilder.Append("SELECT TOP 1 ");
					strBuilder.Append(testDescrColumnsStrBuilder.ToString());
					strBuilder.Append(", Trial.FEV1, Trial.FVC ");
					strBuilder.Append("FROM TestDescr LEFT JOIN Trial ");
					strBuilder.Append("ON TestDescr.RecNum=Trial.RecNum AND TestDescr.SerNr=Trial.SerNr ");

					resultTable1 = HelperDBFunctions.GetDataTable(dbConnection,
					                                              CommandType.Text, 
					                                              strBuilder.ToString());
					// FEV12 and FVC2 reuse these types so they match the FEV1 and FVC columns.
					Type fev1ColType = resultTable1.Columns["FEV1"].DataType;
					Type fvcColType = resultTable1.Columns["FVC"].DataType;
					DataColumn column = new DataColumn("FEV12", fev1ColType);
					resultTable1.Columns.Add(column);
					column = new DataColumn("FVC2", fvcColType);
					resultTable1.Columns.Add(column);
					column = new DataColumn("Race", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("Sex", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("QTest", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("First_Name", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("Middle_Initial", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("Last_Name", typeof(string));
					resultTable1.Columns.Add(column);
					column = new DataColumn("NumOfTrials", typeof(int));
					resultTable1.Columns.Add(column);

					// Positions are taken by name after all nine columns are added; with 13
					// TestDescr columns, FEV1 lands at 13 and NumOfTrials at 23, 24 columns in
					// all.
					this._numberOfColumnsInReturnedRecord = resultTable1.Columns.Count;
					this._raceColumnIndex = resultTable1.Columns["Race"].Ordinal;
					this._fev1ColumnIndex = resultTable1.Columns["FEV1"].Ordinal;
					this._fvcColumnIndex = resultTable1.Columns["FVC"].Ordinal;
                    this._fev12ColumnIndex = resultTable1.Columns["FEV12"].Ordinal;
                    this._fvc2ColumnIndex = resultTable1.Columns["FVC2"].Ordinal;
					this._raceColumnIndex = resultTable1.Columns["Race"].Ordinal;
					this._sexColumnIndex = resultTable1.Columns["Sex"].Ordinal;
                    this._qTestColumnIndex = resultTable1.Columns["QTest"].Ordinal;
                    this._firstNameColumnIndex = resultTable1.Columns["First_Name"].Ordinal;
                    this._middleInitialCoumnlIndex = resultTable1.Columns["Middle_Initial"].Ordinal;
                    this._lastNameColumnIndex = resultTable1.Columns["Last_Name"].Ordinal;
					this._numberOfTrialsColumnIndex = resultTable1.Columns["NumOfTrials"].Ordinal;

				}
				else
				{
					// Get filter for select statment; Do not include "Where" keyword
					// We can use "Where" keyword in clearly form quires
					// as well as filter parts such as (PatientID = 'patid') and (DateField > 'sometime')
					string filterStr = HelperDBFunctions.GenerateFilterStrForSelectingTestResults("TestDescr.PatientID", 
					                                                                              "TestDescr.Date",
					                                                                              "'", 
					                                                                              dateValuesWrapper,
					                                                                              listOfPartIdsToLoad,
					                                                                              testResultsDate_Start, 
					                                                                              testResultsDate_End);
					// Counter 0 builds the TestDescr query, 1 the PrePost query and 2 the Trial
					// query; each ends in ORDER BY SerNr, RecNum of its own table.
					for (int counter = 0; counter < 3; counter++)
					{
						strBuilder = new StringBuilder(1000);
						
						int whereClauseCount = 0;
						string tableToFilterByDate;
						DbDataReader dataReader;
						strBuilder.Append("SELECT ");
						if (counter == 0)
						{
							tableToFilterByDate = "TestDescr";
							dataReader = this._dbDataReader_TestResults;
							strBuilder.Append(testDescrColumnsStrBuilder.ToString());
							strBuilder.Append(" FROM TestDescr WHERE ");
							// If filter was generated
							if (!String.IsNullOrEmpty(filterStr))
							{
								strBuilder.Append(filterStr);
								strBuilder.Append(" AND ");
							}
							strBuilder.Append(testDescrFilterStr);
						}
						else
						{
							if (counter == 1)
							{
								tableToFilterByDate = "PrePost";
								dataReader = this._dbDataReader_PrePost;
								strBuilder.Append(prePostColumnsStrBuilder.ToString());
							}
							else
							{
								tableToFilterByDate = "Trial";
								dataReader = this._dbDataReader_Trial;
								strBuilder.Append(trialColumnsStrBuilder.ToString());
							}

							strBuilder.Append(" FROM ");
							strBuilder.Append(tableToFilterByDate);
							// With participant IDs, PrePost and Trial rows are joined to TestDescr
							// and filtered like it, so only rows of selected tests come back.
							if ((listOfPartIdsToLoad != null) && (listOfPartIdsToLoad.Count > 0))
							{
								// Set join with test description table
								strBuilder.Append(" INNER JOIN TestDescr ON ");
								strBuilder.Append(tableToFilterByDate);
								strBuilder.Append(".SerNr=TestDescr.SerNr AND ");
								strBuilder.Append(tableToFilterByDate);
								strBuilder.Append(".RecNum=TestDescr.RecNum WHERE ");
								strBuilder.Append("(");
								strBuilder.Append(testDescrFilterStr);
								strBuilder.Append(") AND ");
								strBuilder.Append("(");
								strBuilder.Append(filterStr);
								strBuilder.Append(")");
								whereClauseCount++;
							}
							else
							{
								// Generate filter for date fields
								string dateFilterStr = HelperDBFunctions.GenerateFilterStrForSelectingTestResults(null,
																								String.Format("{0}.Date", tableToFilterByDate),
																								null, 
																								dateValuesWrapper,
																								null,
																								testResultsDate_Start, 
																								testResultsDate_End);
								// If filter was generated for date fields
								if (!String.IsNullOrEmpty(dateFilterStr))
								{
									// Without IDs only the table's own Date column is filtered,
									// and GetNextRecord then skips rows whose test is not
									// returned.
									if (whereClauseCount == 0)
									{
										strBuilder.Append(" WHERE ");
									}
									else
									{
										strBuilder.Append(" AND ");
									}
									strBuilder.Append(dateFilterStr);
									whereClauseCount++;
								}
							}

							// whereClauseCount tells whether a WHERE keyword has already been
							// written, so the last condition is joined with AND instead.
							if (whereClauseCount == 0)
							{
								strBuilder.Append(" WHERE ");
							}
							else
							{
								strBuilder.Append(" AND ");
							}
							if (counter == 1)
							{
								// Keeps only PrePost rows with PrePost equal to 0.
								strBuilder.Append(" PrePost.PrePost=0 ");
							}
							else
							{
								// Keeps only accepted trials, so GetNextRecord counts every Trial
								// row it matches.
								strBuilder.Append(" Trial.Accept<>0");
							}
						} // end if (counter == 0) - else
						
						// The same sort key in all three queries is what lets GetNextRecord walk
						// the readers forward together.
						strBuilder.Append(" ORDER BY ");
						strBuilder.Append(tableToFilterByDate);
						strBuilder.Append(".SerNr, ");
						strBuilder.Append(tableToFilterByDate);
						strBuilder.Append(".RecNum ");

					
						DbProviderFactory dbProviderFactory = HelperDBFunctions.GetDBProviderFactory(dbConnectionOptions.ConnectionType);
						DbConnection conn;
						// The TestDescr query runs on the caller's connection; the other two get
						// new connections from the same factory and connection string, stored so
						// OnLoadingCompleted can close them.
						if (counter > 0)
						{
							if (counter == 1)
							{
								this._dbConnection2 = dbProviderFactory.CreateConnection();
								conn = this._dbConnection2;
							}
							else
							{
								this._dbConnection3 = dbProviderFactory.CreateConnection();
								conn = this._dbConnection3;
							}

							conn.ConnectionString = dbConnection.ConnectionString;
							conn.Open();
						}
						else
						{
							conn = dbConnection;
						}

						DbCommand dbCommand = conn.CreateCommand();
						dbCommand.CommandText = strBuilder.ToString();
						// The reader is kept open beyond this method; its connection must stay
						// open until OnLoadingCompleted.
						dataReader = dbCommand.ExecuteReader();
						// The first Read puts each reader on its first row, and GetNextRecord
						// expects exactly that state.
						bool hasMoreRows = dataReader.Read();
						switch (counter)
						{
							case 0:
								this._dbDataReader_TestResults = dataReader;
								this._hasMoreRows_TestResults = hasMoreRows;
								break;
							case 1:
								this._dbDataReader_PrePost = dataReader;
								this._hasMoreRows_PrePost = hasMoreRows;
								break;
							case 2:
								this._dbDataReader_Trial = dataReader;
								this._hasMoreRows_Trial = hasMoreRows;
								break;
						}
					} // end  for (int counter = 0; counter < 3; counter++)

				} // end if (tableIndex == 1) - else

			} // end for (int tableIndex = 1; tableIndex >= 0; tableIndex--)

			// The returned layout is the probe table's columns and matches the array that
			// GetNextRecord fills.
			spirolaTableColumns = resultTable1.Columns;
			numOfTestResults = -1;

			return;
		}

		public void OnLoadingCompleted()
		{
			// Closes each reader that was opened and is still open, swallowing any error so the
			// rest of the cleanup still runs.
			for (int counter = 0; counter < 3; counter++)
			{
				DbDataReader dataReader = null;
				switch (counter)
				{
					case 0:
						dataReader = this._dbDataReader_TestResults;
						break;
					case 1:
						dataReader = this._dbDataReader_PrePost;
						break;
					case 2:
						dataReader = this._dbDataReader_Trial;
						break;
				}

				if ((dataReader != null) && (!dataReader.IsClosed))
				{
					try
					{
						dataReader.Close();
					}
					catch (Exception)
					{ }
				}
			}

			// Only the two connections created in OnInitForDataLoading are closed; the caller's
			// connection is left open.
			if (this._dbConnection2 != null)
			{
				try
				{
					this._dbConnection2.Close();
				}
				catch (Exception)
				{}
			}

			if (this._dbConnection3 != null)
			{
				try
				{
					this._dbConnection3.Close();
				}
				catch (Exception)
				{}
			}
		}
		
		#endregion
	}
}
