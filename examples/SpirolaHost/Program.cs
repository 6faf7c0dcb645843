using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Base_Lib.DB;
using BelviVex.Printing;
using SpirolaDataProviderBase.DB;

namespace SpirolaHost
{
    /// <summary>
    /// Does the main SPIROLA application's part for BelviVex's own screens, and no more: the start check,
    /// the settings and the database validator as SyroLia's start sets them, a PrintManager, the admin
    /// database's connection options, then one of BelviVex's entry points, named by the command.
    /// The admin database is made from the template admin database, as the setup lays it down, when the
    /// given file does not exist yet.
    /// Usage: SpirolaHost &lt;admin database&gt; &lt;command&gt; [arguments]
    /// </summary>
    public static partial class Program
    {
        /// <summary>The commands: each gets the admin database's connection options, the print manager and its arguments.</summary>
        public static readonly Dictionary<string, Func<DBConnectionOptions, PrintManager, string[], int>> Commands =
            new Dictionary<string, Func<DBConnectionOptions, PrintManager, string[], int>>
            {
                // The schema designers, as the main application's Design menu opens them.
                { "plan-designer", (options, printManager, a) => OpenDesigner(true, options, printManager) },
                { "quest-designer", (options, printManager, a) => OpenDesigner(false, options, printManager) },
            };

        private static int OpenDesigner(bool isPlan, DBConnectionOptions options, PrintManager printManager)
        {
            return BelviVex.Intervention.Forms.IntervPlanQuestSchemaDesignerForm.OpenLoadIntervPlanQuestSchemaDesignerForm(
                isPlan, options, printManager) == null ? 1 : 0;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !Commands.ContainsKey(args[1]))
            {
                Console.WriteLine("Usage: SpirolaHost <admin database> <command> [arguments]; commands: " + string.Join(", ", Commands.Keys));
                return 2;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Base_Lib.ExceptionHandling.ExceptionProcessor.ProcessExceptionsLeavingEventHandlers();

            BelviVex.SpirolaCanExecuteValidator.CheckIfApplicationCanRun();
            Base_Lib.Settings.Settings.SetAndLoadCurrSettings(new BelviVex.Settings.Settings(), true);
            SpirolaDBConnection.InitDatabaseValidator(new BelviVex.DB.SpirolaDBValidator());

            string adminDB = Path.GetFullPath(args[0]);
            if (!File.Exists(adminDB))
            {
                string template = Path.Combine(Path.GetDirectoryName(adminDB), "Template Files", "SPIROLA_Admin.mdb");
                if (!File.Exists(template))
                    InstallerHost.Program.CreateTemplateAdminDB(template);
                File.Copy(template, adminDB);
            }

            string[] commandArgs = new string[args.Length - 2];
            Array.Copy(args, 2, commandArgs, 0, commandArgs.Length);
            return Commands[args[1]](DBConnectionOptions.CreateMSAccessDBConnOptions(adminDB), new PrintManager(), commandArgs);
        }
    }
}
