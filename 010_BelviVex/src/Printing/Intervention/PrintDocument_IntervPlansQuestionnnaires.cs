/*
 * Prints one table of selected intervention plans or questionnaires, using a caller-chosen set and
 * order of columns. InitBeforePrinting must be called first. It resets the state, records the
 * columns and their positions, loads the rows through PrintDocument_PlansQuestList_DAO and asks
 * for one table. CreateTable builds a PlansQuestReportTableInfo that reads the loaded rows and the
 * column list back from this document. That table lays out a fixed cell width per column and
 * returns each cell's text by row and column position. The summary hooks draw nothing and take no
 * height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using Base_Lib.Drawing;
using BelviVex.Intervention.BOL;
using Base_Lib;
using Base_Lib.DB;
using SpirolaDataProviderBase.DB;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Printing.DAL;
using BelviVex.Intervention.BOL.Questionnaires;


namespace BelviVex.Printing.Intervention
{
	public class PrintDocument_IntervPlansQuestionnnaires : SpirolaPrintDocumentWithTable
	{
		public enum ColumnsToPrint
		{
			[Description("Participant ID")]
			ParticipantId_Company,
			[Description("Participant Name")]
			ParticipantName,
			[Description("Date Created")]
			DateCreated,
			[Description("Date to be Completed")]
			DateToBeCompleted,
			[Description("Date Completed")]
			DateCompleted,
			[Description("Questionnaire to be Completed")]
			QuestToBeCompleted,
			[Description("Comments")]
			Comments
		}

		/// <summary>
		/// _isPlansList picks the table title; _isPlansQuestInSessionList is passed on to the
		/// loader.
		/// </summary>
		protected bool _isPlansList;
		protected bool _isPlansQuestInSessionList;
		protected List<ColumnsToPrint> _printedColumns;
		/// <summary>
		/// Maps each ColumnsToPrint value to its position in _printedColumns, or to -1 when that
		/// column is not printed.
		/// </summary>
		protected int[] _selectedPrintedColumnIndexes;

		/// <summary>
		/// The table's rows. They stay null when the loader returns null, and _plansQuestWereLoaded
		/// then stays false.
		/// </summary>
		protected List<IntervPlanQuest> _drawnIntervPlansQuest = null;
		protected bool _plansQuestWereLoaded = false;

		public PrintDocument_IntervPlansQuestionnnaires(PrintManager printManager)
			: base(printManager)
		{
		}

		/// <summary>
		/// Clears the column choice and the rows so a later InitBeforePrinting starts empty. The
		/// two list flags are not cleared here; InitBeforePrinting sets them again.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			_printedColumns = null;
			_selectedPrintedColumnIndexes = null;

			_drawnIntervPlansQuest = null;
		}

		public void InitBeforePrinting(DBConnectionOptions dbConnectionOptions, SpirolaDBConnection.DatabaseType databaseType,
																		SessionRequestsType sessionRequestsType,
																		bool isPlansList, bool isPlansQuestInSessionList,
																		List<ColumnsToPrint> printedColumns,
																		List<long> plansQuestIds, long? sessionId)
			
		{
			Reset();

			_isPlansList = isPlansList;
			_isPlansQuestInSessionList = isPlansQuestInSessionList;
			_printedColumns = printedColumns;
			// One slot per enum member, each set to -1 first. With printedColumns [DateCompleted,
			// ParticipantName], slot 4 becomes 0, slot 1 becomes 1 and the other five stay -1. If
			// a column is listed twice, the later position wins.
			_selectedPrintedColumnIndexes = new int[Enum.GetValues(typeof(ColumnsToPrint)).Length];
			for (int i = 0; i < _selectedPrintedColumnIndexes.Length; i++ )
			{
				_selectedPrintedColumnIndexes[i] = -1;
			}
			for (int i = 0; i < _printedColumns.Count; i++)
			{
				ColumnsToPrint col = _printedColumns[i];
				_selectedPrintedColumnIndexes[(int)col] = i;
			}

			_plansQuestWereLoaded = false;
			// The loader gets the same column list, and its result is the row source for NumOfRows
			// and GetRowCellValue.
			_drawnIntervPlansQuest = PrintDocument_PlansQuestList_DAO.LoadPlansQuest(dbConnectionOptions, databaseType,
																																								sessionRequestsType,
																																								isPlansList, isPlansQuestInSessionList, 
																																								printedColumns,
																																								plansQuestIds, sessionId);
			if (_drawnIntervPlansQuest != null)
			{
				_plansQuestWereLoaded = true;
			}

			// Comes after the fields are set, because CreateTable and the table it returns read
			// _isPlansList, _printedColumns and the loaded rows.
			InitTables(1);
		}

		protected string GetColTitle(ColumnsToPrint columnToPrint)
		{
			string title = HelperFunctions.EnumToString(columnToPrint);
			return title;
		}

		/// <summary>
		/// Only index 0 yields a table, titled according to _isPlansList; any other index returns
		/// null. The table sits 25 units from the left, with a 25-high title, a 50-high
		/// column-title row and 20-high data rows.
		/// </summary>
		protected override ReportTableInfo CreateTable(int tableInd)
		{
			string title = null; // the main table title. Only the first table has a title.

			ReportTableInfo table = null;
			if (tableInd == 0)
			{
				if (_isPlansList)
				{
					title = "Selected Plans";
				}
				else
				{
					title = "Selected Questionnaires";
				}
				table = new PlansQuestReportTableInfo(25, title, 25, 50, 20,
																							this);
			}

			return table;
		}

		/// <summary>
		/// Reports -1 rather than a counted number of pages.
		/// </summary>
		protected override int InitializeNumOfPages(Rectangle rectangleWithinWhichToPrint)
		{
			int numOfPages = -1;

			return numOfPages;
		}

		

		protected override bool DrawEachTableTitleOnlyOnce
		{
			get
			{ 
				return false; 
			}
		}

		protected override bool DrawEachTableTitleCellsRowOnlyOnce
		{
			get
			{ 
				return false; 
			}
		}

		protected override int TableBoundsBottomY
		{
			get
			{
				// always fill in the whole page
				return _rectangleWithinWhichToPrint.Bottom;
			}
		}

		protected override bool StartEachTableFromNewPage
		{
			get
			{
				return true;
			}
		}

	

		/// <summary>
		/// Draws nothing and hands back the top of the print area, so drawing continues from there.
		/// </summary>
		protected override void DrawSummary(out int curr_Y_Coord)
		{
			curr_Y_Coord = _rectangleWithinWhichToPrint.Y;
		}

		/// <summary>
		/// There is no per-table summary, so its height is 0.
		/// </summary>
		protected override void DrawOrFindDimensionsOfTableSummary(int tableInd, bool drawTableSummary, int curr_Y_Coord, out int summaryBlockHeight)
		{
			summaryBlockHeight = 0;
		}

		#region PlansQuestReportTableInfo

		public class PlansQuestReportTableInfo : ReportTableInfo
		{
			protected PrintDocument_IntervPlansQuestionnnaires _printDocument;

			public PlansQuestReportTableInfo(int table_X, string reportTableTitle, int reportTableTitleHeight, int titleRowHeight, int rowHeight,
												PrintDocument_IntervPlansQuestionnnaires printDocument)
				:
				base(table_X, reportTableTitle, reportTableTitleHeight, titleRowHeight, rowHeight)
			{
				_printDocument = printDocument;
			}

			/// <summary>
			/// Relies on InitBeforePrinting having loaded a list.
			/// </summary>
			public override int NumOfRows
			{
				get { return _printDocument._drawnIntervPlansQuest.Count; }
			}

			/// <summary>
			/// cellInd indexes _printedColumns, the same list InitTitleAndRowCellInfos walks when
			/// it adds cells, so cell i shows printed column i.
			/// </summary>
			public override string GetRowCellValue(int rowInd, int cellInd)
			{
				IntervPlanQuest planQuest = _printDocument._drawnIntervPlansQuest[rowInd];
				string value = String.Empty;

				bool isHlmsQuestRun = _printDocument._isPlansQuestInSessionList;
				
				ColumnsToPrint colToPrint = _printDocument._printedColumns[cellInd];
				if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantId_Company)
				{
					value = planQuest.ParticipantId_Company;
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantName)
				{
					value = planQuest.ParticipantInfo.GenerateParticipantName(false);
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCreated)
				{
					value = planQuest.DateCreated_Short;
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateToBeCompleted)
				{
					value = planQuest.DateToBeCompleted_Short;
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCompleted)
				{
					value = planQuest.DateCompleted_Short;
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.QuestToBeCompleted)
				{
					value = planQuest.QuestToBeCompleted_ToStr;
				}
				else if (colToPrint == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.Comments)
				{
					value = planQuest.Comments;
				}

				return value;
			}

			/// <summary>
			/// Places the printed columns side by side from the table's left edge, each with a
			/// fixed width chosen by its kind. It adds one data cell and one title cell per column
			/// in the same order, so both lists index alike.
			/// </summary>
			public override void InitTitleAndRowCellInfos()
			{
				bool isHlmsQuestRun = _printDocument._isPlansQuestInSessionList;

				int titlesWithCount = _printDocument._printedColumns.Count;

				int maxX = 0;
				int x_Coord = 0;

				for (int i = 0; i < titlesWithCount; i++)
				{
					ColumnsToPrint printedColumn = _printDocument._printedColumns[i];
					ReportTableInfo.CellInfo cellInfo = null;
					ReportTableInfo.TitleCellInfo titleCellInfo = null;

					int x_CoordFromTableLeft;
					int width = 0;
					string colTitle = null; 

					if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantId_Company)
					{
						width = 120;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.ParticipantName)
					{
						width = 300;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCreated)
					{
						width = 130;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateToBeCompleted)
					{
						width = 130;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.DateCompleted)
					{
						width = 100;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.QuestToBeCompleted)
					{
						width = 150;
					}
					else if (printedColumn == PrintDocument_IntervPlansQuestionnnaires.ColumnsToPrint.Comments)
					{
						width = 250;
					}

					colTitle = _printDocument.GetColTitle(printedColumn);
					// Offsets add up along the row. For ParticipantId_Company, ParticipantName and
					// Comments, the cells start at 0, 120 and 420, and x_Coord ends at 670.
					if (i == 0)
					{
						x_CoordFromTableLeft = 0;
					}
					else
					{
						x_CoordFromTableLeft = x_Coord;
					}

					x_Coord = x_CoordFromTableLeft + width;

					if (maxX < x_Coord)
					{
						maxX = x_Coord;
					}

					cellInfo = new ReportTableInfo.CellInfo(this, x_CoordFromTableLeft, width);
					titleCellInfo = new ReportTableInfo.TitleCellInfo(this, x_CoordFromTableLeft, width, colTitle);

					_rowCellInfos.Add(cellInfo);
					_titleCellInfos.Add(titleCellInfo);
				}

				// maxX is the right edge measured from the table's left. With the three columns
				// above and a table_X of 25, this gives 670 - 25 + 50 = 695.
				_table_Width = maxX - _table_X + 50;//right indentation at wide print
			}

		}

		#endregion PlansQuestReportTableInfo
	}
}
