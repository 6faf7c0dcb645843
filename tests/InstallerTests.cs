/*
 * Runs the setup's installer actions on a throwaway folder that the constructor lays out and
 * Dispose deletes, so every test starts from the same files. Two tests hand the folder and main
 * assembly to InstallerHost.Program.Run and then check the admin database file left beside the
 * assembly. The last test calls Install directly with no setup parameters.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using InstallerActtionsLib.Exceptions;
using SpirolaInstallerActions;
using Xunit;

namespace SyroLia.Tests
{
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a fresh instance for each test, so the GUID gives every test its own
        /// folder and no test sees another's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrolia-install-" + Guid.NewGuid().ToString("N"));
        private readonly string _mainAssembly;

        public InstallerTests()
        {
            // The folder as the setup lays it out: the main assembly and the template admin database.
            Directory.CreateDirectory(_folder);
            _mainAssembly = Path.Combine(_folder, "BelviVex.dll");
            File.Copy(typeof(BelviVex.DB.AdminDBTables).Assembly.Location, _mainAssembly);
            RequestFiles.CreateAdminDatabaseFile(Path.Combine(_folder, "Template Files", "SPIROLA_Admin.mdb"));
        }

        public void Dispose()
        {
            // Passing true deletes the folder with everything the run wrote into it.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Commit_CopiesTemplateAdminDB_WhenFolderHasNone_AndUninstallKeepsIt()
        {
            // The folder's root holds no admin database before the run, so the file checked below
            // can only be the copied template.
            InstallerHost.Program.Run(_folder, _mainAssembly);

            string adminDB = Path.Combine(_folder, "SPIROLA_Admin.mdb");
            Assert.Equal(File.ReadAllBytes(Path.Combine(_folder, "Template Files", "SPIROLA_Admin.mdb")), File.ReadAllBytes(adminDB));
        }

        [Fact]
        public void Commit_LeavesExistingAdminDBAsItIs_AfterItsWarning()
        {
            string adminDB = Path.Combine(_folder, "SPIROLA_Admin.mdb");
            File.WriteAllText(adminDB, "existing data");
            int warnings = 0;
            // The action warns in a message box that the folder already holds the file: answer it.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // The loop walks backward because closing a form removes it from
                // Application.OpenForms. It counts only forms captioned Warning but closes every
                // open form.
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    if (Application.OpenForms[i].Text == "Warning")
                        warnings++;
                    Application.OpenForms[i].Close();
                }
            };
            timer.Start();
            try
            {
                InstallerHost.Program.Run(_folder, _mainAssembly);
            }
            finally
            {
                // Disposing the timer stops it, so it cannot close forms that belong to later
                // code.
                timer.Dispose();
            }

            Assert.Equal("existing data", File.ReadAllText(adminDB));
            Assert.Equal(1, warnings);
        }

        [Fact]
        public void Install_WithoutMainAssemblyParameter_FailsWithSetupException()
        {
            InstallerActions installer = new InstallerActions { Context = new InstallContext() };

            // A new InstallContext has no parameters, so DP_MainAssembly is missing and Install
            // must throw a SetupException whose message names it.
            SetupException exc = Assert.Throws<SetupException>(() => installer.Install(new Hashtable()));
            Assert.Contains("DP_MainAssembly", exc.Message);
        }
    }
}
