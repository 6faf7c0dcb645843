/*
 * Shows the category tree of a plan or questionnaire schema as a CategorySchemaPanel. There is one
 * panel per shown top category, and panels are cached in a dictionary keyed by level and id.
 * InitOnContainerFormOpened must run before anything else: it stores the options and schema,
 * resets category controls and works out whether the schema and object are a plan or a
 * questionnaire. When a questionnaire schema is being designed, it also builds a cover page tab
 * and a questions tab. SelectCategoryPanel then swaps the panel in the questions container and
 * raises CategoryPanelChanged_EventHandler. The control also answers the panel's callback
 * interface, and a static helper decides whether a form may close.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Base_Lib.UserControls;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;



namespace BelviVex.Intervention.Forms
{
  public class IntervPlanQuestDetailsContainer : UserControl, CategorySchemaPanel.CategorySchemaPanelUser
  {
    /// <summary>
    /// Receives the index of the level-1 category now shown, or -1 when the whole root category is
    /// shown in one panel.
    /// </summary>
    public delegate void CategoryPanelChangedEvent (int categoryInd);
    /// <summary>
    /// Keyed by "level:id" of the top category a panel shows, so returning to a category reuses its
    /// panel and state. 20 is only the initial capacity.
    /// </summary>
    protected Dictionary<string, CategorySchemaPanel> _categorySchemaPanels = new Dictionary<string, CategorySchemaPanel>(20);
    protected IntervPlanQuestSchema _currIntervPlanQuestSchema;
    protected IntervPlanSchema _currIntervPlanSchema;
    protected IntervQuestionnaireSchema _currQuestionnaireSchema;

    protected IntervPlanQuest _currIntervPlanQuest;
    protected IntervPlan _currIntervPlan;
    protected IntervQuestionnaire _currQuestionnaire;
    protected bool _displayOneLevel1CategoryAtATime;
    /// <summary>
    /// Negative means no filter. Otherwise it both picks the starting level-1 category and limits
    /// which categories CleanupCategoryControlsInfos resets.
    /// </summary>
    protected int _filteredLevel1CategoryInd;
    protected int _currLevel1CategoryInd;
    protected IntervPlanQuestCategorySchema _topLevelCategorySchema;
    protected CategorySchemaPanel _currCategorySchemaPanel;
    protected QuestionnaireCoverPagePanel _questionnaireCoverPagePanel;
    protected bool _isUsedToDesignPlanQuestSchema;
    protected IntervPlanQuestFormsOptions _intervPlanQuestFormsOptions;
    protected bool _customDataTypesWereModified = false;
    /// <summary>
    /// Set only when a questionnaire schema is designed; that is the only case with a cover page
    /// tab.
    /// </summary>
    protected Control _containerForCoverPage;
    /// <summary>
    /// Either the Questions tab page or this control itself; SelectCategoryPanel clears and refills
    /// it.
    /// </summary>
    protected Control _containerForQuestions;



    /// <summary>
    ///  Constructor
    /// </summary>
    public IntervPlanQuestDetailsContainer()
    {
      InitializeComponent();
      InitControlsAtRuntime();
    }
    protected void InitControlsAtRuntime()
    {

    }



    #region Methods: event-triggering and external communication types of methods

    public event CategoryPanelChangedEvent CategoryPanelChanged_EventHandler;




    public bool CustomDataTypesWereModified
    {
      get
      {
        return _customDataTypesWereModified;
      }
      set
      {
        _customDataTypesWereModified = value;
      }
    }



    public void InitOnContainerFormOpened(
      bool isUsedToDesignPlanQuestSchema,
      bool displayOneLevel1CategoryAtATime,
      int filteredLevel1CategoryInd,
      IntervPlanQuestSchema intervPlanQuestSchema,
      CategoryPanelChangedEvent CategoryPanelChanged_EventHandler,
      IntervPlanQuestFormsOptions intervPlanQuestFormsOptions)
    {
      // Stays -1, showing the whole root, unless one level-1 category is shown at a time.
      int currLevel1CategoryInd = -1;

      _intervPlanQuestFormsOptions = intervPlanQuestFormsOptions;
      this.CategoryPanelChanged_EventHandler = CategoryPanelChanged_EventHandler;
      _currIntervPlanQuestSchema = intervPlanQuestSchema;
      _currIntervPlanQuest = _currIntervPlanQuestSchema.MappedIntervPlanQuest;



      _isUsedToDesignPlanQuestSchema = isUsedToDesignPlanQuestSchema;

      _displayOneLevel1CategoryAtATime = displayOneLevel1CategoryAtATime;
      _filteredLevel1CategoryInd = filteredLevel1CategoryInd;
      if (_displayOneLevel1CategoryAtATime)
      {
        // Example: filter 2 starts at category 2, while filter -1 starts at category 0.
        if (_filteredLevel1CategoryInd < 0)
          currLevel1CategoryInd = 0;
        else
          currLevel1CategoryInd = _filteredLevel1CategoryInd;
      }


      // Reads _filteredLevel1CategoryInd and _currIntervPlanQuestSchema, so it must come after
      // both are assigned above.
      CleanupCategoryControlsInfos();

      _currIntervPlan = null;
      _currQuestionnaire = null;
      _currIntervPlanSchema = null;
      _currQuestionnaireSchema = null;
      // The "as" casts leave at most one of the plan or questionnaire schema fields non-null.
      _currIntervPlanSchema = _currIntervPlanQuestSchema as IntervPlanSchema;
      if (_currIntervPlanSchema != null)
        _currQuestionnaireSchema = null;
      else
        _currQuestionnaireSchema = _currIntervPlanQuestSchema as IntervQuestionnaireSchema;

      // With no mapped object, both _currIntervPlan and _currQuestionnaire stay null.
      if (_currIntervPlanQuest != null)
      {
        _currIntervPlan = _currIntervPlanQuest as IntervPlan;
        if (_currIntervPlan != null)
          _currQuestionnaire = null;
        else
          _currQuestionnaire = _currIntervPlanQuest as IntervQuestionnaire;
      }



      // Only the questionnaire designer gets tabs; in every other case the questions go straight
      // into this control.
      if (isUsedToDesignPlanQuestSchema && _currQuestionnaireSchema != null)
      {
        Base_Lib.UserControls.TabControl tabControl = new Base_Lib.UserControls.TabControl();
        tabControl.Dock = DockStyle.Fill;
        Controls.Add(tabControl);

        //--- tab for cover page of questionnaire
        for (int tabInd = 0; tabInd < 2; tabInd++)
        {
          TabPage tabPage;
          string tabPageTitle;
          // Tab 0 is the cover page and tab 1 holds the questions.
          if (tabInd == 0)
          {
            tabPageTitle = "Cover Page Settings";
            tabPage = new TabPage(tabPageTitle);

            _questionnaireCoverPagePanel = new QuestionnaireCoverPagePanel();
            _questionnaireCoverPagePanel.Dock = DockStyle.Left;
            _questionnaireCoverPagePanel.Location = new Point(0, 0);
            _questionnaireCoverPagePanel.InitQuestionnaireCoverPagePanel(
              _intervPlanQuestFormsOptions.PrintManager,
              _currIntervPlanQuestSchema as IntervQuestionnaireSchema);

            // The minimum scroll size is the panel's size, so the tab scrolls when it is smaller
            // than the panel.
            tabPage.AutoScroll = true;
            tabPage.AutoScrollMinSize = new System.Drawing.Size(
              _questionnaireCoverPagePanel.Width,
              _questionnaireCoverPagePanel.Height);

            tabPage.Controls.Add(_questionnaireCoverPagePanel);
            _containerForCoverPage = tabPage;
          }
          else
          {

            tabPageTitle = "Questions";
            tabPage = new TabPage(tabPageTitle);
            _containerForQuestions = tabPage;
          }


          tabControl.TabPages.Add(tabPage);
        }

        // Opens on the Questions tab rather than the cover page.
        tabControl.SelectedIndex = 1;
      }
      else
      {
        // SelectCategoryPanel clears this container, so any other child of this control is removed
        // when a category is selected.
        _containerForQuestions = this;
      }


      SelectCategoryPanel(currLevel1CategoryInd);
    }
    public void OnPlanQuestSchemaSaved()
    {
      // _questionnaireCoverPagePanel is created only under this same condition in
      // InitOnContainerFormOpened.
      if (_isUsedToDesignPlanQuestSchema && _currQuestionnaireSchema != null)
      {
        _questionnaireCoverPagePanel.OnQuestSchemaSaved();
      }
    }
    public List<List<long>> IdsOfDeletedCategoriesAtLevel
    {
      get
      {
        // Each level-1 category's panel records the categories deleted on it, not only the panel
        // shown now: the ids of all panels are given, level by level.
        List<List<long>> ids = new List<List<long>>();
        foreach (CategorySchemaPanel panel in _categorySchemaPanels.Values)
          for (int level = 0; level < panel.IdsOfDeletedCategoriesAtLevel.Count; level++)
          {
            // A level list is made the first time any panel reaches that depth. Example: if panel
            // A has 2 levels and panel B has 3, the result has 3 lists, and the third holds only
            // ids from B.
            if (level == ids.Count) ids.Add(new List<long>());
            ids[level].AddRange(panel.IdsOfDeletedCategoriesAtLevel[level]);
          }
        return ids;
      }
    }
    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      // Resets the schema's category controls when the window handle goes away, as is also done on
      // each init.
      CleanupCategoryControlsInfos();
    }

    #endregion



    #region Event handler methods

    public void SelectCategoryPanel(int currLevel1CategoryInd)
    {
      _currLevel1CategoryInd = currLevel1CategoryInd;
      // -1 selects the whole root category. Any other value indexes a level-1 child of the root.
      _topLevelCategorySchema = CurrLevel1CategoryInd == -1 ? _currIntervPlanQuestSchema.RootCategorySchema : _currIntervPlanQuestSchema.RootCategorySchema[CurrLevel1CategoryInd];

      // The previous panel leaves the container but stays in _categorySchemaPanels and is not
      // disposed, keeping its deleted-category ids.
      _containerForQuestions.Controls.Clear();
      // Example: a level-1 category with id 57 gets the key "1:57".
      string idStr = string.Format("{0}:{1}", _topLevelCategorySchema.Level, _topLevelCategorySchema.CategorySchemaID);
      if (!_categorySchemaPanels.TryGetValue(idStr, out _currCategorySchemaPanel))
      {
        _currCategorySchemaPanel = new CategorySchemaPanel();
        _currCategorySchemaPanel.InitCategorySchemaPanel(_topLevelCategorySchema, this);
        _categorySchemaPanels.Add(idStr, _currCategorySchemaPanel);
      }

      // Selection and modification state are cleared every time a panel is shown, even a cached
      // one.
      _currCategorySchemaPanel.SelectedCategorySchema = null;
      _currCategorySchemaPanel.ModifiedCategorySchema = null;
      _currCategorySchemaPanel.Dock = DockStyle.Fill;
      _currCategorySchemaPanel.ConfigureIntervPlanQuestPanelForCategory();
      _containerForQuestions.Controls.Add(_currCategorySchemaPanel);

      // Raised only after the new panel is in place, so handlers see the new index and panel.
      if (CategoryPanelChanged_EventHandler != null)
        CategoryPanelChanged_EventHandler(_currLevel1CategoryInd);

      _containerForQuestions.Invalidate(true);
    }
    protected void CleanupCategoryControlsInfos()
    {
      // In the designer, InitOnContainerFormOpened never runs, so there is no schema to reset.
      if (DesignMode) return;

      // A negative filter index resets the controls of the whole root category. Otherwise only
      // that level-1 category is reset.
      if (_filteredLevel1CategoryInd >= 0)
        _currIntervPlanQuestSchema.RootCategorySchema[_filteredLevel1CategoryInd].ResetCategoryControls(false, true);
      else
        _currIntervPlanQuestSchema.RootCategorySchema.ResetCategoryControls(false, true);
    }

    #endregion



    #region Get-Set properties and computed properties

    public IntervPlanQuestCategorySchema TopLevelCategorySchema
    {
      get { return _topLevelCategorySchema; }
    }
    public int FilteredLevel1CategoryInd
    {
      get { return _filteredLevel1CategoryInd; }
    }
    public int CurrLevel1CategoryInd
    {
      get { return _currLevel1CategoryInd; }
    }

    #endregion


    #region Static methods

    public delegate bool SavePlanQuestDelegate(bool showConfirmationMessage);
    /// <summary>
    /// Sets formShouldBeClosed false only when a dirty object's prompt is cancelled, or when Yes is
    /// chosen and the save delegate returns false. For example, No closes and clears IsDirty, while
    /// Yes with a successful save also closes and clears it. An object that isn't dirty closes with
    /// no prompt.
    /// </summary>
    public static void TrySavePlanOnFormClosing(
      IntervPlanQuest intervPlanQuest,
      SavePlanQuestDelegate savePlanQuestDelegate,
      out bool formShouldBeClosed)
    {
      formShouldBeClosed = true;
      if (intervPlanQuest.IsDirty)
      {
        DialogResult dialogResult;
        string planQuestTypeStr = (intervPlanQuest is IntervPlan ? "plan" : "questionnaire");
        dialogResult = CustomMessageBox.Show(
          string.Format("Do you want to save the {0}?", planQuestTypeStr),
          string.Format("Saving the {0}...", planQuestTypeStr), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

        // && binds tighter than ||, so the delegate is called only when Yes was chosen.
        if (dialogResult == DialogResult.Cancel || dialogResult == DialogResult.Yes && !savePlanQuestDelegate(true))
        {
          formShouldBeClosed = false;
        }
        else
        {
          intervPlanQuest.IsDirty = false;
        }
      }
    }



    /// <summary>
    /// True only when not called from Sprola and the category is a plan category with a yes/no
    /// type. Its value must also exist with ListItemIdInitial equal to 1; a null ListItemIdInitial
    /// counts as 0, so those controls stay enabled.
    /// </summary>
    bool CategorySchemaPanel.CategorySchemaPanelUser.CategoryValueControlsShouldBeDisabled(
      IntervPlanQuestCategorySchema categorySchema)
    {
      return
        !_intervPlanQuestFormsOptions.IsCalledFromSprola &&
        categorySchema.IsIntervPlanCategorySchema &&
        categorySchema.ValueDataType != null &&
        categorySchema.ValueDataType.IsYesNoType &&
        categorySchema.IntervPlanQuestCategoryValue != null &&
        categorySchema.IntervPlanQuestCategoryValue.ListItemIdInitial.GetValueOrDefault() == 1;
    }
    /// <summary>
    /// The right-click menu appears only while designing a schema.
    /// </summary>
    bool CategorySchemaPanel.CategorySchemaPanelUser.ShowContextMenuStripOnRightClick
    {
      get { return _isUsedToDesignPlanQuestSchema; }
    }
    bool CategorySchemaPanel.CategorySchemaPanelUser.DisplaySubcategories
    {
      get { return true; }
    }
    bool CategorySchemaPanel.CategorySchemaPanelUser.IsUsedToDesignPlanQuestSchema
    {
      get { return _isUsedToDesignPlanQuestSchema; }
    }
    bool CategorySchemaPanel.CategorySchemaPanelUser.IsPlanQuestSchemaMainDesigner
    {
      get { return true; }
    }
    /// <summary>
    /// Called by a panel; the flag can be read and reset through the CustomDataTypesWereModified
    /// property.
    /// </summary>
    void CategorySchemaPanel.CategorySchemaPanelUser.CustomDataTypesWereModified()
    {
      _customDataTypesWereModified = true;
    }
    #endregion





    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is never assigned by InitializeComponent, so this branch does nothing here.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The cached panels of the level-1 categories not shown now are no longer children.
      if (disposing)
      {
        foreach (CategorySchemaPanel panel in _categorySchemaPanels.Values)
          panel.Dispose();
      }
      base.Dispose(disposing);
    }







    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // IntervPlanQuestDetailsContainer_V3_2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Name = "IntervPlanQuestDetailsContainer_V3_2";
      this.Size = new System.Drawing.Size(1004, 674);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
