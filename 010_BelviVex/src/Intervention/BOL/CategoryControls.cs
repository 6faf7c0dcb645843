/*
 * Keeps track of the Windows Forms controls that show one category schema, along with the print
 * geometry of each one. CategoryControlInfo pairs a control, which is null for print-only infos,
 * with its schema, its bounds and its printed page, and points the control's Tag back at itself.
 * CategoryControls holds up to five single infos plus two index-parallel lists for list-item
 * checkboxes and labels. AllControlInfos flattens them so that CalculateControlsPositionData can
 * measure the panel area they cover and Dispose can detach and dispose every control. The
 * list-item infos are built on demand and can be removed and rebuilt without touching the single
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Base_Lib.Drawing;
using Base_Lib.UserControls;

namespace BelviVex.Intervention.BOL
{
    /// <summary>
    /// One control of a category schema: the control on a panel (null when only printing), and
    /// the bounds the print layout computes for it. The control's Tag points back to this info.
    /// </summary>
    public class CategoryControlInfo
    {
        protected Control _categoryControl;
        protected IntervPlanQuestCategorySchema _categorySchema;
        /// <summary>
        /// Both rectangles are created up front and exposed only through getters. They are never
        /// null, and layout code changes them in place instead of replacing them.
        /// </summary>
        protected NorvovikRectangle _categoryControlBounds = new NorvovikRectangle();
        protected NorvovikRectangle _categoryControlInnerBounds = new NorvovikRectangle();
        /// <summary>
        /// Stays 0 until the print layout sets it.
        /// </summary>
        protected int _pageNumWhenPrinted;

        public CategoryControlInfo(Control categoryControl, IntervPlanQuestCategorySchema categorySchema)
        {
            _categoryControl = categoryControl;
            _categorySchema = categorySchema;
            // Tag is left alone for print-only infos. Otherwise, code that has only the control
            // can reach this info and its schema through Tag. If the same control is wrapped
            // twice, the last info wins.
            if (categoryControl != null)
            {
                categoryControl.Tag = this;
            }
        }

        public Control CategoryControl
        {
            get { return _categoryControl; }
        }

        public IntervPlanQuestCategorySchema CategorySchema
        {
            get { return _categorySchema; }
        }

        public NorvovikRectangle CategoryControlBounds
        {
            get { return _categoryControlBounds; }
        }

        /// <summary>
        /// The box drawn inside the bounds, e.g. the square of a printed checkbox.
        /// </summary>
        public NorvovikRectangle CategoryControlInnerBounds
        {
            get { return _categoryControlInnerBounds; }
        }

        public int PageNumWhenPrinted
        {
            get { return _pageNumWhenPrinted; }
            set { _pageNumWhenPrinted = value; }
        }
    }

    /// <summary>
    /// The checkbox of one list item.
    /// </summary>
    public class ChekboxCategoryControlInfo : CategoryControlInfo
    {
        public ChekboxCategoryControlInfo(CheckBox checkboxCategoryControl, IntervPlanQuestCategorySchema categorySchema)
            : base(checkboxCategoryControl, categorySchema)
        {
        }

        public CheckBox CheckboxCategoryControl
        {
            // The constructor accepts only a CheckBox, so this cast cannot fail. It returns null
            // for infos built for printing.
            get { return (CheckBox)_categoryControl; }
        }
    }

    /// <summary>
    /// The label of one list item, with its text for printing.
    /// </summary>
    public class LabelCategoryControlInfo : CategoryControlInfo
    {
        protected string _text;

        public LabelCategoryControlInfo(Label labelCategoryControl, string text, IntervPlanQuestCategorySchema categorySchema)
            : base(labelCategoryControl, categorySchema)
        {
            // The text is kept separately because print-only infos have no Label to read it from.
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }
    }

    /// <summary>
    /// The controls of one category schema on a panel or in print: title, value, separator line,
    /// the plan comboboxes and the checkboxes and labels of list items, with the bounding box of
    /// the controls on the panel.
    /// </summary>
    public class CategoryControls : IDisposable
    {
        protected IntervPlanQuestCategorySchema _categorySchema;

        /// <summary>
        /// Each single info stays null until its Add... method runs. AllControlInfos skips the ones
        /// still null.
        /// </summary>
        protected CategoryControlInfo _titleCategoryControlInfo;
        protected CategoryControlInfo _valueCategoryControlInfo;
        protected CategoryControlInfo _horSeperatorLineCategoryControlInfo;
        protected CategoryControlInfo _planWasSuccessfulCategoryControlInfo;
        protected CategoryControlInfo _adherenceToPlanLevelCategoryControlInfo;
        protected List<ChekboxCategoryControlInfo> _checkbxesCategoryControlInfos;
        protected List<LabelCategoryControlInfo> _checkboxLabelCategoryControlInfos;

        /// <summary>
        /// Set only by CalculateControlsPositionData. They read 0 before the first call and keep
        /// their old values after controls move, until it is called again.
        /// </summary>
        protected int _controlsTop;
        protected int _controlsLeft;
        protected int _controlsRight;
        protected int _controlsBottom;

        public CategoryControls(IntervPlanQuestCategorySchema categorySchema)
        {
            _categorySchema = categorySchema;
        }

        public CategoryControlInfo TitleCategoryControlInfo
        {
            get { return _titleCategoryControlInfo; }
        }

        public CategoryControlInfo ValueCategoryControlInfo
        {
            get { return _valueCategoryControlInfo; }
        }

        public CategoryControlInfo HorSeperatorLineCategoryControlInfo
        {
            get { return _horSeperatorLineCategoryControlInfo; }
        }

        public CategoryControlInfo PlanWasSuccessfulCategoryControlInfo
        {
            get { return _planWasSuccessfulCategoryControlInfo; }
        }

        public CategoryControlInfo AdherenceToPlanLevelCategoryControlInfo
        {
            get { return _adherenceToPlanLevelCategoryControlInfo; }
        }

        /// <summary>
        /// Null until CreateListItemCheckboxCategoryControlInfos runs.
        /// </summary>
        public List<ChekboxCategoryControlInfo> CheckbxesCategoryControlInfos
        {
            get { return _checkbxesCategoryControlInfos; }
        }

        public List<LabelCategoryControlInfo> CheckboxLabelCategoryControlInfos
        {
            get { return _checkboxLabelCategoryControlInfos; }
        }

        public int ControlsTop
        {
            get { return _controlsTop; }
        }

        public int ControlsLeft
        {
            get { return _controlsLeft; }
        }

        public int ControlsRight
        {
            get { return _controlsRight; }
        }

        public int ControlsBottom
        {
            get { return _controlsBottom; }
        }

        public void AddCategoryTitleControl(Control control)
        {
            // Each Add... method replaces the info in its slot. All infos share the schema given
            // to the constructor.
            _titleCategoryControlInfo = new CategoryControlInfo(control, _categorySchema);
        }

        public void AddCategoryValueControl(Control control)
        {
            _valueCategoryControlInfo = new CategoryControlInfo(control, _categorySchema);
        }

        public void AddHorSeperatorLineCategoryControl(HorizontalLineControl control)
        {
            _horSeperatorLineCategoryControlInfo = new CategoryControlInfo(control, _categorySchema);
        }

        public void AddPlanWasSuccessfulControl(ComboBox control)
        {
            _planWasSuccessfulCategoryControlInfo = new CategoryControlInfo(control, _categorySchema);
        }

        public void AddAdherenceToPlanLevelControl(ComboBox control)
        {
            _adherenceToPlanLevelCategoryControlInfo = new CategoryControlInfo(control, _categorySchema);
        }

        /// <summary>
        /// One checkbox and one label per list item of the value type, plus one for the unknown
        /// item when the schema offers it (at index NumOfListItems). With createControls false
        /// only the infos are made, for printing.
        /// </summary>
        public void CreateListItemCheckboxCategoryControlInfos(bool createControls)
        {
            // With three list items and HasListItemForUnknown set, itemNames becomes the three
            // names followed by the unknown item's name. That gives four entries, and the unknown
            // item sits at index 3.
            CustomDataType valueDataType = _categorySchema.ValueDataType;
            List<string> itemNames = new List<string>();
            for (int i = 0; i < valueDataType.NumOfListItems; i++)
            {
                itemNames.Add(valueDataType.CustomListItems.GetItemAt(i).ListItemName);
            }
            if (_categorySchema.HasListItemForUnknown)
            {
                itemNames.Add(CustomDataTypes.LIST_ITEM_FOR_UNKNOWN.ListItemName);
            }

            // Both lists are sized to itemNames and filled in the same loop, so the checkbox and
            // label at a given index belong to the same list item.
            _checkbxesCategoryControlInfos = new List<ChekboxCategoryControlInfo>(itemNames.Count);
            _checkboxLabelCategoryControlInfos = new List<LabelCategoryControlInfo>(itemNames.Count);

            foreach (string itemName in itemNames)
            {
                CheckBox checkBox = null;
                Label label = null;
                if (createControls)
                {
                    // Every checkbox is a square whose side comes from the layout manager of the
                    // schema's plan or questionnaire schema.
                    int checkBoxesWidthHeight = _categorySchema.IntervPlanQuestSchema.CategoriesLayoutManager.CheckBoxesWidthHeight;
                    checkBox = new CheckBox();
                    checkBox.Padding = new Padding(0);
                    checkBox.Margin = new Padding(0);
                    checkBox.Size = new Size(checkBoxesWidthHeight, checkBoxesWidthHeight);

                    label = new Label();
                    label.AutoSize = true;
                    label.Font = IntervPlanQuestSchema.GetFontForCategoryElement(_categorySchema,
                        IntervPlanQuestSchema.CategoryElementType.CategoryValue);
                    label.Text = itemName;
                }
                // Infos are added even when createControls is false. Their controls are then null,
                // so CategoryControlInfo leaves Tag alone, and CalculateControlsPositionData and
                // DisposeControl skip them.
                _checkbxesCategoryControlInfos.Add(new ChekboxCategoryControlInfo(checkBox, _categorySchema));
                _checkboxLabelCategoryControlInfos.Add(new LabelCategoryControlInfo(label, itemName, _categorySchema));
            }
        }

        /// <summary>
        /// Removes the list item controls from their parent, disposes them and drops their infos.
        /// </summary>
        public void RemoveListItemCheckboxcategoryControlInfos()
        {
            // The null checks make this harmless before CreateListItemCheckboxCategoryControlInfos
            // has run, and when it is called twice in a row.
            if (_checkbxesCategoryControlInfos != null)
            {
                foreach (CategoryControlInfo controlInfo in _checkbxesCategoryControlInfos)
                {
                    DisposeControl(controlInfo);
                }
            }
            if (_checkboxLabelCategoryControlInfos != null)
            {
                foreach (CategoryControlInfo controlInfo in _checkboxLabelCategoryControlInfos)
                {
                    DisposeControl(controlInfo);
                }
            }
            // Once the lists are null, AllControlInfos and Dispose no longer reach the disposed
            // controls, and CheckbxesCategoryControlInfos returns null until the infos are
            // rebuilt.
            _checkbxesCategoryControlInfos = null;
            _checkboxLabelCategoryControlInfos = null;
        }

        /// <summary>
        /// The box around all controls placed on a panel, in the panel's unscrolled coordinates
        /// (the scroll offset is taken out). All four are 0 when no control is placed.
        /// </summary>
        public void CalculateControlsPositionData()
        {
            // anyControl lets the first placed control set all four sides, so the box is not
            // stretched toward 0,0. For example, controls at left 10 with width 50 and at left 30
            // with width 100 give left 10 and right 130.
            bool anyControl = false;
            int left = 0, top = 0, right = 0, bottom = 0;

            foreach (CategoryControlInfo controlInfo in AllControlInfos())
            {
                Control control = controlInfo.CategoryControl;
                // Controls with no parent, such as print-only infos or controls not yet added to a
                // panel, do not count toward the box.
                if (control == null || control.Parent == null)
                    continue;

                Point scrollOffset = Point.Empty;
                ScrollableControl scrollableParent = control.Parent as ScrollableControl;
                // AutoScrollPosition is zero or negative, so subtracting it undoes the scroll. A
                // control at Top 20 in a panel scrolled down by 100 has Y offset -100, giving
                // controlTop 120.
                if (scrollableParent != null)
                    scrollOffset = scrollableParent.AutoScrollPosition;

                int controlLeft = control.Left - scrollOffset.X;
                int controlTop = control.Top - scrollOffset.Y;
                if (!anyControl || controlLeft < left) left = controlLeft;
                if (!anyControl || controlTop < top) top = controlTop;
                if (!anyControl || controlLeft + control.Width > right) right = controlLeft + control.Width;
                if (!anyControl || controlTop + control.Height > bottom) bottom = controlTop + control.Height;
                anyControl = true;
            }

            // If no control is placed, the locals keep their initial 0, so all four bounds become
            // 0.
            _controlsLeft = left;
            _controlsTop = top;
            _controlsRight = right;
            _controlsBottom = bottom;
        }

        /// <summary>
        /// Removes every control from its parent and disposes it.
        /// </summary>
        public void Dispose()
        {
            // The single infos and their lists stay assigned after this, so the getters still
            // return infos whose controls are now disposed.
            foreach (CategoryControlInfo controlInfo in AllControlInfos())
            {
                DisposeControl(controlInfo);
            }
        }

        protected IEnumerable<CategoryControlInfo> AllControlInfos()
        {
            List<CategoryControlInfo> controlInfos = new List<CategoryControlInfo>();
            // The order is title, value, separator, success, adherence, then the checkboxes, then
            // the labels. A new list is returned, so removing controls from their parents during
            // iteration does not change it.
            CategoryControlInfo[] singleControlInfos = new CategoryControlInfo[] { _titleCategoryControlInfo, _valueCategoryControlInfo,
                _horSeperatorLineCategoryControlInfo, _planWasSuccessfulCategoryControlInfo, _adherenceToPlanLevelCategoryControlInfo };
            foreach (CategoryControlInfo controlInfo in singleControlInfos)
            {
                if (controlInfo != null)
                    controlInfos.Add(controlInfo);
            }
            if (_checkbxesCategoryControlInfos != null)
                controlInfos.AddRange(_checkbxesCategoryControlInfos);
            if (_checkboxLabelCategoryControlInfos != null)
                controlInfos.AddRange(_checkboxLabelCategoryControlInfos);
            return controlInfos;
        }

        protected static void DisposeControl(CategoryControlInfo controlInfo)
        {
            Control control = controlInfo.CategoryControl;
            if (control == null)
                return;
            // The control is taken out of its parent's Controls collection before it is disposed.
            // Print-only infos with a null control return above and are left alone.
            if (control.Parent != null)
                control.Parent.Controls.Remove(control);
            control.Dispose();
        }
    }
}
