/*
 * An editor dialog for the custom value data types behind category values. It changes the
 * CustomDataTypes object it is given directly, adding, replacing, removing and reordering entries
 * through a grid and its buttons. Each change is also recorded in a modifications-info object,
 * which the static opener passes back through its out parameter after the dialog closes, however
 * it was closed. After every change the grid is filled again and focused on a chosen type. The
 * up/down buttons are re-enabled from the current selection so that predefined types keep their
 * places.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using BelviVex.Intervention.BOL;
using Base_Lib.UserControls;

namespace BelviVex.Intervention.Forms {
   public class ModifyCustomDataTypesForm : FormBase {
      private NorvovikGroupBox groupBox_CategoryValueDataTypes;
      private NorvovikButton button_Close;
      private ValueDataTypeGridView gridView_ValueDataTypes;
      private NorvovikButton button_NewValeDataType;
      private NorvovikButton button_MoveDataTypeDown;
      private NorvovikButton button_MoveDataTypeUp;

      /// <summary>
      /// The caller's collection; every edit in this form is applied to it at once, not when the
      /// form closes.
      /// </summary>
      protected CustomDataTypes _customDataTypes;

      protected override void Dispose(Boolean disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Designer generated code

      private void InitializeComponent() {
         this.groupBox_CategoryValueDataTypes = new Base_Lib.UserControls.NorvovikGroupBox();
         this.button_MoveDataTypeDown = new Base_Lib.UserControls.NorvovikButton();
         this.button_MoveDataTypeUp = new Base_Lib.UserControls.NorvovikButton();
         this.button_NewValeDataType = new Base_Lib.UserControls.NorvovikButton();
         this.gridView_ValueDataTypes = new BelviVex.Intervention.Forms.ValueDataTypeGridView();
         this.button_Close = new Base_Lib.UserControls.NorvovikButton();
         this.groupBox_CategoryValueDataTypes.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.gridView_ValueDataTypes)).BeginInit();
         this.SuspendLayout();
         // 
         // groupBox_CategoryValueDataTypes
         // 
         this.groupBox_CategoryValueDataTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.groupBox_CategoryValueDataTypes.Controls.Add(this.button_MoveDataTypeDown);
         this.groupBox_CategoryValueDataTypes.Controls.Add(this.button_MoveDataTypeUp);
         this.groupBox_CategoryValueDataTypes.Controls.Add(this.button_NewValeDataType);
         this.groupBox_CategoryValueDataTypes.Controls.Add(this.gridView_ValueDataTypes);
         this.groupBox_CategoryValueDataTypes.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
         this.groupBox_CategoryValueDataTypes.Location = new System.Drawing.Point(7, 7);
         this.groupBox_CategoryValueDataTypes.Name = "groupBox_CategoryValueDataTypes";
         this.groupBox_CategoryValueDataTypes.Size = new System.Drawing.Size(877, 316);
         this.groupBox_CategoryValueDataTypes.TabIndex = 0;
         this.groupBox_CategoryValueDataTypes.TabStop = false;
         this.groupBox_CategoryValueDataTypes.Text = "Category value data types";
         // 
         // button_MoveDataTypeDown
         // 
         this.button_MoveDataTypeDown.Image = Resource.down_arrow;
         this.button_MoveDataTypeDown.Location = new System.Drawing.Point(5, 103);
         this.button_MoveDataTypeDown.Name = "button_MoveDataTypeDown";
         this.button_MoveDataTypeDown.Size = new System.Drawing.Size(29, 36);
         this.button_MoveDataTypeDown.TabIndex = 32;
         this.button_MoveDataTypeDown.Click += new System.EventHandler(this.button_MoveDataTypeUpDown_Click);
         // 
         // button_MoveDataTypeUp
         // 
         this.button_MoveDataTypeUp.Image = Resource.up_arrow;
         this.button_MoveDataTypeUp.Location = new System.Drawing.Point(5, 61);
         this.button_MoveDataTypeUp.Name = "button_MoveDataTypeUp";
         this.button_MoveDataTypeUp.Size = new System.Drawing.Size(29, 36);
         this.button_MoveDataTypeUp.TabIndex = 31;
         this.button_MoveDataTypeUp.Click += new System.EventHandler(this.button_MoveDataTypeUpDown_Click);
         // 
         // button_NewValeDataType
         // 
         this.button_NewValeDataType.Location = new System.Drawing.Point(36, 25);
         this.button_NewValeDataType.Name = "button_NewValeDataType";
         this.button_NewValeDataType.Size = new System.Drawing.Size(123, 30);
         this.button_NewValeDataType.TabIndex = 30;
         this.button_NewValeDataType.Text = "New Data Type";
         this.button_NewValeDataType.Click += new System.EventHandler(this.button_NewValeDataType_Click);
         // 
         // gridView_ValueDataTypes
         // 
         this.gridView_ValueDataTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.gridView_ValueDataTypes.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
         this.gridView_ValueDataTypes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.gridView_ValueDataTypes.Location = new System.Drawing.Point(37, 61);
         this.gridView_ValueDataTypes.Name = "gridView_ValueDataTypes";
         this.gridView_ValueDataTypes.Size = new System.Drawing.Size(834, 249);
         this.gridView_ValueDataTypes.TabIndex = 0;
         this.gridView_ValueDataTypes.CellClick += new BelviVex.Intervention.Forms.ValueDataTypeGridView.ValueDataTypeGridViewCellEventHandler(this.gridView_ValueDataTypes_CellClick);
         this.gridView_ValueDataTypes.SelectionChanged += new System.EventHandler(this.gridView_ValueDataTypes_SelectionChanged);
         // 
         // button_Close
         // 
         this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.button_Close.Location = new System.Drawing.Point(776, 329);
         this.button_Close.Name = "button_Close";
         this.button_Close.Size = new System.Drawing.Size(107, 30);
         this.button_Close.TabIndex = 1;
         this.button_Close.Text = "Close";
         this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
         // 
         // ModifyCustomDataTypesForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(892, 366);
         this.Controls.Add(this.button_Close);
         this.Controls.Add(this.groupBox_CategoryValueDataTypes);
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(900, 390);
         this.Name = "ModifyCustomDataTypesForm";
         this.RightToLeftLayout = true;
         this.Text = "Customize Category Values";
         this.groupBox_CategoryValueDataTypes.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.gridView_ValueDataTypes)).EndInit();
         this.ResumeLayout(false);

      }

      #endregion

      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Collects inserted, modified and deleted ids and the order-changed flag over the whole
      /// session; it is returned whether or not anything changed.
      /// </summary>
      protected CategorySchemaPanel.CustomDataTypeModificationsInfo _customDataTypeModificationsInfo = new CategorySchemaPanel.CustomDataTypeModificationsInfo();

      // --------------------
      #region Private members and constructors...
      // --------------------

      protected ModifyCustomDataTypesForm(CustomDataTypes customDataTypes) {
         InitializeComponent();

         _customDataTypes = customDataTypes;

         InitControlsAtRuntime();
      }

      protected override Boolean ShouldHideOpeningForm {
         get {
            return false;
         }
      }

      #endregion

      // --------------------
      #region Public functions and properties
      // --------------------

      public static void OpenModifyCustomDataTypesForm(CustomDataTypes customDataTypes,
                                                       out CategorySchemaPanel.CustomDataTypeModificationsInfo customDataTypeModificationsInfo) {
         ModifyCustomDataTypesForm modifyCustomDataTypesForm = new ModifyCustomDataTypesForm(customDataTypes);
         modifyCustomDataTypesForm.ShowDialog();

         // No OK/Cancel distinction is made: whatever was recorded is handed back, and the
         // collection has already been changed.
         customDataTypeModificationsInfo = modifyCustomDataTypesForm._customDataTypeModificationsInfo;
      }

      #endregion

      // --------------------
      #region Implementation of protected interface methods...
      // --------------------

      protected void InitControlsAtRuntime() {
         //First create and init the ValueDataTypeGridView...
         gridView_ValueDataTypes.InitValueDataTypeGridView(ValueDataTypeGridView.GridViewType.CreateModifyDataTypes, _customDataTypes, null);
      }

      #endregion

      // --------------------
      #region Event handlers...
      // --------------------

      private void button_Close_Click(Object sender, EventArgs e) {
         this.Close();
      }

      private void button_NewValeDataType_Click(Object sender, EventArgs e) {
         CustomDataType newDataType = CreateModifyValueDataTypeForm.OpenCreateValueDataTypeForm(false);
         if (newDataType != null) {
            // The new type gets an ordering value one above that of the item at the last index;
            // for example, if that item has 7, the new one gets 8.
            newDataType.OrderingValue = _customDataTypes.DataTypes.GetItemAt(_customDataTypes.DataTypes.Count - 1).OrderingValue + 1;
            _customDataTypes.DataTypes.Add(newDataType);
            _customDataTypeModificationsInfo.AddInsertedDataType(newDataType.Id);
            // The grid is filled again and focused on the new type so that the user sees the added
            // row.
            gridView_ValueDataTypes.PopulateFromCustumDataTypes(newDataType);
         }
      }

      private void button_MoveDataTypeUpDown_Click(Object sender, EventArgs e) {
         //If neither one of the two buttons, exit...
         if (!((sender == button_MoveDataTypeUp) || (sender == button_MoveDataTypeDown)))
            return;

         // Pressing the Up button gives an offset of -1: with row 3 selected, Up swaps it with row
         // 2, and Down swaps it with row 4.
         Boolean isMovingDown = sender == button_MoveDataTypeUp;
         Int32 selectedCustomDataTypeOrderNum = gridView_ValueDataTypes.SelectedRows[0].Index;
         Int32 swapedCustomDataTypeOrderNum = selectedCustomDataTypeOrderNum + (isMovingDown ? -1 : 1);

         // Up on the first row gives -1 here and the method does nothing.
         if ((swapedCustomDataTypeOrderNum < 0) || (selectedCustomDataTypeOrderNum >= gridView_ValueDataTypes.DataSource.Count))
            return;

         // Recorded before the swap so the caller knows to reread the ordering.
         _customDataTypeModificationsInfo.DataTypesOrderChanged = true;

         // Both types are taken from the grid rows before the data source is cleared, because the
         // rows are gone after Clear.
         CustomDataType selectedCustomDataType = gridView_ValueDataTypes.DataSource[selectedCustomDataTypeOrderNum].CustomDataType;
         CustomDataType swapedCustomDataType = gridView_ValueDataTypes.DataSource[swapedCustomDataTypeOrderNum].CustomDataType;
         gridView_ValueDataTypes.DataSource.Clear();

         _customDataTypes.DataTypes.SwapDataTypes(selectedCustomDataType, swapedCustomDataType);

         //Assuming the custumValueDataType has been inserted at the proper ordering position....
         gridView_ValueDataTypes.PopulateFromCustumDataTypes(selectedCustomDataType);
         // The moved row now has different neighbours, so which buttons are allowed must be worked
         // out again.
         SetEnabledStateOfDataTypeUpDownButtons();
      }

      /// <summary>
      /// Predefined types never move, and a user type cannot be swapped with a predefined
      /// neighbour. For example, with rows [predefined, predefined, A, B] and A selected at row 2,
      /// Up is disabled because row 1 is predefined, and Down is enabled because B is not
      /// predefined.
      /// </summary>
      protected void SetEnabledStateOfDataTypeUpDownButtons() {
         if (gridView_ValueDataTypes.SelectedRows.Count == 0) {
            button_MoveDataTypeUp.Enabled = false;
            button_MoveDataTypeDown.Enabled = false;
         }
         else if (gridView_ValueDataTypes.SelectedRows.Count >= 1) {
            Int32 selectedCustomDataTypeOrder = gridView_ValueDataTypes.SelectedRows[0].Index;
            CustomDataType curSelectedCustDataType = gridView_ValueDataTypes.DataSource[selectedCustomDataTypeOrder].CustomDataType;
            if (curSelectedCustDataType.IsPredefinedType) {
               //Cannot move predefined types...
               button_MoveDataTypeUp.Enabled = false;
               button_MoveDataTypeDown.Enabled = false;
            }
            else {
               CustomDataType neighbourCustDataType;
               if (selectedCustomDataTypeOrder > 0) {
                  neighbourCustDataType = gridView_ValueDataTypes.DataSource[selectedCustomDataTypeOrder - 1].CustomDataType;
                  button_MoveDataTypeUp.Enabled = !neighbourCustDataType.IsPredefinedType;
               }
               else {
                  // The first row has nothing above it.
                  button_MoveDataTypeUp.Enabled = false;
               }

               //Check for the value data type below the selected one...
               if (selectedCustomDataTypeOrder < (gridView_ValueDataTypes.DataSource.Count - 1)) {
                  neighbourCustDataType = gridView_ValueDataTypes.DataSource[selectedCustomDataTypeOrder + 1].CustomDataType;
                  button_MoveDataTypeDown.Enabled = !neighbourCustDataType.IsPredefinedType;
               }
               else {
                  // The last row has nothing below it.
                  button_MoveDataTypeDown.Enabled = false;
               }
            }
         }
      }

      private void gridView_ValueDataTypes_SelectionChanged(Object sender, EventArgs e) {
         SetEnabledStateOfDataTypeUpDownButtons();
      }

      private void gridView_ValueDataTypes_CellClick(Object sender, BelviVex.Intervention.Forms.ValueDataTypeGridView.ValueDataTypeGridViewCellEventArgs e) {
         // The clicked row's type is looked up first; only the modify and delete button columns
         // act on it.
         CustomDataType curDataTypeRow = gridView_ValueDataTypes.DataSource[e.RowIndex].CustomDataType;

         if (e.Column == ValueDataTypeGridView.ColumnNames.ModifyDataTypeButton) {
            //Handle modify data type button...
            if (curDataTypeRow.IsPredefinedType) {
               CustomMessageBox.Show("This value data type cannot be modified, since this is a predefinied data type!", 
                                     "Value data type cannot be deleted...");
            }
            else {
               CustomDataType curDataType = CreateModifyValueDataTypeForm.OpenModifyValueDataTypeForm(curDataTypeRow, false);
               if (curDataType != null) {
                  // The edited type replaces the old one by removing the old id and adding the
                  // object the edit dialog returned; the modification is recorded under the old
                  // id.
                  _customDataTypes.DataTypes.Remove(curDataTypeRow.Id);
                  _customDataTypes.DataTypes.Add(curDataType);
                  _customDataTypeModificationsInfo.AddModifiedDataType(curDataTypeRow.Id);
                  gridView_ValueDataTypes.PopulateFromCustumDataTypes(curDataType);
               }
            }
         }
         else if (e.Column == ValueDataTypeGridView.ColumnNames.DeleteDataTypeButton) {
            //Handle delete data type button...
            DialogResult result = DialogResult.Cancel;
            StringBuilder messageBuilder = new StringBuilder(1000);
            if (curDataTypeRow.IsPredefinedType) {
               CustomMessageBox.Show("This value data type cannot be deleted, since this is a predefinied data type!",
                                     "Value data type cannot be deleted...");
            }
            else {
               messageBuilder.Append("Are you sure you want to delete the selected value data type?");
               messageBuilder.Append(Environment.NewLine);
               messageBuilder.Append("Note, if you click the Yes button, all the values in intervention plans and/or questionnaires, associated with this data type will be lost!");
               result = CustomMessageBox.Show(messageBuilder.ToString(), "Deleting values data type...", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
               if (result == DialogResult.Yes) {
                  // The type to focus after the deletion is picked before removing it: the
                  // previous row if the last row is deleted, otherwise the next one. With 5 rows,
                  // deleting row 4 focuses row 3, and deleting row 1 focuses row 2.
                  CustomDataType newFocusedCustomDataType = gridView_ValueDataTypes.DataSource[e.RowIndex ==(gridView_ValueDataTypes.DataSource.Count - 1) ? e.RowIndex - 1 : e.RowIndex + 1].CustomDataType;
                  _customDataTypes.DataTypes.Remove(curDataTypeRow.Id);
                  // Recorded so the caller can drop values that used this type, which the
                  // confirmation text warns will be lost.
                  _customDataTypeModificationsInfo.AddDeletedDataType(curDataTypeRow.Id);
                  gridView_ValueDataTypes.PopulateFromCustumDataTypes(newFocusedCustomDataType);
               }
            }
         }
      }
      #endregion
   }
}
