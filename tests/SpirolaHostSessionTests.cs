/*
 * Tests that run the SpirolaHost example and the SyroLia program inside the test process through
 * ExecuteAssembly, each answering the program's dialogs through a callback. A WinForms timer
 * started before Main finds the topmost visible form and hands it to the test's answer function.
 * The program's console output goes into _output and dialog texts into _messages. Results are then
 * checked through Query on the database files. Each test starts from its own temporary folder,
 * with XDG_DATA_HOME pointed at it so the programs read settings written there. The session test
 * chains the steps: add participants, save a plan or questionnaire, send it, edit it in SyroLia,
 * receive it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Base_Lib.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.DAL;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.Questionnaires;
using BelviVex.Intervention.Forms.Session;
using BelviVex.Participant.BOL;
using SpirolaDataProviderBase.DB;
using Xunit;
using static SyroLia.Tests.SyroLiaJobsTests;
using Timer = System.Windows.Forms.Timer;

namespace SyroLia.Tests
{
    /// <summary>
    /// Participants, a plan and a questionnaire for a participant, and a session sent to SyroLia and back, each run
    /// through examples/SpirolaHost's commands as a user runs them; dialogs are answered from a timer. Print tests
    /// need the printer stand-in (stubs/printer.sh).
    /// </summary>
    [Collection("SyroLia main window")]
    public class SpirolaHostSessionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a folder of its own, and
        /// the constructor and Dispose run around each test.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrolia-session-" + Guid.NewGuid().ToString("N"));
        private readonly string _admin, _requests;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the constructor overwrites it, and Dispose can restore it.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// Appended to by every Run of the test in the order the dialogs appeared, so later
        /// assertions can search the dialogs of all runs.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Overwritten by each Run, so it holds only the last run's output.
        /// </summary>
        private string _output;

        public SpirolaHostSessionTests()
        {
            _admin = Path.Combine(_folder, "SPIROLA_Admin.mdb");
            _requests = Path.Combine(_folder, "Requests");
            // Must be set before any program starts, since the programs read their settings
            // through this folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            // Writes _folder/Requests and _folder/SyroLia/app.config, which names _requests as the
            // default requests folder.
            RequestFiles.CreateSettings(_folder);
        }

        public void Dispose()
        {
            // When the variable was unset before, _oldDataHome is null and setting null removes it
            // again.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Runs the program's Main with the arguments and returns its exit code (its output in _output). Each dialog
        /// that shows is answered once by answer, inside the program's message loop; else it is closed.
        /// </summary>
        private int Run(Assembly program, Func<Form, bool> answer, params string[] args)
        {
            // Passes the instance's _messages, so texts from all of a test's runs collect in one
            // list.
            return Run(program, answer, _messages, out _output, args);
        }

        /// <summary>As above, for any test class: the dialogs' texts go into messages, the program's output into output.</summary>
        internal static int Run(Assembly program, Func<Form, bool> answer, List<string> messages, out string output, params string[] args)
        {
            // An exception thrown in an answer would otherwise surface inside the program's
            // message loop. The first one is kept here and rethrown once Main has returned.
            Exception failure = null;
            // HashSet.Add returns false for a form already seen, so each dialog is recorded and
            // answered exactly once however many ticks see it.
            HashSet<Form> answered = new HashSet<Form>();
            // A WinForms timer ticks on the thread's message loop, which is the one the program's
            // Main runs on this thread. It also ticks inside modal dialogs' nested loops, so it
            // keeps finding new dialogs.
            Timer dialogs = new Timer { Interval = 250 };
            dialogs.Tick += delegate
            {
                // OpenForms lists forms in opening order, so the last visible one is taken as the
                // form on top.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // Progress windows (printing, saving a PDF) close themselves when done.
                if (top == null || top.GetType().Name == "PrintingDialog" || top.GetType().Name == "AsynchOperProgressForm" || !answered.Add(top))
                    return;
                // Recorded before answering, so the text is the one the dialog first showed.
                messages.Add(AllTexts(top));
                // Posting the answer lets this tick handler return first. The answer may press
                // buttons that open further modal dialogs, which later ticks then handle.
                top.BeginInvoke((Action)delegate
                {
                    // An answer that returns false means the dialog was not handled, so it is
                    // closed. A throwing answer is closed too, so the run can end.
                    try { if (!answer(top)) top.Close(); }
                    catch (Exception exc) { failure = failure ?? new InvalidOperationException("Answering " + top.GetType().Name + ": " + exc.Message, exc); top.Close(); }
                });
            };
            // Console output is redirected only for this run and restored in the finally block
            // even if the program throws.
            TextWriter console = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            dialogs.Start();
            try
            {
                // Blocks until the program's Main returns and yields its exit code. The timer
                // keeps working meanwhile because the program pumps messages on this thread.
                return AppDomain.CurrentDomain.ExecuteAssembly(program.Location, args);
            }
            finally
            {
                // Stops the ticks so this run's timer cannot act on a later run's forms.
                dialogs.Dispose();
                Console.SetOut(console);
                // Assigned before any rethrow, so the output is filled on every normal return.
                output = written.ToString();
                // A failed answer takes precedence: throwing here replaces the exit code that
                // would have been returned.
                if (failure != null)
                    throw failure;
            }
        }

        private int Host(Func<Form, bool> answer, params string[] args)
        {
            // For example, Host(a, "plan", "EMP-001") runs SpirolaHost with the arguments _admin,
            // plan and EMP-001.
            return Run(typeof(SpirolaHost.Program).Assembly, answer, new[] { _admin }.Concat(args).ToArray());
        }

        private void AddParticipants()
        {
            // Each participant is company id, first, middle and last name, and birth date. John
            // has an empty middle name and no date. Every dialog is closed unanswered.
            Assert.Equal(0, Host(f => false, "participants", "EMP-001,Anna,B,Smith,1970-05-01", "EMP-002,John,,Doe,"));
        }

        /// <summary>Chooses the item of the first visible list that offers it and shows another.</summary>
        private static void Choose(Form form, string item)
        {
            // Skipping lists that already show the item means that, with several Yes/No lists, the
            // first one not yet set is chosen. First throws when no list offers the item.
            ComboBox list = Find<ComboBox>(form).First(c => c.Visible && c.Text != item && c.Items.Cast<object>().Any(i => i.ToString() == item));
            // The index is found by comparing each item's ToString with the item.
            list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(item);
        }

        private static void Type(TextBox textBox, string text)
        {
            textBox.Text = text;
            // Called after setting Text so the box sees the leaving a user's move to another
            // control would cause.
            Leave(textBox);
        }

        private static void Press(Form form, string text)
        {
            // Only visible buttons with exactly this text count; First throws if there is none.
            Find<Button>(form).First(b => b.Visible && b.Text == text).PerformClick();
        }

        /// <summary>The boxes on the way: saved, "continue to the next screen?" (no: close), "save?" (yes).</summary>
        private static bool AnswerBoxes(Form form)
        {
            string texts = AllTexts(form);
            // Declining the "did not reach the last screen" box closes the form; every other box
            // is confirmed with Yes or OK.
            return texts.Contains("You did not reach the last screen") ? Click(form, "No") : Click(form, "Yes", "OK");
        }

        [Fact]
        public void Participants_AreAddedToTheAdminDB_AndReadBackByParticipantInfoDao()
        {
            AddParticipants();

            // John's line shows no middle name and an empty date field.
            Assert.Contains("\tEMP-001\tAnna B Smith\t1970-05-01", _output);
            Assert.Contains("\tEMP-002\tJohn Doe\t", _output);
            // ORDER BY makes the comparison independent of insertion order.
            Assert.Equal(new[] { "Anna", "John" }, Query(_admin, "SELECT FirstName FROM Participants ORDER BY FirstName").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void NewPlan_WithItsCategory_IsSavedAndOpenedAgain_ThenPrintedAndPreviewed()
        {
            AddParticipants();
            // One second earlier, so a PDF written in the same second as the start still counts as
            // printed by this run.
            DateTime start = DateTime.Now.AddSeconds(-1);
            // Null until the first plan window is handled; set to empty there, so the next
            // IntervPlanForm is treated as the reopened plan.
            string reopenedComments = null;
            int previewPages = 0;
            Assert.Equal(0, Host(form =>
            {
                IntervPlanForm plan = form as IntervPlanForm;
                if (plan != null && reopenedComments == null)
                {
                    reopenedComments = string.Empty;
                    // Plan Details opens a modal form that the IntervPlanDetailsForm branch
                    // answers, and Press returns once it has closed.
                    Type(Find<TextBox>(plan).Single(t => t.Name == "textBox_Comments"), "Plan for Anna");
                    Press(plan, "Plan Details");
                    Press(plan, "Save");
                    Press(plan, "Exit");
                }
                else if (plan != null)
                {
                    reopenedComments = Find<TextBox>(plan).Single(t => t.Name == "textBox_Comments").Text;
                    Press(plan, "Print Plan");
                    Press(plan, "Print Preview Plan");
                    Press(plan, "Exit");
                }
                else if (form is IntervPlanDetailsForm)
                {
                    Choose(form, "Yes");    // Repeat pulmonary function test
                    Press(form, "Exit");
                }
                else if (form is PrintPreviewDialog)
                {
                    // Reads the page count from the preview's document, then returning false
                    // closes the preview.
                    previewPages = ((BelviVex.Printing.SpirolaPrintDocument)((PrintPreviewDialog)form).Document).NumOfPrintedPages;
                    return false;
                }
                else
                    return Click(form, "Ok") || form.Text == "Print" && Click(form, "OK") || AnswerBoxes(form);
                // True keeps the form open: its own buttons were pressed above.
                return true;
            }, "plan", "EMP-001"));

            Assert.Equal("Plan for Anna", reopenedComments);
            Assert.Contains("comments: Plan for Anna", _output);
            Assert.Contains("  Repeat pulmonary function test:: Yes", _output);
            Assert.Contains(_messages, m => m.Contains("Select Type of Intervention Plan to Print"));
            Assert.True(previewPages > 0);
            Assert.NotNull(PrintedPdf(start));
        }

        [Fact]
        public void NewPlan_ThatTheAdminDBCannotMake_ShowsTheDatabaseErrorAlone()
        {
            AddParticipants();
            // Opens the admin database directly, outside the host program, to remove a table the
            // plan needs.
            SpirolaDBConnection connection = SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(_admin),
                SpirolaDBConnection.DatabaseType.Unknown);
            try { HelperDBFunctions.ExecSQLUpdateStatement(connection, "DROP TABLE IntervPlanCategory1_Schema"); }
            finally { SpirolaDBConnection.CloseConnection(connection); }

            // Exit code 1, and Assert.Single below requires that the database error was the only
            // dialog shown.
            Assert.Equal(1, Host(form => false, "plan", "EMP-001"));
            Assert.Contains("Failed to load data from database", Assert.Single(_messages));
        }

        /// <summary>A mouse click at the middle of the grid's cell, through the grid's window messages.</summary>
        private static void MouseClick(DataGridView grid, int column, int row)
        {
            // The rectangle is in the grid's client coordinates, the coordinates the mouse
            // messages use.
            Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            // WndProc is protected, so it is invoked by reflection. The wParam of 1 on button down
            // marks the left button as held. lParam packs y in the high word and x in the low
            // word: a cell at X 100, width 80, Y 20, height 22 gives 31 << 16 | 140 = 2031756.
            foreach (int message in new[] { 0x201, 0x202 })  // WM_LBUTTONDOWN, WM_LBUTTONUP
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { Message.Create(grid.Handle,
                    message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((cell.Y + cell.Height / 2) << 16 | cell.X + cell.Width / 2)) });
        }

        /// <summary>Clicks into the cell of the plan grid's first row, types the date and clicks the row below.</summary>
        private static string TypeDate(DataGridView grid, int column, string date)
        {
            // The click is expected to start editing, so EditingControl is not null on the next
            // line.
            MouseClick(grid, column, 0);
            grid.EditingControl.Text = date;
            // Clicking the row below ends the edit, so the grid either commits or refuses the
            // typed text.
            MouseClick(grid, 0, 1);
            // Read after the edit ends, so a refused date returns the cell's earlier value.
            return (string)grid[column, 0].FormattedValue;
        }

        [Fact]
        public void NewPlan_DatesTypedIntoItsGrid_AreSaved_ARefusedDateIsNot()
        {
            AddParticipants();
            string reopened = null, refused = null;
            Assert.Equal(0, Host(form =>
            {
                IntervPlanForm plan = form as IntervPlanForm;
                if (plan != null && reopened == null)
                {
                    reopened = string.Empty;
                    Press(plan, "Plan Details");    // its category set Yes there
                    DataGridView grid = Find<DataGridView>(plan).Single();
                    // Dates are typed in month/day/year form, the form the grid shows.
                    TypeDate(grid, 2, "01/13/2030");
                    TypeDate(grid, 3, "01/20/2030");
                    Press(plan, "Save");
                    Press(plan, "Exit");
                }
                else if (plan != null)
                {
                    DataGridView grid = Find<DataGridView>(plan).Single();
                    reopened = grid[2, 0].FormattedValue + " " + grid[3, 0].FormattedValue;
                    // Month 13 is refused, so the asserted value is still the saved 01/13/2030.
                    refused = TypeDate(grid, 2, "13/45/2026");
                    Press(plan, "Exit");
                }
                else if (form is IntervPlanDetailsForm)
                {
                    Choose(form, "Yes");    // Repeat pulmonary function test
                    Press(form, "Exit");
                }
                else
                    return AnswerBoxes(form);
                return true;
            }, "plan", "EMP-001"));

            // The host prints dates as yyyy-MM-dd, unlike the grid's display form.
            Assert.Contains("to be completed 2030-01-13\tcompleted 2030-01-20", _output);
            Assert.Equal("01/13/2030 01/20/2030", reopened);
            Assert.Equal("01/13/2030", refused);
        }

        [Fact]
        public void NewPlan_EachCategorysDetailsLink_IsShown_AndOpensItsPlanDetails()
        {
            AddParticipants();
            string details = null;
            bool linksShown = false, titleFills = false;
            Assert.Equal(0, Host(form =>
            {
                IntervPlanForm plan = form as IntervPlanForm;
                if (plan != null && details == null)
                {
                    DataGridView grid = Find<DataGridView>(plan).Single();
                    // Every row must show Details in column 4, and that column must be wide enough
                    // to show the whole word in the grid's font.
                    linksShown = grid.Rows.Cast<DataGridViewRow>().All(r => (string)r.Cells[4].FormattedValue == "Details")
                        && grid.GetColumnDisplayRectangle(4, false).Width >= TextRenderer.MeasureText("Details", grid.Font).Width;
                    // The title column fills the remaining width, so column 4 must end within 3
                    // pixels of the grid's right edge.
                    titleFills = grid.Columns[0].AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill
                        && grid.GetColumnDisplayRectangle(4, false).Right >= grid.ClientSize.Width - 3;
                    // The assertions below expect this row's details form to show the lifestyle
                    // interventions and not the pulmonary test question.
                    ClickCell(plan, 4, 6);
                    Press(plan, "Save");
                }
                else if (form is IntervPlanDetailsForm)
                {
                    details = AllTexts(form);
                    Choose(form, "Yes");    // a plan is saved with a category checked
                    Press(form, "Exit");
                    return true;
                }
                else if (plan == null)
                    return AnswerBoxes(form);
                // The first branch falls through to here as well, so the plan is saved and then
                // exited in one pass.
                Press(plan, "Exit");
                return true;
            }, "plan", "EMP-001"));

            Assert.True(linksShown);
            Assert.True(titleFills);
            Assert.Contains("Lifestyle interventions:", details);
            Assert.DoesNotContain("Repeat pulmonary function test:", details);
        }

        /// <summary>
        /// Calls straight into Xlib, so these tests need an X display.
        /// </summary>
        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);

        /// <summary>The X server's focus to the window, as a window manager or xdotool gives it (back to the pointer's window after it).</summary>
        private static void GiveXFocus(Form form)
        {
            // A null name opens the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(display, form.Handle, 1, IntPtr.Zero);
            XCloseDisplay(display);
            // Waits at most 40 times 50 ms, about two seconds, pumping messages until WinForms
            // reports the form active.
            for (int i = 0; i < 40 && Form.ActiveForm != form; i++, Thread.Sleep(50))
                Application.DoEvents();
        }

        [Fact]
        public void NewPlan_PlanDetailsExitAfterAChange_AsksAndCloses_WhileThePlanWindowHasTheXFocus()
        {
            AddParticipants();
            // Null until the details form has been handled, so later plan windows go straight to
            // Exit.
            bool? closedByExit = null;
            Assert.Equal(0, Host(form =>
            {
                IntervPlanForm plan = form as IntervPlanForm;
                if (plan != null && closedByExit == null)
                {
                    GiveXFocus(plan);
                    Press(plan, "Plan Details");
                    Press(plan, "Save");
                }
                else if (form is IntervPlanDetailsForm)
                {
                    Choose(form, "Yes");    // Repeat pulmonary function test
                    Press(form, "Exit");
                    closedByExit = !form.Visible;
                    // Setting DialogResult ends the modal dialog, so the run finishes and the
                    // assertion below fails instead of hanging.
                    if (form.Visible)   // left open by the click: ended, so that the run goes on
                        form.DialogResult = DialogResult.Cancel;
                    return true;
                }
                else if (plan == null)
                    return AnswerBoxes(form);
                Press(plan, "Exit");
                return true;
            }, "plan", "EMP-001"));

            Assert.True(closedByExit);
            // The Exit click is expected to have asked about the unfinished screens, and the
            // change must still be saved.
            Assert.Contains(_messages, m => m.Contains("You did not reach the last screen"));
            Assert.Contains("  Repeat pulmonary function test:: Yes", _output);
        }

        [Fact]
        public void NewQuestionnaire_WithItsToBeCompletedDate_IsSavedAndOpenedAgain()
        {
            AddParticipants();
            AddQuestionnaireSection();
            string reopened = null;
            Assert.Equal(0, Host(form =>
            {
                // The first questionnaire window enters the data. A second one means the saved
                // questionnaire was opened again.
                QuestionnaireDetailsForm quest = form as QuestionnaireDetailsForm;
                if (quest != null && reopened == null)
                {
                    reopened = string.Empty;
                    Type(Find<TextBox>(quest).Single(t => t.Name == "textBox_Comments"), "Quest for John");
                    // Chooses Yes for the question that AddQuestionnaireSection added.
                    Choose(quest, "Yes");
                    Press(quest, "Save");
                    Press(quest, "Exit");
                }
                else if (quest != null)
                {
                    reopened = AllTexts(quest);
                    Press(quest, "Exit");
                }
                else if (form is DatePickerForQuestToBeCompletedDateForm)
                {
                    // When the date picker shows, it gets 13 January 2030, the date asserted in
                    // both display and output form.
                    Find<DateTimePicker>(form).Single().Value = new DateTime(2030, 1, 13);
                    Press(form, "Ok");
                }
                else
                    return AnswerBoxes(form);
                return true;
            }, "quest", "EMP-002"));

            Assert.Contains("Quest for John", reopened);
            Assert.Contains("01/13/2030", reopened);
            Assert.Contains("to be completed 2030-01-13", _output);
            Assert.Contains("  Do you smoke?: Yes", _output);
        }

        /// <summary>
        /// The template's questionnaire schema has no section yet (the designer adds them): one section with a
        /// yes/no question, as test data.
        /// </summary>
        private void AddQuestionnaireSection()
        {
            // Opened as the admin database type, since the inserts go into the admin schema's
            // tables.
            SpirolaDBConnection c = SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(_admin),
                SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
            try
            {
                // Takes the first schema's id; the template is expected to hold a questionnaire
                // schema.
                object schema = Query(_admin, "SELECT Id FROM QuestSchema").Rows[0][0];
                const string columns = "Id, Title, VariableName, OrderInList, CategoryLevel, RootCategoryId, ParentCategoryId, ValueDataTypeId, QuestSchemaId";
                // Long ids pass through Insert, which turns them into decimal; the int values are
                // passed as they are. The section is level 1 with no root, parent or data type.
                RequestFiles.Insert(c, "QuestCategorySchema", columns, 9001L, "General", "General", 0, 1, null, null, null, schema);
                // The question is level 2, with the section 9001 as both its root and its parent.
                RequestFiles.Insert(c, "QuestCategorySchema", columns, 9002L, "Do you smoke?", "Smoke", 0, 2, 9001L, 9001L, 1L, schema);
            }
            finally
            {
                SpirolaDBConnection.CloseConnection(c);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Session_SentToSyroLia_ChangedThere_AndBroughtBack_IsInTheAdminDB(bool plans)
        {
            AddParticipants();
            if (!plans)
                AddQuestionnaireSection();
            // The main application's plan or questionnaire for Anna, saved by the library's DAO.
            DBConnectionOptions options = DBConnectionOptions.CreateMSAccessDBConnOptions(_admin);
            // Convert.ToInt64 accepts whatever numeric type the provider returns for the id
            // column.
            ParticipantInfoBasic anna = new ParticipantInfoBasic("EMP-001", Convert.ToInt64(Query(_admin, "SELECT ParticipantId_Spirola FROM Participants WHERE FirstName='Anna'").Rows[0][0]));
            IntervPlanQuest planQuest = plans ? (IntervPlanQuest)IntervPlanQuestDao.CreateIntervPlan(anna, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB)
                : IntervPlanQuestDao.CreateQuestionnaire(anna, options, SpirolaDBConnection.DatabaseType.SpirolaAdminDB);
            planQuest.Comments = "Sent to the worksite";
            if (plans)  // a plan is saved with a safety or lifestyle category checked: here one of each
                foreach (long level1 in new long[] { 1, 5 })
                    planQuest.IntervPlanQuestSchema.FindCategorySchema(level1, true).IntervPlanQuestCategoryValue.ListItemValue = CustomDataTypes.YES_LIST_ITEM;
            // SaveIntervPlanQuest must report success before anything is sent.
            Assert.True(IntervPlanQuestDao.SaveIntervPlanQuest(planQuest, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, null, null, false));
            // The file is mailed to the worksite and back: each program opens its own copy, since a process keeps
            // what it read of each database it opened (here the sent file while it was still empty).
            string kind = plans ? "plans" : "questionnaires", sent = Path.Combine(_folder, kind + ".spreq"),
                file = Path.Combine(_requests, kind + ".spreq"), received = Path.Combine(_folder, "received.spreq");
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            // None created in January 2000: the form says so.
            Assert.Equal(1, Host(form => false, "send", kind, "2000-01-01", "2000-01-31", "North plant", sent));
            Assert.Contains(_messages, m => m.Contains("There are no more") && m.Contains("which have not already been added to the session!"));
            // Today's: ticked and added, then written into the request file.
            Assert.Equal(0, Host(form => form is AddIntervPlansQuestToSessionForm ? ClickAndOk(form) : Click(form, "OK"), "send", kind, today, today, "North plant", sent));
            // The second space-separated word of the send output is taken as the session id that
            // receive needs.
            string sessionId = _output.Split(' ')[1];
            File.Copy(sent, file);

            // SyroLia: the value, the comment and the completed tick.
            RequestFiles.ForgetSettingsOfEarlierStarts();
            // SyroLia's exit code is not checked; the database file is checked afterwards instead.
            Run(typeof(IntervPlansQuestForm).Assembly, form =>
            {
                if (form is IntervPlansQuestForm)
                {
                    // The request list joins the window once the file is loaded.
                    Timer listed = new Timer { Interval = 100 };
                    listed.Tick += delegate
                    {
                        if (!Find<DataGridView>(form).Any())
                            return;
                        listed.Dispose();
                        ClickCell(form, 7, 0);
                        ClickCell(form, 1, 0);
                        // Closing the main window ends SyroLia's Main, and Run then returns.
                        form.Close();
                    };
                    listed.Start();
                }
                else if (form is IntervPlanDetailsForm || form is QuestionnaireDetailsForm)
                {
                    Choose(form, "Yes");
                    // The comment box is found by the comment saved at the start of the test.
                    Type(Find<TextBox>(form).Single(t => t.Text == "Sent to the worksite"), "Answered at the worksite");
                    form.Close();
                }
                else
                    return AnswerBoxes(form);
                return true;
            }, file);
            // After SyroLia, exactly one session row must be marked completed.
            Assert.Equal(1, Query(file, "SELECT * FROM " + (plans ? "IntervPlansInSession" : "QuestionnairesInSession") + " WHERE IsCompleted<>0").Rows.Count);

            File.Copy(file, received);
            // Receives the copy into the admin database under the session id printed by the send.
            Assert.Equal(0, Host(form => false, "receive", kind, sessionId, received));
            Assert.Contains("1 brought back into the admin database; session status: Received", _output);
            // Rows[0] relies on the admin database holding a single comment row.
            Assert.Equal("Answered at the worksite", Query(_admin, "SELECT Comments FROM " + (plans ? "IntervPlan" : "Quest") + "_Comments").Rows[0][0]);
            Assert.Equal(1, Query(_admin, plans ? "SELECT * FROM IntervPlanCategory1 WHERE CategorySchemaId=9 AND ListItemId=1"
                : "SELECT * FROM QuestCategory WHERE CategorySchemaId=9002 AND ListItemId=1").Rows.Count);
            // The completed date is set during the round trip, so only its date part is compared
            // with today.
            Assert.Equal(DateTime.Today, ((DateTime)Query(_admin, "SELECT DateCompleted FROM " + (plans ? "IntervPlan" : "Quest")).Rows[0][0]).Date);
        }

        /// <summary>Ticks the first plan or questionnaire of the form's list and adds it.</summary>
        private static bool ClickAndOk(Form form)
        {
            // Ticks row 0 in column 0, then the Ok button adds it; the result of clicking Ok is
            // what the dialog answer returns.
            ClickCell(form, 0, 0);
            return Click(form, "Ok");
        }
    }
}
