/*
 * Drives the main window through its jobs on a loaded request file, as xUnit tests. Each test
 * builds a request file with RequestFiles, sets _answer to reply to the dialogs it expects, and
 * calls RunMain, which starts the program's Main in this AppDomain and runs the job once the
 * IntervPlansQuestForm shows. A WinForms timer polls the topmost visible form, records the texts
 * of every other window in _messages, and lets _answer or a plain close dismiss it. Private
 * handlers and protected On* methods are reached by reflection, so the same code runs as on a
 * click. Results are then read back from the request file through Query, the settings file, the
 * shell log, or printed PDFs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Base_Lib.DB;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Printing;
using BelviVex.Printing.Intervention;
using SpirolaDataProviderBase.DB;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace SyroLia.Tests
{
    /// <summary>
    /// The jobs of the main window on a loaded request file, each run through the window's own menu and
    /// button handlers as a click runs them. Dialogs on the way are answered as a user would. Each test has
    /// its own settings (XDG_DATA_HOME) and requests folder, and shell stand-ins on PATH that log what they
    /// were asked to open. Print tests need the printer stand-in (stubs/printer.sh).
    /// </summary>
    [Collection("SyroLia main window")]
    public class SyroLiaJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own unique root,
        /// which Dispose deletes recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrolia-jobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The requests folder, a second folder outside it, the log the shell scripts append to,
        /// and the settings file path that RequestFiles.CreateSettings returns.
        /// </summary>
        private readonly string _requests, _elsewhere, _shellLog, _settingsFile;
        /// <summary>
        /// Kept so that Dispose can restore the process-wide variables the constructor overwrites;
        /// a null (unset) value is restored as unset, since SetEnvironmentVariable with null
        /// removes the variable.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _oldPath = Environment.GetEnvironmentVariable("PATH");
        /// <summary>
        /// Texts of each window other than the main one, gathered by AllTexts in the order
        /// RunWindow met them; tests assert on their content and count.
        /// </summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>The test's answer to a dialog: true when it answered it.</summary>
        private Func<Form, bool> _answer = f => false;

        public SyroLiaJobsTests()
        {
            _requests = Path.Combine(_folder, "Requests");
            _elsewhere = Path.Combine(_folder, "Mail");
            Directory.CreateDirectory(_elsewhere);
            // Set before CreateSettings, so that the settings the program looks up are the ones in
            // this test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            _settingsFile = RequestFiles.CreateSettings(_folder);
            // Shell stand-ins as stubs/bin has them, logging into a file.
            string bin = Path.Combine(_folder, "bin");
            _shellLog = Path.Combine(_folder, "shell.log");
            Directory.CreateDirectory(bin);
            foreach (string name in new[] { "explorer.exe", "xdg-open" })
            {
                // Each script appends one line, "name: arguments", to the log; the shell test
                // later sorts and compares these lines.
                File.WriteAllText(Path.Combine(bin, name), "#!/bin/sh\necho \"" + name + ": $*\" >> '" + _shellLog + "'\n");
                // WaitForExit makes sure the execute bit is set before any job could run the
                // script.
                System.Diagnostics.Process.Start("chmod", "+x '" + Path.Combine(bin, name) + "'").WaitForExit();
            }
            // Prepending bin makes these scripts win over any real explorer.exe or xdg-open
            // further along PATH; the colon separator is the Unix one.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + _oldPath);
        }

        public void Dispose()
        {
            // Restored in the reverse role of the constructor; the Collection attribute keeps
            // tests that change these variables from running in parallel.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Environment.SetEnvironmentVariable("PATH", _oldPath);
            // Recursive delete removes the request files, settings, shell scripts and log, and
            // anything else written under the root.
            Directory.Delete(_folder, true);
        }

        #region Running the program

        /// <summary>
        /// Runs the program's Main with the arguments. Once the main window is up, job gets it, then the window is
        /// closed as File > Exit closes it. Dialogs are answered by _answer, else closed; the save-to-default-folder
        /// box leaves the file where it is.
        /// </summary>
        private void RunMain(Action<IntervPlansQuestForm> job, params string[] args)
        {
            // Set on each start, including the second start in tests that restart the program, so
            // it reads this test's settings.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            // ExecuteAssembly runs Main in this same AppDomain, whose static state survives
            // between runs; without forgetting, a restart would reuse the settings cached by an
            // earlier start.
            RequestFiles.ForgetSettingsOfEarlierStarts();
            // The close step only closes a window that is still shown, since a job such as File >
            // Exit may already have closed it; Close runs the window's closing check, whose box
            // the answer below handles.
            RunWindow(typeof(IntervPlansQuestForm).Assembly, args, job, main =>
            {
                if (!main.IsDisposed && main.Visible)
                    main.Close();
            }, top => _answer(top) || top is SaveAssessmentRequestsToDefaultFolderMessageBox && Click(top, "Open from Current Folder", "Leave File in Current Folder"),
                _messages);
        }

        /// <summary>
        /// Runs the program's Main with the arguments and returns its exit code. Once its window T is up, job gets it,
        /// then close closes it. Other windows are answered by answer, else closed; their texts go to messages.
        /// </summary>
        internal static int RunWindow<T>(Assembly program, string[] args, Action<T> job, Action<T> close, Func<Form, bool> answer,
            List<string> messages) where T : Form
        {
            // A job's exception cannot leave the message loop usefully, so it is stored here and
            // rethrown on the test thread after Main returns.
            Exception failure = null;
            bool started = false;
            // Forms already handled: HashSet.Add returns false on a repeat, so a dialog that stays
            // visible over several ticks is answered only once.
            HashSet<Form> answered = new HashSet<Form>();
            // A WinForms timer ticks on the thread that pumps its messages; ExecuteAssembly runs
            // Main on this thread, so ticks come from Main's own loop and may touch the forms
            // directly.
            Timer dialogs = new Timer { Interval = 250 };
            dialogs.Tick += delegate
            {
                // OpenForms keeps forms in the order they opened, so the last visible one is
                // normally the dialog on top.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // Progress windows (printing, saving a PDF) close themselves when done.
                if (top == null || top.GetType().Name == "PrintingDialog" || top.GetType().Name == "AsynchOperProgressForm" || !answered.Add(top))
                    return;
                // Any form that is not the main window type counts as a dialog.
                T window = top as T;
                if (window == null)
                {
                    // The text is recorded before answering, so a dialog that is only closed still
                    // shows up in messages.
                    messages.Add(AllTexts(top));
                    // A false answer closes the dialog; BeginInvoke posts Close to run after this
                    // tick returns rather than inside it.
                    if (!answer(top))
                        top.BeginInvoke((Action)top.Close);
                    return;
                }
                // The main window is not kept in answered; the started flag alone makes the job
                // run once.
                answered.Remove(top);
                if (started)
                    return;
                // Set before the job is scheduled, so ticks arriving before it fires cannot start
                // a second job.
                started = true;
                // The job runs from its own timer, so that this one goes on answering its dialogs.
                Timer once = new Timer { Interval = 50 };
                once.Tick += delegate
                {
                    // Stopped first, so that a job pumping messages is not re-entered by this same
                    // timer.
                    once.Stop();
                    try { job(window); }
                    catch (Exception exc) { failure = exc; }
                    // The window is closed even when the job threw, so Main's loop ends and
                    // ExecuteAssembly returns instead of hanging.
                    close(window);
                };
                once.Start();
            };
            dialogs.Start();
            int exitCode;
            try
            {
                // Returns when Main returns, that is after the main window closed and
                // Application.Run ended; for a void Main the result is 0.
                exitCode = AppDomain.CurrentDomain.ExecuteAssembly(program.Location, args);
            }
            finally
            {
                // Disposed even when Main throws, so this timer cannot tick into a later message
                // loop on this thread, such as the next RunMain.
                dialogs.Dispose();
            }
            // Capture keeps the original stack, so a failed assertion inside the job fails the
            // test at its own line.
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            return exitCode;
        }

        /// <summary>
        /// The PDF that the printer stand-in (cups-pdf) wrote for a job sent since start, once the queue has it;
        /// null if none came within 30 seconds.
        /// </summary>
        internal static string PrintedPdf(DateTime start)
        {
            // The printer writes its PDFs into a PDF folder in the user's home.
            string pdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            string pdf = null;
            // Up to 120 passes with a 250 ms sleep after each, about 30 seconds in all; each pass
            // takes the newest .pdf written at or after start.
            for (int i = 0; i < 120 && pdf == null; i++, Thread.Sleep(250))
                pdf = Directory.Exists(pdfFolder) ? Directory.GetFiles(pdfFolder, "*.pdf").Where(f => File.GetLastWriteTime(f) >= start)
                    .OrderBy(File.GetLastWriteTime).LastOrDefault() : null;
            // A file that has just appeared may still be being written, so a second passes before
            // the caller opens it.
            if (pdf != null)
                Thread.Sleep(1000);
            return pdf;
        }

        /// <summary>The drawing operators of each page of a PDF, as text (the printer stand-in writes text as literal strings).</summary>
        internal static string[] PageContents(string pdf)
        {
            // Import mode opens the file read-only; each page's content streams are merged and
            // unfiltered, and Latin-1 maps each byte to one character, so literal strings in
            // parentheses stay readable for the regexes.
            return PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).Pages.Cast<PdfSharp.Pdf.PdfPage>()
                .Select(page => Encoding.GetEncoding("ISO-8859-1").GetString(page.Contents.CreateSingleContent().Stream.UnfilteredValue)).ToArray();
        }

        /// <summary>Clicks the first of the buttons that the form shows, once the click handler may open dialogs.</summary>
        internal static bool Click(Form form, params string[] texts)
        {
            // Text must match exactly, including any & mnemonic; the button taken is the first
            // match in Find's order, not the first entry of texts.
            Button button = Find<Button>(form).FirstOrDefault(b => b.Visible && texts.Contains(b.Text));
            if (button == null)
                return false;
            // Posted, so the click runs after the current tick returns, and any dialog its handler
            // opens is answered by later ticks.
            form.BeginInvoke((Action)button.PerformClick);
            return true;
        }

        /// <summary>
        /// A mouse click on the button through Mono's message queue, as the X server's click comes; an exception that
        /// leaves its handler goes to Application.ThreadException (BeginInvoke keeps it).
        /// </summary>
        internal static void ClickThroughMessageQueue(Button button)
        {
            // These are internal types of Mono's Windows Forms, looked up by name.
            Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            // The overload is picked by its exact signature: window handle, Msg, wParam, lParam.
            MethodInfo post = xplatUI.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
                null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            // Posting only queues the messages; the button handles them when the loop next pumps,
            // as with a real click, and its own mouse handling raises Click.
            foreach (int message in new[] { 0x0201, 0x0202 })  // the left button down, then up, at the button's corner
                post.Invoke(null, new object[] { button.Handle, Enum.ToObject(msg, message), (IntPtr)1, (IntPtr)0x00010001 });
        }

        /// <summary>Types the file name into the save dialog and saves.</summary>
        private static bool SaveFileAs(Form form, string path)
        {
            // The save dialog is recognised by its caption; false lets a caller's next answer try,
            // as in SaveFileAs(...) || Click(...).
            if (form.Text != "Save As")
                return false;
            // The file-name box is the one of exactly ComboBox type whose text has no "(*." filter
            // pattern; the full path is typed into it.
            Find<ComboBox>(form).First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*.")).Text = path;
            return Click(form, "Save");
        }

        /// <summary>Calls the window's handler of a menu item or button, as its click does.</summary>
        private static void Handle(IntervPlansQuestForm form, string handler)
        {
            try
            {
                // The handlers are private instance methods; they get a null sender and
                // EventArgs.Empty.
                typeof(IntervPlansQuestForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
            }
            catch (TargetInvocationException exc)
            {
                // Unwraps the reflection wrapper, so the test sees the handler's own exception
                // with its stack.
                ExceptionDispatchInfo.Capture(exc.InnerException).Throw();
            }
        }

        /// <summary>A click on a cell of the request list: 0 included, 1 completed, 7 details.</summary>
        internal static void ClickCell(Form form, int column, int row)
        {
            // Calls the grid's protected OnCellClick, which raises CellClick with no mouse
            // position; Single requires exactly one grid on the form.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Find<DataGridView>(form).Single(), new object[] { new DataGridViewCellEventArgs(column, row) });
        }

        /// <summary>The text box loses the focus: the forms take its text then.</summary>
        internal static void Leave(Control textBox)
        {
            // Tests call this after each Text assignment, since the forms read the text when the
            // box loses the focus.
            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(textBox, new object[] { EventArgs.Empty });
        }

        /// <summary>Clicks into a date box of the details form, selects its text and types the keys, as a user does.</summary>
        private static MaskedTextBox TypeDate(Form form, string box, string keys)
        {
            // Focus and SelectAll make the typed keys replace the whole text; each key goes
            // through OnKeyPress, where the mask places it, so "11152025" shows as 11/15/2025.
            MaskedTextBox date = Find<MaskedTextBox>(form).Single(b => b.Name == box);
            date.Focus();
            date.SelectAll();
            foreach (char key in keys)
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(date, new object[] { new KeyPressEventArgs(key) });
            return date;
        }

        /// <summary>The texts of a form and its controls; a message box's message is drawn, not a control.</summary>
        internal static string AllTexts(Control control)
        {
            // The custom message box draws its message, so its private _text field is read by
            // reflection; other controls give only their Text.
            string message = control is Base_Lib.UserControls.CustomMessageBox ? typeof(Base_Lib.UserControls.CustomMessageBox)
                .GetField("_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control) + " " : string.Empty;
            // Recurses into every child, joining all texts with spaces, so callers can search one
            // string with Contains.
            return message + control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(AllTexts));
        }

        internal static IEnumerable<T> Find<T>(Control control) where T : Control
        {
            // Lazy and depth-first: a control's direct children of type T come before any deeper
            // ones, then each child's subtree in turn.
            return control.Controls.OfType<T>().Concat(control.Controls.Cast<Control>().SelectMany(Find<T>));
        }

        internal static DataTable Query(string path, string sql)
        {
            // The request file is opened as an MS Access database; the connection is closed in
            // finally even when the query throws.
            SpirolaDBConnection c = SpirolaDBConnection.OpenSpirolaDBConnection(DBConnectionOptions.CreateMSAccessDBConnOptions(path),
                SpirolaDBConnection.DatabaseType.Unknown);
            try { return HelperDBFunctions.GetDataTable(c, CommandType.Text, sql); }
            finally { SpirolaDBConnection.CloseConnection(c); }
        }

        private string ShellLog
        {
            // Empty until a script has run; the shell test polls this property until enough lines
            // are there.
            get { return File.Exists(_shellLog) ? File.ReadAllText(_shellLog) : string.Empty; }
        }

        #endregion

        #region 1. Details

        /// <summary>
        /// Runs on a plans file and on a questionnaires file; the same dialog answers fit both
        /// details forms.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Details_ChangedValuesFlagsAndComments_AreInTheFileWhenLoadedAgain(bool plans)
        {
            string path = Path.Combine(_requests, "requests.spreq");
            if (plans) RequestFiles.CreatePlansRequestFile(path); else RequestFiles.CreateQuestionnairesRequestFile(path);
            List<string> shownValues = new List<string>();
            // On the details form, each page's values are recorded, then changed: the list
            // offering Monthly, the number list offering 100, and the first request's note.
            _answer = form =>
            {
                if (form is BelviVex.Intervention.Forms.IntervPlans.IntervPlanDetailsForm || form is BelviVex.Intervention.Forms.Questionnaires.QuestionnaireDetailsForm)
                {
                    // Every category page, as Next shows them (a questionnaire has one).
                    for (int page = 0; page < 20; page++)
                    {
                        // Lists are found by their items, not their names: every visible combo
                        // offering Monthly is the list category.
                        foreach (ComboBox list in Find<ComboBox>(form).Where(c => c.Visible && c.Items.Cast<object>().Any(i => i.ToString() == "Monthly")))
                        {
                            shownValues.Add(list.Text);
                            // The index comes from the item's text; the filter above guarantees
                            // Monthly is there, so IndexOf never gives -1.
                            list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("Monthly");
                        }
                        foreach (ComboBox number in Find<ComboBox>(form).Where(c => c.Visible && c.Items.Cast<object>().Any(i => i.ToString() == "100")))
                        {
                            shownValues.Add(number.Text);
                            number.SelectedIndex = number.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("45");
                        }
                        // The text category is found by the note loaded for the first request, so
                        // only that note is changed.
                        foreach (TextBox text in Find<TextBox>(form).Where(t => t.Visible && t.Text == "Note " + RequestFiles.PlanQuest1))
                        {
                            shownValues.Add(text.Text);
                            text.Text = "Note changed";
                            Leave(text);
                        }
                        // The loop ends on the last page, where Next is absent, hidden or
                        // disabled; 20 passes is only an upper bound.
                        Button next = Find<Button>(form).FirstOrDefault(b => b.Text == "&Next");
                        if (next == null || !next.Visible || !next.Enabled) break;
                        next.PerformClick();
                    }
                    // The comments box is found by the comment loaded from the file.
                    TextBox comments = Find<TextBox>(form).Single(t => t.Text == "First request of Anna");
                    comments.Text = "Comment changed";
                    Leave(comments);
                    // Closing makes the form ask whether to save, which the Yes/OK answer below
                    // handles; returning true keeps RunWindow from closing it as well.
                    form.BeginInvoke((Action)form.Close);
                    return true;
                }
                // "Do you want to save ...?" Yes, then the confirmation.
                return Click(form, "Yes", "OK");
            };
            // The details are opened first, then the included and completed boxes of two rows are
            // toggled.
            RunMain(form =>
            {
                ClickCell(form, 7, 0);  // details of the first request
                ClickCell(form, 0, 1);  // the third request, not included: included
                ClickCell(form, 1, 0);  // the first one: completed
            }, path);

            // The values as the file had them when the details opened, in the order the loops
            // above met them.
            Assert.Equal(new[] { "Daily", "30", "Note " + RequestFiles.PlanQuest1 }, shownValues);
            // Table names depend on the file kind, e.g. plans gives "SELECT Comments FROM
            // IntervPlan_Comments WHERE PlanQuestId=...".
            string p = plans ? "IntervPlan" : "Quest", category = plans ? "IntervPlanCategory2" : "QuestCategory";
            Assert.Equal("Comment changed", Query(path, "SELECT Comments FROM " + p + "_Comments WHERE PlanQuestId=" + RequestFiles.PlanQuest1).Rows[0][0]);
            // Convert.ToInt64, since the column may come back from the database as a narrower
            // integer.
            Assert.Equal(RequestFiles.Monthly, Convert.ToInt64(Query(path, "SELECT ListItemId FROM " + category + " WHERE CategorySchemaId="
                + RequestFiles.ListCategory + " AND " + (plans ? "InterventionPlanId" : "QuestId") + "=" + RequestFiles.PlanQuest1).Rows[0][0]));
            // Exactly one row holds the new note, and exactly one the new number.
            Assert.Equal(1, Query(path, "SELECT * FROM " + p + "CatValue_Text WHERE TextValue='Note changed'").Rows.Count);
            Assert.Equal(1, Query(path, "SELECT * FROM " + p + "CatValue_Numeric WHERE NumericValue=45").Rows.Count);

            // Loaded again: the first request is completed, the third one included.
            RunMain(form =>
            {
                // The second start reads the grid's data source, which shows the toggled flags as
                // the program loaded them.
                var loaded = form.PlansQuestSessionManager.IntervPlansQuestGridViewDataSource.Cast<BelviVex.Intervention.BOL.IntervPlanQuest>().ToList();
                Assert.Equal(new[] { true, true, true }, loaded.Select(q => q.IsIncludedInSession));
                Assert.Equal(new[] { true, false, true }, loaded.Select(q => q.IsCompleted));
            }, path);
        }

        [Fact]
        public void Details_DateTypedIntoTheBox_IsInTheFile_ARefusedOneGivesBackTheLoadedDate()
        {
            string path = Path.Combine(_requests, "requests.spreq");
            RequestFiles.CreateQuestionnairesRequestFile(path);
            List<string> shown = new List<string>();
            _answer = form =>
            {
                if (!(form is BelviVex.Intervention.Forms.Questionnaires.QuestionnaireDetailsForm))
                    return Click(form, "Yes", "OK");
                // The digits only: the mask gives the slashes. Each box is left for the next control.
                MaskedTextBox completed = TypeDate(form, "textBox_DateCompleted", "11152025");
                // Month 13 and day 45 cannot form a date, so the form refuses it and puts back the
                // date loaded from the file.
                MaskedTextBox toBeCompleted = TypeDate(form, "textBox_DateToBeCompleted", "13452025");
                // Moving the focus to the comments box makes the date box lose it, which runs the
                // date check before the texts are read.
                Find<TextBox>(form).Single(t => t.Text == "First request of Anna").Focus();
                shown.Add(completed.Text);
                shown.Add(toBeCompleted.Text);
                form.BeginInvoke((Action)form.Close);
                return true;
            };
            RunMain(form => ClickCell(form, 7, 0), path);

            // The first date as typed; the second is the loaded date again.
            Assert.Equal(new[] { "11/15/2025", "06/30/2024" }, shown);
            DataRow saved = Query(path, "SELECT DateCompleted, DateToBeCompleted FROM Quest WHERE QuestId=" + RequestFiles.PlanQuest1).Rows[0];
            Assert.Equal(new DateTime(2025, 11, 15), saved[0]);
            // The refused date left the stored value at RequestFiles.ToBeCompleted.
            Assert.Equal(RequestFiles.ToBeCompleted, saved[1]);
            // A third start checks that the typed date is also loaded back into the grid's data.
            RunMain(form => Assert.Equal(new DateTime(2025, 11, 15), form.PlansQuestSessionManager.IntervPlansQuestGridViewDataSource
                .Cast<BelviVex.Intervention.BOL.IntervPlanQuest>().First().DateCompleted), path);
        }

        [Fact]
        public void Details_PlanWithNoCategoryAtYes_IsNotSaved_TheMessageShows_AndTheProgramGoesOn()
        {
            string path = Path.Combine(_requests, "requests.spreq");
            RequestFiles.CreatePlansRequestFile(path);
            // The bytes before the run, so the last assertion proves nothing was written at all.
            byte[] before = File.ReadAllBytes(path);
            bool refused = false, mainOpen = false;
            Form details = null;
            _answer = form =>
            {
                if (form is BelviVex.Intervention.Forms.IntervPlans.IntervPlanDetailsForm)
                {
                    details = form;
                    // Each level 1 category at Yes set to No, on every page as Next shows them, then Exit.
                    for (int page = 0; page < 20; page++)
                    {
                        // Each combo showing Yes that also offers No is switched to No, which
                        // leaves the plan with no category checked.
                        foreach (ComboBox yesNo in Find<ComboBox>(form).Where(c => c.Visible && c.Text == "Yes" && c.Items.Cast<object>().Any(i => i.ToString() == "No")))
                            yesNo.SelectedIndex = yesNo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("No");
                        Button next = Find<Button>(form).First(b => b.Text == "&Next");
                        if (!next.Visible || !next.Enabled) break;
                        next.PerformClick();
                    }
                    // Clicked through the message queue rather than PerformClick, so an exception
                    // leaving the Exit handler reaches Application.ThreadException as a real
                    // click's would.
                    ClickThroughMessageQueue(Find<Button>(form).First(b => b.Text == "Exit"));
                    return true;
                }
                string texts = AllTexts(form);
                if (texts.Contains("Plan cannot be saved, unless at least one safety or lifestyle category is checked!"))
                {
                    // Plan Details stays open: Exit again, a moment after this box. Should it not close within ten
                    // seconds, the test ends rather than hang.
                    refused = true;
                    // The first tick, 500 ms after this box, clicks Exit again while Plan Details
                    // is open; the twentieth tick, about ten seconds in, stops the timer and ends
                    // the process if Plan Details is still open.
                    int ticks = 0;
                    Timer exitAgain = new Timer { Interval = 500 };
                    exitAgain.Tick += delegate
                    {
                        if (++ticks == 1 && !details.IsDisposed)
                            ClickThroughMessageQueue(Find<Button>(details).First(b => b.Text == "Exit"));
                        else if (ticks == 20)
                        {
                            exitAgain.Dispose();
                            if (Application.OpenForms.Cast<Form>().Contains(details))
                                Environment.FailFast("Plan Details did not close on Exit after the refused save");
                        }
                    };
                    exitAgain.Start();
                }
                // "Do you want to save the plan?" Yes; once refused, No.
                return texts.Contains("Do you want to save") ? Click(form, refused ? "No" : "Yes") : Click(form, "OK");
            };
            RunMain(form =>
            {
                ClickCell(form, 7, 0);
                // Read after the details closed, showing that the main window is still up.
                mainOpen = !form.IsDisposed && form.Visible;
            }, path);

            Assert.True(refused);
            Assert.Equal(2, _messages.Count(m => m.Contains("Do you want to save the plan?")));
            Assert.True(mainOpen);
            // The file is byte for byte as it was created.
            Assert.Equal(before, File.ReadAllBytes(path));
        }

        #endregion

        #region 2. Saving to the default folder, Save As, the box at start and close

        [Fact]
        public void SaveToDefaultFolder_CopiesTheFile_AndTheProgramGoesOnWithTheCopy()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            string copy = Path.Combine(_requests, "copy.spreq");
            // The answer types the copy's path into the Save As dialog.
            _answer = form => SaveFileAs(form, copy);
            RunMain(form =>
            {
                Handle(form, "menuItem_SaveCurrentFileToDefaultLocationAs_Click");
                // After the save, the program works on the copy, not on the first file.
                Assert.Equal(copy, form.CurrentlyLoadedFilePath);
            }, path);

            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(copy));
            // The settings file keeps the loaded file's path as a value attribute.
            Assert.Contains("value=\"" + copy + "\"", File.ReadAllText(_settingsFile));
        }

        [Fact]
        public void SaveAs_CopiesTheFileOutsideTheFolder_AndAtCloseTheBoxOffersTheDefaultFolder()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            string copy = Path.Combine(_elsewhere, "mailed.spreq");
            _answer = form => SaveFileAs(form, copy);
            // Save As writes the copy into a folder outside the requests folder.
            RunMain(form =>
            {
                Handle(form, "menuItem_SaveCurrentFileAs_Click");
                Assert.Equal(copy, form.CurrentlyLoadedFilePath);
            }, path);

            Assert.True(File.Exists(copy));
            // On close the copy lies outside the requests folder: the box, answered "Leave File in Current Folder".
            Assert.Contains(_messages, m => m.Contains("File 'mailed.spreq' is not in default folder") && m.Contains("Leave File in Current Folder"));
        }

        [Fact]
        public void Start_WithFileOutsideTheFolder_SaveIntoDefaultFolder_OpensTheCopy()
        {
            // The file starts outside the requests folder, so the box at start offers to copy it.
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_elsewhere, "plans.spreq"));
            string copy = Path.Combine(_requests, "plans.spreq");
            // SaveFileAs is tried first and gives false for any form that is not Save As; the box
            // at start gets "Save into Default Folder", then Save As gets the copy's path.
            _answer = form => SaveFileAs(form, copy) || Click(form, "Save into Default Folder");
            RunMain(form => Assert.Equal(copy, form.CurrentlyLoadedFilePath), path);

            Assert.True(File.Exists(copy));
            Assert.Contains(_messages, m => m.Contains("You can either open the file from current location"));
            // The box came once, at start: at close the copy is in the requests folder.
            Assert.Single(_messages, m => m.Contains("is not in default folder"));
        }

        [Fact]
        public void Start_WithFileOutsideTheFolder_OpenFromCurrentFolder_LoadsIt()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_elsewhere, "plans.spreq"));
            // With no answer of its own, RunMain's rule clicks "Open from Current Folder" at start
            // and "Leave File in Current Folder" at close, hence the box twice and nothing copied.
            RunMain(form => Assert.Equal(path, form.CurrentlyLoadedFilePath), path);

            Assert.Equal(2, _messages.Count(m => m.Contains("File 'plans.spreq' is not in default folder")));
            Assert.Empty(Directory.GetFiles(_requests));
        }

        [Fact]
        public void SaveIntoFolderThatCannotBeWritten_FailsWithTheSystemsError_AndTheProgramKeepsTheFile()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            // No new file can be created in /proc on Linux, so the copy fails.
            _answer = form => SaveFileAs(form, "/proc/plans.spreq");
            RunMain(form =>
            {
                Handle(form, "menuItem_SaveCurrentFileToDefaultLocationAs_Click");
                // After the failure, the loaded path is unchanged.
                Assert.Equal(path, form.CurrentlyLoadedFilePath);
            }, path);

            // File.Copy's error shows in the library's error box.
            Assert.Contains(_messages, m => m.Contains("/proc/plans.spreq"));
        }

        #endregion

        #region 3. Print preview, print, PDF

        [Fact]
        public void PrintPreview_ShowsThePageOfTheIncludedRequests()
        {
            // A safety assessment's plans, whose list SyroLia printed with a sixth column.
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"), SessionRequestsType.SafetyAssessmentRequests);
            // -1 makes the assertion fail should the preview never be seen.
            int pages = -1;
            ReportTableInfo table = null;
            _answer = form =>
            {
                PrintPreviewDialog preview = form as PrintPreviewDialog;
                if (preview == null) return false;
                // The document's private table list must hold exactly one table.
                pages = ((SpirolaPrintDocument)preview.Document).NumOfPrintedPages;
                table = ((List<ReportTableInfo>)typeof(SpirolaPrintDocumentWithTable).GetField("_reportTables", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(preview.Document)).Single();
                form.BeginInvoke((Action)form.Close);
                return true;
            };
            RunMain(form => Handle(form, "menuItem_PrintPreviewRequests_Click"), path);

            // Each title cell's width must be at least 1 and end within the page: with the table
            // at x 50 and a cell starting 700 from its left, the width may be at most 100.
            Assert.Equal(1, pages);
            // Every printed column has a width of its own, within the Letter page (850 hundredths of an inch).
            Assert.All(table.TitleCellInfos, cell => Assert.InRange(cell.CellWidth, 1, 850 - table.Table_X - cell.Cell_X_FromTableLeft));
        }

        [Fact]
        public void Print_WritesThePageToThePdfPrinter()
        {
            // One second earlier, so a PDF whose file time falls in the same second still counts.
            DateTime start = DateTime.Now.AddSeconds(-1);
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            // Only the Print dialog is answered, with OK; other windows are closed.
            _answer = form => form.Text == "Print" && Click(form, "OK");
            RunMain(form => Handle(form, "menuItem_PrintRequests_Click"), path);

            string pdf = PrintedPdf(start);
            Assert.NotNull(pdf);
            Assert.Equal(1, PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        }

        [Fact]
        public void Print_AListLongerThanAPage_GoesOnOnTheNextPage()
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            // 45 plans more than the file holds by default, 47 in all.
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"), morePlans: 45);
            int pages = 0;
            _answer = form =>
            {
                if (form.Text != "Print") return false;
                // A list that starts again on each page has no end: the job is stopped on its sixth page.
                PrintManager printManager = Application.OpenForms.OfType<IntervPlansQuestForm>().Single().PlansQuestSessionManager.PrintManager;
                ((SpirolaPrintDocument)typeof(PrintManager).GetField("_currNorvovikDocument", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(printManager)).PrintPage += (sender, e) => e.Cancel = ++pages > 5;
                return Click(form, "OK");
            };
            RunMain(form => Handle(form, "menuItem_PrintRequests_Click"), path);

            // The 47 plans, each once and in order, under the titles on each page.
            string pdf = PrintedPdf(start);
            Assert.NotNull(pdf);
            // Each page's literal strings, the text inside parentheses matched lazily, joined into
            // one string per page.
            string[] texts = PageContents(pdf).Select(page => string.Concat(Regex.Matches(page, @"\((.*?)\)").Cast<Match>().Select(m => m.Groups[1].Value))).ToArray();
            Assert.Equal(2, texts.Length);
            Assert.All(texts, text => Assert.Contains("Selected PlansParticipant ID", text));
            // Every plan number from EMP-001 to EMP-047 appears exactly once, in order, across
            // both pages.
            Assert.Equal(Enumerable.Range(1, 47).Select(i => string.Format("EMP-{0:000}", i)),
                texts.SelectMany(text => Regex.Matches(text, @"EMP-\d+").Cast<Match>().Select(m => m.Value)));
        }

        [Fact]
        public void Print_WithNoRequestIncluded_SaysThereIsNothingToPrint()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            RunMain(form =>
            {
                // Clicks the included box of rows 0 and 2; the message asserted below shows that
                // no request is included after them.
                ClickCell(form, 0, 0);
                ClickCell(form, 0, 2);
                Handle(form, "menuItem_PrintRequests_Click");
            }, path);

            // The program's only message is the one saying there is nothing to print.
            Assert.Contains("No request is included, so there is nothing to print!", Assert.Single(_messages));
        }

        [Fact]
        public void SaveToPdf_WritesTheRequestsAndAQuestionnaireWithItsSummaryPage_ThroughPdfSharp()
        {
            string plans = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            string quests = RequestFiles.CreateQuestionnairesRequestFile(Path.Combine(_requests, "quests.spreq"));
            string requestsPdf = Path.Combine(_folder, "requests.pdf"), questPdf = Path.Combine(_folder, "quest.pdf");
            RunMain(form =>
            {
                var manager = form.PlansQuestSessionManager;
                // The documents are built and saved through the print manager directly, with no
                // print dialog.
                var document = (PrintDocument_IntervPlansQuestionnnaires)manager.PrintManager.CreatePrintDocument(PrintManager.PrintedDocumentTypes.IntervPlansQuestionnaires);
                document.InitBeforePrinting(manager.SessionDBConnectionOptions, SpirolaDBConnection.DatabaseType.IntervPlansDB, manager.SessionRequestsType, true, true,
                    new List<PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint> { PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantName },
                    new List<long> { RequestFiles.PlanQuest1, RequestFiles.PlanQuest2 }, manager.SessionInfo.SessionId);
                // SaveDocumentToPDFFile returns true when the PDF was written.
                Assert.True(manager.PrintManager.SaveDocumentToPDFFile(document, requestsPdf));

                // A questionnaire with its summary (cover) page, whose objects DrawSummaryPage looks up.
                var schema = (IntervQuestionnaireSchema)BelviVex.Intervention.DAL.IntervPlanQuestDao.LoadIntervPlanQuestSchema(
                    DBConnectionOptions.CreateMSAccessDBConnOptions(quests), SpirolaDBConnection.DatabaseType.QuistionnairesDB,
                    BelviVex.Intervention.BOL.Session.SessionRequestsType.QuestionnaireRequests, false);
                var quest = (PrintDocument_IntervQuestionnaire)manager.PrintManager.CreatePrintDocument(PrintManager.PrintedDocumentTypes.IntervQuestionnaire);
                // Both flags combined: the summary page and the categories are printed.
                quest.InitBeforePrinting(schema, null, true, null, PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintSummary
                    | PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintCategories, false);
                Assert.True(manager.PrintManager.SaveDocumentToPDFFile(quest, questPdf));
            }, plans);

            // One page for the two chosen requests; two for the questionnaire, its summary page
            // and its categories.
            Assert.Equal(1, PdfSharp.Pdf.IO.PdfReader.Open(requestsPdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
            Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(questPdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        }

        #endregion

        #region 4. Session info

        [Fact]
        public void SessionInfo_ShowsDescriptionStatusAndDates()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            // Session info shows one box; its texts come from the plans file's session.
            RunMain(form => Handle(form, "menuItem_SessionInfo_Click"), path);

            string info = Assert.Single(_messages);
            Assert.Contains("Plan requests of March", info);
            Assert.Contains("Request status: ", info);
            Assert.Contains("Requested creation dates: ", info);
            // The year of the request dates written into the file.
            Assert.Contains("2024", info);
        }

        #endregion

        #region 5. Settings

        [Fact]
        public void DefaultFolderForRequests_IsKeptInTheSettingsFile_AndUsedAfterARestart()
        {
            // The chosen folder does not exist yet; the assertion below shows that the program
            // creates it.
            string chosen = Path.Combine(_folder, "Chosen requests");
            _answer = form =>
            {
                if (!(form is SelectDefaultRequestsFolderForm)) return false;
                Find<TextBox>(form).Single().Text = chosen;
                return Click(form, "Ok");
            };
            // No file argument: the program starts with no request file loaded.
            RunMain(form => Handle(form, "menuItem_DefaultFolderForRequests_Click"));

            Assert.True(Directory.Exists(chosen));
            Assert.Contains("value=\"" + chosen + "\"", File.ReadAllText(_settingsFile));
            string folderAfterRestart = null;
            // This start, after ForgetSettingsOfEarlierStarts, reads the folder back from the
            // settings file.
            RunMain(form => folderAfterRestart = Settings.CurrSettings.RequestsDatabaseFolderPath);
            Assert.Equal(chosen, folderAfterRestart);
        }

        #endregion

        #region 6. Shell: default folder, sent file, user manual

        [Fact]
        public void DefaultFolder_SendFile_UserManual_AskTheShellWithTheirPaths()
        {
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_requests, "plans.spreq"));
            RunMain(form =>
            {
                // Three handlers, each of which starts a shell process through the scripts on
                // PATH.
                Handle(form, "menuItem_OpenDefaultFolder_Click");
                Handle(form, "button_SendRequestsFile_Click");
                Handle(form, "menuItem_UserManual_Click");
            }, path);

            // Sending the file shows one message with the file's name.
            Assert.Contains("Please locate the file 'plans.spreq'", Assert.Single(_messages));
            // The startup folder of the running program, here the test host's.
            string manual = Path.Combine(Application.StartupPath, "User Manual.pdf");
            // Waits up to ten seconds for four pieces: three lines plus the empty string after the
            // last newline.
            for (int i = 0; i < 100 && ShellLog.Split('\n').Length < 4; i++) Thread.Sleep(100);
            // The three shell processes run at the same time, so their lines may come in any order.
            Assert.Equal(new[] { "", "explorer.exe: /root, " + _requests, "explorer.exe: /select, " + path, "xdg-open: " + manual },
                ShellLog.Split('\n').OrderBy(line => line, StringComparer.Ordinal));
        }

        #endregion

        #region 7. Exit

        [Fact]
        public void Exit_RunsTheCloseCheck_AndSavesTheSettings()
        {
            // The file lies outside the requests folder, so the close check shows its box.
            string path = RequestFiles.CreatePlansRequestFile(Path.Combine(_elsewhere, "plans.spreq"));
            RunMain(form =>
            {
                // Clears the box shown at start, so only the one from Exit is counted.
                _messages.Clear();
                // The Exit handler closes the window; RunMain's close step then finds it no longer
                // visible.
                Handle(form, "menuItem_Exit_Click");
            }, path);

            Assert.Contains("Leave File in Current Folder", Assert.Single(_messages));
            // The settings written at exit keep the file's path.
            Assert.Contains("value=\"" + path + "\"", File.ReadAllText(_settingsFile));
        }

        #endregion
    }
}
