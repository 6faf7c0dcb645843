using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Base_Lib.DB;
using BelviVex.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL;
using SpirolaDataProviderBase.DB;
using SpirolaInstallerActions;

namespace InstallerHost
{
    /// <summary>
    /// Does the setup's part for the installer actions: lays the main assembly and the template admin
    /// database into the install folder, then runs install, commit and uninstall with DP_MainAssembly
    /// and the target folder in the install context.
    /// Usage: InstallerHost &lt;install folder&gt; [main assembly, default SyroLia.exe beside this program]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: InstallerHost <install folder> [main assembly]");
                return 2;
            }
            string targetDir = Path.GetFullPath(args[0]);
            string sourceAssembly = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SyroLia.exe");
            string mainAssembly = Path.Combine(targetDir, Path.GetFileName(sourceAssembly));

            // The files the setup carries.
            Directory.CreateDirectory(targetDir);
            File.Copy(sourceAssembly, mainAssembly, true);
            string template = Path.Combine(targetDir, "Template Files", "SPIROLA_Admin.mdb");
            if (!File.Exists(template))
                CreateTemplateAdminDB(template);

            Run(targetDir, mainAssembly);
            Console.WriteLine("Admin database: {0} ({1})", Path.Combine(targetDir, "SPIROLA_Admin.mdb"),
                File.Exists(Path.Combine(targetDir, "SPIROLA_Admin.mdb")) ? "present" : "missing");
            return 0;
        }

        /// <summary>Install, commit and uninstall, as the setup runs the custom actions.</summary>
        public static void Run(string targetDir, string mainAssembly)
        {
            InstallerActions installer = new InstallerActions();
            // Mono's InstallContext parses no command line: the parameters are set as the setup passes them.
            installer.Context = new InstallContext();
            installer.Context.Parameters["TARGETDIR"] = targetDir;
            if (mainAssembly != null)
                installer.Context.Parameters["DP_MainAssembly"] = mainAssembly;
            IDictionary state = new Hashtable();
            Console.WriteLine("Install");
            installer.Install(state);
            Console.WriteLine("Commit");
            installer.Commit(state);
            RaiseOnMono(installer, "OnCommitted", state);
            Console.WriteLine("Uninstall");
            installer.Uninstall(state);
            RaiseOnMono(installer, "OnAfterUninstall", state);
        }

        /// <summary>
        /// The .NET Framework's Installer.Commit and Uninstall end by raising OnCommitted and
        /// OnAfterUninstall; Mono's raise no events, so the host raises the ones the actions handle.
        /// </summary>
        private static void RaiseOnMono(Installer installer, string eventMethod, IDictionary state)
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            MethodInfo method = typeof(Installer).GetMethod(eventMethod, BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                method.Invoke(installer, new object[] { state });
            }
            catch (TargetInvocationException exc)
            {
                throw exc.InnerException;
            }
        }

        /// <summary>
        /// The template admin database: the admin schema of AdminDBTables with its DatabaseInfo row.
        /// </summary>
        public static void CreateTemplateAdminDB(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[0]);
            // The DAO dates the schema rows through the settings' query handler: the defaults, where no program set them.
            if (BelviVex.Settings.Settings.CurrSettings == null)
                Base_Lib.Settings.Settings.SetAndLoadCurrSettings(new BelviVex.Settings.Settings(), false);
            List<AdminDBTables.TablesList> tables;
            DataSet schema = AdminDBTables.FillAdminDBSchema(AdminDBTables.TypeOfAdminDB.SpirolaAdminDB,
                DatabaseObjectType.Table | DatabaseObjectType.ForeignKey, out tables);
            SpirolaDBConnection connection = SpirolaDBConnection.OpenSpirolaDBConnection(
                DBConnectionOptions.CreateMSAccessDBConnOptions(path), SpirolaDBConnection.DatabaseType.Unknown);
            try
            {
                Base_Lib.DB.HelperDBFunctions.CreateDBObjectsInDBIfNeeded(connection, schema, true,
                    DatabaseObjectType.Table | DatabaseObjectType.ForeignKey);
                SpirolaDBValidator validator = new SpirolaDBValidator();
                validator.Init();
                DbCommand command = connection.Connection.CreateCommand();
                command.CommandText = "INSERT INTO DatabaseInfo(Id, DB_TYPE_ID, DB_VERSION_ID, DB_SUBVERSION) VALUES (1, ?, ?, ?)";
                AddParameter(command, (decimal)(long)SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
                AddParameter(command, (decimal)validator.GetSpirolaDBVersionId());
                AddParameter(command, validator.GetLastSubversionForCurVersionOfDB(SpirolaDBConnection.DatabaseType.SpirolaAdminDB));
                command.ExecuteNonQuery();
                // The connection's info (kept for later connections to this file) was read before the row was there.
                connection.DatabaseInfo.DbType = SpirolaDBConnection.DatabaseType.SpirolaAdminDB;
                connection.DatabaseInfo.Db_Version = validator.GetSpirolaDBVersionId();
                connection.DatabaseInfo.Db_Subversion = validator.GetLastSubversionForCurVersionOfDB(SpirolaDBConnection.DatabaseType.SpirolaAdminDB);

                // One plan schema (its predefined level-1 categories) and one questionnaire schema, made and saved
                // by the program's own DAO with the predefined data types, their list items and number ranges,
                // under the names the validator's upgrade gives them. The data types the DAO keeps from a database
                // opened before are dropped, as its save drops them, so that they are read from this one.
                IntervPlanQuestSchema.CachedCustomDataTypes.DataTypes.Clear();
                IntervPlanQuestSchema plan = IntervPlanQuestDao.CreateIntervPlanSchema(connection.DatabaseInfo.DBConnectionOptions);
                plan.SchemaName = "Default Intervention Plan Sample";
                IntervPlanQuestDao.SaveIntervPlanQuestSchema(plan, null, true, connection);
                IntervPlanQuestSchema quest = IntervPlanQuestDao.CreateQuestionnaireSchema(connection.DatabaseInfo.DBConnectionOptions);
                quest.SchemaName = "Medical Questionnaire";
                IntervPlanQuestDao.SaveIntervPlanQuestSchema(quest, null, true, connection);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(connection);
            }
        }

        private static void AddParameter(DbCommand command, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
