/*
 * A modal dialog that lets the user pick where a category schema should be copied or moved. The
 * constructor clones the source schema and hands both the source and the clone to a read-only
 * preview panel and to a destination tree. The tree reports each destination choice through an
 * event, and the form keeps the latest one. The static opener shows the dialog and returns that
 * choice, or null unless the dialog closed with OK. The form also supplies fixed display settings
 * to the preview panel through the panel's user interface.
 */
using System;
using System.Windows.Forms;
using BelviVex.Intervention.BOL;
using Base_Lib.UserControls;

namespace BelviVex.Intervention.Forms {
   public class CopiedCategorySchemaDestSelectorForm : FormBase, CategorySchemaPanel.CategorySchemaPanelUser {
      private NorvovikButton button_CopyCategory;
      private NorvovikButton button_Cancel;
      private NorvovikGroupBox groupBox_Destination;
      private NorvovikGroupBox groupBox_CopiedCategory;
      private CategorySchemaPanel categorySchemaPanel;
      private CopiedCategorySchemaDestSelectorTreeView copiedCategorySchemaDestSelectorTreeView;
      private NorvovikLabelValue_M labelValue_Instructions;

      /// <summary>
      /// The schema the user chose to copy or move; it is passed to the tree but is not changed
      /// here.
      /// </summary>
      protected IntervPlanQuestCategorySchema _categorySchema_Src;
      /// <summary>
      /// A clone built in the constructor; the preview panel shows it and the tree receives it
      /// alongside the source.
      /// </summary>
      protected IntervPlanQuestCategorySchema _categorySchema_Copy;
      protected Boolean _isCutPasteOperation;
      protected Boolean _copyAlsoSubcategories;
      /// <summary>
      /// Holds the last destination reported by the tree and is what the opener returns; it stays
      /// null until the user picks a node.
      /// </summary>
      protected CategorySchemaNewLocationInfo _categorySchemaNewLocationInfo;

