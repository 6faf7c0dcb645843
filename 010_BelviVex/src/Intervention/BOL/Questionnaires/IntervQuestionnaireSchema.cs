/*
 * Builds the questionnaire form of a plan/questionnaire schema, whose cover page adds an
 * instructions title, instruction lines, an example ID grid and a main ID grid of circles to fill
 * in, and name and birthdate grids with their labels. The factory methods construct the schema and
 * then call OnIntervPlanQuestSchemaCreated, which keeps a typed reference to the
 * QuestCoverPageObjects collection. All grids share one horizontal position, Grids_X, held by that
 * collection: it is clamped to 150..300, and changing it marks the schema dirty.
 * InitializeGridBounds sets a grid's origin, then its cell sizes, then its overall size, and the
 * CalculateCellBounds methods place cells relative to that origin. Instruction lines and the main
 * ID grid's digit count are saved and loaded as named additional properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Base_Lib.Drawing;
using Base_Lib.ExceptionHandling;

namespace BelviVex.Intervention.BOL.Questionnaires
{
  /// <summary>
  /// Questionnaire schema. Its root category is an IntervQuestionnaireCategorySchema, and its cover
  /// page collection is a QuestCoverPageObjects.
  /// </summary>
  public class IntervQuestionnaireSchema : IntervPlanQuestSchema
  {
    #region inner class QuestCoverPageObjects

    /// <summary>
    /// Cover page collection for the questionnaire. It adds the instruction and grid objects to the
    /// plan's objects and holds the horizontal position that every grid shares.
    /// </summary>
    public class QuestCoverPageObjects : IntervPlanQuestSchema.PlanQuestCoverPageObjects
    {
      #region Const region

      /// <summary>
      /// Lower bound of the shared grid X. The Grids_X setter clamps to it, and every grid reports
      /// it as MIN_X.
      /// </summary>
      public const int ID_GRIDS_MIN_X = 150;
      public const int ID_GRIDS_MAX_X = 300; // to locate in the same place when TrendBox is on paper.
      #endregion Const region

      #region Members region

      /// <summary>
      /// The example and main ID grids and the name and birthdate grids are assigned in AddObjects.
      /// They stay null until AddObjects has run.
      /// </summary>
      protected IDGridCoverPageObject _exampleIDGridCoverPageObject;
      protected IDGridCoverPageObject _mainIDGridCoverPageObject;
      protected OneRowGridCoverPageObject _firstNameGridCoverPageObject;
      protected OneRowGridCoverPageObject _lastNameGridCoverPageObject;
      protected BirthdateGridCoverPageObject _birthdateGridCoverPageObject;
      /// <summary>
      /// Null means no explicit position is set. Grids then report CenterHorizontally as true,
      /// except the birthdate grid.
      /// </summary>
      protected int? _grids_X = null;

      #endregion Members region

      // used by CreateIntervQuestionnaireSchema
      public QuestCoverPageObjects(IntervPlanQuestSchema intervPlanQuestSchema)
        : base(intervPlanQuestSchema)
      {
      }

      #region Questionnaire-specific topics (different from plan)

      public int? Grids_X
      {
        get
        {
          return _grids_X;
        }
        // A value of zero or below is ignored, and so is the current value. Positive values are
        // clamped: 100 becomes 150, 400 becomes 300 and 220 is kept. Null clears the position. The
        // equality test runs before clamping, so setting 400 when the position is already 300
        // still writes 300 and marks the schema dirty again.
        set
        {
          if (!(((value != null) && (value.Value <= 0)) || (_grids_X == value)))
          {
            if (value != null)
            {
              if (value.Value < ID_GRIDS_MIN_X)
              {
                value = ID_GRIDS_MIN_X;
              }
              else if (value.Value > ID_GRIDS_MAX_X)
              {
                value = ID_GRIDS_MAX_X;
              }
            }
            _grids_X = value;
            IntervPlanQuestSchema.IsDirty = true;
          }
        }
      }
      #endregion Questionnaire-specific topics (different from plan)

      /// <summary>
      /// Adds the questionnaire objects after the base objects. Enum.GetValues returns the keys in
      /// ascending numeric order, so InstructionsTitle comes first and BirthdateGrid last. Objects
      /// placed by DistanceFromObjectAbove depend on this order.
      /// </summary>
      protected override void AddObjects()
      {
        base.AddObjects();

        CoverPageObject coverPageObject = null;
        QuestCoverPageObjectKeys[] questCoverPageObjectKeys =
          (QuestCoverPageObjectKeys[])Enum.GetValues(typeof(QuestCoverPageObjectKeys));
        for (int ind = 0; ind < questCoverPageObjectKeys.Length; ind++)
        {
          string text = null;
          int? coord_Y = null;
          //
          int distanceFromObjectAbove = 20;
          // X:
          int? x = null;
          int? width = null;
          int? height = null;

          QuestCoverPageObjectKeys currCoverPageObjectKey = questCoverPageObjectKeys[ind];
          if (currCoverPageObjectKey == QuestCoverPageObjectKeys.InstructionsTitle)
          {
            coverPageObject =
              new TextCoverPageObject(this, (long)currCoverPageObjectKey, "Instructions", "Instructions", true);
            // The instructions title sits closer, 15 instead of 20, to the object above it.
            distanceFromObjectAbove = 15;
          }
          else if ((currCoverPageObjectKey == QuestCoverPageObjectKeys.InstrLinesBeforeExampleIdGrid) ||
                   (currCoverPageObjectKey ==  QuestCoverPageObjectKeys.InstrLinesBeforeMainIdGrid))
          {
            InstructionsLinesCoverPageObject instrLinesCoverPageObject = null;
            if (currCoverPageObjectKey == QuestCoverPageObjectKeys.InstrLinesBeforeExampleIdGrid)
            {
              instrLinesCoverPageObject = new InstructionsLinesCoverPageObject(this, (long)currCoverPageObjectKey);
            }
            else
            {
              instrLinesCoverPageObject =
                new InstructionsLinesCoverPageObject(this, (long)currCoverPageObjectKey);
            }
            coverPageObject = instrLinesCoverPageObject;
            //
            if (currCoverPageObjectKey == QuestCoverPageObjectKeys.InstrLinesBeforeExampleIdGrid)
            {
              instrLinesCoverPageObject.AddInstrLine(
                "Use a black pen to firmly and clearly print your ID number in the first column of the ID box. Then fill the circles under the corresponding numbers. See an example below for ID=572.");
            }
            else
            {
              instrLinesCoverPageObject.AddInstrLine(
                "Use capital letters and firmly print your name and date of birth.");
              instrLinesCoverPageObject.AddInstrLine(
                "The questions are about your breathing, firmly fill in the circles to answer " +
                "the questions. If you are not sure about an answer, please answer no.");
              instrLinesCoverPageObject.AddInstrLine(
                "When completed, mail the questionnaire to: replace with the address.");

              instrLinesCoverPageObject.AddInstrLine(
                "If you have questions phone: replace with the phone.");
            }
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.ExampleIdGridText)
          {
            coverPageObject = new TextCoverPageObject(this, (long)currCoverPageObjectKey,
              "Example for ID=572",
              "Example for ID=572", false);
          }
          else if ((currCoverPageObjectKey == QuestCoverPageObjectKeys.ExampleIdGrid) ||
                   (currCoverPageObjectKey == QuestCoverPageObjectKeys.MainIdGrid))
          {
            if (currCoverPageObjectKey == QuestCoverPageObjectKeys.ExampleIdGrid)
            {
              _exampleIDGridCoverPageObject = new IDGridCoverPageObject(this, 
                (long)currCoverPageObjectKey, "Example ID Grid");
              coverPageObject = _exampleIDGridCoverPageObject;
              // Goes through GridCoverPageObject.X into the shared Grids_X. This sets the position
              // of every grid, marks the schema dirty while objects are being added, and stays
              // within 150..300.
              x = 170;
            }
            else
            {
              _mainIDGridCoverPageObject = new IDGridCoverPageObject(this, 
                (long)currCoverPageObjectKey, "ID Grid");
              coverPageObject = _mainIDGridCoverPageObject;
              // The main ID grid gets a fixed Y of 530 instead of a gap to the object above it.
              coord_Y = 530;
            }
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.FirstNameGrid)
          {
            _firstNameGridCoverPageObject =
              new OneRowGridCoverPageObject(this, (long)currCoverPageObjectKey, 
              "First Name Grid", 22);
            coverPageObject = _firstNameGridCoverPageObject;
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.FirstNameText)
          {
            coverPageObject = new TextCoverPageObject(this, (long)currCoverPageObjectKey,
                "First Name", "First Name", false);
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.MiddleNameText)
          {
            coverPageObject = new TextCoverPageObject(this, (long)currCoverPageObjectKey,
                "Middle Name", "Middle Name", false);
            text = coverPageObject.Text;
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.LastNameGrid)
          {
            _lastNameGridCoverPageObject =
              new OneRowGridCoverPageObject(this, (long)currCoverPageObjectKey,
              "Last Name Grid", 22);
            coverPageObject = _lastNameGridCoverPageObject;
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.LastNameText)
          {
            coverPageObject = new TextCoverPageObject(this, (long)currCoverPageObjectKey,
                "Last Name", "Last Name", false);
            text = coverPageObject.Text;
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.BirthdateGrid)
          {
            _birthdateGridCoverPageObject =
              new BirthdateGridCoverPageObject(this);
            coverPageObject = _birthdateGridCoverPageObject;
          }
          else if (currCoverPageObjectKey == QuestCoverPageObjectKeys.MonthDateYearText)
          {
            coverPageObject = new TextCoverPageObject(this, (long)currCoverPageObjectKey,
                "MMDDYYYY", "MMDDYYYY", false);
          }
          else
          {
            // Keys that have no branch here, Title through CommentsText, get no object in this
            // loop.
            continue;
          }
          //
          if (text != null)
          {
            coverPageObject.Text = text;
          }
          //
          if (coord_Y != null)
          {
            coverPageObject.Coord_Y = coord_Y;
          }
          else
          {
            coverPageObject.DistanceFromObjectAbove = distanceFromObjectAbove;
          }
          //
          if (x != null)
          {
            coverPageObject.X = x;
          }
          if (width != null)
          {
            coverPageObject.Width = width;
          }
          if (height != null)
          {
            coverPageObject.Height = height;
          }
          // Registered under its own key, which is the enum value it was built from.
          _coverPageObjects.Add(coverPageObject.CoverPageObjKey,
            coverPageObject);
        }
      }

      #region Grid objects

      public IDGridCoverPageObject ExampleIDGridObject
      {
        get
        {
          return _exampleIDGridCoverPageObject;
        }
      }

      public IDGridCoverPageObject MainIDGridObject
      {
        get
        {
          return _mainIDGridCoverPageObject;
        }
      }

      public GridCoverPageObject FirstNameGridObject
      {
        get
        {
          return _firstNameGridCoverPageObject;
        }
      }

      public GridCoverPageObject LastNameGridObject
      {
        get
        {
          return _lastNameGridCoverPageObject;
        }
      }

      public GridCoverPageObject BirthdateGridObject
      {
        get
        {
          return _birthdateGridCoverPageObject;
        }
      }
      #endregion Grid objects

      #region inner class InstructionsLinesCoverPageObject

      /// <summary>
      /// Cover page object holding an ordered list of instruction lines. It can be enumerated as
      /// strings, and each line is saved as one InstrLine property.
      /// </summary>
      public class InstructionsLinesCoverPageObject: 
        CoverPageObject, IEnumerable<string>
      {
        #region Const region

        public const string LINES_DELIMITER = "<#del&/>";
        #endregion Const region

        #region Members region

        /// <summary>
        /// Holds the previous lines only while a DB load is in progress, from
        /// BeforeAdditionalPropertiesLoadedFromDB to AfterAdditionalPropertiesLoadedFromDB. It is
        /// null at all other times.
        /// </summary>
        private List<string> _instrLines_Temp = null;

        protected List<string> _instructionLines = new List<string>();
        #endregion Members region

        #region Constructor

        public InstructionsLinesCoverPageObject(PlanQuestCoverPageObjects questCoverPageObjects,
          long coverPageObjKey)
          : base(questCoverPageObjects, coverPageObjKey, 
          "Instruction Lines")
        {
        }
        #endregion Constructor

        public int NumOfInstrLines
        {
          get
          {
            return _instructionLines.Count;
          }
        }

        public string GetInstrLineAt(int index)
        {
          return _instructionLines[index];
        }

        /// <summary>
        /// Replaces an existing line. Null or blank input leaves the list unchanged. Only trailing
        /// whitespace is trimmed, so "  Text  " is stored as "  Text". An index outside the list
        /// makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetInstrLine(int index, string instrLine)
        {
          if (instrLine == null)
          {
            return;
          }
          instrLine = instrLine.TrimEnd();
          if (instrLine == string.Empty)
          {
            return;
          }
          _instructionLines[index] = instrLine;
        }

        /// <summary>
        /// Appends by inserting at Count, so the same null, blank and trimming rules apply.
        /// </summary>
        public void AddInstrLine(string instrLine)
        {
          InsertInstrLine(_instructionLines.Count, instrLine);
        }

        /// <summary>
        /// An index outside 0..Count makes List.Insert throw. A line that is null or becomes empty
        /// after TrimEnd is dropped silently, so the line count does not grow.
        /// </summary>
        public void InsertInstrLine(int index, string instrLine)
        {
          if (instrLine == null)
          {
            return;
          }
          instrLine = instrLine.TrimEnd();
          if (instrLine == string.Empty)
          {
            return;
          }
          _instructionLines.Insert(index, instrLine);
        }

        /// <summary>
        /// Indices at or past the end are ignored. Negative indices reach RemoveAt, which throws.
        /// </summary>
        public void RemoveInstrLineAt(int index)
        {
          if (index < _instructionLines.Count)
          {
            _instructionLines.RemoveAt(index);
          }
        }

        /// <summary>
        /// Swaps two lines in place. Both indices must be inside the list.
        /// </summary>
        public void ExchangeInstrLines(int index1, int index2)
        {
          string temp = _instructionLines[index1];
          _instructionLines[index1] = _instructionLines[index2];
          _instructionLines[index2] = temp;
        }

        #region Copying, loading and saving methods

        /// <summary>
        /// Replaces this object's lines with the copied object's lines, read through its
        /// IEnumerable&lt;string&gt;. The copied object must be an
        /// InstructionsLinesCoverPageObject: with another type the as-cast yields null and the next
        /// access throws NullReferenceException.
        /// </summary>
        public override void CopyFrom(CoverPageObject copiedCoverPageObject)
        {
          base.CopyFrom(copiedCoverPageObject);

          InstructionsLinesCoverPageObject senderCoverPageObject =
            copiedCoverPageObject as InstructionsLinesCoverPageObject;

          _instructionLines.Clear();
          _instructionLines.Capacity = senderCoverPageObject.NumOfInstrLines;
          _instructionLines.AddRange(senderCoverPageObject);
        }

        /// <summary>
        /// One additional property per line. GetAdditionalPropertyOnSave turns index i into the
        /// i-th line.
        /// </summary>
        protected override int NumOfAdditionalProperties
        {
          get
          {
            return _instructionLines.Count;
          }
        }

        /// <summary>
        /// Sets the current lines aside and starts an empty list. OnAdditionalPropertyLoadedFromDB
        /// then fills that list through AddInstrLine.
        /// </summary>
        protected override void BeforeAdditionalPropertiesLoadedFromDB()
        {
          base.BeforeAdditionalPropertiesLoadedFromDB();

          _instrLines_Temp = _instructionLines;
          _instructionLines = new List<string>(_instrLines_Temp.Count);
        }

        protected override void AfterAdditionalPropertiesLoadedFromDB()
        {
          base.AfterAdditionalPropertiesLoadedFromDB();

          // When nothing was loaded, the lines set aside are restored. An object stored without
          // any InstrLine properties keeps the lines it had before loading, such as those added in
          // AddObjects.
          if (_instructionLines.Count == 0)
          {
            // no instruction lines  were loaded from DB, possibly since this CoverPageObject
            // was supposed to load  old text object - since MVRD v.3.1.5 such objects do not
            // have the sub-objects.
            _instructionLines = _instrLines_Temp;
          }
          _instrLines_Temp = null;
        }

        protected override void GetAdditionalPropertyOnSave(int index, 
          out string propertyName, out string propertyValue)
        {
          // Every line is saved under the same name, so the order of the saved properties is the
          // only thing that keeps the lines in order.
          propertyName = "InstrLine";
          propertyValue = GetInstrLineAt(index);
        }

        protected override void OnAdditionalPropertyLoadedFromDB(
          string propertyName, string propertyValue)
        {
          // A prefix match, so any name beginning with InstrLine appends a line. Blank values are
          // dropped by AddInstrLine. Other names go to the base class.
          if (propertyName.IndexOf("InstrLine") == 0)
          {
            AddInstrLine(propertyValue);
          }
          else
          {
            base.OnAdditionalPropertyLoadedFromDB(
              propertyName, propertyValue);
          }
        }
        #endregion Copying, loading and saving methods

        #region IEnumerable<string> Members

        /// <summary>
        /// Enumerates the live list. Adding or removing lines during enumeration makes List's
        /// enumerator throw InvalidOperationException.
        /// </summary>
        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
          return _instructionLines.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
          return _instructionLines.GetEnumerator();
        }

        #endregion
      }

      #endregion inner class InstructionsLinesCoverPageObject

      #region abstract class GridCoverPageObject

      /// <summary>
      /// Base class for the grids. X reads and writes the shared Grids_X, so moving one grid moves
      /// them all. InitializeGridBounds must run before cell positions are calculated.
      /// </summary>
      public abstract class GridCoverPageObject : CoverPageObject
      {
        #region Members region

        /// <summary>
        /// Result of an as-cast in the constructor. If the owner is not a QuestCoverPageObjects it
        /// is null, and X then throws.
        /// </summary>
        protected QuestCoverPageObjects _questCoverPageObjects;
        /// <summary>
        /// Cell count, cell width and cell height. The two cell sizes are set by InitGridCellSizes.
        /// </summary>
        protected int _numOfCellsInRow;
        protected int _gridCellWidth;
        protected int _gridCellHeight;
        #endregion Members region

        #region Constructor

        public GridCoverPageObject(PlanQuestCoverPageObjects questCoverPageObjects,
          long coverPageObjKey, string description, int numOfCellsInRow)
          : base(questCoverPageObjects, coverPageObjKey, description)
        {
          _numOfCellsInRow = numOfCellsInRow;
          _questCoverPageObjects = questCoverPageObjects as QuestCoverPageObjects;
        }
        #endregion Constructor

        #region Overriden properties

        /// <summary>
        /// Reports the same 150..300 range that the Grids_X setter clamps to.
        /// </summary>
        public override int MIN_X
        {
          get
          {
            return QuestCoverPageObjects.ID_GRIDS_MIN_X;
          }
        }

        public override int MAX_X
        {
          get
          {
            return QuestCoverPageObjects.ID_GRIDS_MAX_X;
          }
        }
        #endregion Overriden properties

        /// <summary>
        /// The order matters. The origin is set first, then the cell sizes, and then
        /// InitializeGridBounds_Virtual, which computes width and height from those sizes. Calling
        /// the virtual step before InitGridCellSizes would size the grid from zero or stale cell
        /// sizes.
        /// </summary>
        public void InitializeGridBounds(int x_Coord, int y_Coord,
          NorvovikGraphics spirolaGraphics, PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X,
          PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
        {
          _boundsCalculatedOnPrinting.X = x_Coord;
          _boundsCalculatedOnPrinting.Y = y_Coord;
          
          InitGridCellSizes(toGraphicsPixelInt_X, toGraphicsPixelInt_Y);

          InitializeGridBounds_Virtual(x_Coord, y_Coord, spirolaGraphics, toGraphicsPixelInt_X, toGraphicsPixelInt_Y);
        }

        #region Copying, loading and saving methods

        public override void CopyFrom(CoverPageObject copiedCoverPageObject)
        {
          base.CopyFrom(copiedCoverPageObject);
        }
        #endregion Copying, loading and saving methods

        #region Virtual methods

        protected virtual void InitializeGridBounds_Virtual(int x_Coord, int y_Coord,
          NorvovikGraphics spirolaGraphics, PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X,
          PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
        {
          // A single row of cells. For example, if cells convert to 50 pixels wide, a 22-cell name
          // grid is 1100 pixels wide and one cell high.
          _boundsCalculatedOnPrinting.Width = GridCellWidth * NumOfCellsInRow;
          _boundsCalculatedOnPrinting.Height = GridCellHeight;
        }

        protected virtual void InitGridCellSizes(PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X,
          PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
        {
          // The base cell is 25 by 30 in the units the delegates convert from. Subclasses may
          // override this and adjust the result.
          _gridCellWidth = toGraphicsPixelInt_X(25F);
          _gridCellHeight = toGraphicsPixelInt_Y(30F);
        }
        #endregion Virtual methods

        #region Public access methods and properties

        #region Layout property methods

        public int NumOfCellsInRow
        {
          get
          {
            return _numOfCellsInRow;
          }
        }

        public int GridCellWidth
        {
          get
          {
            return _gridCellWidth;
          }
        }

        public int GridCellHeight
        {
          get
          {
            return _gridCellHeight;
          }
        }

        /// <summary>
        /// Centred only while no shared X is set.
        /// </summary>
        public override bool CenterHorizontally
        {
          get
          {
            return (X == null);
          }
        }

        /// <summary>
        /// Setting X changes the position of every grid, and the clamping and dirty marking in
        /// Grids_X apply.
        /// </summary>
        public override int? X
        {
          get
          {
            return _questCoverPageObjects.Grids_X;
          }
          set
          {
            _questCoverPageObjects.Grids_X = value;
          }
        }

        /// <summary>
        /// Cell i starts i cell widths to the right of the grid origin. For example, with origin X
        /// 200 and cell width 50, cell 3 starts at 350. Indices of zero or below all map to the
        /// origin.
        /// </summary>
        public void CalculateCellBounds(int cellInd, ref RectangleF cellBounds)
        {
          cellBounds.X = _boundsCalculatedOnPrinting.X;
          if (cellInd > 0)
          {
            cellBounds.X += cellInd * GridCellWidth;
          }
          cellBounds.Y = _boundsCalculatedOnPrinting.Y;
          cellBounds.Width = GridCellWidth;
          cellBounds.Height = GridCellHeight;
        }
        #endregion Layout property methods

        #region DesignTimeEnabled properties

        /// <summary>
        /// The grid's X can be edited at design time.
        /// </summary>
        public override bool X_CoordIsDesignTimeEnabled
        {
          get
          {
            return true;
          }
        }

        /// <summary>
        /// Centring can be turned on or off at design time.
        /// </summary>
        public override bool CenterHorizontallyIsDesignTimeEnabled
        {
          get
          {
            return true;
          }
        }
        #endregion DesignTimeEnabled properties
        #endregion Public access methods and properties
      }
      #endregion abstract class GridCoverPageObject

      #region class OneRowGridCoverPageObject

      /// <summary>
      /// Plain one-row grid. It uses the base layout: cells placed side by side, one cell high.
      /// </summary>
      public class OneRowGridCoverPageObject : GridCoverPageObject
      {
        public OneRowGridCoverPageObject(PlanQuestCoverPageObjects questCoverPageObjects,
          long coverPageObjKey, string description, int numOfCellsInRow)
          : base(questCoverPageObjects, coverPageObjKey, description, numOfCellsInRow)
        {
        }
      }
      #endregion class OneRowGridCoverPageObject

      #region class BirthdateGridCoverPageObject

      /// <summary>
      /// Eight-cell grid for the date of birth, matching the MMDDYYYY label that AddObjects places
      /// above it. It reports not centred even when the shared X is null, and centring cannot be
      /// changed at design time.
      /// </summary>
      public  class BirthdateGridCoverPageObject: OneRowGridCoverPageObject
      {
        /// <summary>
        /// The key is fixed to BirthdateGrid, so AddObjects does not need to pass one.
        /// </summary>
        public BirthdateGridCoverPageObject(PlanQuestCoverPageObjects questCoverPageObjects)
          : base(questCoverPageObjects, (long)QuestCoverPageObjectKeys.BirthdateGrid,
          "Birth Date Grid", 8)
        {
        }

        public override bool CenterHorizontally
        {
          get
          {
            return false;
          }
        }

        public override bool CenterHorizontallyIsDesignTimeEnabled
        {
          get
          {
            return false;
          }
        }
      }
      #endregion class BirthdateGridCoverPageObject

      #region class IDGridCoverPageObject

      /// <summary>
      /// Grid for writing an ID and filling in circles. Row 0 is a title row, and there is one row
      /// per ID character. Column 0 holds the labels, and columns 1..10 stand for digits 1..9 and
      /// then 0.
      /// </summary>
      public class IDGridCoverPageObject : GridCoverPageObject
      {
        #region Const region

        /// <summary>
        /// NumOfID_Digits accepts only values from MIN_NUM_OF_ID_DIGITS to MAX_NUM_OF_ID_DIGITS.
        /// MAX_NUM_OF_ID_DIGITS also sets the number of digit columns and the checkbox rectangles
        /// per row.
        /// </summary>
        public const int MIN_NUM_OF_ID_DIGITS = 4;
        public const int MAX_NUM_OF_ID_DIGITS = 10;
        #endregion Const region

        #region Members region

        protected int _idInputGridIdCoulumnWidth;
        /// <summary>
        /// Height of the title row. InitGridCellSizes sets it to the cell height.
        /// </summary>
        protected int _idInputGridTitleRowHeight;
        /// <summary>
        /// One array of ten checkbox rectangles per ID row. It is rebuilt whenever the digit count
        /// changes.
        /// </summary>
        protected List<NorvovikRectangle[]> _checkboxesBounds = null;
        /// <summary>
        /// Stored digit count, 6 by default. The example grid ignores it.
        /// </summary>
        protected int _numOfID_Digits = 6;
        #endregion Members region

        #region Constructor

        public IDGridCoverPageObject(PlanQuestCoverPageObjects questCoverPageObjects,
          long coverPageObjKey, string description)
          : base(questCoverPageObjects, coverPageObjKey, description, 11)
        {
          InitCheckboxBoundRectangles();
        }
        #endregion Constructor

        /// <summary>
        /// Width is the label column plus ten digit columns. Height is the title row plus one row
        /// per ID digit. For example, with cell size W×H the main grid with 6 digits is 11W by 7H,
        /// and the example grid with 3 digits is 11W by 4H.
        /// </summary>
        protected override void InitializeGridBounds_Virtual(int x_Coord, int y_Coord,
          NorvovikGraphics spirolaGraphics, PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X,
          PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
        {
          _boundsCalculatedOnPrinting.Width =
            IdInputGridIdCoulumnWidth + MAX_NUM_OF_ID_DIGITS * GridCellWidth;
          _boundsCalculatedOnPrinting.Height =
            IdInputGridTitleRowHeight + NumOfID_Digits * GridCellHeight;
        }

        protected override void InitGridCellSizes(PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_X_Delegate toGraphicsPixelInt_X,
          PlanQuestCategoriesLayoutManager.ToGraphicsPixelInt_Y_Delegate toGraphicsPixelInt_Y)
        {
          base.InitGridCellSizes(toGraphicsPixelInt_X, toGraphicsPixelInt_Y);

          // Doubles the base cell width; for example, 25 becomes 50. The label column and title
          // row then copy the doubled width and the unchanged height.
          _gridCellWidth <<= 1;
          _idInputGridIdCoulumnWidth = GridCellWidth;
          _idInputGridTitleRowHeight = GridCellHeight;
        }

        #region Copying, loading and saving methods

        protected override int NumOfAdditionalProperties
        {
          get
          {
            // Only the main ID grid saves properties. It reports at least one, and when the base
            // class reports none, that single index carries NumOfIdDigits.
            if (CoverPageObjKey == (long) QuestCoverPageObjectKeys.MainIdGrid)
            {
              return (Math.Max(1, base.NumOfAdditionalProperties));
            }
            else
              return 0;
          }
        }

        protected override void GetAdditionalPropertyOnSave(int index,
          out string propertyName, out string propertyValue)
        {
          // Indices below the base count are delegated to the base class. On the main grid, the
          // index equal to the base count yields NumOfIdDigits. Any other index yields empty name
          // and value strings.
          int numOfAdditionalProperties = base.NumOfAdditionalProperties;
          if (index < numOfAdditionalProperties)
          {
            base.GetAdditionalPropertyOnSave(index, out propertyName, out propertyValue);
          }
          else
          {
            propertyName = string.Empty;
            propertyValue = string.Empty;
            if (CoverPageObjKey == (long) QuestCoverPageObjectKeys.MainIdGrid)
            {
              if (index == numOfAdditionalProperties)
              {
                propertyName = "NumOfIdDigits";
                propertyValue = NumOfID_Digits.ToString();
              }
            }
          }
        }

        protected override void OnAdditionalPropertyLoadedFromDB(
          string propertyName, string propertyValue)
        {
          bool processedByBase = false;
          // The example grid passes every property to the base class. The main grid handles only
          // NumOfIdDigits itself.
          if (CoverPageObjKey != (long) QuestCoverPageObjectKeys.MainIdGrid)
          {
            processedByBase = true;
          }
          else
          {
            if (propertyName == "NumOfIdDigits")
            {
              int numOfIdDigts;
              // A value that cannot be parsed is ignored. A parsed value still goes through the
              // setter, so "8" is applied and "12" leaves the count unchanged.
              if (Int32.TryParse(propertyValue, out numOfIdDigts))
              {
                NumOfID_Digits = numOfIdDigts;
              }
            }
            else
            {
              processedByBase = true;
            }
          }
          if (processedByBase)
          {
            base.OnAdditionalPropertyLoadedFromDB(propertyName, propertyValue);
          }
        }

        /// <summary>
        /// Copies the digit count through the setter, which applies its checks. Copying from the
        /// example grid reads 3, which is below the minimum, so the count here stays as it was. The
        /// copied object must be an IDGridCoverPageObject, or the as-cast yields null and the
        /// access throws.
        /// </summary>
        public override void CopyFrom(CoverPageObject copiedCoverPageObject)
        {
          base.CopyFrom(copiedCoverPageObject);

          IDGridCoverPageObject senderCoverPageObject =
            copiedCoverPageObject as IDGridCoverPageObject;

          NumOfID_Digits = senderCoverPageObject.NumOfID_Digits;
        }
        #endregion Copying, loading and saving methods

        #region InpuRectangles init related

        /// <summary>
        /// Builds one row of rectangles for each ID digit and reuses the arrays of rows that
        /// already exist. Going from 6 to 8 digits keeps rows 0..5 and adds two rows of ten new
        /// rectangles. Going from 8 to 4 digits keeps the first four rows and drops the rest.
        /// </summary>
        protected void InitCheckboxBoundRectangles()
        {
          int numOfRowsInMask = NumOfID_Digits;
          List<NorvovikRectangle[]> checkboxesBounds = new List<NorvovikRectangle[]>(NumOfID_Digits);
          for (int rowInd = 0; rowInd < numOfRowsInMask; rowInd++)
          {
            NorvovikRectangle[] rowCheckboxes;
            if ((_checkboxesBounds != null) && (rowInd < _checkboxesBounds.Count))
            {
              rowCheckboxes = _checkboxesBounds[rowInd];
            }
            else
            {
              rowCheckboxes = new NorvovikRectangle[MAX_NUM_OF_ID_DIGITS];
              for (int colInd = 0; colInd < MAX_NUM_OF_ID_DIGITS; colInd++)
              {
                rowCheckboxes[colInd] = new NorvovikRectangle();
              }
            }
            checkboxesBounds.Add(rowCheckboxes);
          }
          _checkboxesBounds = checkboxesBounds;
        }
        #endregion InpuRectangles init related

        #region Public properties and methods
        
        public int NumOfID_Digits
        {
          get
          {
            // to enable the value mask/ID grids from the TrendBox to be at the same position:
            if (_coverPageObjKey == (long) QuestCoverPageObjectKeys.ExampleIdGrid)
            {
              return 3;
            }

            return _numOfID_Digits;
          }
          // Accepts only a new value from 4 to 10. Anything else is ignored. A change marks the
          // schema dirty and resizes the checkbox rows.
          set
          {
            if ((value != _numOfID_Digits) && (value >= MIN_NUM_OF_ID_DIGITS) && (value <= MAX_NUM_OF_ID_DIGITS))
            {
              _numOfID_Digits = value;
              _intervPlanQuestSchema.IsDirty = true;

              InitCheckboxBoundRectangles();
            }
          }
        }

        public int IdInputGridIdCoulumnWidth
        {
          get
          {
            return _idInputGridIdCoulumnWidth;
          }
        }

        public int IdInputGridTitleRowHeight
        {
          get
          {
            return _idInputGridTitleRowHeight;
          }
        }

        public int GetRowIndInIDGridForIDChar(int digitInd)
        {
          // +1				& 0 is the first line in the mask
          return 1 + digitInd;
        }

        /// <summary>
        /// Maps ID character index digitInd to the digit and the column it represents. 0 gives
        /// digit 1 in column 1, 8 gives digit 9 in column 9, and 9 gives digit 0 in column 10. An
        /// index above 9 is reported through ExceptionProcessor.
        /// </summary>
        public void GetIthDigitInfoInIDGrid(int digitInd, out int digit, out int cellColInd)
        {
          if (digitInd > 9)
          {
            ExceptionProcessor.ThrowTalmerixException(
              "the argument digitInd in GetIthDigitInfoInIDGrid(int digitInd, out int digit, out int cellColInd) should be between 0 and 9!");
          }

          if (digitInd <= 8)
          {
            digit = digitInd + 1;
            cellColInd = digit; // since the first cell contains the column number
          }
          else
          {
            digit = 0; // for the tenth digit
            cellColInd = MAX_NUM_OF_ID_DIGITS;
          }
        }

        /// <summary>
        /// Column 0 and row 0 are the label column and the title row, which have their own width
        /// and height. For example, with origin (200, 530), label column and cell width 50, and
        /// title row and cell height 30, row 2 column 3 gives X 200+50+2·50=350, Y 530+30+1·30=590,
        /// size 50×30.
        /// </summary>
        public void CalculateCellBounds(int cellRowInd, int cellColInd, ref RectangleF cellBounds)
        {
          cellBounds.X = _boundsCalculatedOnPrinting.X;
          cellBounds.Y = _boundsCalculatedOnPrinting.Y;

          if (cellColInd > 0)
          {
            cellBounds.X += IdInputGridIdCoulumnWidth + (cellColInd - 1) * GridCellWidth;
            cellBounds.Width = GridCellWidth;
          }
          else
          {
            cellBounds.Width = IdInputGridIdCoulumnWidth;
          }

          if (cellRowInd > 0)
          {
            cellBounds.Y += IdInputGridTitleRowHeight + (cellRowInd - 1) * GridCellHeight;
            cellBounds.Height = GridCellHeight;
          }
          else
          {
            cellBounds.Height = IdInputGridTitleRowHeight;
          }
        }

        /// <summary>
        /// The row index must be below the digit count and the column index below
        /// MAX_NUM_OF_ID_DIGITS. Otherwise the list or array access throws.
        /// </summary>
        public NorvovikRectangle GetCheckBoxBounds(int checkBoxRowInd, int checkBoxColInd)
        {
          return _checkboxesBounds[checkBoxRowInd][checkBoxColInd];
        }
        #endregion Public properties and methods

        #region DesignTimeEnabled properties

        /// <summary>
        /// Only the main grid's Y can be edited at design time, which matches AddObjects giving
        /// only that grid an absolute Y.
        /// </summary>
        public override bool Y_CoordIsDesignTimeEnabled
        {
          get
          {
            return (CoverPageObjKey == (long)QuestCoverPageObjectKeys.MainIdGrid);
          }
        }
        #endregion DesignTimeEnabled properties
      }
      #endregion class IDGridCoverPageObject

      /// <summary>
      /// Keys that identify each cover page object. AddObjects visits them in ascending numeric
      /// order, which here is also their declaration order.
      /// </summary>
      public enum QuestCoverPageObjectKeys : long
      {
        Title = 634103049865474916L,
        Logo = 634103049865474917L,
        IdText = 634103049865474918L,
        NameText = 634103049865474919L,
        BirthdateText = 634103049865474920L,       
        DateToBeCompletedText = 634103049865474921L,
        DateCompletedText = 634103049865474922L,
        DateCreatedText = 634103049865474923L,
        CommentsText = 634103049865474924L,
        InstructionsTitle = 634103049865474925L,
        InstrLinesBeforeExampleIdGrid = 634103049865474926L,
        ExampleIdGridText = 634103049865474927L,
        ExampleIdGrid = 634103049865474928L,
        InstrLinesBeforeMainIdGrid = 634103049865474929L,
        MainIdGrid = 634103049865474930L,

        FirstNameText = 634103050201247565L,
        MiddleNameText = 634103050201247566L,
        LastNameText = 634103050201247567L,
        FirstNameGrid = 634103050201247568L,
        LastNameGrid = 634103050201247569L,
        MonthDateYearText = 634103050201247570L,
        BirthdateGrid = 634103050201247571L,
      }
    }
    #endregion inner class QuestCoverPageObjects

    #region Members region

    /// <summary>
    /// Shared default schema returned by DefaultIntervQuestSchema.
    /// </summary>
    protected static IntervQuestionnaireSchema _defaultIntervQuestSchema;
    /// <summary>
    /// Typed view of the base _coverPageObjects. It is set in OnIntervPlanQuestSchemaCreated and is
    /// null until then.
    /// </summary>
    protected QuestCoverPageObjects _questCoverPageObjects;
    #endregion Members region

    #region Constructor

    /// <summary>
    /// Without an ID, the schema is built with -1L as its schema ID.
    /// </summary>
    protected IntervQuestionnaireSchema()
      : this(-1L)
    {
    }

    protected IntervQuestionnaireSchema(long schemaID)
      : base(schemaID)
    {
      // Replaces the root category with a questionnaire-specific one and names the schema.
      _rootCategorySchema = new IntervQuestionnaireCategorySchema(this);
      _schemaName = "Medical Questionnaire";
    }

    /// <summary>
    /// The constructors are protected, so the factories are the public way to build the schema.
    /// Each one runs OnIntervPlanQuestSchemaCreated after construction, which sets the typed cover
    /// page reference.
    /// </summary>
    public static IntervQuestionnaireSchema CreateIntervQuestionnaireSchema()
    {
      IntervQuestionnaireSchema intervQuestionnaireSchema = new IntervQuestionnaireSchema();
      intervQuestionnaireSchema.OnIntervPlanQuestSchemaCreated();
      return (intervQuestionnaireSchema);
    }

    public static IntervQuestionnaireSchema CreateIntervQuestionnaireSchema(long schemaID)
    {
      IntervQuestionnaireSchema intervQuestionnaireSchema = new IntervQuestionnaireSchema(schemaID);
      intervQuestionnaireSchema.OnIntervPlanQuestSchemaCreated();
      return (intervQuestionnaireSchema);
    }
    #endregion Constructor

    #region IntervPlanQuestSchema overriden/virtual methods
    public override bool IsIntervPlanSchema
    {
      get
      {
        return (false);
      }
    }

    /// <summary>
    /// Supplies the questionnaire collection, so the base class works with QuestCoverPageObjects
    /// rather than the plan version.
    /// </summary>
    protected override PlanQuestCoverPageObjects CreateCoverPageObjects()
    {
      return new QuestCoverPageObjects(this);
    }

    protected override void OnIntervPlanQuestSchemaCreated()
    {
      // The base handling runs first, so the cast sees whatever collection the base class has set.
      base.OnIntervPlanQuestSchemaCreated();
      _questCoverPageObjects = _coverPageObjects as QuestCoverPageObjects;
    }
    #endregion IntervPlanQuestSchema overriden/virtual methods

    public QuestCoverPageObjects CoverPageObjects
    {
      get
      {
        return _questCoverPageObjects;
      }
    }
    
    #region Searching scehems

    /// <summary>
    /// Searches the root's top-level subcategories in order, delegating each one to the
    /// two-argument overload. Returns the first match found, or null when nothing matches or the
    /// root has no subcategories.
    /// </summary>
    public IntervPlanQuestCategorySchema FindCategorySchema(long searchedCategorySchemaId)
    {
      IntervPlanQuestCategorySchema intervQuestCategorySchema;
      for (int categInd = 0; categInd < RootCategorySchema.NumOfSubcategories; categInd++)
      {
        IntervPlanQuestCategorySchema currCategorySchema = RootCategorySchema[categInd];
        intervQuestCategorySchema = 
          FindCategorySchema(searchedCategorySchemaId, currCategorySchema);
        if (intervQuestCategorySchema != null)
        {
          return (intervQuestCategorySchema);
        }
      }
      return (null);
    }
    #endregion Searching scehems

    public static IntervQuestionnaireSchema DefaultIntervQuestSchema
    {
      get
      {
        // Calls InitIntervQuestionnaireSchema only while the field is null, then returns whatever
        // the field holds.
        if (_defaultIntervQuestSchema == null)
        {
          InitIntervQuestionnaireSchema();
        }
        return _defaultIntervQuestSchema;
      }
    }

    protected static void InitIntervQuestionnaireSchema()
    {
    }
  }
}
