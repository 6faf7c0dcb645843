using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Base_Lib.ExceptionHandling;

using Base_Lib.DB;
using Base_Lib.UserControls;

using BelviVex.Intervention.DAL.Session;
using BelviVex.Intervention.BOL.Session;

using SpirolaDataProviderBase.DB;


namespace SyroLia.DAL {

  /// <summary>
  /// Loads worksite assessment request sessions from MS Access request files with the ".spreq"
  /// extension.
  /// </summary>
  public class SyroLia_DAL {

    /// <summary>
    /// Loads the Spirola requests sessions info from the databases found in requests database folder.
    /// </summary>
    /// <param name="sessionManager">The session manager associated with the session</param>
    /// <returns>The requests sessions info just loaded</returns>
    public static List<IntervPlanQuestSessionInfo> LoadSpirolaRequestsSessionInfos(out AbstrIntervPlanQuestSessionManager sessionManager) {
      // Null options mean every file in the configured requests folder is scanned.
      return LoadSpirolaRequestsSessionInfos(null, out sessionManager);
    }

    /// <summary>
    /// Loads a single Spirola request session info from the database found in requests database folder.
    /// </summary>
    /// <param name="sessionDBConnOptions">The database from which to look for requests, or null to search in the requests database folder</param>
    /// <param name="sessionManager">The session manager associated with the session</param>
    /// <returns>The requests session info just loaded</returns>
    public static IntervPlanQuestSessionInfo LoadSpirolaRequestsSessionInfo(DBConnectionOptions sessionDBConnOptions, out AbstrIntervPlanQuestSessionManager sessionManager) {
      List<IntervPlanQuestSessionInfo> sessionInfos = LoadSpirolaRequestsSessionInfos(sessionDBConnOptions, out sessionManager);

      // Null when nothing loaded; when several sessions load, only the first is returned.
      if (sessionInfos == null || sessionInfos.Count == 0) return null;
      return sessionInfos[0];
    }

    /// <summary>
    /// Loads the Spirola requests sessions info from the database found in requests database folder.
    /// </summary>
    /// <param name="sessionDBConnOptions">The database from which to look for requests, or null to search in the requests database folder</param>
    /// <param name="sessionManager">Resulting session manager</param>
    /// <returns>The requests sessions info just loaded</returns>
    public static List<IntervPlanQuestSessionInfo> LoadSpirolaRequestsSessionInfos(DBConnectionOptions sessionDBConnOptions, out AbstrIntervPlanQuestSessionManager sessionManager) {
      sessionManager = null;
      List<IntervPlanQuestSessionInfo> resultSessionInfos;

      // Only MS Access request files are accepted; null options skip this check.
      if(sessionDBConnOptions!=null && sessionDBConnOptions.ConnectionType!=DBConnectionOptions.Connection_Type.MSAccess) {
        ExceptionProcessor.ThrowTalmerixException(string.Format("Only '{0}' connection type is supported for Syrolia request databases", DBConnectionOptions.Connection_Type.MSAccess));
        return null;
      }
      resultSessionInfos = new List<IntervPlanQuestSessionInfo>();

      Exception errIgn = null;
      try {
        string[] files;

        if(sessionDBConnOptions==null) {
          // Lists only the folder's top level; subfolders are not scanned.
          files = System.IO.Directory.GetFiles(Settings.CurrSettings.RequestsDatabaseFolderPath);
        } else {
          files=new string[] { sessionDBConnOptions.DataSource };
        }

        string fileDataExtension = string.Format(".{0}", "spreq");

        foreach (string file in files) {

          // EndsWith is case-sensitive here, so a ".SPREQ" file is skipped, even when chosen
          // explicitly.
          if (!file.EndsWith(fileDataExtension)) continue;
          SpirolaDBConnection conn = null;
          try {
            DBConnectionOptions dbConOpts = SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(file);

            // An explicitly chosen file is opened with the caller's own options rather than the
            // freshly built ones.
            if(sessionDBConnOptions==null) {
              dbConOpts = SpirolaDataProviderBase.DB.DBConnectionOptions.CreateMSAccessDBConnOptions(file);
            } else {
              dbConOpts = sessionDBConnOptions;
            }
            conn = SpirolaDBConnection.OpenSpirolaDBConnection(dbConOpts, Base_Lib.DB.SpirolaDBConnection.DatabaseType.OtherAdminDB, true, false);

            //Check the db
            SpirolaDBConnection.DB_Info dbInfo = conn.DatabaseInfo;

            // Other database types are skipped without an error and count as not found.
            if (dbInfo.DbType == SpirolaDBConnection.DatabaseType.IntervPlansDB ||
                dbInfo.DbType == SpirolaDBConnection.DatabaseType.QuistionnairesDB) {

              conn.ExpectedDatabaseType = dbInfo.DbType;

              // The out manager is replaced for each loaded file, so after the loop it belongs to
              // the last matching database.
              IntervPlanQuestSessionInfo sessionInfo = IntervPlanQuestSessionDao.LoadSessionInfoFromRequestsDB(conn, delegate (SessionRequestsType sessReqsType, DBConnectionOptions sessionDBConnOpts) {
                return new SyroLia.BOL.SessionManager(sessReqsType, sessionDBConnOpts);
              }, out sessionManager);
              // The manager keeps the options its connection was opened with.
              sessionManager.SessionDBConnectionOptions = dbConOpts;
              if (sessionInfo != null) {
                resultSessionInfos.Add(sessionInfo);
              }
            }
          } catch (Exception err) {
            // Only the first error is kept; it decides below whether a chosen file's failure stays
            // silent.
            if(errIgn==null) {
              errIgn=err;
            }
            ExceptionProcessor.ProcessDBOperationError(conn, DatabaseOperationType.QueryingDB, err, false);
          } finally {
            // Runs for every file, including when opening failed and conn is still null.
            SpirolaDBConnection.CloseConnection(conn);
          }
        }

        // An empty result shows one message: a folder message for a scan, a file message for a
        // chosen file.
        if(resultSessionInfos.Count == 0) {
          StringBuilder sb = new StringBuilder(200);
          if(sessionDBConnOptions==null) {
            sb.Append("No valid database with worksite assessment request was found in folder ");
            sb.Append(Settings.CurrSettings.RequestsDatabaseFolderPath);
            sb.Append("!");
          } else {
            // A chosen file whose first error was this exception returns null with no message, not
            // an empty list.
            if(errIgn!=null && errIgn is NorvovikException_NoErrorMessage) {
              return null;
            }
            sb.Append("The file '");
            sb.Append(sessionDBConnOptions.DataSource);
            sb.Append("' has invalid format!");
          }
          CustomMessageBox.Show(sb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      } catch (Exception err) {
        ExceptionProcessor.ProcessException(err, false);
      }

      // May be empty, after a message was shown.
      return resultSessionInfos;
    }

  }
}
