using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using Base_Lib;
using Base_Lib.Drawing;

using BelviVex.Intervention.BOL;
using BelviVex.Intervention.BOL.IntervPlans;
using BelviVex.Intervention.BOL.Questionnaires;
using BelviVex.Participant.BOL;
using BelviVex.Settings;

using SpirolaDataProviderBase;


namespace BelviVex.Printing.Intervention
{
	/// <summary>
	/// Base class for printing objects of the type <see cref="IntervPlanQuestSchema"/>.
	/// </summary>
	public abstract class PrintDocument_IntervPlanQuestionnaire : SpirolaPrintDocument
	{
		#region Types

		/// <summary>
		/// Types of printed objects.
		/// </summary>
		[FlagsAttribute]
		public enum PrintedObjects : uint
		{
			/// <summary>
			/// Print the summary part of the questionnaire.
			/// </summary>
			PrintSummary = 1,
			/// <summary>
			/// Print the task categories/questions of the questionnaire.
			/// </summary>
			PrintCategories = 2
		}

		/// <summary>
		/// Types of fields in questionnaire's summary.
		/// Values were obtained by using method <see cref="HelperFunctions.GetHashCode_Long(string)"/>
		/// on string literals used in questionnaire's Cover Page Objects.
		/// Object cannot use System.IntPtr as a constant expression. Hence, the use of 'long'.
		/// </summary>
		protected enum SummaryFieldTypes : long
		{
			/// <summary>
			/// Not a summary field. Used when printing empty field(s) from the questionnaire's summary.
			/// </summary>
			[Description("")]			None = 0,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("ID:")]		ParticipantId = 634103049865474918,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("Name:")]		Name = 634103049865474919,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("Birth date:")]		DateOfBirth = 634103049865474920,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("Date to be completed:")]		DateToBeCompleted = 634103049865474921,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("Date created:")]		DateCreated = 634103049865474923,
			/// <summary>
			/// Summary field.
			/// </summary>
			[Description("Date completed:")]		DateCompleted = 634103049865474922,
		};

		#endregion // Types


		#region Constant and static fields

		protected static int _BOUNDING_RECT_WIDTH;

		#endregion // Constant and static fields


		#region Fields

		/// <summary>
		/// For test only.
		/// </summary>
		protected Image _filledRadiobutton_TEST = null;

		/// <summary>
		/// Flag to indicate whether to fill checkboxes and participant info during test
		/// print of the quest template. For test only.
		/// </summary>
		protected bool _fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST = false;

		/// <summary>
		/// The width of each cell of the 'interv-plan questionnaire ID' input field, 
		/// that is used when handwriting the quest ID when filling a paper questionnaire.
		/// </summary>
		protected int ID_INPUT_GRID_CELL_WIDTH = 50;

		/// <summary>
		/// Interventions plan, or Mapped Interventions plan, questionnaire (ONE quest to print).
		/// </summary>
		protected IntervPlanQuestSchema _intervPlanQuestSchema;

		/// <summary>
		/// Participant that owns the interventions plan to print.
		/// </summary>
		protected ParticipantInfoBasic _participantInfo;

		/// <summary>
		/// Flag indicating that base class <see cref="PrintDocument_IntervPlanQuestionnaire"/> 
		/// is printing a template of one questionnaire.
		/// True if method <see cref="InitBeforePrinting"/> found that specified intervention 
		/// plan questionnaire (see parameter <see cref="IntervPlanQuestSchema"/>) 
		/// has NOT been assigned to a participant.
		/// Hence, it cannot be printed itself but only a template (an empty form) 
		/// of it can be printed.
		/// </summary>
		protected bool _printingPlanQuestTemplate;

		/// <summary>
		/// Specifies the objects to be printed.
		/// </summary>
		protected PrintedObjects _printedObjects = PrintedObjects.PrintCategories;

		protected IntervPlanQuestCategorySchema _lastCategorySchemaOfPrevPage = null;

		protected int _curr_Y_Coord;

		protected bool _isPreprocessingStage;

		protected bool _hasMorePages;

		/// <summary>
		/// Logo image to print in questionnaire summary page.
		/// </summary>
		protected Image _logoImage;



		/// <summary>
		/// Holds the categories/tasks that should be printed on current page.
		/// </summary>
		protected List<IntervPlanQuestCategorySchema> _categorySchemasOnCurrPage = new List<IntervPlanQuestCategorySchema>(30);

		protected int _numOfCategorySchemasOnCurrPage = 0;

		protected List<IntervPlanQuestCategorySchema> _printedLevel_1_CategorySchemas = new List<IntervPlanQuestCategorySchema>(10);

		/// <summary>
		/// Date in which intervention plan-based questionnaire
		/// to be printed is to be completed by participant.
		/// Cached value, used and updated when printing 
		/// intervention plan-based questionnaires to paper.
		/// </summary>
		protected DateTime? _datePlanQuestToBeCompleted;

		private int _vertDistBetweenSummaryFieldsLines = 5;

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Ctor.
		/// </summary>
		public PrintDocument_IntervPlanQuestionnaire( PrintManager printManager )
			: base( printManager )
		{
		}

		#endregion // Constructors


		#region Methods

		protected virtual bool DrawShortParticipantInfoOnPage( int pageInd )
		{
			// Short participant info goes only on the first content page. When a summary page
			// takes index 0, that is index 1.
			return ( HasSummaryPage ? pageInd == 1 : pageInd == 0 );
		}

		public virtual void InitBeforePrinting( IntervPlanQuestSchema intervPlanQuestSchema,
			ParticipantInfoBasic participantInfo, bool printingPlanQuestTemplate,
			DateTime? dateBlankPlanQuestToBeCompleted,
			PrintedObjects printedObjects, bool printingOnlyToInitPageLayoutInfo )
		{
			// Reset runs first so that nothing from a previous print job (schema, participant,
			// per-page category lists) leaks into this one.
			Reset();
			_intervPlanQuestSchema = intervPlanQuestSchema;
			// A questionnaire with no mapped (participant-assigned) questionnaire can only be
			// printed as a blank template, whatever the caller asked for.
			_printingPlanQuestTemplate = printingPlanQuestTemplate || 
				_intervPlanQuestSchema.MappedIntervPlanQuest == null;
			_printingOnlyToInitPageLayoutInfo = printingOnlyToInitPageLayoutInfo;
			_printedObjects = printedObjects;

			// Set participant object.
			_participantInfo = participantInfo;
			// When no participant is passed, it is taken from the mapped questionnaire. For a
			// template without a mapping, _participantInfo stays null, so the header must not
			// dereference it for templates.
			if ( _participantInfo == null  &&  _intervPlanQuestSchema.MappedIntervPlanQuest != null )
			{
				_participantInfo = _intervPlanQuestSchema.MappedIntervPlanQuest.ParticipantInfo;
			}

			DatePlanQuestToBeCompleted = dateBlankPlanQuestToBeCompleted;

			_documentWasSuccessfullyInitialized = true;
		}

		/// <summary>
		/// Interventions plan--based questionnaire, or Mapped intervention plan--based 
		/// questionnaire (ONE quest), to print.
		/// </summary>
		public IntervPlanQuestSchema PlanQuestSchema
		{
			get { return _intervPlanQuestSchema; }
		}

		/// <summary>
		/// Date in which quest to be printed is to be completed by participant.
		/// </summary>
		protected DateTime? DatePlanQuestToBeCompleted
		{
			get { return _datePlanQuestToBeCompleted; }
			set { _datePlanQuestToBeCompleted = value; }
		}

		/// <summary>
		/// The date in which quest to be printed is to be completed by participant
		/// as a string.
		/// </summary>
		protected string DatePlanQuestToBeCompleted_ToStr
		{
			get
			{
				if ( IsIntervPlanQuestTemplate )
				{
					if ( DatePlanQuestToBeCompleted != null &&
						_intervPlanQuestSchema is IntervQuestionnaireSchema )
					{
						return HelperFunctions.ConvertDateToStr( DatePlanQuestToBeCompleted.Value );
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					return _intervPlanQuestSchema.MappedIntervPlanQuest.DateToBeCompleted_Short;
				}
			}
		}

		/// <summary>
		/// Must be called after a print operation is performed.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			_intervPlanQuestSchema = null;
			_participantInfo = null;
			_categorySchemasOnCurrPage.Clear();
			_printedLevel_1_CategorySchemas.Clear();
			_lastCategorySchemaOfPrevPage = null;
		}

		/// <summary>
		/// Calculates the number of pages needed to print all bounding rectangles
		/// in the list <see cref="BoundingRects"/> within the specified rectangle
		/// <see cref="rectangleWithinWhichToPrint"/>.
		/// E.g the rectangle within which to print, can be areas PrintableArea or PageBounds.
		/// </summary>
		override protected int InitializeNumOfPages( Rectangle rectangleWithinWhichToPrint )
		{
			// No page count is computed up front. Pagination is decided page by page while
			// drawing, through HasMorePages.
			return -1;
		}

		/// <summary>
		/// Determines if the print operation has more pages to print.
		/// </summary>
		override protected bool HasMorePages
		{
			get 
			{
				// A summary page is followed by more pages only when categories were also
				// requested. Otherwise the outcome of the last category pass decides.
				if ( IsCurrPageASummaryPage )
					return ( _printedObjects & PrintedObjects.PrintCategories ) == PrintedObjects.PrintCategories;
				else
					return _hasMorePages; 
			}
		}

		/// <summary>
		/// Determines if summary pages will be printed.
		/// </summary>
		override protected bool HasSummaryPage
		{
			get
			{
				return ( _printedObjects & PrintedObjects.PrintSummary ) == PrintedObjects.PrintSummary;
			}
		}

		/// <summary>
		/// Default page width in 'hundredths of an inch' units. 
		/// Can be modified by this class' derived classes.
		/// Normally, fixed page margings are only used when printing documents like
		/// Registration Forms, Interventions Plan, Intervention Plan Questionnaires, etc.
		/// For documents like screenshots, export files, page margins are set to zero or small values.
		/// </summary>
		public override int FixedPageMarginsWidth
		{
			get { return 750; }
		}

		/// <summary>
		/// Default page height in 'hundredths of an inch' units. 
		/// Can be modified by this class' derived classes.
		/// Normally, fixed page margings are only used when printing documents like
		/// Registration Forms, Interventions Plan, Intervention Plan Questionnaires, etc.
		/// For documents like screenshots, export files, page margins are set to zero or small values.
		/// </summary>
		public override int FixedPageMarginsHeight
		{
			get { return 1000; }
		}
		
		/// <summary>
		/// Flag indicating whether base class <see cref="PrintDocument_IntervPlanQuestionnaire"/> 
		/// is printing a template of one questionnaire.
		/// True if method <see cref="InitBeforePrinting"/> found that specified intervention 
		/// plan questionnaire (see parameter <param ref="IntervPlanQuestSchema"/>) 
		/// has NOT been assigned to a participant.
		/// Hence, it cannot be printed itself but only a template (an empty form) 
		/// of it can be printed.
		/// </summary>
		public bool IsIntervPlanQuestTemplate
		{
			get { return _printingPlanQuestTemplate; }
		}

		override protected int VerticalOffsetOfContentsFromPageTitle
		{
			get { return 10; }
		}

		override protected bool DrawPageTitle( int pageTitle_Coord_Y, ref Rectangle pageTitleBounds )
		{
			IntervPlanQuestSchema.PlanQuestCoverPageObjects.TitleCoverPageObject titleCoverPageObj =
				_intervPlanQuestSchema.CoverPageObjects.TitleObject;
			int? x;
			int? y;
			x = y = null;

			// Calculate y coordinate.
			if ( IsCurrPageASummaryPage )
			{
				pageTitle_Coord_Y = _contentsBoundingRect.Y +
					ToGraphicsPixelInt_Y( titleCoverPageObj.DistanceFromObjectAbove );
			}

			// Calculate x coordinate.
			if ( titleCoverPageObj.X != null )
			{
				x = ToGraphicsPixelInt_X( titleCoverPageObj.X.Value );
			}
			
			// Calculate width.
			if ( titleCoverPageObj.Width != null )
			{
				y = ToGraphicsPixelInt_X( titleCoverPageObj.Width.Value );
			}

			// Draw page title.
			DrawPageTitle( pageTitle_Coord_Y, x, y, ref pageTitleBounds );

			// Save bounds of printed page title.
			titleCoverPageObj.BoundsCalculatedOnPrinting.CopyFrom( pageTitleBounds );

			return true;
		}

		public override void OnEndPrintCustom( PrintEventArgs e )
		{
			base.OnEndPrintCustom( e );
		}
		
		override protected void OnPageDetailsReadyToBeDrawn( NorvovikPrintPageEventArgs e )
		{
			base.OnPageDetailsReadyToBeDrawn( e );

			_intervPlanQuestSchema.CategoriesLayoutManager.InitForPrintLayoutCalculations(
				_rectangleWithinWhichToPrint.X, _rectangleWithinWhichToPrint.Right,
				e.Graphics, true, ToGraphicsPixelInt_X, ToGraphicsPixelInt_Y );
		}

		/// <summary>
		/// Draws one page of the print document.
		/// </summary>
		override protected void DrawPage( NorvovikPrintPageEventArgs e )
		{
			// Per-page state is reset here. Only the first _numOfCategorySchemasOnCurrPage entries
			// of _categorySchemasOnCurrPage are valid for this page.
			_numOfCategorySchemasOnCurrPage = 0;
			_curr_Y_Coord = _rectangleWithinWhichToPrint.Top;

			// Set default value.
			_hasMorePages = true;

			// Pre-process categories data from schema to be printed on current page.
			if ( CurrPageInd == 0 || ( HasSummaryPage && CurrPageInd == 1 ) )
			{
				// Re-Initialize _lastCategorySchemaOfPrevPage.
				_lastCategorySchemaOfPrevPage = null;
				// Print level-1 categories (and also their subcategories).
				PlanQuestSchema.ProcessCategorySchemas( ProcessCategorySchemaOnPreprocessForPrinting,
					_printedLevel_1_CategorySchemas, IsIntervPlanQuestTemplate, null );
			}
			
			// The pre-processing pass advances _curr_Y_Coord while measuring. The starting Y is
			// saved so the drawing pass lays the same categories out from the same top.
			int tempCoordY = _curr_Y_Coord;
			
			// Pre-process current page contents.
			PreprocessOrDrawCategoriesOfCurrPage( true );

			// Restores the top-of-page Y before the real drawing pass, so measured and drawn
			// positions match.
			_curr_Y_Coord = tempCoordY;

			// Draw current page contents.
			PreprocessOrDrawCategoriesOfCurrPage( false );

			// Set _lastCategorySchemaOfPrevPage value.
			if ( ( _numOfCategorySchemasOnCurrPage >= 1 ) )
			{
				// The last category placed on this page becomes the continuation marker.
				// Categories whose LinearIndInTree is at or below it are skipped on later pages.
				_lastCategorySchemaOfPrevPage = _categorySchemasOnCurrPage[_numOfCategorySchemasOnCurrPage - 1];
			}

			// Find if there are more pages to be printed; a schema with no categories (a new
			// questionnaire) has none, where the default above would print blank pages without end.
			FindIfHasMorePages();
		}

		/// <summary>
		/// _hasMorePages becomes true only if some category lies beyond the continuation marker.
		/// </summary>
		protected void FindIfHasMorePages()
		{
			_hasMorePages = false;

			PlanQuestSchema.ProcessCategorySchemas( ProcessCategorySchemaOnFindIfHasMorePages,
				_printedLevel_1_CategorySchemas, IsIntervPlanQuestTemplate, null );
		}

		protected void PreprocessOrDrawCategoriesOfCurrPage( bool isPreprocessing )
		{
			// The same per-category callback serves both passes. This flag tells it whether to
			// measure and collect, or to draw.
			_isPreprocessingStage = isPreprocessing;

			if ( _isPreprocessingStage )
			{
				// Pass 1 walks the whole tree and fills _categorySchemasOnCurrPage until the page
				// is full. Pass 2 draws only the collected entries, in the same order.
				PlanQuestSchema.ProcessCategorySchemas( ProcessCategorySchemaOnPreprocessOrDrawCurrPage,
					_printedLevel_1_CategorySchemas, IsIntervPlanQuestTemplate, null );
			}
			else
			{
				bool dumbStopProcessing = false;

				for ( int i = 0; i < _numOfCategorySchemasOnCurrPage; i++ )
				{
					IntervPlanQuestCategorySchema categorySchema = _categorySchemasOnCurrPage[i];
					// The dummy stop flag is ignored. The drawing pass always draws every
					// collected category.
					ProcessCategorySchemaOnPreprocessOrDrawCurrPage( categorySchema, ref dumbStopProcessing,
						0 ); /* parameters - unused param. */ 
				}
			}
		}

		virtual protected void ProcessCategorySchemaOnPreprocessForPrinting( IntervPlanQuestCategorySchema categorySchema,
			ref bool stopProcessing, params object[] parameters )
		{
		}

		protected void ProcessCategorySchemaOnPreprocessOrDrawCurrPage( IntervPlanQuestCategorySchema categorySchema,
			ref bool stopProcessing, params object[] parameters )
		{
			if ( _isPreprocessingStage )
			{
				// On pages after the first, every category up to and including the last one
				// already printed is skipped by its linear index in the tree.
				if ( _lastCategorySchemaOfPrevPage != null )
				{
					// Check if this category is a subcategory of
					// category printed in prev page.
					if ( categorySchema.LinearIndInTree <= _lastCategorySchemaOfPrevPage.LinearIndInTree )
						return;
				}
			}

			// Set only during pre-processing. When true, this category is measured but not added,
			// so it opens the next page.
			bool forceEndOfPage = false;

			if ( _isPreprocessingStage )
			{
				// Category must start on a new page.
				forceEndOfPage = _numOfCategorySchemasOnCurrPage > 0 && 
					IsIntervPlanQuestTemplate && categorySchema.StartCategoryOnNewPage;

				// When a page starts with a row of a checkboxes table, the table's parent category
				// is measured and placed first, so its column labels repeat at the top of the
				// page.
				if ( categorySchema.FindIfParentIsCheckboxesTable() &&
					_numOfCategorySchemasOnCurrPage == 0 /* adding parent only if first category */ )
				{
					DrawOrFindCategorySchemaBounds( categorySchema.ParentCategorySchema, false, ref _curr_Y_Coord );
					_categorySchemasOnCurrPage[0] = categorySchema.ParentCategorySchema;
					_numOfCategorySchemasOnCurrPage++;
				}
			}

			// Draw or preprocess category schema.
			DrawOrFindCategorySchemaBounds( categorySchema, !_isPreprocessingStage, ref _curr_Y_Coord );

			// Pre-process list of printed category schemas.
			if ( _isPreprocessingStage )
			{
				if ( forceEndOfPage )
				{
					// Set flag to force end of page.
					stopProcessing = true;
				}
				else if ( _curr_Y_Coord + ToGraphicsPixelInt_Y( _vertDistBetweenSummaryFieldsLines ) > _rectangleWithinWhichToPrint.Bottom )
				{
					// Reached approx max page area when preprocessing contents to print
					// in single page, so stop.
					stopProcessing = true;

					// Remove some categories from page - for instance, those that don't fit the page.
					RemoveSomeCategoriesFromCurrentPage();
				}
				else
				{
					// Update list of printed category schemas.
					if ( _numOfCategorySchemasOnCurrPage < _categorySchemasOnCurrPage.Count )
					{
						_categorySchemasOnCurrPage[_numOfCategorySchemasOnCurrPage] = categorySchema;
					}
					else
					{
						_categorySchemasOnCurrPage.Add( categorySchema );
					}
					_numOfCategorySchemasOnCurrPage++;
				}
			}
		}

		protected void ProcessCategorySchemaOnFindIfHasMorePages( IntervPlanQuestCategorySchema categorySchema,
			ref bool stopProcessing, params object[] parameters )
		{
			if ( _lastCategorySchemaOfPrevPage != null )
			{
				// Check if this category is a subcategory of category printed in prev page.
				if ( categorySchema.LinearIndInTree <= _lastCategorySchemaOfPrevPage.LinearIndInTree )
					return;
			}

			// The first category beyond the continuation marker is enough to know another page is
			// needed, so the tree walk stops there.
			_hasMorePages = true;
			stopProcessing = true;
		}

		protected void DrawOrFindCategorySchemaBounds( IntervPlanQuestCategorySchema categorySchema,
			bool drawCategorySchema, ref int curr_Y_Coord )
		{
			// A category is either a plan category (adherence and success fields) or a
			// questionnaire category. The cast to the second type is tried only when the first
			// fails.
			IntervPlanCategorySchema intervPlanCategorySchema = categorySchema as IntervPlanCategorySchema;
			IntervQuestionnaireCategorySchema intervQuestCategorySchema = ( intervPlanCategorySchema == null ) ?
				categorySchema as IntervQuestionnaireCategorySchema : null;

			// Get pen/font objects from objects pool.
			ObjectsPool<Pen>.PoolObject pen_poolObj = ObjectPools.Pens.GetPoolObject();
			Pen pen = pen_poolObj.PoolObj;
			// Pen widths are given in the same layout units as positions and are converted to
			// device pixels, so lines keep their thickness on any printer resolution.
			pen.Width = ToGraphicsPixelInt_X( 1 );

			Rectangle categorySchemaBounds = new Rectangle();
			Rectangle valueBounds = new Rectangle();

			// The title control info is created on first use. Its bounds object is then updated in
			// place, so the computed layout stays on the schema for later use.
			if ( categorySchema.CategoryControls.TitleCategoryControlInfo == null )
				categorySchema.CategoryControls.AddCategoryTitleControl( null );
			NorvovikRectangle boundsRelativeToCurrPosition = 
				categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControlBounds;

			Font fontTitle = IntervPlanQuestSchema.GetFontForCategoryElement( categorySchema,
				IntervPlanQuestSchema.CategoryElementType.CategoryTitle );

			Font fontAdherenceOrPlanWasSuccessfulTitle = IntervPlanQuestSchema.GetFontForCategoryElement( 
				categorySchema,
				IntervPlanQuestSchema.CategoryElementType.AdherenceLevelOrSuccessStatusTitle );

			Font fontAdherenceOrPlanWasSuccessfulValue = IntervPlanQuestSchema.GetFontForCategoryElement( 
				categorySchema,
				IntervPlanQuestSchema.CategoryElementType.AdherenceLevelOrSuccessStatusValue );

			// Update curr_Y_Coord with vert distance from prev category to this one.
			int distFromCategoyAbove;
			// The first category on a page gets a fixed 10-unit gap from the top instead of its
			// own DistanceFromCategoyAbove, so page tops look uniform.
			if ( _numOfCategorySchemasOnCurrPage == 0 || 
				categorySchema == _categorySchemasOnCurrPage[0] )
				distFromCategoyAbove = 10;
			else
				distFromCategoyAbove = categorySchema.DistanceFromCategoyAbove;
			curr_Y_Coord += ToGraphicsPixelInt_Y( distFromCategoyAbove );

			// Calc category title bounds relative to curr position.
			// X position of category title is obtained in method 
			// CalculateCategoriesBounds (CategoriesLayoutManager) when processing _plan_Or_QUEST_Categories (outer circle).
			boundsRelativeToCurrPosition.X = _intervPlanQuestSchema.CategoriesLayoutManager.CalculateCategoryTitle_X(
				categorySchema );
			boundsRelativeToCurrPosition.Y = curr_Y_Coord;
			// Calc width category title.
			int boundsWidthRelativeToCurrPosition = ToGraphicsPixelInt_X( categorySchema.TitleMaxWidth );
			// The title is clipped to the categories' right edge. For example, X 500 with width
			// 400 and right edge 800 gives width 300.
			if ( boundsRelativeToCurrPosition.X + boundsWidthRelativeToCurrPosition > _intervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight )
			{
				boundsRelativeToCurrPosition.Width = _intervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight - boundsRelativeToCurrPosition.X;
			}
			else
			{
				boundsRelativeToCurrPosition.Width = boundsWidthRelativeToCurrPosition;
			}
			// Calc height using current header width.
			if ( categorySchema.IsSeparatorLine )
			{
				// A separator line takes 1 unit of height and is never drawn.
				boundsRelativeToCurrPosition.Height = 1;
			}
			else
			{
				// Height is measured with wrapping at the title width, so a long title takes
				// several lines and pushes later content down.
				boundsRelativeToCurrPosition.Height = (int) _printPageEventArgs_CurrPage.Graphics.MeasureString(
					categorySchema.Title, fontTitle, boundsRelativeToCurrPosition.Width ).Height;
			}

			// Copy category title bounds to categorySchemaBounds.
			boundsRelativeToCurrPosition.CopyTo( ref categorySchemaBounds );

			// Draw category title and category icons.
			if ( drawCategorySchema )
			{
				// The page index is recorded on the schema only in the drawing pass, so the
				// measuring pass never leaves a stale page number.
				categorySchema.PageNumWhenPrinted = this.CurrPageInd;

				if ( categorySchema.IsSeparatorLine )
				{
					// Separator lines are not drawn.
				}
				else
				{
					// Level-1 numbers are 1-based and drawn in the space left of the title. The
					// third sibling prints "3.". Numbering is skipped when the layout reserves no
					// space for it.
					if ( categorySchema.Level == 1 && 
						_intervPlanQuestSchema.CategoriesLayoutManager.HorSpaceForLevel1CategoryNumbers > 0 )
					{
						// Level 1 categories are numbered.
						_printPageEventArgs_CurrPage.Graphics.DrawString( string.Format( "{0}.",
							categorySchema.LinearIndInParentSubcategories + 1 ), fontTitle,
							DrawingObjects.BlackBrush, boundsRelativeToCurrPosition.X -
							_intervPlanQuestSchema.CategoriesLayoutManager.HorSpaceForLevel1CategoryNumbers,
							boundsRelativeToCurrPosition.Y );
					}

					_tempStringFormat.Alignment = StringAlignment.Near;
					_tempStringFormat.LineAlignment = StringAlignment.Near;
					// Note that cast to RectangleF.
					_printPageEventArgs_CurrPage.Graphics.DrawString( categorySchema.Title, fontTitle,
						DrawingObjects.BlackBrush, ( RectangleF ) categorySchemaBounds, _tempStringFormat );
				}
			}

			// Update curr_Y_Coord.
			curr_Y_Coord = categorySchemaBounds.Bottom;

			// We are done processing category title/name.
			// Now, let's process adherence level level and plan was sucessful.
			// Only do this if we are printing an IntervPlanCategorySchema object, and not a separator line
			// and it has at least one AdherenceToPlan or PlanWasSucessful control on it.
			if ( !categorySchema.IsSeparatorLine && 
				intervPlanCategorySchema != null && 
				( intervPlanCategorySchema.HasAdherenceToPlan ||
				intervPlanCategorySchema.HasPlanWasSuccessful ) )
			{
				// We will print Adherence Level and Plan was successful controls
				// with a distance of x pixels from the category title.
				int distanceFromTitle = ToGraphicsPixelInt_Y( 5 );

				// ContentAlignment.MiddleLeft.
				_tempStringFormat.LineAlignment = StringAlignment.Center;

				// These labels are fixed strings, not taken from the schema's cover page objects.
				string label_AdherenceLevel = "Adherence Level:";
				string label_PlanWasSuccessful = "Success Status:";

				// Get the max lenght of labels "Adherence Level:"
				// and "Success Status:"
				int maxLabelWidth = 0;

				// Get width of "Adherence Level:".
				SizeF labelSizeF = _printPageEventArgs_CurrPage.Graphics.MeasureString( label_AdherenceLevel,
					fontAdherenceOrPlanWasSuccessfulTitle );
				// Both labels are measured and the wider one sets where the value lines start, so
				// the two value lines align vertically.
				maxLabelWidth = ( int ) Math.Ceiling( labelSizeF.Width );

				// Get width of "Success Status:".
				labelSizeF = _printPageEventArgs_CurrPage.Graphics.MeasureString( label_PlanWasSuccessful,
					fontAdherenceOrPlanWasSuccessfulTitle );
				if ( labelSizeF.Width > maxLabelWidth )
				{
					maxLabelWidth = ( int ) Math.Ceiling( labelSizeF.Width );
				}

                // Let's calculate the bounds into which the controls 
                // ...Adherence Level and Plan was sucessful will be drawn.

                // Setting pos.
                valueBounds.X = boundsRelativeToCurrPosition.X + maxLabelWidth;

                // Setting width.
                valueBounds.Width = ToGraphicsPixelInt_X( 200 );

                // Setting height.
                valueBounds.Height = ( int ) Math.Ceiling( labelSizeF.Height );

                // Loop through the two controls Adherence Level and Plan was sucessful.
                for ( int i = 0; i < 2; i++ )
                {
					string labelText = null;
                    string valueText = null;
					CustomDataType.CustomListItem customListItem;

					// Determine whether we are processing the control Adherence Level (i == 0)
					// or plan was sucessful (i == 1).
                    if ( i == 0 )
                    {
                        // Each of the two rows is skipped independently when the plan category
                        // lacks that control. Adherence, when present, always comes first.
                        if ( !intervPlanCategorySchema.HasAdherenceToPlan )
                            continue;
                        labelText = label_AdherenceLevel;
                        // Templates print an empty line with no value, so the stored answer is
                        // never read for them.
                        customListItem = IsIntervPlanQuestTemplate ?
                            null : intervPlanCategorySchema.IntervPlanCategoryValue.AdherenceToPlanItemValue;
                    }
                    else
                    {
                        if ( !intervPlanCategorySchema.HasPlanWasSuccessful )
                            continue;
                        labelText = label_PlanWasSuccessful;
                        customListItem = IsIntervPlanQuestTemplate ?
                            null : intervPlanCategorySchema.IntervPlanCategoryValue.PlanWasSucessfulItemValue;
                    }
						
					// Diplace curr_Y_Coord and initialize the Y coordinate of the 
					// control Adherence Level or plan was successful.
                    curr_Y_Coord += distanceFromTitle;
                    // Y still advances in the measuring pass, so both passes produce the same
                    // category height.
                    if ( drawCategorySchema )
                    {
                        // Set y coordinate.
                        valueBounds.Y = curr_Y_Coord;

                        // Draw label ("Adherence Level:" or "Success Status:").
                        // (note that the control Adherence Level is always printed before
                        // the Plan was successful control).
                        _tempStringFormat.Alignment = StringAlignment.Near;
                        _printPageEventArgs_CurrPage.Graphics.DrawString( labelText, fontAdherenceOrPlanWasSuccessfulTitle,
                            DrawingObjects.BlackBrush,
                            ( float ) categorySchema.CategoryControls.TitleCategoryControlInfo.CategoryControlBounds.X,
                            ( float ) curr_Y_Coord );

                        // Draw line next to label ("Adherence Level:                                    ")
                        // (note that the control Adherence Level is always printed before
                        // the Plan was successful control).
                        _printPageEventArgs_CurrPage.Graphics.DrawLine( pen,
                            valueBounds.Left, valueBounds.Bottom, valueBounds.Right, valueBounds.Bottom );

                        // Draw value of Adherence or Plan was successful, if not a template being printed.
                        if ( customListItem != null && !customListItem.IsNull )
                        {
                            valueText = customListItem.ListItemName;

                            _tempStringFormat.Alignment = StringAlignment.Near;
                            // Note that cast to RectangleF.
                            _printPageEventArgs_CurrPage.Graphics.DrawString( valueText, fontAdherenceOrPlanWasSuccessfulValue,
                                DrawingObjects.BlackBrush, ( RectangleF ) valueBounds, _tempStringFormat );
                        }
                    }

					// Displace curr_Y_Coord and modify width of returned category schema outer bounds.
					curr_Y_Coord += ( int ) Math.Ceiling ( labelSizeF.Height );
					// The category's outer bounds are stretched to cover each adherence or success
					// row below the title.
					if ( curr_Y_Coord > categorySchemaBounds.Bottom )
					{
						categorySchemaBounds.Height = curr_Y_Coord - categorySchemaBounds.Y;
					}
				}

				// Modify height of returned category schema outer bounds.
				boundsRelativeToCurrPosition.Height = curr_Y_Coord - boundsRelativeToCurrPosition.Y;
			}
	
			// A value control is laid out only for categories that carry a value type. Title-only
			// categories end at their title.
			if ( !categorySchema.IsSeparatorLine )
			{
				CustomDataType categoryValue = categorySchema.ValueDataType;
				if ( categoryValue != null )
				{
					DrawOrUpdateCategorySchemaValueBounds( categorySchema, drawCategorySchema, ref categorySchemaBounds );
				}
			}

			// The shared page cursor is set to the category's final bottom, including any value
			// control below the title.
			_curr_Y_Coord = categorySchemaBounds.Bottom;

			// Release pen_poolObj.
			pen_poolObj.Free();
		}

		protected void DrawOrUpdateCategorySchemaValueBounds( IntervPlanQuestCategorySchema categorySchema,
			bool drawCategorySchema, ref Rectangle categorySchemaBounds )
		{
			int checkboxesWidthHeight = _intervPlanQuestSchema.CategoriesLayoutManager.CheckBoxesWidthHeight;

			NorvovikRectangle boundsRelativeToCurrPosition;
			NorvovikRectangle boundsRelativeToCurrPosition_For_CheckboxeCloned;
			int tempX = categorySchemaBounds.X;
			int tempY = categorySchemaBounds.Y;
			int tempWidth = categorySchemaBounds.Width;
			int tempHeight = categorySchemaBounds.Height;

			Font fontTitle = IntervPlanQuestSchema.GetFontForCategoryElement( categorySchema,
				IntervPlanQuestSchema.CategoryElementType.CategoryTitle );

			Font fontValue = IntervPlanQuestSchema.GetFontForCategoryElement( categorySchema,
				IntervPlanQuestSchema.CategoryElementType.CategoryValue );

			CustomDataType categoryValue = categorySchema.ValueDataType;
			string valueToPrint = null;
			// One-line heights from the letter "A" in each font size single-line value boxes and
			// checkbox rows.
			int titleLineHeight = ( int ) Math.Ceiling ( _printPageEventArgs_CurrPage.Graphics.MeasureString(
				"A", fontTitle ).Height );
			int valueLineHeight = ( int ) Math.Ceiling ( _printPageEventArgs_CurrPage.Graphics.MeasureString(
				"A", fontValue ).Height );


			// Value string format.
			_tempStringFormat.Alignment = StringAlignment.Near;
			_tempStringFormat.LineAlignment = StringAlignment.Center;


			bool drawRectangleAroundValueBounds = false;
			bool drawUnderscoreLineBelowValueBounds = false;

			// Pen used to draw underscore line below value bounds.
			ObjectsPool<Pen>.PoolObject pen_poolObjUnderscore = ObjectPools.Pens.GetPoolObject();
			Pen penUnderscore = pen_poolObjUnderscore.PoolObj;
			penUnderscore.Width = ToGraphicsPixelInt_X( 1 );

			// Rect var.
			// Note that we are casting from RectangleF to Rectangle and vice versa when drawing strings.
			RectangleF rect; /* cast from Rectangle to RectangleF */
			rect = new RectangleF( 0, 0, 0, 0 );

			// Calc value control coordinates.
			int newX; int newY;
			// The layout manager decides whether the value sits beside or below the title, and
			// returns its top-left corner.
			_intervPlanQuestSchema.CategoriesLayoutManager.CalculateCategoryValueCoordinates( categorySchema,
				out newX, out newY );

			if ( !categorySchema.UsesListOfCheckboxesAsValueControls )
			{
				// Single value control (text, list, textbox or checkbox).
				if ( categorySchema.CategoryControls.ValueCategoryControlInfo == null )
					categorySchema.CategoryControls.AddCategoryValueControl( null );
				boundsRelativeToCurrPosition = categorySchema.CategoryControls.ValueCategoryControlInfo.CategoryControlBounds;
				boundsRelativeToCurrPosition.X = newX;
				boundsRelativeToCurrPosition.Y = newY;

				// Multi-line text gets a full-width box reaching the categories' right edge.
				if ( categoryValue.DataType == CustomDataType.DataTypeEnum.TEXT_MULTI_LINE_TYPE )
				{
					drawUnderscoreLineBelowValueBounds = true;
					drawRectangleAroundValueBounds = true;
					boundsRelativeToCurrPosition.Width = _intervPlanQuestSchema.CategoriesLayoutManager.CategoriesRight -
						boundsRelativeToCurrPosition.X;
					// Templates, and plan schemas, get an empty 40-unit box for handwriting.
					// Filled questionnaires size the box to the measured answer, or to one line if
					// the answer is empty.
					if ( IsIntervPlanQuestTemplate || _intervPlanQuestSchema.IsIntervPlanSchema )
					{
						// Leave room to handwrite the text.
						boundsRelativeToCurrPosition.Height = ToGraphicsPixelInt_Y( 40 );
					}
					else
					{
						valueToPrint = categorySchema.IntervPlanQuestCategoryValue.TextValue;
						boundsRelativeToCurrPosition.Height = ( int ) Math.Ceiling( _printPageEventArgs_CurrPage.Graphics.MeasureString(
							string.IsNullOrEmpty( valueToPrint ) ? "A" : valueToPrint, fontValue,
							categorySchemaBounds.Width, _tempStringFormat ).Height );
					}
				}
				else
				{
					// A value below the title needs only its own line height. Beside the title,
					// the row takes the taller of the two fonts.
					boundsRelativeToCurrPosition.Height = categorySchema.IsValueBelowTitle ?
						valueLineHeight : Math.Max( titleLineHeight, valueLineHeight );

					if ( categoryValue.ControlType != CustomDataType.ControlTypeEnum.CHECKBOX_CNTRL )
					{
						// Single-line values are 200 units wide, cut back to stay 5 units inside
						// the printable right edge.
						boundsRelativeToCurrPosition.Width = ToGraphicsPixelInt_X( 200 );
						int maxValueRight = _rectangleWithinWhichToPrint.Right - ToGraphicsPixelInt_X( 5 );
						if ( boundsRelativeToCurrPosition.Right > maxValueRight )
						{
							boundsRelativeToCurrPosition.Width = maxValueRight - boundsRelativeToCurrPosition.X;
						}

						if ( categoryValue.ControlType == CustomDataType.ControlTypeEnum.LIST_CNTRL )
						{
							drawUnderscoreLineBelowValueBounds = true;
							if ( !IsIntervPlanQuestTemplate )
							{
								valueToPrint = categorySchema.IntervPlanQuestCategoryValue.ListItemValue.ListItemName;
							}
						}
						else if ( categoryValue.ControlType == CustomDataType.ControlTypeEnum.TEXTBOX_CNTRL )
						{
							drawUnderscoreLineBelowValueBounds = true;
							if ( !IsIntervPlanQuestTemplate )
							{
								valueToPrint = categorySchema.IntervPlanQuestCategoryValue.TextValue;
							}
						}
					}
					else
					{
						// Checkbox control.
						if ( boundsRelativeToCurrPosition.Height < checkboxesWidthHeight )
						{
							boundsRelativeToCurrPosition.Height = checkboxesWidthHeight;
						}
						boundsRelativeToCurrPosition.Width = checkboxesWidthHeight;

						boundsRelativeToCurrPosition_For_CheckboxeCloned =
							categorySchema.CategoryControls.ValueCategoryControlInfo.CategoryControlInnerBounds;
						boundsRelativeToCurrPosition_For_CheckboxeCloned.Width = boundsRelativeToCurrPosition.Width;
						boundsRelativeToCurrPosition_For_CheckboxeCloned.Height = boundsRelativeToCurrPosition_For_CheckboxeCloned.Width;
						boundsRelativeToCurrPosition_For_CheckboxeCloned.X = boundsRelativeToCurrPosition.X;
						// The checkbox is centred vertically in the row. Row height 30 with box 20
						// gives an offset of (30-20)>>1 = 5.
						boundsRelativeToCurrPosition_For_CheckboxeCloned.Y = boundsRelativeToCurrPosition.Y +
							( ( boundsRelativeToCurrPosition.Height - boundsRelativeToCurrPosition_For_CheckboxeCloned.Height ) >> 1 );

						if ( drawCategorySchema )
						{
							// A single checkbox is filled when the stored answer is a selected
							// radio button or a Yes value. Templates are never filled.
							bool isChecked = !IsIntervPlanQuestTemplate &&
								( categorySchema.IntervPlanQuestCategoryValue.IsSelectedRadiobutton ||
								categorySchema.IntervPlanQuestCategoryValue.IsYesValue );
							DrawCheckbox( boundsRelativeToCurrPosition_For_CheckboxeCloned, isChecked, false );
						}
					}
				}

				// Draw value bounds and value.
				if ( drawCategorySchema && drawUnderscoreLineBelowValueBounds )
				{
					boundsRelativeToCurrPosition.CopyTo( ref rect );

					// List and textbox values get a short 70-unit underline. Multi-line text gets
					// a box inset 2 units outside its bounds instead.
					if ( !drawRectangleAroundValueBounds )
					{
						int underscoreLineRight = boundsRelativeToCurrPosition.X + ToGraphicsPixelInt_X( 70 );
						_printPageEventArgs_CurrPage.Graphics.DrawLine( penUnderscore, boundsRelativeToCurrPosition.X,
							boundsRelativeToCurrPosition.Bottom, underscoreLineRight, boundsRelativeToCurrPosition.Bottom );
					}
					else
					{
						_printPageEventArgs_CurrPage.Graphics.DrawRectangle( Pens.Black,
							boundsRelativeToCurrPosition.X - 2, boundsRelativeToCurrPosition.Y - 2,
							boundsRelativeToCurrPosition.Width + 4, boundsRelativeToCurrPosition.Height + 4 );
					}

					// A value is drawn only when one was read. Templates leave the line or box
					// empty.
					if ( valueToPrint != null )
					{
						_printPageEventArgs_CurrPage.Graphics.DrawString( valueToPrint, fontValue,
							DrawingObjects.BlackBrush, rect, _tempStringFormat );
					}
				}
			}
			else
			{
				// List of checkboxes (one for each list item).
				bool parentIsCheckboxesTable = categorySchema.FindIfParentIsCheckboxesTable();
				CategoryControls parentCategoryControls = null;
				// Rows of a checkboxes table take their column positions from the parent's label
				// controls.
				if ( parentIsCheckboxesTable )
				{
					parentCategoryControls = categorySchema.ParentCategorySchema.CategoryControls;
				}

				// Checkbox and label control infos are created on first use. Later passes reuse
				// and update the same objects.
				if ( categorySchema.CategoryControls.CheckbxesCategoryControlInfos == null &&
					categorySchema.CategoryControls.CheckboxLabelCategoryControlInfos == null )
				{
					categorySchema.CategoryControls.CreateListItemCheckboxCategoryControlInfos( false );
				}

				boundsRelativeToCurrPosition = new NorvovikRectangle();
				boundsRelativeToCurrPosition.X = newX;
				boundsRelativeToCurrPosition.Y = newY;
				// A checkbox row is at least one checkbox high, and otherwise sized like a
				// single-line value.
				boundsRelativeToCurrPosition.Height = Math.Max( checkboxesWidthHeight, categorySchema.IsValueBelowTitle ?
					valueLineHeight : Math.Max( titleLineHeight, valueLineHeight ) );
				boundsRelativeToCurrPosition.Width = 0;

				int numOfListItemControls = 0;
				if ( categorySchema.CategoryControls.CheckbxesCategoryControlInfos == null &&
					categorySchema.CategoryControls.CheckboxLabelCategoryControlInfos == null )
				{
					categorySchema.CategoryControls.CreateListItemCheckboxCategoryControlInfos( false );
				}
				// With no labels shown, the count of list items comes from the checkbox controls.
				// Otherwise it comes from the label controls.
				if ( categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS )
				{
					numOfListItemControls = categorySchema.CategoryControls.CheckbxesCategoryControlInfos.Count;
				}
				else
				{
					numOfListItemControls = categorySchema.CategoryControls.CheckboxLabelCategoryControlInfos.Count;
				}

				int controlX = boundsRelativeToCurrPosition.X;
				int controlsRight = controlX;
				// Controls can outnumber the list items by one. The control at index
				// numOfListItems stands for the 'unknown' answer.
				int numOfListItems = categoryValue.NumOfListItems;

				for ( int i = 0; i < numOfListItemControls; i++ )
				{
					bool isChecked = false;
					ChekboxCategoryControlInfo checkboxControlInfo = null;
					LabelCategoryControlInfo labelControlInfo = null;

					if ( categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES )
					{
						checkboxControlInfo = categorySchema.CategoryControls.CheckbxesCategoryControlInfos[i];

						// Check the box of the selected list item (or of the 'unknown' item).
						if ( ( !IsIntervPlanQuestTemplate || _fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST ) &&
							( ( i < numOfListItems && categorySchema.IntervPlanQuestCategoryValue.ListItemValue ==
								categoryValue.CustomListItems.GetItemAt( i ) ) ||
							( i == numOfListItems && categorySchema.IntervPlanQuestCategoryValue.ListItemValue.IsUnkwnown ) ) )
						{
							isChecked = true;
						}
					}

					if ( categorySchema.DisplayModeForListItems != IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_NO_LABELS )
					{
						labelControlInfo = categorySchema.CategoryControls.CheckboxLabelCategoryControlInfos[i];
					}

					// A list item has both a checkbox and a label, or just one of them, depending
					// on the display mode.
					int numOfControlsOfListItem = ( checkboxControlInfo != null && labelControlInfo != null ) ? 2 : 1;
					CategoryControlInfo prevControlInfo = null;

					for ( int j = 1; j <= numOfControlsOfListItem; j++ )
					{
						CategoryControlInfo controlInfo;
						if ( numOfControlsOfListItem == 1 )
						{
							if ( checkboxControlInfo != null )
								controlInfo = checkboxControlInfo;
							else
								controlInfo = labelControlInfo;
						}
						else
						{
							// With labels on the left the label comes first and the checkbox
							// second. With labels on the right the order is reversed.
							if ( ( j == 1 && categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_LEFT ) ||
								( j == 2 && categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOXES_LABELS_ON_RIGHT ) )
								controlInfo = labelControlInfo;
							else
								controlInfo = checkboxControlInfo;
						}

						controlInfo.CategoryControlBounds.Y = boundsRelativeToCurrPosition.Y;
						controlInfo.CategoryControlBounds.Height = boundsRelativeToCurrPosition.Height;

						// Inside a table, a control takes the X and width of the matching parent
						// column label, if that column exists. Otherwise controls flow left to
						// right with a 2-unit gap.
						if ( parentIsCheckboxesTable && parentCategoryControls != null &&
							parentCategoryControls.CheckboxLabelCategoryControlInfos.Count > i )
						{
							// Align with the column of the parent checkboxes table.
							CategoryControlInfo parentLabelControlInfo = parentCategoryControls.CheckboxLabelCategoryControlInfos[i];
							controlInfo.CategoryControlBounds.X = parentLabelControlInfo.CategoryControlBounds.X;
							controlInfo.CategoryControlBounds.Width = parentLabelControlInfo.CategoryControlBounds.Width;
						}
						else
						{
							controlInfo.CategoryControlBounds.X = prevControlInfo != null ?
								prevControlInfo.CategoryControlBounds.Right + ToGraphicsPixelInt_X( 2 ) : controlX;
							if ( controlInfo == labelControlInfo )
							{
								controlInfo.CategoryControlBounds.Width = ( int ) Math.Ceiling(
									_printPageEventArgs_CurrPage.Graphics.MeasureString( labelControlInfo.Text, fontValue ).Width );
								if ( categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES )
								{
									// Label-only items are at least checkbox-wide, so short labels
									// still give a usable tick area.
									if ( checkboxesWidthHeight > controlInfo.CategoryControlBounds.Width )
									{
										controlInfo.CategoryControlBounds.Width = checkboxesWidthHeight;
									}
								}
							}
							else
							{
								controlInfo.CategoryControlBounds.Width = checkboxesWidthHeight;
							}
						}

						if ( drawCategorySchema )
						{
							controlInfo.PageNumWhenPrinted = CurrPageInd;
						}

						if ( controlInfo == checkboxControlInfo )
						{
							controlInfo.CategoryControlInnerBounds.Width = checkboxesWidthHeight;
							controlInfo.CategoryControlInnerBounds.Height = checkboxesWidthHeight;
							// The inner box is centred in the control bounds. A 60-wide cell with
							// a 20 box gives X offset (60-20)>>1 = 20.
							controlInfo.CategoryControlInnerBounds.X = controlInfo.CategoryControlBounds.X +
								( ( controlInfo.CategoryControlBounds.Width - controlInfo.CategoryControlInnerBounds.Width ) >> 1 );
							controlInfo.CategoryControlInnerBounds.Y = controlInfo.CategoryControlBounds.Y +
								( ( controlInfo.CategoryControlBounds.Height - controlInfo.CategoryControlInnerBounds.Height ) >> 1 );
							if ( drawCategorySchema )
							{
								DrawCheckbox( controlInfo.CategoryControlInnerBounds, isChecked, false );
							}
						}
						else if ( drawCategorySchema )
						{
							_tempStringFormat.LineAlignment = StringAlignment.Center;
							if ( categorySchema.DisplayModeForListItems == IntervPlanQuestCategorySchema.ListItemsDisplayMode.CHECKBOX_LABELS_ONLY_WITHOUT_CHECKBOXES )
							{
								// Label-only items centre their text in the cell. Labels next to a
								// checkbox are left-aligned.
								_tempStringFormat.Alignment = StringAlignment.Center;
							}
							else
							{
								_tempStringFormat.Alignment = StringAlignment.Near;
							}
							labelControlInfo.CategoryControlBounds.CopyTo( ref rect );
							_printPageEventArgs_CurrPage.Graphics.DrawString( labelControlInfo.Text, fontValue,
								DrawingObjects.BlackBrush, rect, _tempStringFormat );
						}

						boundsRelativeToCurrPosition.Width = controlsRight - boundsRelativeToCurrPosition.X;
						controlsRight = controlInfo.CategoryControlBounds.Right;
						prevControlInfo = controlInfo;
					}

					// The next list item starts 2 units right of the last control drawn for this
					// one.
					controlX = controlsRight + ToGraphicsPixelInt_X( 2 );
				}
			}

			// Update returned category schema outer bounds.
			if ( boundsRelativeToCurrPosition.X < categorySchemaBounds.X )
			{
				categorySchemaBounds.X = boundsRelativeToCurrPosition.X;
			}
			if ( boundsRelativeToCurrPosition.Right > categorySchemaBounds.Right )
			{
				categorySchemaBounds.Width = boundsRelativeToCurrPosition.Right - categorySchemaBounds.X;
			}
			if ( boundsRelativeToCurrPosition.Bottom > categorySchemaBounds.Bottom )
			{
				categorySchemaBounds.Height = boundsRelativeToCurrPosition.Bottom - categorySchemaBounds.Y;
			}

			// Release pen_poolObjUnderscore.
			pen_poolObjUnderscore.Free();
		}

		/// <summary>
		/// Draws a round checkbox (radio button) centered in the specified bounds.
		/// </summary>
		protected void DrawCheckbox( NorvovikRectangle checkboxBounds, bool isChecked, bool fillWholeCircleWhenCheked )
		{
			int penWidth = ToGraphicsPixelInt_X( 2 );
			// Radius is half the checkbox size, rounded up. A size of 25 gives radius 13 and a
			// diameter of 26.
			int radius = ( int ) Math.Ceiling( 0.5f * _intervPlanQuestSchema.CategoriesLayoutManager.CheckBoxesWidthHeight );
			// The circle is centred on the given bounds rather than anchored at their corner.
			int circleX = checkboxBounds.X + ( checkboxBounds.Width >> 1 ) - radius;
			int circleY = checkboxBounds.Y + ( checkboxBounds.Height >> 1 ) - radius;
			int circleWidth = radius << 1;
			int circleHeight = circleWidth;

			bool useFilledRadiobuttonImage = false;
			if ( _fillCheckboxesAndPartInfoWhenPrintingTemplate_TEST )
			{
				useFilledRadiobuttonImage = true;
			}

			// Get pen object from objects pool.
			ObjectsPool<Pen>.PoolObject pen_poolObj = ObjectPools.Pens.GetPoolObject();
			Pen pen = pen_poolObj.PoolObj;
			pen.Width = penWidth;

			if ( !useFilledRadiobuttonImage )
			{
				_printPageEventArgs_CurrPage.Graphics.DrawEllipse( pen, circleX, circleY, circleWidth, circleHeight );
				if ( isChecked )
				{
					// A checked mark is a filled circle inset 3 units inside the outline, unless
					// the whole circle is to be filled.
					int inset = fillWholeCircleWhenCheked ? 0 : ToGraphicsPixelInt_X( 3 );
					_printPageEventArgs_CurrPage.Graphics.FillEllipse( DrawingObjects.BlackBrush, circleX + inset,
						circleY + inset, circleWidth - ( inset << 1 ), circleHeight - ( inset << 1 ) );
				}
			}
			else
			{
				// The filled-radio-button test image is loaded once from the executable's Images
				// folder and cached for later calls.
				if ( _filledRadiobutton_TEST == null )
				{
					string exeDir = Path.GetDirectoryName( Application.ExecutablePath );
					_filledRadiobutton_TEST = HelperFunctions.GetImageFromFile(
						Path.Combine( exeDir, "Images\\QuestFilledRadiobutton.bmp" ) );
				}

				int offsetX = ToGraphicsPixelInt_X( 1 );
				int offsetY = ToGraphicsPixelInt_Y( 1 );
				if ( isChecked )
				{
					// The image is drawn 1 unit larger on every side so it covers the drawn
					// outline.
					_printPageEventArgs_CurrPage.Graphics.DrawImage( _filledRadiobutton_TEST, circleX - offsetX,
						circleY - offsetY, circleWidth + ( offsetX << 1 ), circleHeight + ( offsetY << 1 ) );
				}
				else
				{
					_printPageEventArgs_CurrPage.Graphics.DrawEllipse( pen, circleX, circleY, circleWidth, circleHeight );
				}
			}

			// Release pen_poolObj.
			pen_poolObj.Free();
		}

		/// <summary>
		/// Removes from the end of the current page the categories whose subcategories
		/// would be printed on the next page.
		/// </summary>
		protected virtual void RemoveSomeCategoriesFromCurrentPage()
		{
			// Walks back from the page end and drops trailing categories that have visible
			// subcategories, or that head a checkbox table. It stops at the first plain category,
			// so only a trailing run of parents is removed.
			for ( int i = _numOfCategorySchemasOnCurrPage - 1; i >= 0; i-- )
			{
				IntervPlanQuestCategorySchema categorySchema = _categorySchemasOnCurrPage[i];
				if ( ( categorySchema.NumOfSubcategories > 0 && !categorySchema.SubcategoryValuesAreHidden ) ||
					categorySchema.IsMainCategorySchemaOfCheckboxTable )
				{
					_numOfCategorySchemasOnCurrPage = i;
				}
				else
				{
					return;
				}
			}
		}

		/// <summary>
		/// Draws the page header with short participant info and questionnaire dates.
		/// </summary>
		protected override void DrawPageHeader( ref int pageHeaderBottom )
		{
			// Summary pages carry their own fields, so no short header is drawn on them.
			if ( IsCurrPageASummaryPage )
				return;

			// Get pen object from objects pool.
			ObjectsPool<Pen>.PoolObject pen_poolObj = ObjectPools.Pens.GetPoolObject();
			Pen pen = pen_poolObj.PoolObj;
			pen.Width = ToGraphicsPixelInt_X( 1 );

			bool drawShortParticipantInfo = DrawShortParticipantInfoOnPage( CurrPageInd );
			NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;

			_tempStringFormat.Alignment = StringAlignment.Center;
			_tempStringFormat.LineAlignment = StringAlignment.Near;

			int summaryFieldsTop = pageHeaderBottom;

			if ( drawShortParticipantInfo )
			{
				int summaryFieldsBottom;
				// Each header column holds three fields: ID, name and birth date on the left, and
				// created, due and completed dates on the right.
				int numOfSummaryFields = 3;
				SummaryFieldTypes[] summaryFieldTypes = new SummaryFieldTypes[numOfSummaryFields];
				string[] fieldValues = new string[numOfSummaryFields];
				int[] fieldLocations_Y = new int[numOfSummaryFields];
				int summaryFields_X = 0;

				// Left column: participant info. Right column: questionnaire dates.
				for ( int column = 0; column < 2; column++ )
				{
					for ( int i = 0; i < summaryFieldTypes.Length; i++ )
					{
						summaryFieldTypes[i] = SummaryFieldTypes.None;
						fieldValues[i] = null;
						if ( column == 0 )
						{
							// Row positions are cleared only before the left column. The right
							// column reuses the Y values stored by the left one, so both columns
							// line up row by row.
							fieldLocations_Y[i] = -1;
						}
					}

					if ( column == 0 )
					{
						summaryFields_X = _contentsBoundingRect.X + ToGraphicsPixelInt_X( 15 );

						summaryFieldTypes[0] = SummaryFieldTypes.ParticipantId;
						// The ID label is always printed. Values are filled only for assigned
						// questionnaires, leaving blanks on templates for handwriting.
						if ( !IsIntervPlanQuestTemplate && _participantInfo != null )
						{
							fieldValues[0] = _participantInfo.Id_Company.ToString();
						}

						summaryFieldTypes[1] = SummaryFieldTypes.Name;
						if ( !IsIntervPlanQuestTemplate )
						{
							fieldValues[1] = Settings.Settings.GenerateParticipantNameForInterForms( _participantInfo );
						}

						summaryFieldTypes[2] = SummaryFieldTypes.DateOfBirth;
						if ( !IsIntervPlanQuestTemplate )
						{
							fieldValues[2] = _participantInfo.DateOfBirth.HasValue ?
								HelperFunctions.ConvertDateToStr( _participantInfo.DateOfBirth.Value ) : string.Empty;
						}
					}
					else
					{
						if ( !IsIntervPlanQuestTemplate )
						{
							summaryFieldTypes[0] = SummaryFieldTypes.DateCreated;
							fieldValues[0] = _intervPlanQuestSchema.MappedIntervPlanQuest.DateCreated_Short;
						}

						summaryFieldTypes[1] = SummaryFieldTypes.DateToBeCompleted;
						// The due date is shown even on templates. Its text is empty unless a date
						// was given for a blank interventions questionnaire.
						fieldValues[1] = DatePlanQuestToBeCompleted_ToStr;

						summaryFieldTypes[2] = SummaryFieldTypes.DateCompleted;
						if ( !IsIntervPlanQuestTemplate )
						{
							fieldValues[2] = _intervPlanQuestSchema.MappedIntervPlanQuest.DateCompleted_Short;
						}

						// The right column's width comes from a sample label and widest-date
						// string. It is right-aligned 10 units inside the contents area.
						int datesColumnWidth = ( int ) Math.Ceiling( g.MeasureString( string.Format( "{0}:  12/30/9999",
							HelperFunctions.EnumToString( SummaryFieldTypes.DateToBeCompleted ) ), _reportLabels_Font ).Width );
						summaryFields_X = _contentsBoundingRect.Right - datesColumnWidth - ToGraphicsPixelInt_X( 10 );
					}

					summaryFieldsBottom = summaryFieldsTop;
					DrawIntervPlanQuestSummaryFields( summaryFieldTypes, fieldValues, fieldLocations_Y, numOfSummaryFields,
						false, summaryFields_X, ref summaryFieldsBottom );
					// The header grows to the lower of the two columns plus a 5-unit gap. A
					// separator line and another gap follow.
					if ( summaryFieldsBottom > pageHeaderBottom )
					{
						pageHeaderBottom = summaryFieldsBottom + ToGraphicsPixelInt_X( 5 );
					}
				}

				g.DrawLine( pen, _contentsBoundingRect.X + ToGraphicsPixelInt_X( 6 ), pageHeaderBottom,
					_contentsBoundingRect.Right - ToGraphicsPixelInt_X( 6 ), pageHeaderBottom );
				pageHeaderBottom += ToGraphicsPixelInt_X( 5 );
			}

			pen_poolObj.Free();
		}


		/// <summary>
		/// Draws the summary fields of an interventions plan-based questionnaire.
		/// </summary>
		protected void DrawIntervPlanQuestSummaryFields( SummaryFieldTypes[] summaryFieldTypes, string[] fieldValues,
			int[] fieldLocations_Y, int numOfSummmaryFields, bool drawComments, int summaryFields_X,
			ref int summaryFieldsBottom )
		{
			int maxLabelWidth;
			int vertDistBetweenSummaryFieldsLines;

			int tempCoordY = summaryFieldsBottom;
			int tempCoordX;

			// Check if printing a page to hand-draw answer, 
			// or a readonly summary page for reviewing the quest's answers.
			bool printingHandDrawnQuestion = IsCurrPageASummaryPage;
			
			// Get pen/font objects from objects pool.
			ObjectsPool<Pen>.PoolObject pen_poolObj = ObjectPools.Pens.GetPoolObject();
			Pen pen = pen_poolObj.PoolObj;
			pen.Width = ToGraphicsPixelInt_X( 1 );

			NorvovikGraphics g = _printPageEventArgs_CurrPage.Graphics;

			RectangleF rect = new RectangleF();
			StringFormat stringFormatForSummaryFieldsMeasurement = new StringFormat();			
			SizeF strSizeF; 
			SizeF summaryFieldSizeF = g.MeasureString( "W", _reportLabels_Font );
			string label; string value;


			// *** Calculate summary fields' x coordinates.
			maxLabelWidth = 0;
			// Each field row is one line of the label font plus 10 units.
			int maxSummaryFieldHeight = (int) summaryFieldSizeF.Height + ToGraphicsPixelInt_Y( 10 );
			int distBetween_ID_Grid_ID_Boxes_LeftAndRight = ToGraphicsPixelInt_X( ID_INPUT_GRID_CELL_WIDTH >> 1 );
			if ( IsIntervPlanQuestTemplate || IsCurrPageASummaryPage )
			{
				// Templates and summary pages use at least a full row height between fields,
				// leaving room to handwrite. Otherwise the small fixed gap is used.
				vertDistBetweenSummaryFieldsLines = Math.Max(
					ToGraphicsPixelInt_Y( _vertDistBetweenSummaryFieldsLines ), maxSummaryFieldHeight );
			}
			else
			{
				vertDistBetweenSummaryFieldsLines = ToGraphicsPixelInt_Y( _vertDistBetweenSummaryFieldsLines );
			}

			// Pass 0 measures every label to find the widest. Pass 1 draws each label at that
			// width, so all values start at the same X.
			for ( int i = 0; i < 2; i++ )
			{
				int heightOfSummaryFieldHeaderLine = 0; tempCoordY = summaryFieldsBottom;
				for ( int j = 0; j < numOfSummmaryFields; j++ )
				{
					SummaryFieldTypes summaryFieldType = summaryFieldTypes[j];
					IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject coverPageObj;
					// A label comes from the schema's cover page object keyed by the field's enum
					// value. When there is none, the enum's Description text is used.
					if ( _intervPlanQuestSchema.CoverPageObjects.CoverPageObjects.TryGetValue(
						( long ) summaryFieldType, out coverPageObj ) )
					{
						label = string.Format( "{0}:", coverPageObj.Text );
					}
					else
					{
						label = HelperFunctions.EnumToString( summaryFieldType );
					}
					value = fieldValues[j];


					if ( i == 0 ) /* max summary field header width (W.i.d.t.h.) */
					{
						// Max label width.
						strSizeF = g.MeasureString( summaryFieldType == SummaryFieldTypes.None ? "W" : label /* e.g "name:" */,
							_reportLabels_Font ); 
						if ( strSizeF.Width > maxLabelWidth )
						{
							maxLabelWidth = ( int ) Math.Ceiling ( strSizeF.Width );
						}
					}
					else /* set summary field bounds and draw it */
					{
						// Initialize tempCoordY (vert coordinate).
						if ( fieldLocations_Y[j] >= 0 )
						{
							tempCoordY = fieldLocations_Y[j];
						}
						else
						{
							if ( j > 0 )
							{
								// Update tempCoordY.
								tempCoordY += vertDistBetweenSummaryFieldsLines;
							}
						}
						fieldLocations_Y[j] = tempCoordY;


						// Set field label position and size.
						tempCoordX = summaryFields_X;
						_tempRectangle_1.X = tempCoordX;
						_tempRectangle_1.Y = tempCoordY;
						_tempRectangle_1.Width = maxLabelWidth;
						_tempRectangle_1.Height = maxSummaryFieldHeight;
						heightOfSummaryFieldHeaderLine = _tempRectangle_1.Height;
						// Draw field label, that is ALWAYS vertically aligned to the bottom.
						if ( summaryFieldType != SummaryFieldTypes.None )
						{
							_tempStringFormat.Alignment = StringAlignment.Near;
							// Labels are bottom-aligned, and values reuse the same format, so
							// label and value share a baseline.
							_tempStringFormat.LineAlignment = StringAlignment.Far;
							g.DrawString( label, this._reportLabels_Font, DrawingObjects.BlackBrush,
								( RectangleF ) _tempRectangle_1, _tempStringFormat );
						}


						// Set field value position and size.
						// Update temp X.
						tempCoordX += ( maxLabelWidth + ToGraphicsPixelInt_X( 5 ) );
						_tempRectangle_1.X = tempCoordX;
						// A null value means the field is left blank. Only the label is printed.
						if ( value != null ) // if not printing empty field
						{				
							// Draw field value.
							_tempRectangle_1.Width = ToGraphicsPixelInt_X( 200 );
							g.DrawString( value, _reportText_Font,
								DrawingObjects.BlackBrush, ( RectangleF ) _tempRectangle_1, _tempStringFormat );
						}


						// Update tempCoordY.
						tempCoordY += heightOfSummaryFieldHeaderLine;
						if ( tempCoordY > summaryFieldsBottom )
						{
							summaryFieldsBottom = tempCoordY;
						}
					}
				}
			}

			// *** Draw summary comments.
			tempCoordY = summaryFieldsBottom;
			if ( drawComments )
			{
				tempCoordY += ToGraphicsPixelInt_Y( _vertDistBetweenSummaryFieldsLines );
				label = string.Format( "{0}:", /* e.g "comments:" */ 
					_intervPlanQuestSchema.CoverPageObjects.CommentsTextObject.Text );
				if ( IsIntervPlanQuestTemplate )
				{
					value = null;
				}
				else
				{
                    value = _intervPlanQuestSchema.MappedIntervPlanQuest.Comments;
				}

				// Set field label position and size.
				tempCoordX = summaryFields_X;
				_tempRectangle_1.X = tempCoordX;
				_tempRectangle_1.Y = tempCoordY;
				_tempRectangle_1.Width = _contentsBoundingRect.Width - summaryFields_X;
				//  heigh of 'label' bounds is equal to field's data - or in this case, comms - bounds height.
				_tempRectangle_1.Height = maxSummaryFieldHeight;
				//  Draw 'comments: ' label.
				g.DrawString( label, this._reportLabels_Font, DrawingObjects.BlackBrush,
							( RectangleF ) _tempRectangle_1, _tempStringFormat );

				// Set comments bounds.
				// update temp Y.
				tempCoordY += maxSummaryFieldHeight + ToGraphicsPixelInt_Y( 5 );
				if ( value != null )
				{
					_tempRectangle_1.Y = tempCoordY;
					// The comments area extends to half the contents height measured from the
					// current Y. Only the measured text height advances the returned bottom.
					_tempRectangle_1.Height = ( int ) Math.Ceiling( 0.5 * _contentsBoundingRect.Height - tempCoordY );
					_tempStringFormat.LineAlignment = StringAlignment.Near;
					// get bounds of text printed in summary's comments bounds.
					strSizeF = g.MeasureString( value, _reportText_Font, _tempRectangle_1.Width,
						_tempStringFormat /* alignment and line alignment */ );

					// Draw comments.
					g.DrawString( value, _reportText_Font, DrawingObjects.BlackBrush,
						( RectangleF ) _tempRectangle_1, _tempStringFormat );

					// Update temp Y.
					tempCoordY += ( int ) Math.Ceiling ( strSizeF.Height );
				}
				
				// Return value for summaryFieldsBottom.
				summaryFieldsBottom = tempCoordY;
			}			
		
			// Release pen_poolObj.
			pen_poolObj.Free();
		}

		#endregion // Methods
	}
}
