/*
 * Runs the host example's designer commands and checks the admin database they work on. Each test
 * starts the host in-process on a per-test admin path and lets a job act on the designer window;
 * the window is then closed with Exit, and other dialogs are answered along the way. The designer
 * is driven partly through its private and protected members, reached by reflection, in the same
 * way a user's right clicks and menu choices drive it. A job that saves waits until the saved box
 * has been seen, because the designer is closed right after the job ends. A second RunDesigner
 * opens the database again to show what was stored, and some tests also query it directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Base_Lib.DB;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Intervention.DAL;
using BelviVex.Intervention.Forms;
using SpirolaDataProviderBase.DB;
using Xunit;

namespace SyroLia.Tests
{
    /// <summary>BelviVex's screens for the main application, as examples/SpirolaHost runs them on its admin database.</summary>
    [Collection("SyroLia main window")]
    public class SpirolaHostTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance, so runs never share an admin database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "syrolia-spirola-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Not created here: the first host run makes it, so a test may end without the folder
        /// existing.
        /// </summary>
        private readonly string _admin;
        /// <summary>
        /// Kept so Dispose can restore the variable that the constructor points at the test folder.
        /// </summary>
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// Dialog texts from all runs; WaitFor polls this list, and some tests clear it between
        /// runs.
        /// </summary>
        private readonly List<string> _messages = new List<string>();

        public SpirolaHostTests()
        {
            _admin = Path.Combine(_folder, "SPIROLA_Admin.mdb");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            // A test that fails before any run leaves no folder to delete.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Runs SpirolaHost with the command on the test's admin database (made from the template at the first run).
        /// Once the designer is up, job gets it, then it is closed as Exit closes it. Other windows are answered by
        /// answer, else closed; their texts go to _messages.
        /// </summary>
        private void RunDesigner(string command, Action<IntervPlanQuestSchemaDesignerForm> job, Func<Form, bool> answer)
        {
            // The admin path comes first and the command second; the run must end with exit code
            // 0.
            Assert.Equal(0, SyroLiaJobsTests.RunWindow(typeof(SpirolaHost.Program).Assembly, new[] { _admin, command }, job,
                designer => SyroLiaJobsTests.Click(designer, "Exit"), answer, _messages));
        }

        /// <summary>The subcategory of the level-1 category that the designer shows (or the shown category itself).</summary>
        private static IntervPlanQuestCategorySchema Shown(IntervPlanQuestSchemaDesignerForm designer, string title)
        {
            // Single fails unless exactly one category panel is visible.
            CategorySchemaPanel panel = SyroLiaJobsTests.Find<CategorySchemaPanel>(designer).Single(p => p.Visible);
            // The panel's level-1 category is read from its private field.
            IntervPlanQuestCategorySchema top = (IntervPlanQuestCategorySchema)typeof(CategorySchemaPanel)
                .GetField("_topLevelCategorySchemaOnPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            // Single throws when no child, or more than one child, has the title.
            return top.Title == title ? top : top.Single(c => c.Title == title);
        }

        /// <summary>The designer's context menu item on the category, as a right click on it and a click on the item.</summary>
        private static void CategoryMenu(IntervPlanQuestSchemaDesignerForm designer, string title, string item)
        {
            CategorySchemaPanel panel = SyroLiaJobsTests.Find<CategorySchemaPanel>(designer).Single(p => p.Visible);
            // Selecting the category first makes the menu handler act on it, as a right click
            // would.
            panel.SelectedCategorySchema = Shown(designer, title);
            // The private menu-item field is passed as the sender, so the shared handler gets the
            // same sender that a real click gives it.
            FieldInfo field = typeof(CategorySchemaPanel).GetField(item, BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                typeof(CategorySchemaPanel).GetMethod("toolStripMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(panel, new object[] { field.GetValue(panel), EventArgs.Empty });
            }
            catch (TargetInvocationException exc)
            {
                // Rethrows the handler's own exception with its stack instead of the reflection
                // wrapper, so a failing test shows the real cause.
                ExceptionDispatchInfo.Capture(exc.InnerException).Throw();
            }
        }

        /// <summary>Waits in the designer's loop until the test's answer saw the box with this title.</summary>
        private void WaitFor(string title)
        {
            // Gives up after 30 seconds without failing; the caller's later asserts then show what
            // is missing.
            DateTime end = DateTime.Now.AddSeconds(30);
            // Matches a box whose texts start with the title, or contain it between spaces when
            // other texts come before it.
            while (!_messages.Any(m => m.StartsWith(title) || m.Contains(" " + title + " ")) && DateTime.Now < end)
            {
                // Pumps the designer's loop, so the save can finish and its box be answered.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void TemplateAdminDB_HoldsOnePlanSchemaWithItsPredefinedCategories_OneQuestSchema_AndThePredefinedDataTypes()
        {
            // A template path inside the test folder, made by the helper rather than by a host
            // run.
            string admin = Path.Combine(_folder, "Template Files", "SPIROLA_Admin.mdb");
            RequestFiles.CreateAdminDatabaseFile(admin);

            // The designers load both schemas from it (first: the connections keep what they read of the file).
            DBConnectionOptions options = DBConnectionOptions.CreateMSAccessDBConnOptions(admin);
            // The schema names must match the template's plan and questionnaire.
            Assert.Equal("Default Intervention Plan Sample", IntervPlanQuestDao.LoadIntervPlanQuestSchema(options,
                SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.IntervPlanAllCategories, true).SchemaName);
            Assert.Equal("Medical Questionnaire", IntervPlanQuestDao.LoadIntervPlanQuestSchema(options,
                SpirolaDBConnection.DatabaseType.SpirolaAdminDB, SessionRequestsType.QuestionnaireRequests, true).SchemaName);

            // The template holds exactly one schema of each kind.
            Assert.Equal(1, SyroLiaJobsTests.Query(admin, "SELECT * FROM IntervPlanSchema").Rows.Count);
            Assert.Equal(1, SyroLiaJobsTests.Query(admin, "SELECT * FROM QuestSchema").Rows.Count);
            // The level-1 category ids of the built-in plan template must equal the file's level-1
            // table ids, both in ascending order.
            IEnumerable<long> level1 = ((IEnumerable<IntervPlanQuestCategorySchema>)IntervPlanSchema.TemplateIntervPlanSchema.RootCategorySchema)
                .Select(c => c.CategorySchemaID);
            Assert.Equal(level1.OrderBy(id => id), SyroLiaJobsTests.Query(admin, "SELECT Id FROM IntervPlanCategory1_Schema ORDER BY Id")
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Id"])));
            CustomDataTypes predefined = new CustomDataTypes();
            predefined.LoadPredefinedCustomDataTypes();
            DataTable types = SyroLiaJobsTests.Query(admin, "SELECT Id FROM DataTypes");
            // Every predefined data type appears exactly once in DataTypes.
            Assert.All(Enumerable.Range(0, predefined.DataTypes.Count), i =>
                Assert.Single(types.Select("Id=" + predefined.DataTypes.GetItemAt(i).Id)));
            // The list item used as Yes exists as well.
            Assert.Single(SyroLiaJobsTests.Query(admin, "SELECT Id FROM ListItems WHERE Id=" + CustomDataTypes.YES_LIST_ITEM.Id).Rows.Cast<DataRow>());
        }

        [Fact]
        public void PlanDesigner_GoesThroughTheCategories_AndASubcategoryAddedAndSaved_ShowsWhenOpenedAgain()
        {
            string level1Texts = null;
            RunDesigner("plan-designer", designer =>
            {
                // Next shows the following level-1 category; DoEvents lets the panel switch before
                // its texts are read.
                SyroLiaJobsTests.Click(designer, "&Next >>");
                Application.DoEvents();
                level1Texts = SyroLiaJobsTests.AllTexts(designer);
                // Returns to the first panel, which holds the category that gets the new
                // subcategory.
                SyroLiaJobsTests.Click(designer, "<<&Previous");
                Application.DoEvents();
                // Opens the category designer, which the answer below fills with a title.
                CategoryMenu(designer, "Repeat pulmonary function test soon:", "_toolStripMenuItem_AddSubcategory");
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            }, form =>
            {
                // Only the category designer is answered; returning false closes any other dialog.
                if (!(form is CategorySchemaDesignerForm))
                    return false;
                TextBox title = SyroLiaJobsTests.Find<TextBox>(form).Single(t => t.Name == "textBox_CategoyTitle");
                title.Text = "Smoking cessation advised";
                // Leave comes before Ok, because the title is checked and taken when the focus
                // leaves it.
                SyroLiaJobsTests.Leave(title);
                return SyroLiaJobsTests.Click(form, "Ok");
            });
            // The second level-1 category shows its own title and not the first panel's category.
            Assert.Contains("Safety intervention:", level1Texts);
            Assert.DoesNotContain("Repeat pulmonary function test:", level1Texts);

            string reopened = null;
            // A second run opens the saved database again and reads all texts.
            RunDesigner("plan-designer", designer => reopened = SyroLiaJobsTests.AllTexts(designer), form => false);
            Assert.Contains("Smoking cessation advised", reopened);
        }

        [Fact]
        public void QuestDesigner_OpensOnTheTemplatesQuestionnaireWithoutCategories()
        {
            string texts = null;
            RunDesigner("quest-designer", designer => texts = SyroLiaJobsTests.AllTexts(designer), form => false);
            // A questionnaire without categories shows only the hint for adding top-level ones.
            Assert.Contains("Right click here to add/delete top level categories", texts);
        }

        [Fact]
        public void QuestDesigner_ACheckboxTableWithARowAdded_AndACoverPageInstructionLineAdded_ShowWhenOpenedAgain()
        {
            const string line = "Bring your hearing aid.";
            RunDesigner("quest-designer", designer =>
            {
                // The hint is the title of the panel's top category, so the table goes in at the
                // top level.
                CategoryMenu(designer, "Right click here to add/delete top level categories, or to change their ordering.", "_toolStripMenuItem_AddCheckboxesTable");
                // Cover Page Settings: a right click on the first instruction lines, Properties.
                TabControl tabs = SyroLiaJobsTests.Find<TabControl>(designer).Single();
                // The cover page panel is looked up once its tab is shown.
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Cover Page Settings");
                QuestionnaireCoverPagePanel cover = SyroLiaJobsTests.Find<QuestionnaireCoverPagePanel>(designer).Single();
                // Repaints the panel before its objects' bounds are read.
                cover.Refresh();
                Base_Lib.Drawing.NorvovikRectangle bounds = cover.QuestSchema.CoverPageObjects.CoverPageObjects.Values
                    .OfType<IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject>().First().BoundsCalculatedOnPrinting;
                // OnMouseDown is protected; a right button press at the centre of the lines'
                // bounds picks them for the context menu.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cover,
                    new object[] { new MouseEventArgs(MouseButtons.Right, 1, bounds.Center_X, bounds.Center_Y, 0) });
                // Properties opens the dialog answered below with a new line.
                cover.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Properties").PerformClick();
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            }, form =>
            {
                // The table's title, a row added on its Subcategories tab (ModifyCheckBoxesTableRowForm), Ok.
                if (form is CategorySchemaDesignerForm)
                    form.BeginInvoke((Action)(() =>
                    {
                        TextBox title = SyroLiaJobsTests.Find<TextBox>(form).Single(t => t.Name == "textBox_CategoyTitle");
                        title.Text = "Hearing";
                        SyroLiaJobsTests.Leave(title);
                        TabControl tabs = SyroLiaJobsTests.Find<TabControl>(form).Single(t => t.Name == "tabControl_CategoryProperties");
                        tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Subcategories");
                        // Add opens the row dialog that the answer fills below.
                        SyroLiaJobsTests.Find<Button>(form).Single(b => b.Name == "button_AddSubcategory").PerformClick();
                        SyroLiaJobsTests.Click(form, "Ok");
                    }));
                // The properties of the instruction lines: Add Instruction Line (AddModifyInstrLineToCoverPageForm), Apply, Close.
                else if (form is CoverPageObjectPropertiesForm)
                    form.BeginInvoke((Action)(() =>
                    {
                        // Add Instruction Line opens the line dialog that the answer fills below.
                        SyroLiaJobsTests.Find<Button>(form).Single(b => b.Text == "Add Instruction Line").PerformClick();
                        SyroLiaJobsTests.Click(form, "Apply");
                        SyroLiaJobsTests.Click(form, "Close");
                    }));
                else if (form is ModifyCheckBoxesTableRowForm || form is AddModifyInstrLineToCoverPageForm)
                    SyroLiaJobsTests.Find<TextBox>(form).First().Text = form is ModifyCheckBoxesTableRowForm ? "Tinnitus" : line;
                else
                    return false;
                // The two posted answers return true and close their own forms; the text dialogs
                // return whether a button was clicked.
                return form is CategorySchemaDesignerForm || form is CoverPageObjectPropertiesForm || SyroLiaJobsTests.Click(form, "OK", "Ok");
            });
            string texts = null;
            IEnumerable<string> lines = null;
            RunDesigner("quest-designer", designer =>
            {
                texts = SyroLiaJobsTests.AllTexts(designer);
                // The instruction lines object enumerates its lines, and the added line must be
                // the last of them.
                lines = SyroLiaJobsTests.Find<QuestionnaireCoverPagePanel>(designer).Single().QuestSchema.CoverPageObjects.CoverPageObjects.Values
                    .OfType<IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject>().First().ToList();
            }, form => false);
            Assert.Contains("Hearing", texts);
            Assert.Contains("Tinnitus", texts);
            Assert.Equal(line, lines.Last());
        }

        [Fact]
        public void CategoryDesigner_TheDataTypesGroupAndItsGrid_StayInsideTheMainTab()
        {
            string bounds = null;
            bool inside = false;
            // Modify Category opens the designer of an existing category, so the layout is checked
            // with real content.
            RunDesigner("plan-designer", designer => CategoryMenu(designer, "Repeat pulmonary function test soon:", "_toolStripMenuItem_ModifyCategory"), form =>
            {
                if (!(form is CategorySchemaDesignerForm))
                    return false;
                Control group = SyroLiaJobsTests.Find<Control>(form).Single(c => c.Name == "groupBoxCategoryValueDatatype");
                Control grid = SyroLiaJobsTests.Find<Control>(form).Single(c => c.Name == "dataGridViewCategoryValueDataType");
                // Each control's bounds are in its parent's client coordinates, so each must lie
                // inside its parent's client area.
                inside = group.Parent.ClientRectangle.Contains(group.Bounds) && group.ClientRectangle.Contains(grid.Bounds);
                // Sizes for the assert message, in case the check fails.
                bounds = "page " + group.Parent.Size + ", group " + group.Bounds + ", grid " + grid.Bounds;
                return SyroLiaJobsTests.Click(form, "Cancel");
            });
            Assert.True(inside, bounds);
        }

        [Fact]
        public void CheckboxTableRow_TheDistanceBoxStandsBesideItsLabel()
        {
            int labelRight = 0, boxLeft = -1;
            RunDesigner("quest-designer", designer => CategoryMenu(designer, "Right click here to add/delete top level categories, or to change their ordering.",
                "_toolStripMenuItem_AddCheckboxesTable"), form =>
            {
                // The table's Subcategories tab, Add (ModifyCheckBoxesTableRowForm), then Cancel on both.
                if (form is CategorySchemaDesignerForm)
                    form.BeginInvoke((Action)(() =>
                    {
                        TabControl tabs = SyroLiaJobsTests.Find<TabControl>(form).Single(t => t.Name == "tabControl_CategoryProperties");
                        tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Subcategories");
                        SyroLiaJobsTests.Find<Button>(form).Single(b => b.Name == "button_AddSubcategory").PerformClick();
                        SyroLiaJobsTests.Click(form, "Cancel");
                    }));
                else if (form is ModifyCheckBoxesTableRowForm)
                {
                    // The label's right edge and the box's left edge are compared as they stand.
                    labelRight = SyroLiaJobsTests.Find<Label>(form).Single(l => l.Text == "Distance from category above:").Right;
                    boxLeft = SyroLiaJobsTests.Find<NumericUpDown>(form).Single().Left;
                    return SyroLiaJobsTests.Click(form, "Cancel");
                }
                // The posted answer closes the category designer with Cancel, so it counts as
                // answered; any other form is closed.
                return form is CategorySchemaDesignerForm;
            });
            Assert.True(boxLeft >= labelRight, "the box at " + boxLeft + ", the label to " + labelRight);
        }

        [Fact]
        public void PlanDesigner_ALevel1TitleWiderThanItsRoom_ShowsWhole()
        {
            // These start values make the assert fail if the job never reads the title.
            int height = 0, lineHeight = 1;
            RunDesigner("plan-designer", designer =>
            {
                // Eight Next clicks reach the level-1 category whose title starts as given below.
                for (int i = 0; i < 8; i++)
                {
                    SyroLiaJobsTests.Click(designer, "&Next >>");
                    Application.DoEvents();
                }
                Label title = SyroLiaJobsTests.Find<Label>(designer).Single(l => l.Visible && l.Text.StartsWith("Clinic Intervention (referral"));
                height = title.Height;
                // The height of the text on a single line in the label's font.
                lineHeight = TextRenderer.MeasureText(title.Text, title.Font).Height;
            }, form => false);
            // More than one line: wrapped at the width it is given.
            Assert.True(height > lineHeight * 3 / 2, "the title is " + height + " pixels high");
        }

        [Fact]
        public void CategoryDesigner_RefusesAnEmptyTitle()
        {
            RunDesigner("plan-designer", designer => CategoryMenu(designer, "Repeat pulmonary function test soon:", "_toolStripMenuItem_AddSubcategory"), form =>
            {
                // The title is checked when the focus leaves it, as on a click on Ok.
                if (form is CategorySchemaDesignerForm)
                {
                    TextBox title = SyroLiaJobsTests.Find<TextBox>(form).Single(t => t.Name == "textBox_CategoyTitle");
                    // Leave is posted while the title is still empty, which brings up the box for
                    // the required field.
                    form.BeginInvoke((Action)(() => SyroLiaJobsTests.Leave(title)));
                    return true;
                }
                // The check's box is closed, then the category designer is left with Cancel.
                form.BeginInvoke((Action)form.Close);
                // The category designer is still open under the box; Single fails if it is not.
                return SyroLiaJobsTests.Click(Application.OpenForms.OfType<CategorySchemaDesignerForm>().Single(), "Cancel");
            });
            Assert.Contains(_messages, m => m.Contains("The value of the field 'Category Title:' is requred!"));
        }

        [Fact]
        public void CustomDataType_MadeThenModifiedWithAListItem_IsSaved()
        {
            // The same job and answer run twice: first they make the type, then, with modify set,
            // they change it.
            bool modify = false;
            int modifyWidth = 0, buttonWidth = 0;
            Action<IntervPlanQuestSchemaDesignerForm> job = designer =>
            {
                // Opens the data types dialog answered below.
                SyroLiaJobsTests.Find<Button>(designer).Single(b => b.Text == "Customize Category Values").PerformClick();
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            };
            Func<Form, bool> answer = form =>
            {
                // Customize Category Values: New Data Type, or Modify on the custom type (the last row); then Close.
                if (form is ModifyCustomDataTypesForm)
                {
                    DataGridView types = SyroLiaJobsTests.Find<DataGridView>(form).Single();
                    // Column 1 holds the Modify buttons; it must be at least as wide as a button's
                    // preferred width.
                    modifyWidth = types.Columns[1].Width;
                    buttonWidth = types.Rows[0].Cells[1].PreferredSize.Width;
                    form.BeginInvoke((Action)(() =>
                    {
                        if (modify)
                            SyroLiaJobsTests.ClickCell(form, 1, types.Rows.Count - 1);
                        else
                            SyroLiaJobsTests.Find<Button>(form).Single(b => b.Text == "New Data Type").PerformClick();
                        SyroLiaJobsTests.Click(form, "Close");
                    }));
                    return true;
                }
                // The type: Modify on its first list item when it is modified, then its name, Ok.
                if (form is CreateModifyValueDataTypeForm)
                {
                    form.BeginInvoke((Action)(() =>
                    {
                        if (modify)
                            SyroLiaJobsTests.ClickCell(form, 1, 0);
                        TextBox name = SyroLiaJobsTests.Find<TextBox>(form).Single(t => t.Name == "textBox_Description");
                        name.Text = modify ? "Smoking history" : "Smoking status";
                        SyroLiaJobsTests.Leave(name);
                        SyroLiaJobsTests.Click(form, "Ok");
                    }));
                    return true;
                }
                if (!(form is ModifyCustomListItemForm))
                    return false;
                // The list item dialog's only box gets the new name.
                SyroLiaJobsTests.Find<TextBox>(form).Single().Text = "Never smoked";
                return SyroLiaJobsTests.Click(form, "OK");
            };
            RunDesigner("plan-designer", job, answer);
            Assert.True(modifyWidth >= buttonWidth, "the Modify buttons are " + modifyWidth + " pixels wide");
            modify = true;
            // Cleared so that WaitFor in the second run waits for its own saved box and not for
            // the first run's.
            _messages.Clear();
            RunDesigner("plan-designer", job, answer);

            // Single: the second run changed the custom type and did not add another one.
            DataRow type = SyroLiaJobsTests.Query(_admin, "SELECT Id, DisplayName FROM DataTypes WHERE IsPredefinedType=0").Rows.Cast<DataRow>().Single();
            Assert.Equal("Smoking history", type["DisplayName"]);
            // The first list item is renamed, and the second keeps its default name.
            Assert.Equal(new[] { "Never smoked", "Choice 2" }, SyroLiaJobsTests.Query(_admin, "SELECT ListItemDisplayName FROM ListItems WHERE ListItemTypeId="
                + type["Id"] + " ORDER BY OrderInList").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void CategoryCopiedIntoAnotherLevel1Category_ShowsThereWhenOpenedAgain_AndDeletedThere_StaysDeleted()
        {
            const string copied = "Repeat pulmonary function test soon:";
            RunDesigner("plan-designer", designer =>
            {
                // Copy opens the destination selector answered below.
                CategoryMenu(designer, copied, "_toolStripMenuItem_CopyCategory");
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            }, form =>
            {
                // A right click on "Safety intervention:" in the tree, "Add as the last subcategory of this category", Copy Category.
                CopiedCategorySchemaDestSelectorTreeView tree = SyroLiaJobsTests.Find<CopiedCategorySchemaDestSelectorTreeView>(form).SingleOrDefault();
                if (tree == null)
                    return false;
                // OnNodeMouseClick is protected; the right click goes to the level-1 node under
                // the tree's root.
                typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] {
                    new TreeNodeMouseClickEventArgs(tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Safety intervention:"), MouseButtons.Right, 1, 0, 0) });
                // The tree's private context menu; its third item is raised through the protected
                // OnItemClicked, as a click would raise it.
                ContextMenuStrip menu = (ContextMenuStrip)typeof(CopiedCategorySchemaDestSelectorTreeView)
                    .GetField("_contextMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree);
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[2]) });
                return SyroLiaJobsTests.Click(form, "Copy Category");
            });

            // Opened again, the copy is under "Safety intervention:" (Next); deleted there, saved from the first category.
            string shown = null, reopened = null;
            // Cleared so WaitFor in this run waits for this run's saved box.
            _messages.Clear();
            RunDesigner("plan-designer", designer =>
            {
                SyroLiaJobsTests.Click(designer, "&Next >>");
                Application.DoEvents();
                shown = SyroLiaJobsTests.AllTexts(designer);
                // Delete asks for confirmation, which the answer below gives with Yes.
                CategoryMenu(designer, copied, "_toolStripMenuItem_DeleteCategory");
                // Back to the first category with Previous, then saved.
                SyroLiaJobsTests.Click(designer, "<<&Previous");
                Application.DoEvents();
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            }, form => SyroLiaJobsTests.Click(form, "Yes"));
            RunDesigner("plan-designer", designer =>
            {
                SyroLiaJobsTests.Click(designer, "&Next >>");
                Application.DoEvents();
                reopened = SyroLiaJobsTests.AllTexts(designer);
            }, form => false);
            Assert.Contains("Safety intervention:", shown);
            Assert.Contains(copied, shown);
            Assert.Contains("Safety intervention:", reopened);
            Assert.DoesNotContain(copied, reopened);
        }

        [Fact]
        public void CategoryDesigner_MovesASubcategoryDownTwice_TheSavedOrderShowsWhenOpenedAgain()
        {
            const string parent = "Repeat pulmonary function test soon:";
            // Titles for the three new subcategories, handed out in the order their dialogs open.
            Queue<string> added = new Queue<string>(new[] { "Hearing protection:", "Eye protection:", "Fit check:" });
            RunDesigner("plan-designer", designer =>
            {
                // Adds three subcategories and then modifies the same parent: "Add" becomes
                // "_toolStripMenuItem_AddSubcategory" and "Modify" becomes
                // "_toolStripMenuItem_ModifyCategory".
                foreach (string item in new[] { "Add", "Add", "Add", "Modify" })
                    CategoryMenu(designer, parent, "_toolStripMenuItem_" + item + (item == "Add" ? "Subcategory" : "Category"));
                SyroLiaJobsTests.Click(designer, "Save");
                WaitFor("Data saved...");
            }, form =>
            {
                if (!(form is CategorySchemaDesignerForm))
                    return false;
                TextBox title = SyroLiaJobsTests.Find<TextBox>(form).Single(t => t.Name == "textBox_CategoyTitle");
                // An empty title marks a new subcategory; Modify opens with the parent's title
                // filled in.
                if (title.Text.Length == 0)
                {
                    title.Text = added.Dequeue();
                    SyroLiaJobsTests.Leave(title);
                    return SyroLiaJobsTests.Click(form, "Ok");
                }
                // Modify Category: on the Subcategories tab the first added one (after the predefined one) goes down twice.
                form.BeginInvoke((Action)(() =>
                {
                    TabControl tabs = SyroLiaJobsTests.Find<TabControl>(form).Single(t => t.Name == "tabControl_CategoryProperties");
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Subcategories");
                    // Lets the tab's grid fill before a row is picked.
                    Application.DoEvents();
                    // Row 1 is the first added subcategory, right after the predefined row 0.
                    SyroLiaJobsTests.Find<SubcategoriesGridView>(form).Single().SelectRow(1);
                    Button down = SyroLiaJobsTests.Find<Button>(form).Single(b => b.Name == "buttonMoveSubcategoryDown");
                    // Two moves down turn predefined, Hearing, Eye, Fit into predefined, Eye, Fit,
                    // Hearing.
                    down.PerformClick();
                    down.PerformClick();
                    SyroLiaJobsTests.Click(form, "Ok");
                }));
                return true;
            });
            IntervPlanQuestCategorySchema reopened = null;
            // A fresh run reads the parent's children in their saved order.
            RunDesigner("plan-designer", designer => reopened = Shown(designer, parent), form => false);
            Assert.Equal(new[] { "Pulmonary function test done:", "Eye protection:", "Fit check:", "Hearing protection:" }, reopened.Select(c => c.Title));
        }
    }
}
