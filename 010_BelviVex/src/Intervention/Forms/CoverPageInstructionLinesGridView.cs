/*
 * Shows a cover page's instruction lines in a bound grid with one text column and two button
 * columns. InitializeCoverPageInstructionLinesGridView must run first. It stores the source
 * object, applies the grid settings and fills a fresh InstrLineInfoDataSource with one
 * InstrLineInfo per enumerated string. CreateDataGridViewColumn builds each column from its index
 * and binds it by name to an InstrLineInfo property, so the button columns show that class's
 * constant labels.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Base_Lib;
using Base_Lib.Styles;
using Base_Lib.UserControls.GridViews;
using BelviVex.Intervention;
using Base_Lib.Drawing;
using static BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects;

namespace BelviVex.Intervention.Forms
{
	public class CoverPageInstructionLinesGridView : NorvovikAdvancedDataGridView
	{
		protected InstructionsLinesCoverPageObject _instrLinesCoverPageObject;

		public CoverPageInstructionLinesGridView()
		{
		}

		/// <summary>
		/// Each member name becomes a column's DataPropertyName in CreateDataGridViewColumn, so it
		/// must match an InstrLineInfo property exactly.
		/// </summary>
		public enum ColumnNames
		{
			[Description("Instruction Line")]
			InstructionLineText,

			[Description("Modify")]
			ModifyButton,
			[Description("Delete")]
			DeleteButton
		};

		public void InitializeCoverPageInstructionLinesGridView(InstructionsLinesCoverPageObject instrLinesCoverPageObject)
		{
			_instrLinesCoverPageObject = instrLinesCoverPageObject;

			// Initialize the grid with common visualization styles and buttons
			InitializeDataGridView(true, false, true, DataGridViewTriState.True, Base_Lib.Styles.ControlStyles.DataGridViewStylesWithMediumFonts);
			// Only one cell can be selected at a time, and a cell enters edit mode only when code
			// starts it.
			SelectionMode = DataGridViewSelectionMode.CellSelect;
			MultiSelect = false;
			EditMode = DataGridViewEditMode.EditProgrammatically;

			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;

			// A new list replaces any earlier one, so calling this again does not add the lines
			// twice. Each string becomes one row, in enumeration order.
			DataSource = new InstrLineInfoDataSource();

			foreach (String instrLineText in _instrLinesCoverPageObject)
			{
				DataSource.Add(new InstrLineInfo(instrLineText));
			}

		}

		/// <summary>
		/// Must equal the number of ColumnNames members, because each column index is turned into
		/// one of them.
		/// </summary>
		protected override int NumOfColumns
		{
			get { return 3; }
		}

		protected override Type DataSourceType
		{
			get { return typeof(InstrLineInfoDataSource); }
		}

		public override IBindingList CreateBindingListDataSource()
		{
			return new InstrLineInfoDataSource();
		}      

		/// <summary>
		/// Gives a typed view of the base property. The getter casts, so the base source has to be
		/// an InstrLineInfoDataSource, which is also what DataSourceType and
		/// CreateBindingListDataSource name.
		/// </summary>
		public InstrLineInfoDataSource DataSource
		{
			get { return (InstrLineInfoDataSource)base.DataSource; }
			set { base.DataSource = value; }
		}

		protected override DataGridViewColumn CreateDataGridViewColumn(int colInd)
		{
			ColumnNames colEnum = (ColumnNames)HelperFunctions.GetEnumValue(colInd, typeof(ColumnNames));

			DataGridViewColumn col = null;
			DataGridViewTextBoxColumn textCol = null;
			DataGridViewButtonColumn buttCol = null;
			DataGridViewContentAlignment colAlignment = DataGridViewContentAlignment.TopLeft;
			DataGridViewAutoSizeColumnMode autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			int colWidth = 0;
			bool readOnly = true;

			if (colEnum == ColumnNames.InstructionLineText)
			{
				textCol = new DataGridViewTextBoxColumn();
				col = textCol;
				// Fill lets the text column take whatever width is left after the two button
				// columns size to their content.
				autoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

				colAlignment = DataGridViewContentAlignment.TopLeft;
			}
			else if (colEnum == ColumnNames.DeleteButton ||
							 colEnum == ColumnNames.ModifyButton)
			{
				buttCol = new DataGridViewButtonColumn();
				col = buttCol;

				colAlignment = DataGridViewContentAlignment.MiddleCenter;
				autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			}

			// Binding by the enum name ties this column to the InstrLineInfo property of the same
			// name. For example, DeleteButton reads the constant label "Delete".
			col.DataPropertyName = colEnum.ToString();
			col.Name = col.DataPropertyName;
			col.HeaderText = HelperFunctions.EnumToString(colEnum);
			col.ReadOnly = readOnly;
			col.DefaultCellStyle.Alignment = colAlignment;
			col.SortMode = DataGridViewColumnSortMode.NotSortable;

			// colWidth is never raised above 0 in this method, so every column takes the auto-size
			// mode chosen above.
			if (colWidth > 0)
			{
				col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				col.MinimumWidth = colWidth;
				col.Width = colWidth;
			}
			else
			{
				col.AutoSizeMode = autoSizeMode;
			}

			return col;
		}

		#region InstructionLineInfo

		public class InstrLineInfo
		{
			protected string _instructionLineText;

			public InstrLineInfo(String instructionLineText)
			{
				_instructionLineText = instructionLineText;
			}

			public string InstructionLineText
			{
				get { return _instructionLineText; }
				set { _instructionLineText = value; }
			}

			/// <summary>
			/// Read-only labels that the binding shows as button text; they hold no per-row data.
			/// </summary>
			public string DeleteButton
			{
				get { return "Delete"; }
			}

			public string ModifyButton
			{
				get { return "Modify"; }
			}
		}

		public class InstrLineInfoDataSource : BindingList<InstrLineInfo>
		{

			public InstrLineInfoDataSource()
			{ }
		}

		#endregion InstructionLineInfo
	}
}
