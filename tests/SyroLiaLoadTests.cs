using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.Session;
using Xunit;

// The window tests answer their message boxes through Application.OpenForms, which the whole process shares,
// as it shares the program's settings: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyroLia.Tests
{
    /// <summary>
    /// The program started through its Main, with and without a request file (issues 6 and 7), in the test
    /// process's settings and requests folders (RequestFiles).
    /// </summary>
    [Collection("SyroLia main window")]
    public class SyroLiaLoadTests : IDisposable
    {
        private readonly string _name = "load-" + Guid.NewGuid().ToString("N");
        private readonly List<string> _messages = new List<string>();

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(RequestFiles.RequestsFolder, _name + "*"))
                File.Delete(file);
        }

        private string RequestPath(string extension)
        {
            return Path.Combine(RequestFiles.RequestsFolder, _name + extension);
        }

        /// <summary>
        /// Runs the program's Main with the arguments, as its start does (this also makes SyroLia the entry
        /// assembly, whose product the start check reads). Once the main window is up, look is given it and the
        /// window is closed as File > Exit does; message boxes on the way are noted and closed.
        /// </summary>
        private void RunMain(Action<IntervPlansQuestForm> look, params string[] args)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.GetDirectoryName(RequestFiles.SettingsFolder));
            RequestFiles.ForgetSettingsOfEarlierStarts();
            Exception lookFailure = null;
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(form is IntervPlansQuestForm))
                    {
                        _messages.Add(SyroLiaJobsTests.AllTexts(form));
                        // A box that closing does not answer comes back; end rather than hang.
                        if (_messages.Count > 20)
                            Environment.FailFast("Message boxes keep coming: " + _messages.Last());
                        form.Close();
                    }
                    else if (form.Visible && Application.OpenForms.Count == 1)
                    {
                        try { look((IntervPlansQuestForm)form); }
                        catch (Exception exc) { lookFailure = exc; }
                        form.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(IntervPlansQuestForm).Assembly.Location, args);
            }
            finally
            {
                timer.Dispose();
            }
            if (lookFailure != null)
                ExceptionDispatchInfo.Capture(lookFailure).Throw();
        }

        private static bool MenuItemEnabled(Form form, string name)
        {
            Func<ToolStripItem, IEnumerable<ToolStripItem>> withSubitems = null;
            withSubitems = item => new[] { item }.Concat(item is ToolStripMenuItem
                ? ((ToolStripMenuItem)item).DropDownItems.Cast<ToolStripItem>().SelectMany(withSubitems) : new ToolStripItem[0]);
            return form.MainMenuStrip.Items.Cast<ToolStripItem>().SelectMany(withSubitems).Single(item => item.Name == name).Enabled;
        }

        /// <summary>Participant ID, name, the three dates and the link of each row, as the grid shows them.</summary>
        private static List<string> Rows(Form form)
        {
            DataGridView grid = SyroLiaJobsTests.Find<DataGridView>(form).Single();
            return grid.Rows.Cast<DataGridViewRow>().Select(row => string.Join(" | ", Enumerable.Range(2, 6)
                .Select(i => row.Cells[i].FormattedValue as string))).ToList();
        }

        private static readonly string[] ListedRequests = {
            "EMP-001 | Anna B Smith | 03/01/2024 | 06/30/2024 |  | Details",
            "EMP-001 | Anna B Smith | 03/08/2024 |  |  | Details",
            "EMP-002 | John Doe | 03/05/2024 | 06/30/2024 | 03/07/2024 | Details" };

        [Fact]
        public void Start_WithoutFile_ShowsNoRequestsLoaded_WithTheFileItemsDisabled_AndExitSavesTheSettings()
        {
            string settingsFile = Path.Combine(RequestFiles.SettingsFolder, "app.config");
            // A comment among the settings, as a file edited by hand may hold, is passed over.
            System.Xml.XmlDocument settings = new System.Xml.XmlDocument();
            settings.Load(settingsFile);
            settings.SelectSingleNode("configuration/appSettings").PrependChild(settings.CreateComment(" edited by hand "));
            settings.Save(settingsFile);
            File.SetLastWriteTimeUtc(settingsFile, new DateTime(2000, 1, 1));
            RunMain(form =>
            {
                Assert.Null(form.PlansQuestSessionManager);
                Assert.Contains(SyroLiaJobsTests.Find<Label>(form), label => label.Text.StartsWith("No requests loaded."));
                Assert.False(MenuItemEnabled(form, "menuItem_SaveCurrentFileToDefaultLocationAs"));
                Assert.False(MenuItemEnabled(form, "menuItem_SaveCurrentFileAs"));
                Assert.False(MenuItemEnabled(form, "menuItem_PrintRequests"));
                Assert.False(MenuItemEnabled(form, "menuItem_PrintPreviewRequests"));
                Assert.False(MenuItemEnabled(form, "menuItem_SessionInfo"));
                Assert.True(MenuItemEnabled(form, "menuItem_LoadRequestsFromDefaultFolder"));
                Assert.True(MenuItemEnabled(form, "menuItem_OpenDefaultFolder"));
                Assert.True(MenuItemEnabled(form, "menuItem_Exit"));
                Assert.False(SyroLiaJobsTests.Find<Button>(form).Single(b => b.Name == "button_LocateSentRequestsFile").Enabled);
            });

            Assert.Empty(_messages);
            // Closing the window saved the settings.
            Assert.True(File.GetLastWriteTimeUtc(settingsFile) > DateTime.UtcNow.AddMinutes(-5));
            Assert.Contains(RequestFiles.RequestsFolder, File.ReadAllText(settingsFile));
        }

        [Fact]
        public void Start_WithPlansRequest_ListsItsPlans()
        {
            string path = RequestFiles.CreatePlansRequestFile(RequestPath(".spreq"));
            RunMain(form =>
            {
                Assert.True(form.PlansQuestSessionManager.IsIntervPlansSessionManager);
                Assert.Equal(RequestFiles.SessionId, form.PlansQuestSessionManager.SessionInfo.SessionId);
                Assert.Equal(path, form.CurrentlyLoadedFilePath);
                // By participant, then by creation date.
                Assert.Equal(ListedRequests, Rows(form));
                Assert.Equal(new[] { true, false, true }, form.PlansQuestSessionManager.IntervPlansQuestGridViewDataSource
                    .Cast<IntervPlanQuest>().Select(p => p.IsIncludedInSession));
                Assert.True(MenuItemEnabled(form, "menuItem_SaveCurrentFileToDefaultLocationAs"));
            }, path);

            Assert.Empty(_messages);
            Assert.Contains(path, File.ReadAllText(Path.Combine(RequestFiles.SettingsFolder, "app.config")));
        }

        [Theory]
        [InlineData(SessionRequestsType.SafetyAssessmentRequests)]
        [InlineData(SessionRequestsType.HealthyLifestyleRequests)]
        public void Start_WithSafetyOrLifestyleRequest_ListsItsPlans(SessionRequestsType requestsType)
        {
            string path = RequestFiles.CreatePlansRequestFile(RequestPath(".spreq"), requestsType);
            RunMain(form =>
            {
                Assert.Equal(requestsType, form.PlansQuestSessionManager.SessionRequestsType);
                Assert.Equal(ListedRequests, Rows(form));
            }, path);

            Assert.Empty(_messages);
        }

        /// <summary>
        /// A file sent at subversion 5 whose list items are its own (the transfer copies the admin database's
        /// DataTypes and ListItems): the validator backs it up, upgrades it, adding the predefined items it lacks
        /// (Yes and No once, though both yes/no types have them), and its plans are listed.
        /// </summary>
        [Fact]
        public void Start_WithPlansRequestOfAnOlderSubversion_UpgradesIt_AndListsItsPlans()
        {
            string path = RequestFiles.CreatePlansRequestFile(RequestPath(".spreq"), SessionRequestsType.IntervPlanAllCategories, 5);
            bool listed = false;
            RunMain(form => { Assert.Equal(ListedRequests, Rows(form)); listed = true; }, path);

            Assert.True(listed);
            Assert.Contains("will be upgraded to new format", Assert.Single(_messages));
            Assert.Equal(Base_Lib.DB.SpirolaDBConnection.DatabaseValidator.GetLastSubversionForCurVersionOfDB(Base_Lib.DB.SpirolaDBConnection.DatabaseType.IntervPlansDB),
                Convert.ToInt32(SyroLiaJobsTests.Query(path, "SELECT DB_SUBVERSION FROM DatabaseInfo").Rows[0][0]));
        }

        [Fact]
        public void Start_WithQuestionnairesRequest_ListsItsQuestionnaires()
        {
            string path = RequestFiles.CreateQuestionnairesRequestFile(RequestPath(".spreq"));
            RunMain(form =>
            {
                Assert.False(form.PlansQuestSessionManager.IsIntervPlansSessionManager);
                Assert.Equal(ListedRequests, Rows(form));
            }, path);

            Assert.Empty(_messages);
        }

        [Fact]
        public void Start_WithAdminDatabase_RefusesItAsInvalidFormat()
        {
            string path = RequestFiles.CreateAdminDatabaseFile(RequestPath(".spreq"));
            RunMain(form =>
            {
                Assert.Null(form.PlansQuestSessionManager);
                Assert.Contains(SyroLiaJobsTests.Find<Label>(form), label => label.Text.StartsWith("No requests loaded."));
            }, path);

            Assert.Contains("The file '" + path + "' has invalid format!", Assert.Single(_messages));
        }

        [Fact]
        public void Start_WithTextFile_ShowsTheDatabaseEnginesErrorInTheLibrarysBox_AndGoesOnWithNoRequests()
        {
            string path = RequestPath(".spreq");
            File.WriteAllText(path, "not a database");

            // The engine's error shows in the library's error box, then the code's own message on the file.
            RunMain(form =>
            {
                Assert.Null(form.PlansQuestSessionManager);
                Assert.Contains(SyroLiaJobsTests.Find<Label>(form), label => label.Text.StartsWith("No requests loaded."));
            }, path);

            Assert.Equal(2, _messages.Count);
            Assert.Contains("Unrecognized database format '" + path + "'", _messages[0]);
            Assert.Contains("The file '" + path + "' has invalid format!", _messages[1]);
        }
    }
}
