/*
 * Stores and reads back one bitmap per image type in an Images table of the admin database. The
 * save overloads take either connection options or an already open connection, and either an Image
 * or a file path, and all of them end in the protected worker that takes the image by ref. The
 * options-based overloads open a connection, delegate, and close it on every path. The worker
 * inserts the new image under a freshly generated id and deletes every other row of that type in
 * the same transaction; with no image it only deletes. Loading picks the row with the highest Id
 * for the type, and errors are passed to ExceptionProcessor and come back as false or null instead
 * of being thrown.
 */
using System;
using System.Data;
using System.Data.Common;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using SpirolaDataProviderBase.DB;
using Base_Lib.DB;
using Base_Lib.ExceptionHandling;

namespace BelviVex.DB
{
  public class LoadSaveByteArraysObjectsInAdminDB_Helper
  {
    /// <summary>
    /// Each member's value is written to and matched against the ImageTypeId column, so each member
    /// names one image slot; the long base type lets the worker cast it directly.
    /// </summary>
    public enum DBImageTypes: long
    {
      QuestLogo = 634100592203544272,
      IntervPlanLogo = 634100592203544273,
    }

    #region Data Members
    protected static object _synchObject = new object();
    #endregion

    #region Save image in admin DB functions
    /// <summary>
    /// Passes a null image so the worker loads the picture from imageFilePath.
    /// </summary>
    public static bool SaveImageInAdminDB(DBConnectionOptions adminDBConnOptions, 
      Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType, 
      DBImageTypes dbImageType, string imageFilePath)
    {
      Image image = null;
      return SaveImageInAdminDB(adminDBConnOptions, databaseType, dbImageType, 
        ref image, imageFilePath);
    }

    /// <summary>
    /// Passes a null path, so a null image here means the stored image of this type is only
    /// deleted.
    /// </summary>
    public static bool SaveImageInAdminDB(DBConnectionOptions adminDBConnOptions, 
      Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType, 
      DBImageTypes dbImageType, Image image)
    {
      return SaveImageInAdminDB(adminDBConnOptions, databaseType, dbImageType, ref image, null);
    }

    /// <returns>true if image was saved in admin successfully</returns>
    protected static bool SaveImageInAdminDB(DBConnectionOptions adminDBConnOptions, 
      Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType, 
      DBImageTypes dbImageType, ref Image image, string imageFilePath)
    {
      // The connection opened here belongs to this method and is closed in the finally block even
      // when the worker returns early.
      SpirolaDBConnection spirolaDBConnection = null;
      try
      {
        spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(adminDBConnOptions, 
          databaseType, true, false);

        // The worker handles its own errors, so this catch mainly sees failures raised while
        // opening the connection.
        return SaveImageInAdminDB(spirolaDBConnection, dbImageType, ref image, imageFilePath);
      }
      catch (Exception err)
      {
        ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.QueryingDB, err, false);
        return false;
      }
      finally
      {
        // spirolaDBConnection is still null here if opening it threw.
        SpirolaDBConnection.CloseConnection(spirolaDBConnection);
      }
    }

    public static bool SaveImageInAdminDB(SpirolaDBConnection spirolaDBConnection, 
      DBImageTypes dbImageType, string imageFilePath)
    {
      Image image = null;
      return SaveImageInAdminDB(spirolaDBConnection, dbImageType, ref image, imageFilePath);
    }

    public static bool SaveImageInAdminDB(SpirolaDBConnection spirolaDBConnection, 
      DBImageTypes dbImageType, Image image)
    {
      return SaveImageInAdminDB(spirolaDBConnection, dbImageType, ref image, null);
    }