      protected override void Dispose(Boolean disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Designer generated code

      private void InitializeComponent() {
         this.button_CopyCategory = new Base_Lib.UserControls.NorvovikButton();
         this.button_Cancel = new Base_Lib.UserControls.NorvovikButton();
         this.groupBox_Destination = new Base_Lib.UserControls.NorvovikGroupBox();
         this.copiedCategorySchemaDestSelectorTreeView = new BelviVex.Intervention.Forms.CopiedCategorySchemaDestSelectorTreeView();
         this.groupBox_CopiedCategory = new Base_Lib.UserControls.NorvovikGroupBox();
         this.categorySchemaPanel = new BelviVex.Intervention.Forms.CategorySchemaPanel();
         this.labelValue_Instructions = new Base_Lib.UserControls.NorvovikLabelValue_M();
         this.groupBox_Destination.SuspendLayout();
         this.groupBox_CopiedCategory.SuspendLayout();
         this.SuspendLayout();
         // 
         // button_CopyCategory
         // 
         this.button_CopyCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.button_CopyCategory.Location = new System.Drawing.Point(658, 526);
         this.button_CopyCategory.Name = "button_CopyCategory";
         this.button_CopyCategory.Size = new System.Drawing.Size(109, 30);
         this.button_CopyCategory.TabIndex = 1;
         this.button_CopyCategory.Text = "Copy Category";
         this.button_CopyCategory.Click += new System.EventHandler(this.button_CopyCategory_Click);
         // 
         // button_Cancel
         // 
         this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.button_Cancel.Location = new System.Drawing.Point(771, 526);
         this.button_Cancel.Name = "button_Cancel";
         this.button_Cancel.Size = new System.Drawing.Size(109, 30);
         this.button_Cancel.TabIndex = 2;
         this.button_Cancel.Text = "Cancel";
         this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
         // 
         // groupBox_Destination
         // 
         this.groupBox_Destination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.groupBox_Destination.Controls.Add(this.labelValue_Instructions);
         this.groupBox_Destination.Controls.Add(this.copiedCategorySchemaDestSelectorTreeView);
         this.groupBox_Destination.Location = new System.Drawing.Point(3, 132);
         this.groupBox_Destination.Name = "groupBox_Destination";
         this.groupBox_Destination.Size = new System.Drawing.Size(877, 388);
         this.groupBox_Destination.TabIndex = 3;
         this.groupBox_Destination.TabStop = false;
         this.groupBox_Destination.Text = "Select category into which to copy";
         // 
         // copiedCategorySchemaDestSelectorTreeView
         // 
         this.copiedCategorySchemaDestSelectorTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.copiedCategorySchemaDestSelectorTreeView.BackColor = System.Drawing.Color.White;
         this.copiedCategorySchemaDestSelectorTreeView.Location = new System.Drawing.Point(6, 43);
         this.copiedCategorySchemaDestSelectorTreeView.Name = "copiedCategorySchemaDestSelectorTreeView";
         this.copiedCategorySchemaDestSelectorTreeView.Size = new System.Drawing.Size(864, 340);
         this.copiedCategorySchemaDestSelectorTreeView.TabIndex = 6;
         this.copiedCategorySchemaDestSelectorTreeView.CopiedCategorySchemaDestinationChangedEvent += new BelviVex.Intervention.Forms.CopiedCategorySchemaDestSelectorTreeView.CopiedCategorySchemaDestinationChangedDelegate(this.copiedCategorySchemaDestSelectorTreeView_CopiedCategorySchemaDestinationChangedEvent);
         // 
         // groupBox_CopiedCategory
         // 
         this.groupBox_CopiedCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.groupBox_CopiedCategory.Controls.Add(this.categorySchemaPanel);
         this.groupBox_CopiedCategory.Location = new System.Drawing.Point(3, 5);
         this.groupBox_CopiedCategory.Name = "groupBox_CopiedCategory";
         this.groupBox_CopiedCategory.Size = new System.Drawing.Size(877, 121);
         this.groupBox_CopiedCategory.TabIndex = 7;
         this.groupBox_CopiedCategory.TabStop = false;
         this.groupBox_CopiedCategory.Text = "Copied Category";
         // 
         // categorySchemaPanel
         // 
         this.categorySchemaPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.categorySchemaPanel.BackColor = System.Drawing.Color.White;
         this.categorySchemaPanel.Location = new System.Drawing.Point(6, 19);
         this.categorySchemaPanel.ModifiedCategorySchema = null;
         this.categorySchemaPanel.Name = "categorySchemaPanel";
         this.categorySchemaPanel.SelectedCategorySchema = null;
         this.categorySchemaPanel.Size = new System.Drawing.Size(864, 96);
         this.categorySchemaPanel.TabIndex = 7;
         // 
         // labelValue_Instructions
         // 
         this.labelValue_Instructions.AutoSize = true;
         this.labelValue_Instructions.Location = new System.Drawing.Point(9, 21);
         this.labelValue_Instructions.Name = "label_Instructions";
         this.labelValue_Instructions.Size = new System.Drawing.Size(329, 17);
         this.labelValue_Instructions.TabIndex = 7;
         this.labelValue_Instructions.Text = "Right click on a node and select from the menu.";
         // 
         // CopiedCategorySchemaDestSelectorForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(892, 566);
         this.Controls.Add(this.groupBox_CopiedCategory);
         this.Controls.Add(this.groupBox_Destination);
         this.Controls.Add(this.button_Cancel);
         this.Controls.Add(this.button_CopyCategory);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(600, 550);
         this.Name = "CopiedCategorySchemaDestSelectorForm";
         this.RightToLeftLayout = true;
         this.Text = "Copy Category Schema";
         this.groupBox_Destination.ResumeLayout(false);
         this.groupBox_Destination.PerformLayout();
         this.groupBox_CopiedCategory.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion

      private System.ComponentModel.IContainer components = null;

      // --------------------
      #region Private members and constructors...
      // --------------------

      protected CopiedCategorySchemaDestSelectorForm(IntervPlanQuestCategorySchema copiedCategorySchema,
                                                     Boolean isCutPasteOperation, 
                                                     Boolean copyAlsoSubcategories) {
         InitializeComponent();

         // Starts at None so that closing the window any way other than the OK path leaves a
         // non-OK result, which OnClosed turns into a null location.
         DialogResult = DialogResult.None;

         _isCutPasteOperation = isCutPasteOperation;
         // A move always carries the subcategories, so the caller's flag only counts for a copy.
         _copyAlsoSubcategories = _isCutPasteOperation ? true : copyAlsoSubcategories;
         _categorySchema_Src = copiedCategorySchema;
         // The clone keeps the source's parent; it is given the inverse of the move flag and the
         // subcategory flag, so the copy matches the kind of operation.
         _categorySchema_Copy = IntervPlanQuestCategorySchema.Clone(
                                   _categorySchema_Src,
                                   _categorySchema_Src.ParentCategorySchema,
                                   false,
                                   -1,
                                   !_isCutPasteOperation,
                                   _copyAlsoSubcategories);

         // Must run after the clone exists, because the panel and the tree are both initialised
         // with it.
         InitControlsAtRuntime();
      }

      protected override void OnHandleCreated(EventArgs e) {
         base.OnHandleCreated(e);
         // Focus goes to the tree once the window handle exists, since destinations are chosen
         // there.
         copiedCategorySchemaDestSelectorTreeView.Focus();
      }

      protected override Boolean ShouldHideOpeningForm {
         get {
            return false;
         }
      }

      protected override void OnClosed(EventArgs e) {
         base.OnClosed(e);
         //If the OK button was not pressed...
         if (this.DialogResult != DialogResult.OK) {
            // Cancel, the window's close box and any other non-OK close all clear the choice, so
            // the opener returns null for them.
            _categorySchemaNewLocationInfo = null;
         }
      }

      #endregion

      // --------------------
      #region Public functions and properties
      // --------------------

      public static CategorySchemaNewLocationInfo OpenCategorySchemasTreeForm(IntervPlanQuestCategorySchema copiedCategorySchema,
                                                                              Boolean isUsedForCutPasteOperation,
                                                                              Boolean copyAlsoSubcategories) {
         CopiedCategorySchemaDestSelectorForm categorySchemaPart = new CopiedCategorySchemaDestSelectorForm(copiedCategorySchema, 
                                                                                                            isUsedForCutPasteOperation,
                                                                                                            copyAlsoSubcategories);           
         categorySchemaPart.ShowDialog();

         // The field is read after ShowDialog returns, by which time OnClosed has already cleared
         // it for any non-OK close.
         return categorySchemaPart._categorySchemaNewLocationInfo;
      }

      #endregion

      // --------------------
      #region Implementation of protected interface methods...
      // --------------------

      protected void InitControlsAtRuntime() {
         // The same dialog serves both copy and move, so these texts switch between "Copy"/"copy"
         // and "Move"/"move".
         groupBox_CopiedCategory.Text = String.Format("{0} Category", _isCutPasteOperation ? "Move" : "Copy");
         groupBox_Destination.Text = String.Format("Select category into which to {0}", _isCutPasteOperation ? "move" : "copy");
         button_CopyCategory.Text = String.Format("{0} Category", _isCutPasteOperation ? "Move" : "Copy");

         //Category schema panel...
         categorySchemaPanel.InitCategorySchemaPanel(_categorySchema_Copy, this);
         categorySchemaPanel.ConfigureIntervPlanQuestPanelForCategory();

         copiedCategorySchemaDestSelectorTreeView.Init(_isCutPasteOperation, _copyAlsoSubcategories, _categorySchema_Src, _categorySchema_Copy);
      }
      #endregion

      // --------------------
      #region Event handlers...
      // --------------------

      private void button_Cancel_Click(Object sender, EventArgs e) {
         DialogResult = DialogResult.Cancel;
         this.Close();
      }

      private void button_CopyCategory_Click(Object sender, EventArgs e) {
         // OK is refused until the tree has reported a destination, so a successful close always
         // carries a non-null location.
         if (_categorySchemaNewLocationInfo == null) {
            CustomMessageBox.Show(String.Format("Please right click on one of the nodes and select from the menu to specify the " +
                                                "location, where the category should be {0}!", _isCutPasteOperation ? "moved" : "copied"), 
                                 "Specify category location...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }
         else {
            DialogResult = DialogResult.OK;
            this.Close();
         }
      }

      void copiedCategorySchemaDestSelectorTreeView_CopiedCategorySchemaDestinationChangedEvent(Object sender, CopiedCategorySchemaDestSelectorTreeView.CopiedCategorySchemaDestinationChangedEventArgs e) {
         // Each new report overwrites the last one; the user confirms only the most recent choice.
         _categorySchemaNewLocationInfo = e.NewLocationInfo;
      }

      #endregion

      #region Implementation of the CategorySchemaPanel.CategorySchemaPanelUser interface...

      Boolean CategorySchemaPanel.CategorySchemaPanelUser.DisplaySubcategories {
         get {
            // The preview shows subcategories only when they are part of the copy, which is always
            // the case for a move.
            return _copyAlsoSubcategories;
         }
      }

      Boolean CategorySchemaPanel.CategorySchemaPanelUser.IsUsedToDesignPlanQuestSchema {
         get {
            return true;
         }
      }

      Boolean CategorySchemaPanel.CategorySchemaPanelUser.IsPlanQuestSchemaMainDesigner {
         get {
            return false;
         }
      }

      Boolean CategorySchemaPanel.CategorySchemaPanelUser.ShowContextMenuStripOnRightClick {
         get {
            return false;
         }
      }

      Boolean CategorySchemaPanel.CategorySchemaPanelUser.CategoryValueControlsShouldBeDisabled(IntervPlanQuestCategorySchema categorySchema) {
         return false;
      }

      void CategorySchemaPanel.CategorySchemaPanelUser.CustomDataTypesWereModified() {
         //Do nothing...
      }
      #endregion
   }
}
