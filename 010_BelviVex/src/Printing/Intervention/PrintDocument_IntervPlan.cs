/*
 * Prints an intervention plan questionnaire, limited to the level 1 categories of one plan type,
 * and draws its summary page. InitBeforePrinting must run before any drawing. It fixes the plan
 * type that PageTitle reads and loads the category list that DrawSummaryPage walks.
 * DrawSummaryPage writes the participant and date fields, then a table with one ruled row per
 * category. The table's middle column takes whatever width the printable rectangle leaves. Column
 * widths and left x positions are kept in arrays indexed by SummaryTableColumns.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;

using Base_Lib;
using Base_Lib.Drawing;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

using BelviVex.Participant.BOL;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Session;
using BelviVex.Settings;

namespace BelviVex.Printing.Intervention {
	public class PrintDocument_IntervPlan : PrintDocument_IntervPlanQuestionnaire {
		#region << Constructor >>
		public PrintDocument_IntervPlan(PrintManager printManager)
			: base(printManager) {
			// There is one array slot per SummaryTableColumns member. Column 1 stays at zero here
			// and gets the leftover width in DrawSummaryPage.
			int numOfCols = System.Enum.GetValues(typeof(SummaryTableColumns)).Length;

			_summaryTableCols_X = new int[numOfCols];
			_summaryTableColWidths = new int[numOfCols];

			_summaryTableColWidths[0] = 50;
			_summaryTableColWidths[2] = 100;
			_summaryTableColWidths[3] = 100;
		}
		#endregion

		#region << InitBeforePrinting >>
		public override void InitBeforePrinting(IntervPlanQuestSchema intervPlanQuestSchema, ParticipantInfoBasic participantInfo, bool printingPlanQuestTemplate,
			DateTime? dateBlankPlanQuestToBeCompleted, PrintedObjects printedObjects, bool printingOnlyToInitPageLayoutInfo) {
			// Callers that don't name a plan type get every category printed.
			InitBeforePrinting(intervPlanQuestSchema, participantInfo, printingPlanQuestTemplate,
				dateBlankPlanQuestToBeCompleted, printedObjects, InterventionPlanType.AllCategories);
		}

		public void InitBeforePrinting(IntervPlanQuestSchema intervPlanQuestSchema, ParticipantInfoBasic participantInfo, bool printingPlanQuestTemplate,
			DateTime? dateBlankPlanQuestToBeCompleted, PrintedObjects printedObjects, InterventionPlanType interventionPlanType) {
			base.InitBeforePrinting(intervPlanQuestSchema, participantInfo, printingPlanQuestTemplate,
				dateBlankPlanQuestToBeCompleted, printedObjects, false);

			//	when we loop over the level 1 categories, we want only the ones
			//	that belong to the intervention plan type in question
			_interventionPlanType = interventionPlanType;

			SessionRequestsType sessionRequestsType;

			// The plan type chooses which session request group supplies the level 1 category ids.
			// Any type other than SafetyPlan or LifestylePlan uses all categories.
			if (_interventionPlanType == InterventionPlanType.SafetyPlan) {
				sessionRequestsType = SessionRequestsType.SafetyAssessmentRequests;
			}
			else if (_interventionPlanType == InterventionPlanType.LifestylePlan) {
				sessionRequestsType = SessionRequestsType.HealthyLifestyleRequests;
			}
			else {
				sessionRequestsType = SessionRequestsType.IntervPlanAllCategories;
			}

			System.Collections.Generic.List<long> idsList = IntervPlanSchema.GetIdsOfLevel1CategorySchemas(sessionRequestsType);

			// The ids are fetched first, then the matching schemas are looked up within this
			// questionnaire's schema. DrawSummaryPage numbers its rows in the order of this list.
			_printedLevel_1_CategorySchemas = IntervPlanSchema.GetLevel1CategorySchemas(idsList, _intervPlanQuestSchema as IntervPlanSchema);
		}
		#endregion


		protected override void DrawSummaryPage() {
			NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;
			SizeF measuredSize;

			int numOfIntervPlanCategories = _printedLevel_1_CategorySchemas.Count;
			SummaryFieldTypes[] fieldTypes = new SummaryFieldTypes[5];
			string[] paramNames = new string[fieldTypes.Length];
			string[] paramValues = new string[fieldTypes.Length];
			int[] fontOverrides = new int[fieldTypes.Length];

			for (int i = 0; i < fieldTypes.Length; i++)
				fontOverrides[i] = -1;


			fieldTypes[0] = SummaryFieldTypes.ParticipantId;
			fieldTypes[1] = SummaryFieldTypes.Name;
			fieldTypes[2] = SummaryFieldTypes.DateCreated;
			fieldTypes[3] = SummaryFieldTypes.DateToBeCompleted;
			fieldTypes[4] = SummaryFieldTypes.DateCompleted;


			// For a blank template every value stays null, so no participant data is supplied to
			// the fields.
			if (!IsIntervPlanQuestTemplate) {
				paramValues[0] = _intervPlanQuestSchema.MappedIntervPlanQuest.ParticipantInfo.Id_Company.ToString();
				paramValues[1] = Settings.Settings.GenerateParticipantNameForInterForms(_intervPlanQuestSchema.MappedIntervPlanQuest.ParticipantInfo);
				paramValues[2] = _intervPlanQuestSchema.MappedIntervPlanQuest.DateCreated_Short;
				paramValues[3] = _intervPlanQuestSchema.MappedIntervPlanQuest.DateToBeCompleted_Short;
				paramValues[4] = _intervPlanQuestSchema.MappedIntervPlanQuest.DateCompleted_Short;
			}

			_curr_Y_Coord = _rectangleWithinWhichToPrint.Y;

			// _curr_Y_Coord is passed by ref, so the height of the fields carries into the gap and
			// rule drawn below them.
			DrawIntervPlanQuestSummaryFields(fieldTypes, paramValues, fontOverrides, paramNames.Length, true,
				_contentsBoundingRect.X + ToGraphicsPixelInt_X(10.0f), ref _curr_Y_Coord);

			_curr_Y_Coord += 30;

			int x_start = _rectangleWithinWhichToPrint.X + 20;
			int x_end = _rectangleWithinWhichToPrint.Right - 20;

			g.DrawLine(Pens.Black, x_start, _curr_Y_Coord, x_end, _curr_Y_Coord);

			// Column 1 takes the remaining span. For example, with 660 between x_start and x_end
			// it gets 660 - (50 + 100 + 100) = 410.
			_summaryTableColWidths[1] = (x_end - x_start) -
				(_summaryTableColWidths[0] + _summaryTableColWidths[2] + _summaryTableColWidths[3]);

			Array enumValues = Enum.GetValues(typeof(SummaryTableColumns));

			// Each column starts where the previous one ends. With the widths above, the offsets
			// from x_start are 0, 50, 460 and 560.
			for (int i = 0; i < _summaryTableColWidths.Length; i++) {
				_summaryTableCols_X[i] = (i == 0 ? x_start : _summaryTableCols_X[i - 1] + _summaryTableColWidths[i - 1]);
			}

			Font font;

			// Vertical centring keeps shorter cells in the middle of the row once all cells share
			// the tallest height.
			_tempStringFormat.LineAlignment = StringAlignment.Center;


			// Row -1 is the header row of column titles; rows 0..n-1 are the printed level 1 categories,
			// numbered from 1 in the order column.
			for (int i = -1; i < numOfIntervPlanCategories; i++) {
				int second_pass_height = 0;
				IntervPlanQuestCategorySchema catSchema = null;

				font = (i == -1 ? _reportTableColTitles_Font : _reportTableCells_Font);

				if (i >= 0) {
					catSchema = _printedLevel_1_CategorySchemas[i];
					font = _reportTableCells_Font;
				}
				else
					font = _reportTableColTitles_Font;


				_tempRectangle_1.Y = _curr_Y_Coord;

				// Pass 1 only measures and pass 0 draws. The row height must be known before any
				// cell is drawn, so that every cell shares one rectangle height and the rule below
				// clears the tallest wrapped text.
				for (int pass = 1; pass >= 0; pass--) {
					for (int j = 0; j < _summaryTableColWidths.Length; j++) {
						SummaryTableColumns column = (SummaryTableColumns)enumValues.GetValue(j);
						string dataString = null;

						_tempRectangle_1.X = _summaryTableCols_X[j];
						_tempRectangle_1.Width = _summaryTableColWidths[j];

						// The alignment is reset for every cell because the InterventionType cell
						// switches it to Near, which would otherwise leave later cells
						// left-aligned.
						_tempStringFormat.Alignment = StringAlignment.Center;

						if (i == -1)
							dataString = HelperFunctions.EnumToString(column);
						else {
							if (column == SummaryTableColumns.InterventionOrder)
								dataString = (i + 1).ToString();
							else if (column == SummaryTableColumns.InterventionType) {
								dataString = catSchema.Title;
								_tempStringFormat.Alignment = StringAlignment.Near;
							}
							else if (!IsIntervPlanQuestTemplate) {
								if (column == SummaryTableColumns.Checked) {
									if (!catSchema.IntervPlanQuestCategoryValue.ListItemValue.IsNull)
										dataString = catSchema.IntervPlanQuestCategoryValue.ListItemValue.ListItemName;
								}
								else {
									if (catSchema.IntervPlanQuestCategoryValue.DateCompleted.HasValue)
										dataString = catSchema.IntervPlanQuestCategoryValue.DateCompleted.Value.ToShortDateString();
								}
							}
						}

						if (pass == 1) {
							if (dataString != null) {
								// Each cell is measured with the column width as its wrap limit,
								// so a long title makes the row taller instead of overflowing.
								measuredSize = g.MeasureString(dataString, font, _summaryTableColWidths[j], _tempStringFormat);

								if (measuredSize.Height > second_pass_height)
									second_pass_height = (int)Math.Ceiling(measuredSize.Height);
							}
						}
						else {
							if (j == 0) {
								// Six units of padding are added once per row, on the first
								// column, so a row where nothing was measured is still 6 high.
								second_pass_height += 6;
								_tempRectangle_1.Height = second_pass_height;
							}

							if (dataString != null)
								g.DrawString(dataString, font, DrawingObjects.BlackBrush, _tempRectangle_1, _tempStringFormat);
						}
					}
				}

				// Moves down by the padded row height and rules the bottom edge of the row.
				_curr_Y_Coord += second_pass_height;

				g.DrawLine(Pens.Black, x_start, _curr_Y_Coord, x_end, _curr_Y_Coord);
			}
		}

		/// <summary>
		/// For example, SafetyPlan on a summary page gives "Safety Intervention Plan Summary".
		/// AllCategories adds no prefix word, so the title begins with the space before
		/// "Intervention".
		/// </summary>
		public override string PageTitle {
			get {
				StringBuilder sb = new StringBuilder(200);

				if (_interventionPlanType == InterventionPlanType.SafetyPlan)
					sb.Append("Safety");
				else if (_interventionPlanType == InterventionPlanType.LifestylePlan)
					sb.Append("Lifestyle");

				sb.Append(" Intervention Plan");


				if (IsCurrPageASummaryPage)
					sb.Append(" Summary");

				return sb.ToString();
			}
		}

		/// <summary>
		/// Member order is the column index into the width and x arrays, so reordering members
		/// moves the fixed widths set in the constructor.
		/// </summary>
		protected enum SummaryTableColumns { [System.ComponentModel.Description("")]InterventionOrder, [System.ComponentModel.Description("Intervention Type")]InterventionType, [System.ComponentModel.Description("Checked")]Checked, [System.ComponentModel.Description("Date Completed")]DateCompleted };

		#region << Private and Protected Members >>
		/// <summary>
		/// Left x of each column, rebuilt every time the summary page is drawn.
		/// </summary>
		private int[] _summaryTableCols_X;
		private int[] _summaryTableColWidths;
		private InterventionPlanType _interventionPlanType;
		#endregion
	}
}