    /// <summary>
    /// The image is passed by ref, so when it is loaded from imageFilePath the caller of this
    /// method sees the loaded Image afterwards.
    /// </summary>
    protected static bool SaveImageInAdminDB(SpirolaDBConnection spirolaDBConnection, 
      DBImageTypes dbImageType, ref Image image, string imageFilePath)
    {
      DbTransaction dbTransaction = null;

      try
      {
        long imageTypeId = (long)dbImageType;
        // The delete query excludes this id, which is how the row inserted below survives the
        // cleanup of older rows of the same type.
        long imageId = Base_Lib.HelperFunctions.GenerateID();

        FileStream imageFileStream = null;
        // A given image takes precedence; the path is read only when no image was passed.
        if (image == null && imageFilePath != null)
        {
          // image not given as parameter, instead the path to the image
          image = Base_Lib.HelperFunctions.GetImageFromFile(imageFilePath, out imageFileStream);
        }

        // Built before the branch because both the delete-only path and the replace path use it:
        // for type T and new id N it removes every T row except N.
        string deleteSqlQuery = string.Format(
          "DELETE FROM Images WHERE ImageTypeId={0} AND ID<>{1}", 
          imageTypeId, imageId);
        // With neither an image nor a loadable file, the stored image of this type is cleared
        // without a transaction and the call still reports success.
        if (image == null)
        {
          // first delete the existing image, avoid having many images corresponding to the same 
          // type (e.g. quest logo)
          HelperDBFunctions.ExecSQLUpdateStatement(spirolaDBConnection, deleteSqlQuery);

          // no replacement image, i.e. only delete existing image
          return true;
        }

        MemoryStream memoryStream = new MemoryStream();
        // Oversized images are refused before any database change, so the old image stays; for
        // example 401 x 100 or 200 x 301 returns false.
        if (image.Size.Width > 400 || image.Height > 300)
          return false;

        // Always stored as BMP, whatever the source format; the file stream is closed only after
        // this copy into memory.
        image.Save(memoryStream, ImageFormat.Bmp);
        byte[] imageBytes = memoryStream.ToArray();
        if (imageFileStream != null)
        {
          try
          {
            // A failed close is ignored because the bytes are already in memory.
            imageFileStream.Close();
          }
          catch { }
        }

        string sql = null;

        sql = string.Format("INSERT INTO Images VALUES (@Id, @ImageTypeId, @ImageBytes)");

        // Insert and delete share one transaction, so either the new image replaces the old ones
        // or, on failure, nothing changes.
        dbTransaction = spirolaDBConnection.Connection.BeginTransaction();
        DbCommand cmd = spirolaDBConnection.Connection.CreateCommand();
        cmd.CommandText = sql;
        cmd.Transaction = dbTransaction;

        DbParameter dbParameter;

        dbParameter = spirolaDBConnection.CreateDBParameter();
        dbParameter.ParameterName = "@Id";
        // Decimal with size 20 holds the full range of the long id values.
        dbParameter.DbType = DbType.Decimal;
        dbParameter.Size = 20;
        dbParameter.SourceColumn = "Id";
        dbParameter.Value = imageId;
        cmd.Parameters.Add(dbParameter);

        dbParameter = spirolaDBConnection.CreateDBParameter();
        dbParameter.ParameterName = "@ImageTypeId";
        dbParameter.DbType = DbType.Decimal;
        dbParameter.Size = 20;
        dbParameter.SourceColumn = "ImageTypeId";
        dbParameter.Value = imageTypeId;
        cmd.Parameters.Add(dbParameter);

        dbParameter = spirolaDBConnection.CreateDBParameter();
        dbParameter.ParameterName = "@ImageBytes";
        dbParameter.DbType = DbType.Binary;
        dbParameter.Size = imageBytes.Length;
        dbParameter.SourceColumn = "Image";
        dbParameter.Value = imageBytes;
        cmd.Parameters.Add(dbParameter);

        cmd.ExecuteNonQuery();

        // The delete runs after the insert inside the same transaction, removing the earlier
        // images of this type.
        cmd = spirolaDBConnection.Connection.CreateCommand();
        cmd.CommandText = deleteSqlQuery;
        cmd.Transaction = dbTransaction;
        cmd.ExecuteNonQuery();

        dbTransaction.Commit();

        return true;
      }
      catch (Exception err)
      {
        // dbTransaction is still null when the failure came before BeginTransaction, for example
        // while loading the file; a failed rollback is swallowed so the original error is the one
        // reported.
        if (dbTransaction != null) 
        { 
          try 
          {
            dbTransaction.Rollback(); 
          }
          catch { }
        }
        
        ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, err, false);
        return false;
      }
    }
    #endregion

    #region Load image from admin DB functions
    /// <summary>
    /// Opens its own connection, delegates to the overload below, and closes the connection on
    /// every path.
    /// </summary>
    public static Image LoadImageFromAdminDB(DBConnectionOptions adminDBConnOptions, 
      Base_Lib.DB.SpirolaDBConnection.DatabaseType databaseType, DBImageTypes dbImageType)
    {
      SpirolaDBConnection spirolaDBConnection = null;

      try
      {
        spirolaDBConnection = SpirolaDBConnection.OpenSpirolaDBConnection(adminDBConnOptions, 
          databaseType, true, false);

        return LoadImageFromAdminDB(spirolaDBConnection, dbImageType);
      }
      catch (Exception err)
      {        
        ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.QueryingDB, err, false);
        return null;
      }
      finally
      {
        SpirolaDBConnection.CloseConnection(spirolaDBConnection);
      }
    }

    public static Image LoadImageFromAdminDB(SpirolaDBConnection spirolaDBConnection, 
      DBImageTypes dbImageType)
    {
      try
      {
        Image image = null;
        // TOP 1 with ORDER BY Id DESC returns the highest id when several rows of this type exist.
        DataTable imageDT =
          HelperDBFunctions.GetDataTable(spirolaDBConnection, CommandType.Text,
          string.Format("SELECT TOP 1 Image FROM Images WHERE ImageTypeId={0} ORDER BY Id DESC",
            (long)dbImageType));
        if (imageDT != null && imageDT.Rows.Count > 0)
        {
          // A database null in the Image column leaves the result null.
          if (!imageDT.Rows[0].IsNull("Image"))
          {
            byte[] imageBytes = (byte[])imageDT.Rows[0]["Image"];
            // The stream is not closed because an Image built with FromStream keeps reading from
            // it for the image's lifetime.
            MemoryStream memoryStream = new MemoryStream(imageBytes);
            image = Image.FromStream(memoryStream);
          }
        }

        // null when the type has no row or its image value is null.
        return image;
      }
      catch (Exception err)
      {
        ExceptionProcessor.ProcessDBOperationError(spirolaDBConnection, DatabaseOperationType.ModifyingDBGeneral, err, false);
        return null;
      }
    }
    #endregion

  }
}
