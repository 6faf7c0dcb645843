/*
 * Runs SpirolaHost's command line inside the test process against a fresh admin database for each
 * test. A callback answers the windows the command opens, and the tests then check the exit code,
 * the lines it writes and the files it prints. Each instance points XDG_DATA_HOME at its own
 * temporary folder and copies the template admin database there; Dispose restores the variable and
 * deletes the folder. RunHost appends every run's output to _output, so Lines covers all runs of a
 * test in order. Insert adds rows by editing a copy, and Print answers the print dialog and
 * returns the PDF that PrintedPdf finds written after the run began.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Base_Lib.DB;
using Base_Lib.UserControls;
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Printing;
using BelviVex.Printing.Charts;
using BelviVex.Worksite;
using SpirolaDataProviderBase.DB;
using Xunit;
using static SyroLia.Tests.SyroLiaJobsTests;

namespace SyroLia.Tests
{
    /// <summary>
    /// SpirolaHost's filter control, worksites, charts and overwrite confirmation, each run as its command
    /// line runs it, on an admin database made from the template. Windows are answered from a timer.
    /// </summary>
    [Collection("SyroLia main window")]
    public class SpirolaHostMiscTests : IDisposable
    {
        /// <summary>
        /// The Guid gives each test instance its own folder, so databases and printed files never
        /// mix between tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "spirolahost-misc-" + Guid.NewGuid().ToString("N"));
        private readonly string _adminDB, _template;
        /// <summary>
        /// The old value is kept for Dispose. If it was unset it is null, and setting null removes
        /// the variable again.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly StringWriter _output = new StringWriter();

        public SpirolaHostMiscTests()
        {
            Directory.CreateDirectory(_folder);
            // XDG_DATA_HOME points at this test's folder until Dispose puts the old value back.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            _adminDB = Path.Combine(_folder, "SPIROLA_Admin.mdb");
            // As SpirolaHost makes it: a copy of the template.
            _template = RequestFiles.CreateAdminDatabaseFile(Path.Combine(_folder, "Template Files", "SPIROLA_Admin.mdb"));
            // The template's path is kept because Insert names its working copy after it.
            File.Copy(_template, _adminDB);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Directory.Delete(_folder, true);
        }

        /// <summary>Runs SpirolaHost on the admin database; answer gets each window once, else it is closed.</summary>
        private int RunHost(Func<Form, bool> answer, params string[] args)
        {
            // output starts empty, so the finally block still has a string to append if Run throws
            // before setting it.
            string output = string.Empty;
            try
            {
                // The admin database path always comes first, ahead of the command's own
                // arguments.
                return SpirolaHostSessionTests.Run(typeof(SpirolaHost.Program).Assembly, answer, new List<string>(), out output,
                    new[] { _adminDB }.Concat(args).ToArray());
            }
            finally
            {
                // Output is appended in finally, so the lines of a failing run still reach Lines.
                _output.Write(output);
            }
        }

        /// <summary>
        /// A row into the admin database, through a copy: the process keeps the database info of each file it
        /// opened, and this one is opened as an admin database only by SpirolaHost.
        /// </summary>
        private void Insert(string table, string columns, params object[] values)
        {
            // The copy has a path different from any file SpirolaHost opened, so opening it with
            // an Unknown database type does not clash with the database info kept for the admin
            // file.
            string copy = _template + ".copy";
            // Overwriting is allowed because Insert runs several times in one test.
            File.Copy(_adminDB, copy, true);
            SpirolaDBConnection c = SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(copy),
                SpirolaDBConnection.DatabaseType.Unknown);
            RequestFiles.Insert(c, table, columns, values);
            SpirolaDBConnection.CloseConnection(c);
            // The admin database is replaced only after the connection is closed.
            File.Copy(copy, _adminDB, true);
        }

        private static bool Click(Form form, string text)
        {
            // BeginInvoke queues the click on the form's message loop, so the answer callback
            // returns before the button acts. Click returns true so it can serve directly as the
            // callback's result.
            form.BeginInvoke((Action)Find<Button>(form).First(b => b.Text == text).PerformClick);
            return true;
        }

        /// <summary>
        /// Lines are split on '\n' only, so each keeps a trailing '\r' if one was written; the
        /// tests trim before comparing ends.
        /// </summary>
        private string[] Lines { get { return _output.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); } }

        [Fact]
        public void Filter_RaisesTheOptionsSetInTheControl_WithTheAdminDatabasesParticipants()
        {
            // Participant ids are long values to match the column type.
            Insert("Participants", "ParticipantId_Spirola, ParticipantId_Company, FirstName, LastName", 3001L, "E1", "Anna", "Berg");
            Insert("Participants", "ParticipantId_Spirola, ParticipantId_Company, FirstName, LastName", 3002L, "E2", "Carl", "Dahl");
            List<string> participants = new List<string>();

            Assert.Equal(0, RunHost(form =>
            {
                // The participant combobox is recognised by its items. At first it holds only All
                // and E2 because the command started on participant 3002.
                ComboBox participant = Find<ComboBox>(form).First(b => b.Items.Contains("All") || b.Items.Contains("E2(Carl Dahl)"));
                participants.Add(string.Join("|", participant.Items.Cast<object>()));
                // Started on participant 3002 alone; Show All Participants reloads them all and filters.
                Find<Button>(form).First(b => b.Text == "Show All Participants").PerformClick();
                participants.Add(string.Join("|", participant.Items.Cast<object>()));
                // After the reload, index 1 is E1, which is why the second line reads
                // participant=3001.
                participant.SelectedIndex = 1;
                // The other combobox with four items chooses what to select; index 1 gives
                // PlansQeustCreatedWithinRange.
                Find<ComboBox>(form).First(b => b != participant && b.Items.Count == 4).SelectedIndex = 1;
                Find<NorvovikDateTimePicker>(form).First().Value = new DateTime(2024, 3, 2, 10, 0, 0);
                // Each time the options are raised a line is written: Show All Participants wrote
                // the first line and Select writes the second.
                Find<Button>(form).First(b => b.Text == "Select").PerformClick();
                return false;
            }, "filter", "plans", "3002"));

            Assert.Equal(new[] { "All|E2(Carl Dahl)", "All|E1(Anna Berg)|E2(Carl Dahl)" }, participants);
            Assert.StartsWith("participant=all select=AllPlansQuest ", Lines[0]);
            // The range runs from the picked date to today, so the expected text is built from
            // DateTime.Now.
            Assert.StartsWith("participant=3001 select=PlansQeustCreatedWithinRange created=2024-03-02.." + DateTime.Now.ToString("yyyy-MM-dd"), Lines[1]);
            Assert.EndsWith("singleParticipant=False", Lines[1].TrimEnd());
        }

        [Fact]
        public void Worksites_AddedChangedAndDeleted_AreLoadedIntoTheWorksitesCombobox()
        {
            // Each worksites command writes the worksites as tab-separated id, name and
            // description, which is how the id is read back below.
            Assert.Equal(0, RunHost(f => false, "worksites", "add", "North Plant", "Main building"));
            Assert.Equal(0, RunHost(f => false, "worksites", "add", "South Yard"));
            string north = Lines[0].Split('\t')[0];
            Assert.Equal(0, RunHost(f => false, "worksites", "change", north, "North Plant 2", "Rebuilt"));
            // Lines.Last finds the newest line for that id, which is the one written after the
            // change.
            Assert.Contains(north + "\tNorth Plant 2\tRebuilt", Lines.Last(l => l.StartsWith(north)));
            Assert.Equal(0, RunHost(f => false, "worksites", "delete", north));
            string[] shown = null;
            Assert.Equal(0, RunHost(form =>
            {
                // The final command opens the worksites window, and its combobox is read before
                // the window closes.
                shown = Find<WorksitesCombobox>(form).Single().Items.Cast<Worksite>().Select(w => w.WorksiteName).ToArray();
                return false;
            }, "worksites"));

            Assert.Equal(new[] { "South Yard" }, shown);
        }

        [Fact]
        public void Worksites_AWorksiteOfAQuestionnaireSurvey_IsNotDeleted()
        {
            Assert.Equal(0, RunHost(f => false, "worksites", "add", "North Plant"));
            long id = long.Parse(Lines[0].Split('\t')[0]);
            // A questionnaire survey that points at the worksite is what blocks its deletion.
            Insert("QuestionnaireSurveys", "QuestionnaireSurveyId, WorksiteId", 1L, id);
            string message = null;

            // The refused delete returns 1, and the message is collected from every text in the
            // window that reports it.
            Assert.Equal(1, RunHost(form => { message = AllTexts(form); return false; }, "worksites", "delete", id.ToString()));
            Assert.Contains("The worksite cannot be deleted, since there are questionnaire surveys for worksite: North Plant!", message);
        }

        [Fact]
        public void Charts_TwoCurves_ArePreviewedAndPrintedThroughPrintDocumentCharts()
        {
            // Each curve is a comma-separated list of x:y points.
            string[] curves = { "20:3000,30:3400,40:3900,50:3600", "20:2500,35:2800,50:3300" };
            int pages = 0;
            Assert.Equal(0, RunHost(form =>
            {
                PrintPreviewDialog preview = form as PrintPreviewDialog;
                // Any window other than the print preview is answered with true.
                if (preview == null) return true;
                PrintDocument_Charts document = (PrintDocument_Charts)preview.Document;
                pages = document.NumOfPrintedPages;
                return false;
            }, new[] { "charts", "preview" }.Concat(curves).ToArray()));
            // Both curves fit on a single page in the preview.
            Assert.Equal(1, pages);

            // The printed PDF also has exactly one page.
            Assert.Equal(1, PdfSharp.Pdf.IO.PdfReader.Open(Print("charts", "print", curves[0], curves[1]), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        }

        [Fact]
        public void BlankTemplates_OfTheAdminDatabasesSchemas_ArePreviewedPrintedAndSavedAsPdf()
        {
            int pages = 0;
            // The template's questionnaire schema has no categories yet: its cover page, then an empty one.
            Assert.Equal(0, RunHost(form =>
            {
                PrintPreviewDialog preview = form as PrintPreviewDialog;
                if (preview == null) return true;
                pages = ((SpirolaPrintDocument)preview.Document).NumOfPrintedPages;
                return false;
            }, "blank-template", "questionnaire", "preview"));
            // Two pages: the cover page, then the empty page for the schema without categories.
            Assert.Equal(2, pages);

            // The questionnaire prints as page bitmaps: a page without one is blank.
            byte[] printed = File.ReadAllBytes(Print("blank-template", "questionnaire", "print"));
            // Decoding the PDF bytes as ASCII is enough to find the /Image name that marks an
            // embedded page bitmap.
            Assert.Contains("/Image", System.Text.Encoding.ASCII.GetString(printed));
            string planPdf = Path.Combine(_folder, "plan.pdf");
            Assert.Equal(0, RunHost(f => false, "blank-template", "plan", "pdf", planPdf));
            // The blank plan template saved as PDF has three pages.
            Assert.Equal(3, PdfSharp.Pdf.IO.PdfReader.Open(planPdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        }

        [Fact]
        public void BlankPlanTemplate_PrintedPages_HaveTheFirstPagesSize()
        {
            // The size of each page's title, the first text drawn: it shrank to 72% on each page after the first.
            string[] titleSizes = PageContents(Print("blank-template", "plan", "print")).Select(page => Regex.Match(page, @"([\d.]+) Tf").Groups[1].Value).ToArray();
            Assert.Equal(3, titleSizes.Length);
            Assert.All(titleSizes, size => Assert.Equal(titleSizes[0], size));
        }

        /// <summary>Runs a print command, answers the print dialog with OK, and returns the PDF the printer stand-in wrote.</summary>
        private string Print(params string[] args)
        {
            // Starting one second early lets a PDF count even when its file time falls in the same
            // second as the start.
            DateTime start = DateTime.Now.AddSeconds(-1);
            // Only the window titled Print is clicked; every other window gets true.
            Assert.Equal(0, RunHost(form => form.Text != "Print" || Click(form, "OK"), args));
            string pdf = PrintedPdf(start);
            Assert.NotNull(pdf);
            return pdf;
        }

        [Fact]
        public void ConfirmOverwriting_ShowsTheGivenTexts_AndPrintsTheAnswerClicked()
        {
            string texts = null;
            Assert.Equal(0, RunHost(form =>
            {
                texts = AllTexts(form);
                // Clicking Yes to All should make the command write YesToAll as its only line.
                return Click(form, "Yes to All");
            }, "confirm-overwrite", "Plans.spreq already exists.", "Overwrite it?", "File exists"));

            Assert.Contains("File exists", texts);
            Assert.Contains("Plans.spreq already exists.", texts);
            Assert.Contains("Overwrite it?", texts);
            // Only the answer clicked is written, so there is exactly one line.
            Assert.Equal("YesToAll", Lines.Single().Trim());
        }

        [Fact]
        public void ConfirmOverwriting_AnItemExistsTextWiderThanTheForm_ShowsWhole()
        {
            // The text is far wider than the form, so it must wrap to be shown whole.
            const string exists = "The file Plans of the North Plant worksite, second quarter, with all participants and their plans.spreq already exists in the requests folder.";
            int height = 0, lineHeight = 1;
            Assert.Equal(0, RunHost(form =>
            {
                Label label = Find<Label>(form).Single(l => l.Text == exists);
                height = label.Height;
                // MeasureText with no width limit gives the height of the text as a single line in
                // the label's font.
                lineHeight = TextRenderer.MeasureText(label.Text, label.Font).Height;
                return Click(form, "Yes");
            }, "confirm-overwrite", exists, "Overwrite it?", "File exists"));
            // More than one line: wrapped at the width it is given.
            Assert.True(height > lineHeight * 3 / 2, "the text is " + height + " pixels high");
        }
    }
}
