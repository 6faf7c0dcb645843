/*
 * Dialog that edits one cover page element of a questionnaire on a working copy, and writes the
 * edits back to the element it was opened with when Apply is pressed. The constructor creates a
 * fresh schema from the element's schema ID, takes the element with the same key from it and
 * copies the opened element's values into it; typed fields then hold that copy under each subtype
 * it matches. InitModifyCoverPageObjectForm decides which label and input rows apply to the
 * element, lays them out in two passes through UsedControlInfo.MoveControls, fixes the form size
 * and fills the inputs via InitControlsFromCoverPageObject. Event handlers write user input into
 * the copy and refresh the inputs, while _temporaryDisableEvents stops handlers from reacting when
 * the code itself sets control values. For logo elements Apply also saves the panel's schema to
 * the database.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;


using BelviVex.Intervention.BOL.Questionnaires;
using static BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects;
using BelviVex.Intervention.DAL;

using Base_Lib.UserControls;
using Base_Lib;
using Base_Lib.ExceptionHandling;
using Base_Lib.DB;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Ovo je class forme za modifikaciju cover page object-a.
    /// </summary>
    public class CoverPageObjectPropertiesForm : FormBase
    {
        /// <summary>
        /// Kljuc cover page objekta grida sa ID pacijenta.
        /// </summary>
        protected const long ID_GRID_COVER_PAGE_OBJ_KEY = 634103049865474930L;

        /// <summary>
        /// Ovo je primerak CoverPageObject-a koji je primljen na otvaranje.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject _coverPageObject_OnOpen;
        /// <summary>
        /// Podaci o elementu cover page.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject _currCoverPageObject;
        /// <summary>
        /// Temp primerak sheme ancete koja sadrzi cover page info za modifikaciju u ovoj formi.
        /// </summary>
        protected BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema _questSchema_Temp;
        /// <summary>
        /// Panel on koji je drag&amp;drop-ovan element cover page.
        /// </summary>
        protected QuestionnaireCoverPagePanel _questionnaireCoverPagePanel;

        /// <summary>
        /// Title cover page.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.TitleCoverPageObject _titleCoverPageObject;
        /// <summary>
        /// Text cover page.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.TextCoverPageObject _textCoverPageObject;
        /// <summary>
        /// Logo cover page.
        /// </summary>
        protected BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.LogoCoverPageObject _logoCoverPageObject;

        /// <summary>
        /// Grid info na cover page sa jednim redom.
        /// </summary>
        protected BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.OneRowGridCoverPageObject _oneRowGridCoverPageObject;
        /// <summary>
        /// Grid on cover page page za info o ID pacijenta.
        /// </summary>
        protected BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.IDGridCoverPageObject _idGridCoverPageObject;
        /// <summary>
        /// Cover page info o instrukcijama.
        /// </summary>
        protected BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject _instrLinesCoverPageObject;

        /// <summary>
        /// True ukoliko se ukljucuju disable-uju eventovi od controla na formi.
        /// </summary>
        protected bool _temporaryDisableEvents = false;

        #region Used controls

        /// <summary>
        /// Klasa koja grupise cove page label i druge kontrole. Moze se zapamtiti oblast zauzeta svim controlima pojedinacno ili zajedno. Bounds svakog control-a moze se promeniti pomocu metoda MoveControls.
        /// </summary>
        protected class UsedControlInfo
        {
            /// <summary>
            /// Text object koji se prikazuje na cover page.
            /// </summary>
            protected Label _controlsLabel;
            /// <summary>
            /// Kontrole koje se prikazuju na desnoj strani svakog reda za modifikaciju svakog prikazanog cover page object-a. Svaka kontroka je vezana za odredjeni property posmatrane instance cover page objekta.
            /// </summary>
            protected Control[] _controls;
            /// <summary>
            /// Bounds svih controla zajedno.
            /// </summary>
            protected Rectangle _controlsBounds = new Rectangle();

            /// <summary>
            /// Konstruktor za objekat klase.
            /// </summary>
            /// <param name="controlsLabel">Text object koji se prikazuje na cover page.</param>
            /// <param name="controls">Kontrole koje se prikazuju na desnoj strani svakog reda za modifikaciju svakog prikazanog cover page object-a. Svaka kontroka je vezana za odredjeni property posmatrane instance cover page objekta.</param>
            public UsedControlInfo(Label controlsLabel, params Control[] controls)
            {
                // Keeps the label and the input array as given; _controlsBounds stays an empty
                // rectangle, so X, Y, Right and Bottom read zero until MoveControls has run at
                // least once.
                this._controlsLabel = controlsLabel;
                this._controls = controls;
            }

            /// <summary>
            /// Kontrole koje se prikazuju na desnoj strani svakog reda za modifikaciju svakog prikazanog cover page object-a. Svaka kontroka je vezana za odredjeni property posmatrane instance cover page objekta.
            /// </summary>
            public Control[] Controls
            {
                // Returns the same array passed to the constructor; InitModifyCoverPageObjectForm
                // reads Controls[0] to keep the Text and File rows at their designer X.
                get { return this._controls; }
            }
            /// <summary>
            /// Text object koji se prikazuje na cover page.
            /// </summary>
            public Label ControlsLabel
            {
                // The form identifies each row by comparing this label with its own label fields,
                // both when laying out and when filling values.
                get { return this._controlsLabel; }
            }
            /// <summary>
            /// X-ova koordinata vertikalne ivice cove page controla.
            /// </summary>
            public int X
            {
                // Like Y, Right and Bottom, this reads the rectangle stored by the last
                // MoveControls call, which covers the label and every control of the row.
                get { return this._controlsBounds.X; }
            }
            /// <summary>
            /// Y-ova koordianta horizontalne ivice cover page controla.
            /// </summary>
            public int Y
            {
                get { return this._controlsBounds.Y; }
            }
            /// <summary>
            /// X-ova koordinata suprotne vertikalne ivice cover page controla iuza desne.
            /// </summary>
            public int Right
            {
                get { return this._controlsBounds.Right; }
            }
            /// <summary>
            /// Y-ova koordinata suprotne horizontalne ivice cover page controla ispod donje.
            /// </summary>
            public int Bottom
            {
                // The form places the next row 5 below this value, so it includes the tallest
                // control of the row, not only the label.
                get { return this._controlsBounds.Bottom; }
            }

            /// <summary>
            /// Metoda koja pomera bounds svakog control-a zasebno i zatim racuna ukupne granice svih controla zajedno. Gornja ivica labela se postavlja na y_Coord_New, a ostale kontrole se pomeraju vertikalno za isti pomak i horizontalno tako da prva kontrola pocinje na controls_X_New.
            /// </summary>
            /// <param name="y_Coord_New">Horizontalna ivica gornjih ivica svih controla pomeranjem.</param>
            /// <param name="controls_X_New">X koordinata leve ivice prve kontrole desno od labela.</param>
            /// <param name="parentControl">Control koji treba da bude roditelj svih kontrola nakon pomeranja. Ako ovo nije prazna referenca onda se i svi controli dodaju na ovaj control.</param>
            public void MoveControls(int y_Coord_New, int controls_X_New, Control parentControl)
            {
                // Calc new control positions and add all to parent control:
                int x_Min = Int32.MaxValue;
                // The extremes start at the opposite Int32 limits so the first control examined
                // sets all four; the label is always examined first, so the rectangle is never
                // left at these limits.
                int y_Min = Int32.MaxValue;
                int x_Max = Int32.MinValue;
                int y_Max = Int32.MinValue;

                // The vertical shift is measured on the label and reused for every control, so
                // controls keep their designer offset from the label; e.g. a label at Y 223 moved
                // to 64 gives -159, and a text box at 220 lands at 61.
                int verticalCoordOffset = y_Coord_New - this._controlsLabel.Location.Y;
                int horizCoordOffset = 0;

                // Only the label's Top changes; its X stays where the designer put it. Adding it
                // to parentControl when its parent differs is what puts it back into the group box
                // after the form cleared that box.
                this._controlsLabel.SuspendLayout();
                this._controlsLabel.Top = y_Coord_New;
                if (parentControl != null && this._controlsLabel.Parent != parentControl)
                {
                    parentControl.Controls.Add(this._controlsLabel);
                }
                this._controlsLabel.ResumeLayout();

                // Index 0 stands for the label and indexes 1 to Length for _controls[i - 1], so
                // the loop runs to Length inclusive and the bounds include the label.
                for (int i = 0; i <= this._controls.Length; i++)
                {
                    Control control;
                    if (i == 0)
                    {
                        // The label was already positioned above; here it only contributes to the
                        // bounds.
                        control = this.ControlsLabel;
                    }
                    else
                    {
                        control = this._controls[i - 1];
                        if (i == 1)
                        {
                            // The horizontal shift is taken from the first control and applied to
                            // all of them, so a button beside a text box keeps its distance; e.g.
                            // a box at X 251 moved to 246 gives -5 for every control of the row.
                            horizCoordOffset = controls_X_New - control.Location.X;
                        }
                        control.SuspendLayout();
                        control.Location = new Point(control.Location.X + horizCoordOffset, control.Location.Y + verticalCoordOffset);
                        if (parentControl != null && control.Parent != parentControl)
                        {
                            parentControl.Controls.Add(control);
                        }
                        control.ResumeLayout();
                    } // else

                    // calc control bounds:
                    if (x_Min > control.Location.X)
                    {
                        x_Min = control.Location.X;
                    }
                    if (x_Max < control.Right)
                    {
                        x_Max = control.Right;
                    }
                    if (y_Min > control.Location.Y)
                    {
                        y_Min = control.Location.Y;
                    }
                    if (y_Max < control.Bottom)
                    {
                        y_Max = control.Bottom;
                    }

                } // for controls

                // Width and height follow from the extremes; e.g. label 8 to 241 and box 246 to
                // 346, with tops 61 and 64 and bottoms 81 and 85, give the rectangle (8, 61, 338,
                // 24).
                this._controlsBounds = new Rectangle(x_Min, y_Min, x_Max - x_Min, y_Max - y_Min);
            } // MoveControls

        } // class UsedControlInfo

        #endregion Used controls

        #region Controls

        /// <summary>
        /// "Close" button
        /// </summary>
        private NorvovikButton button_Close;
        /// <summary>
        /// "Apply" button
        /// </summary>
        private NorvovikButton button_Apply;
        /// <summary>
        /// groupbox za koji su spojena sva polja za modifikaciju cover page controla u ovoj klasi.
        /// </summary>
        private Base_Lib.UserControls.NorvovikGroupBox groupBox_Main;
        /// <summary>
        /// Designer-created inputs for every possible row; InitModifyCoverPageObjectForm clears the
        /// group box and re-adds only the rows that apply to the edited element, so the others stay
        /// created but off the form.
        /// </summary>
        private NorvovikLabel_M label_DistFromElementAbove;
        private NorvovikSingleLineTextBox textBox_Text;
        private NorvovikLabel_M label_Text;
        private NorvovikSingleLineTextBox textBox_DistFromElementAbove;
        private NorvovikSingleLineTextBox textBox_Y_Coord;
        private NorvovikLabel_M label_Y_Coord;
        private NorvovikSingleLineTextBox textBox_X_Coord;
        private NorvovikLabel_M label_X_Coord;
        private NorvovikCheckBox checkBox_CenterElement;
        private NorvovikLabel_M label_CenterElement;
        private NorvovikSingleLineTextBox textBox_Width;
        private NorvovikLabel_M label_Width;
        private NorvovikSingleLineTextBox textBox_FilePath;
        private NorvovikLabel_M label_FilePath;
        private NorvovikButton button_SelectFile;
        private NorvovikCheckBox checkBox_ShowLogo;
        private NorvovikLabel_M label_ShowLogo;
        private NorvovikComboBox comboBox_NumberOfDigitsInID;
        private NorvovikLabel_M label_NumberOfDigitsInID;
        private NorvovikButton button_AddInstructionLine;
        private System.Windows.Forms.Panel panel_InstructionLinesGridView;
        /// <summary>
        /// Grid view za prikaz linija instrukcija.
        /// </summary>
        protected CoverPageInstructionLinesGridView _instructionLinesGridView;

        /// <summary>
        /// Ovo je lista na koju je pre ispisivanja u controlima zabelezeno informacij a o svim controlima u koju su uzete u obzir permisije na nivou pojedinih controla, u skladu sa svojstvima instance cover page objekta koji se obradjuje.
        /// </summary>
        protected List<UsedControlInfo> _usedControlInfos = new List<UsedControlInfo>(20);

        /// <summary>
        /// Kontejner komponenti forme.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Controls

        /// <summary>
        /// Konstruktor za objekat klase.
        /// </summary>
        /// <param name="coverPageObject"><see cref="_coverPageObject_OnOpen"/></param>
        /// <param name="questionnaireCoverPagePanel"><see cref="_questionnaireCoverPagePanel"/></param>
        public CoverPageObjectPropertiesForm(BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject coverPageObject, QuestionnaireCoverPagePanel questionnaireCoverPagePanel)
        {
            // InitializeComponent runs first because the layout code reads the designer positions
            // and sizes of these controls.
            InitializeComponent();

            this._coverPageObject_OnOpen = coverPageObject;
            this._questionnaireCoverPagePanel = questionnaireCoverPagePanel;

            // A new schema is created from the opened element's schema ID so edits stay on a copy
            // until Apply; the element to edit is looked up in it by the same CoverPageObjKey.
            this._questSchema_Temp = IntervQuestionnaireSchema.CreateIntervQuestionnaireSchema(coverPageObject.CoverPageObjects.IntervPlanQuestSchema.SchemaID);
            this._currCoverPageObject = this._questSchema_Temp.CoverPageObjects.CoverPageObjects[coverPageObject.CoverPageObjKey];
            // CopyFrom overwrites the looked-up element with the opened one's values, so the copy
            // starts from the state being edited, not from what the new schema loaded.
            this._currCoverPageObject.CopyFrom(this._coverPageObject_OnOpen);

            // Each as cast leaves its field null unless the copy is of that type; later code tests
            // these fields to choose rows and to decide which handlers touch element-specific
            // properties.
            this._titleCoverPageObject = this._currCoverPageObject as TitleCoverPageObject;
            this._textCoverPageObject = this._currCoverPageObject as TextCoverPageObject;
            this._logoCoverPageObject = this._currCoverPageObject as LogoCoverPageObject;

            this._oneRowGridCoverPageObject = this._currCoverPageObject as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.OneRowGridCoverPageObject;
            this._idGridCoverPageObject = this._currCoverPageObject as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.IDGridCoverPageObject;
            this._instrLinesCoverPageObject = this._currCoverPageObject as BelviVex.Intervention.BOL.Questionnaires.IntervQuestionnaireSchema.QuestCoverPageObjects.InstructionsLinesCoverPageObject;

            // Layout and filling need every field set above, so this call comes last.
            this.InitModifyCoverPageObjectForm();
        } // CoverPageObjectPropertiesForm

        /// <summary>
        /// Otvara formu <see cref="CoverPageObjectPropertiesForm"/> za modifikaciju cover page objekta.
        /// </summary>
        /// <param name="coverPageObject">Cover page objekat koji se modifikuje u formi.</param>
        /// <param name="questionnaireCoverPagePanel">Cover page.</param>
        public static CoverPageObjectPropertiesForm OpenCoverPageObjectPropertiesForm(BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject coverPageObject, QuestionnaireCoverPagePanel questionnaireCoverPagePanel)
        {
            // ShowDialog blocks until the form closes, so the returned form is already closed when
            // the caller receives it.
            CoverPageObjectPropertiesForm pageObjectPropertiesForm = new CoverPageObjectPropertiesForm(coverPageObject, questionnaireCoverPagePanel);
            pageObjectPropertiesForm.ShowDialog();
            return pageObjectPropertiesForm;
        } // OpenCoverPageObjectPropertiesForm

        /// <summary>
        /// Builds the row list for the edited element, lays the rows out, sizes the form and fills
        /// the inputs. It runs once from the constructor; it appends to _usedControlInfos and to
        /// the combo box items, so it must not run a second time on the same form.
        /// </summary>
        protected void InitModifyCoverPageObjectForm()
        {
            // The group box caption shows the element's Description.
            this.groupBox_Main.Text = this._currCoverPageObject.Description;

            this.SuspendLayout();
            this.groupBox_Main.SuspendLayout();
            // Events stay suppressed while controls are moved and re-added, so no handler writes
            // into the copy during layout.
            this._temporaryDisableEvents = true;

            // The combo gets the ints 4 to 10 in order; InitControlsFromCoverPageObject and
            // comboBox_SelectedIndexChanged rely on item 0 being 4 and the items being consecutive
            // to map between index and digit count.
            if (this._idGridCoverPageObject != null && this._idGridCoverPageObject.CoverPageObjKey == ID_GRID_COVER_PAGE_OBJ_KEY)
            {
                // number of ID digits:
                for (int num = 4; num <= 10; num++)
                {
                    this.comboBox_NumberOfDigitsInID.Items.Add(num);
                }
            }

            // Element-specific rows are added first so they appear at the top: the show logo and
            // file rows for a logo element, or the digit count row for the element with the ID
            // grid key.
            if (this._logoCoverPageObject != null)
            {
                this._usedControlInfos.Add(new UsedControlInfo(this.label_ShowLogo, this.checkBox_ShowLogo));
                this._usedControlInfos.Add(new UsedControlInfo(this.label_FilePath, this.textBox_FilePath, this.button_SelectFile));
            }
            else if (this._currCoverPageObject.CoverPageObjKey == ID_GRID_COVER_PAGE_OBJ_KEY)
            {
                this._usedControlInfos.Add(new UsedControlInfo(this.label_NumberOfDigitsInID, this.comboBox_NumberOfDigitsInID));
            }

            // Each index picks one generic property and adds its row only when the element allows
            // that property at design time; indexes 0 to 4 fix the row order Text, center, X,
            // Width, then Y or distance, and indexes 5 to 14 match no branch.
            for (int propNum = 0; propNum < 15; propNum++)
            {
                if (propNum == 0)
                {
                    // Text
                    if (this._currCoverPageObject.TextIsDesignTimeEnabled)
                        this._usedControlInfos.Add(new UsedControlInfo(this.label_Text, this.textBox_Text));
                }
                else if (propNum == 1)
                {
                    // CenterHorizontally 
                    if (this._currCoverPageObject.CenterHorizontallyIsDesignTimeEnabled)
                        this._usedControlInfos.Add(new UsedControlInfo(this.label_CenterElement, this.checkBox_CenterElement));
                }
                else if (propNum == 2)
                {
                    // X_Coord
                    if (this._currCoverPageObject.X_CoordIsDesignTimeEnabled)
                        this._usedControlInfos.Add(new UsedControlInfo(this.label_X_Coord, this.textBox_X_Coord));
                }
                else if (propNum == 3)
                {
                    // Width
                    if (this._currCoverPageObject.Width_IsDesignTimeEnabled)
                        this._usedControlInfos.Add(new UsedControlInfo(this.label_Width, this.textBox_Width));
                }
                else if (propNum == 4)
                {
                    // Y_Coord
                    if (this._currCoverPageObject.Y_CoordIsDesignTimeEnabled)
                    {
                        // Y and the distance from the element above are exclusive: the distance
                        // row is considered only when Y is not editable.
                        this._usedControlInfos.Add(new UsedControlInfo(this.label_Y_Coord, this.textBox_Y_Coord));
                    }
                    else
                    {
                        // MinDistFromElementAbove
                        if (this._currCoverPageObject.DistFromObjAboveIsDesignTimeEnabled)
                            this._usedControlInfos.Add(new UsedControlInfo(this.label_DistFromElementAbove, this.textBox_DistFromElementAbove));
                    }
                }
            } // for (int = 0; propNum < 15; propNum++ )

            //
            //Draw used controls
            //
            int leftPanelTextLabelBeginning = 10;
            // Rows are kept 5 apart vertically, and the first row starts at 30 from the group box
            // top.
            int verticalDistBetweenControls = 5;
            int maxRightControlsEdge = 0;
            int rightPanelControlsBeginning = 0;
            int y_Coord_OfControl = 30;

            int maxPanelRightCoord = 0;
            int maxPanelBottomCoord = 0;

            // Two passes over the same rows: pass 1 only measures the labels, pass 0 then moves
            // every row using the input column found in pass 1.
            for (int whatProgress = 1; whatProgress >= 0; whatProgress--)
            {
                for (int usedControlInfo_Indx = 0; usedControlInfo_Indx < this._usedControlInfos.Count; usedControlInfo_Indx++)
                {
                    UsedControlInfo usedControlInfo = this._usedControlInfos[usedControlInfo_Indx];

                    if (whatProgress == 1)
                    {
                        if (usedControlInfo_Indx == 0)
                        {
                            // The first row's label Left becomes the left margin, reused later as
                            // the right margin of the form width.
                            leftPanelTextLabelBeginning = usedControlInfo.ControlsLabel.Left;
                        }
                        // Tracks the widest label right edge so all inputs can share one column to
                        // its right.
                        if (usedControlInfo.ControlsLabel.Right > maxRightControlsEdge)
                        {
                            maxRightControlsEdge = usedControlInfo.ControlsLabel.Right;
                        }
                    } // if ( whatProgress == 1 )
                    else // whatProgress == 0
                    {
                        if (usedControlInfo_Indx > 0)
                        {
                            UsedControlInfo lastUsedControlInfo = this._usedControlInfos[usedControlInfo_Indx - 1];
                            // Each row after the first starts 5 below the previous row's bottom,
                            // which is why rows are moved strictly in list order.
                            y_Coord_OfControl = lastUsedControlInfo.Bottom + verticalDistBetweenControls;
                        }
                        int controlsStartingLocation;
                        // The Text and File rows keep their first control's designer X; every
                        // other row starts at the shared column. E.g. with label right edges 197
                        // and 241 the column is 246.
                        if (usedControlInfo.ControlsLabel != this.label_Text && usedControlInfo.ControlsLabel != this.label_FilePath)
                        {
                            controlsStartingLocation = rightPanelControlsBeginning;
                        }
                        else
                        {
                            controlsStartingLocation = usedControlInfo.Controls[0].Left;
                        }
                        // MoveControls also re-adds the row's label and controls to the group box,
                        // which was emptied at the end of pass 1.
                        usedControlInfo.MoveControls(y_Coord_OfControl, controlsStartingLocation, this.groupBox_Main);

                        if (maxPanelRightCoord < usedControlInfo.Right)
                        {
                            maxPanelRightCoord = usedControlInfo.Right;
                        }
                        if (maxPanelBottomCoord < usedControlInfo.Bottom)
                        {
                            maxPanelBottomCoord = usedControlInfo.Bottom;
                        }
                    } // else // whatProgress == 0
                } // for usedControlInfos

                if (whatProgress == 1)
                {
                    // The shared column starts 5 past the widest label. Clearing the group box
                    // removes all designer controls, so only rows moved in pass 0 and the
                    // instruction controls added below end up on it.
                    rightPanelControlsBeginning = maxRightControlsEdge + 5;
                    this.groupBox_Main.Controls.Clear();
                }
            } // for ( int whatProgress

            // Instruction line elements get the add button and the grid below any rows; with no
            // rows the button takes the first row position, 30.
            if (this._instrLinesCoverPageObject != null)
            {
                if (this._usedControlInfos.Count > 0)
                {
                    // The button goes 10 below the lowest row.
                    y_Coord_OfControl = maxPanelBottomCoord + 10;
                }

                this.button_AddInstructionLine.Top = y_Coord_OfControl;
                this.groupBox_Main.Controls.Add(this.button_AddInstructionLine);

                this.panel_InstructionLinesGridView.SuspendLayout();
                // Bottom anchoring is dropped so the panel keeps its designer height when the form
                // height is changed below.
                this.panel_InstructionLinesGridView.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                this.panel_InstructionLinesGridView.Location = new Point(this.panel_InstructionLinesGridView.Location.X, this.button_AddInstructionLine.Bottom + 5);
                if (this.panel_InstructionLinesGridView.Right > maxPanelRightCoord)
                {
                    maxPanelRightCoord = this.panel_InstructionLinesGridView.Right;
                }
                // The panel's bottom becomes the content bottom, replacing the maximum found over
                // the rows.
                maxPanelBottomCoord = this.panel_InstructionLinesGridView.Bottom;

                // The grid view is created here and filled from the copy's instruction lines; its
                // CellClick handler drives editing and deleting.
                this._instructionLinesGridView = new CoverPageInstructionLinesGridView();
                this._instructionLinesGridView.Dock = DockStyle.Fill;
                this._instructionLinesGridView.InitializeCoverPageInstructionLinesGridView(this._instrLinesCoverPageObject);
                this._instructionLinesGridView.CellClick += new DataGridViewCellEventHandler(instructionLinesGridView_CellClick);

                this.groupBox_Main.Controls.Add(panel_InstructionLinesGridView);
                this.panel_InstructionLinesGridView.Controls.Add(this._instructionLinesGridView);

                this.panel_InstructionLinesGridView.ResumeLayout();
            }

            //
            // Set Location and Size for the modify Form:
            //
            int formLeftMargin = leftPanelTextLabelBeginning;
            // The requested width adds the left margin once more as a right margin; the requested
            // height leaves 10 below the content.
            int requestedFormWidth = maxPanelRightCoord + formLeftMargin;
            int requestedGroupBoxHeight = maxPanelBottomCoord + 10;

            this.groupBox_Main.ResumeLayout();
            this.ResumeLayout();

            // The form changes by the difference between the group box's current and requested
            // size, and the group box, anchored on all sides, follows it; e.g. width 674 and
            // requested 356 make the form 318 narrower.
            this.Size = new Size(this.Size.Width - (this.groupBox_Main.Width - requestedFormWidth), this.Bounds.Height - (this.groupBox_Main.Height - requestedGroupBoxHeight));
            // Equal minimum and maximum size keep the user from resizing the form.
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;

            // Events are re-enabled before filling; InitControlsFromCoverPageObject suppresses
            // them again while it sets values.
            this._temporaryDisableEvents = false;
            this.InitControlsFromCoverPageObject();
        } // InitModifyCoverPageObjectForm

        /// <summary>
        /// Postavlja svaki kontrole u odnosu na trenutne vrednosti CoverPageObject-a koji se prikazuje.
        /// </summary>
        protected void InitControlsFromCoverPageObject()
        {
            // Setting Text, Checked and SelectedIndex below raises the controls' events; the flag
            // makes those handlers return at once, so filling never writes back into the copy.
            this._temporaryDisableEvents = true;

            // Only rows in the list are filled, so element-specific fields are read only when
            // their row exists; e.g. _logoCoverPageObject is read only for the logo rows.
            foreach (UsedControlInfo usedCtrl in this._usedControlInfos)
            {
                if (usedCtrl.ControlsLabel == this.label_Text)
                {
                    this.textBox_Text.Text = this._currCoverPageObject.Text;
                }
                else if (usedCtrl.ControlsLabel == this.label_FilePath)
                {
                    this.textBox_FilePath.Text = this._logoCoverPageObject.LogoImageFilePath;
                }
                else if (usedCtrl.ControlsLabel == this.label_ShowLogo)
                {
                    this.checkBox_ShowLogo.Checked = this._logoCoverPageObject.ShowLogoOnCoverPage;
                }
                else if (usedCtrl.ControlsLabel == this.label_NumberOfDigitsInID)
                {
                    // The index is the digit count minus the first item, 4; e.g. 7 digits selects
                    // index 3.
                    this.comboBox_NumberOfDigitsInID.SelectedIndex = this._idGridCoverPageObject.NumOfID_Digits - int.Parse(this.comboBox_NumberOfDigitsInID.Items[0].ToString());
                }
                else if (usedCtrl.ControlsLabel == this.label_CenterElement)
                {
                    this.checkBox_CenterElement.Checked = this._currCoverPageObject.CenterHorizontally;
                }
                else if (usedCtrl.ControlsLabel == this.label_X_Coord)
                {
                    // A centered element shows an empty, disabled X box; otherwise X is editable
                    // and shows its value, or nothing when X is null.
                    if (this._currCoverPageObject.CenterHorizontally)
                    {
                        // Neka buju disabled zbog HCI !!!:
                        this.textBox_X_Coord.Enabled = false;
                        this.textBox_X_Coord.Text = string.Empty;
                    }
                    else // ! CenterHorizontally
                    {
                        // Neka buju disabled zbog HCI !!!:
                        this.textBox_X_Coord.Enabled = true;
                        this.textBox_X_Coord.Text = ( this._currCoverPageObject.X.HasValue ? this._currCoverPageObject.X.Value.ToString() : string.Empty );
                    } // else // ! CenterHorizontally
                }
                else if (usedCtrl.ControlsLabel == this.label_Width)
                {
                    this.textBox_Width.Text = (this._currCoverPageObject.Width.HasValue ? this._currCoverPageObject.Width.Value.ToString() : string.Empty );
                }
                else if (usedCtrl.ControlsLabel == this.label_Y_Coord)
                {
                    this.textBox_Y_Coord.Text = (this._currCoverPageObject.Coord_Y.HasValue ? this._currCoverPageObject.Coord_Y.Value.ToString() : string.Empty);
                }
                else if (usedCtrl.ControlsLabel == this.label_DistFromElementAbove)
                {
                    this.textBox_DistFromElementAbove.Text = this._currCoverPageObject.DistanceFromObjectAbove.ToString();
                }
            } // foreach (UsedControlInfo usedCtrl in this._usedControlInfos)

            this._temporaryDisableEvents = false;
        } // InitControlsFromCoverPageObject

        /// <summary>
        /// Da li ova forma treba biti sakrivena od strane konstruktora osnovne forme, jer na svoju ruku kontrolise sebe. True ako treba, pa se forma sakriva konstruktorom osnovne forme.
        /// </summary>
        protected override bool ShouldHideOpeningForm
        {
            get
            {
                // False means the base form constructor does not hide this form.
                return false;
            }
        }

        /// <summary>
        /// Writes the edited copy into the element the form was opened with and repaints the cover
        /// page panel; the form stays open, so Apply can be pressed again after more edits.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            if (this._logoCoverPageObject != null)
            {
                LogoCoverPageObject origLogoCoverPageObject = this._coverPageObject_OnOpen as LogoCoverPageObject;

                // The opened element's image is remembered before CopyFrom, so it can be put back
                // if saving fails.
                Image origLogoImage = origLogoCoverPageObject.LogoImage;
                // The flag is true only when the copy holds an image other than the opened
                // element's image, e.g. after a new file was chosen; it is passed on to the save
                // call.
                bool dispose_OrigLogoImage = (this._logoCoverPageObject.LogoImage != null && this._logoCoverPageObject.LogoImage != origLogoCoverPageObject.LogoImage);

                this._coverPageObject_OnOpen.CopyFrom(this._currCoverPageObject);
                // Saving takes the panel's whole schema; when it returns false only the original
                // image reference is put back on the opened element, while the other copied values
                // stay applied.
                if (!IntervPlanQuestDao.SaveIntervPlanQuestLogoCoverPageObject(this._questionnaireCoverPagePanel.QuestSchema, SpirolaDBConnection.DatabaseType.SpirolaAdminDB, dispose_OrigLogoImage))
                {
                    origLogoCoverPageObject.LogoImage = origLogoImage;
                }
            }
            else
            {
                // Other elements are only copied into the opened element; this form saves nothing
                // to the database for them.
                this._coverPageObject_OnOpen.CopyFrom(this._currCoverPageObject);
            }
            // Invalidate makes the panel repaint with the updated values.
            this._questionnaireCoverPagePanel.Invalidate();
        } // button_Apply_Click

        private void button_Close_Click(object sender, EventArgs e)
        {
            // Closing undoes nothing already applied; edits not yet applied stay only in the copy.
            this.Close();
        }

        /// <summary>
        /// Validates and stores a text box's value when focus leaves it. The range defaults 5 and
        /// 700 are replaced for each numeric box. Empty input is accepted only for X and Width,
        /// where it stores null; Text, Y and distance reject it. Every return inside try still runs
        /// finally, which shows the error or refreshes the boxes.
        /// </summary>
        private void textBox_Leave(object sender, EventArgs e)
        {
            if (this._temporaryDisableEvents)
                return;

            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            // Events are suppressed while the text is trimmed and the copy is written.
            this._temporaryDisableEvents = true;

            bool isString_NotNumeric = true;
            bool isNumeric = false;
            int minValue = 5;
            int maxValue = 700;
            int? numValue = null;

            // Trailing spaces are cut and written back into the box before any check.
            string text = textBox.Text.TrimEnd();
            textBox.Text = text;

            try
            {
                if (textBox == this.textBox_Text)
                {
                    // isString_NotNumeric false means empty input is an error; it stays true only
                    // for X and Width.
                    isString_NotNumeric = false;

                    if (text == string.Empty)
                    {
                        // Empty text leaves the element's Text as it was; finally reports the
                        // error.
                        return;
                    }
                    this._currCoverPageObject.Text = text;
                }
                else if (textBox == this.textBox_DistFromElementAbove || textBox == this.textBox_Y_Coord || textBox == this.textBox_X_Coord || textBox == this.textBox_Width)
                {
                    isNumeric = true;
                    if (textBox == this.textBox_X_Coord)
                    {
                        minValue = this._currCoverPageObject.MIN_X;
                        maxValue = this._currCoverPageObject.MAX_X;
                    }
                    else if (textBox == this.textBox_Width)
                    {
                        minValue = this._currCoverPageObject.MIN_WIDTH;
                        maxValue = this._currCoverPageObject.MAX_WIDTH;
                    }
                    else if (textBox == this.textBox_DistFromElementAbove)
                    {
                        isString_NotNumeric = false;

                        minValue = this._currCoverPageObject.MIN_VERT_DIST_BETWEEN_OBJECTS;
                        maxValue = this._currCoverPageObject.MAX_VERT_DIST_BETWEEN_OBJECTS;
                    }
                    else if (textBox == this.textBox_Y_Coord)
                    {
                        isString_NotNumeric = false;

                        minValue = this._currCoverPageObject.MIN_Y;
                        maxValue = this._currCoverPageObject.MAX_Y;
                    }
                    else
                        ExceptionProcessor.ThrowTalmerixException("Error:unhandled textbox!");

                    if (text == string.Empty)
                    {
                        if (!isString_NotNumeric)
                            return;
                    }
                    else
                    {
                        int num = 0;
                        // Unparseable or out-of-range input leaves the copy unchanged; e.g. Y set
                        // to abc, or above MAX_Y, returns here and finally shows the range
                        // message.
                        if (int.TryParse(text, out num) && num >= minValue && num <= maxValue)
                        {
                            numValue = num;
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Empty X or Width reaches here with numValue null and clears that property.
                    if (textBox == this.textBox_X_Coord)
                    {
                        this._currCoverPageObject.X = numValue;
                    }
                    else if (textBox == this.textBox_Width)
                    {
                        this._currCoverPageObject.Width = numValue;
                    }
                    else if (textBox == this.textBox_DistFromElementAbove)
                    {
                        // numValue has a value here, since empty distance input returned above.
                        this._currCoverPageObject.DistanceFromObjectAbove = numValue.Value;
                    }
                    else
                    {
                        this._currCoverPageObject.Coord_Y = numValue;
                    }
                } // else
            } // try
            finally
            {
                // The flag is reset first, so it is never left set, whichever path left the try
                // block.
                this._temporaryDisableEvents = false;

                // Provera da li je zadovoljen uslov:

                string invalidArgsString = null;
                // Validation reuses values set in try: empty text is an error only when empty is
                // not allowed, and non-empty numeric text without a parsed value is out of range
                // or not a number.
                if (text == string.Empty)
                {
                    if (!isString_NotNumeric)
                    {
                        invalidArgsString = "This field cannot be empty!";
                    }
                }
                else if (isNumeric && !numValue.HasValue)
                {
                    invalidArgsString = string.Format("The value of this field should be a numeric number between {0} and {1}", minValue, maxValue);
                }

                if (invalidArgsString != null)
                {
                    CustomMessageBox.Show(invalidArgsString, "Invalid input...");
                    // Focus returns to the box so the user can correct it; the copy keeps its
                    // previous value.
                    textBox.Focus();
                }
                else
                {
                    // On success the boxes are refilled from the copy, so the shown text matches
                    // the stored value; e.g. 042 becomes 42.
                    this.InitControlsFromCoverPageObject();
                }

            } // finally
        } // textBox_Leave

        /// <summary>
        /// Lets the user pick an image file for a logo element; cancelling or an empty name changes
        /// nothing.
        /// </summary>
        private void button_SelectFile_Click(object sender, EventArgs e)
        {
            DialogResult dialogRes;
            OpenFileDialog openFileDialog = HelperFunctions.ShowOpenFileDialog("Select logo image file", null, null, HelperFunctions.FileDialogFilter.ImageFiles, false, out dialogRes);
            if (dialogRes != DialogResult.OK || openFileDialog.FileName == null || openFileDialog.FileName == string.Empty)
            {
            }
            else
            {
                try
                {
                    // The image is loaded before anything is assigned, so a file that cannot be
                    // read leaves the copy's image and path unchanged and only shows a message.
                    Image image = System.Drawing.Image.FromFile(openFileDialog.FileName);

                    this._logoCoverPageObject.LogoImage = image;
                    this._logoCoverPageObject.LogoImageFilePath = openFileDialog.FileName;
                    this.textBox_FilePath.Text = this._logoCoverPageObject.LogoImageFilePath;
                }
                catch (Exception)
                {
                    CustomMessageBox.Show("Could not open the selected image file. Please make sure that the selected file has a valid format.", "Invalid file format...");
                }
            }
        } // button_SelectFile_Click

        /// <summary>
        /// Handles both check boxes. The center box does not write CenterHorizontally; it clears X
        /// when checked and sets X to MIN_X when unchecked, and only when X is editable. The
        /// refresh afterwards shows the object's CenterHorizontally and enables or disables the X
        /// box to match.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._temporaryDisableEvents)
                return;
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;

            this._temporaryDisableEvents = true;

            if (checkBox == this.checkBox_ShowLogo)
            {
                this._logoCoverPageObject.ShowLogoOnCoverPage = checkBox.Checked;
            } 
            else if ( checkBox == this.checkBox_CenterElement ) 
            {
                if (this._currCoverPageObject.X_CoordIsDesignTimeEnabled)
                {
                    if (this.checkBox_CenterElement.Checked)
                    {
                        this._currCoverPageObject.X = null;
                    }
                    else
                    {
                        this._currCoverPageObject.X = this._currCoverPageObject.MIN_X;
                    }
                }
            }

            this._temporaryDisableEvents = false;
            // The refresh runs after the flag is reset and sets it again itself; it brings both
            // check boxes and the X box back in line with the copy.
            this.InitControlsFromCoverPageObject();
        } // CheckBoxCheckedChanged

        /// <summary>
        /// Stores the chosen digit count; the items are the ints 4 to 10, so index 2 stores 6.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._temporaryDisableEvents)
                return;
            this._temporaryDisableEvents = true;

            if (sender == this.comboBox_NumberOfDigitsInID)
            {
                this._idGridCoverPageObject.NumOfID_Digits = int.Parse(this.comboBox_NumberOfDigitsInID.Items[this.comboBox_NumberOfDigitsInID.SelectedIndex].ToString());
            }

            this._temporaryDisableEvents = false;
        } // comboBox_SelectedIndexChanged

        /// <summary>
        /// Adds a new instruction line unless the element already has 6; the dialog opens with null
        /// to create a new line.
        /// </summary>
        private void button_AddInstructionLine_Click(object sender, EventArgs e)
        {
            int maxAllowedNumOfInstrLines = 6;

            if (this._instrLinesCoverPageObject.NumOfInstrLines >= maxAllowedNumOfInstrLines)
            {
                CustomMessageBox.Show(string.Format("Instruction line cannot be added, since maximum number of instruction lines is {0}!", maxAllowedNumOfInstrLines), "Instruction line cannot be added...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                AddModifyInstrLineToCoverPageForm addModifyInstrLineToCoverPageForm = AddModifyInstrLineToCoverPageForm.OpenAddModifyInstrLineToCoverPageForm(null);
                if (addModifyInstrLineToCoverPageForm.DialogResult == DialogResult.OK)
                {
                    // The line is added to the copy and to the grid's data source, so row indexes
                    // keep matching the line indexes used by instructionLinesGridView_CellClick.
                    this._instrLinesCoverPageObject.AddInstrLine(addModifyInstrLineToCoverPageForm.InstructionLine);
                    this._instructionLinesGridView.DataSource.Add(new CoverPageInstructionLinesGridView.InstrLineInfo(addModifyInstrLineToCoverPageForm.InstructionLine));
                }
            }
        } // button_AddInstructionLine_Click

        /// <summary>
        /// Column 1 edits and column 2 deletes the line at the clicked row; header clicks have
        /// negative indexes and are ignored, as are clicks in other columns.
        /// </summary>
        private void instructionLinesGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (this._temporaryDisableEvents || e.ColumnIndex < 0 || e.RowIndex < 0) return;
            // The flag stays set for the whole handler and is cleared in finally, even if a dialog
            // or the copy throws.
            this._temporaryDisableEvents = true;

            try
            {
                if (e.ColumnIndex == 1 || e.ColumnIndex == 2)
                {
                    if (e.ColumnIndex == 1)
                    {
                        AddModifyInstrLineToCoverPageForm addModifyInstrLineToCoverPageForm = AddModifyInstrLineToCoverPageForm.OpenAddModifyInstrLineToCoverPageForm(this._instrLinesCoverPageObject.GetInstrLineAt(e.RowIndex));
                        if (addModifyInstrLineToCoverPageForm.DialogResult == DialogResult.OK)
                        {
                            this._instrLinesCoverPageObject.SetInstrLine(e.RowIndex, addModifyInstrLineToCoverPageForm.InstructionLine);
                            // The grid row text is read back from the copy rather than from the
                            // dialog.
                            this._instructionLinesGridView.DataSource[e.RowIndex].InstructionLineText = this._instrLinesCoverPageObject.GetInstrLineAt(e.RowIndex);

                            var origDS = this._instructionLinesGridView.DataSource;
                            // Setting DataSource to null and back makes the grid re-read the
                            // changed row.
                            this._instructionLinesGridView.DataSource = null;
                            this._instructionLinesGridView.DataSource = origDS;
                        }
                    }
                    else
                    {
                        // At least one line must remain, so deleting the last one is refused.
                        if (this._instrLinesCoverPageObject.NumOfInstrLines == 1)
                        {
                            CustomMessageBox.Show("Instruction line cannot be deleted, since list of instruction lines cannot be empty!", "Instruction line cannot be deleted...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            if (CustomMessageBox.Show("Are you sure you want to delete the instruction line?", "Deleting instruction line...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // The same index is removed from the copy and from the data
                                // source, so both lists stay aligned.
                                this._instrLinesCoverPageObject.RemoveInstrLineAt(e.RowIndex);
                                this._instructionLinesGridView.DataSource.RemoveAt(e.RowIndex);
                                this._instructionLinesGridView.Invalidate();
                            }
                        }
                    }
                } // if ( e.ColumnIndex == 1 || e.ColumnIndex == 2 )
            } // try
            finally
            {
                this._temporaryDisableEvents = false;
            }
        } // instructionLinesGridView_CellClick 

        /// <summary>
        /// Oslobadja resurse koje koristi forma.
        /// </summary>
        /// <param name="disposing">True ako treba osloboditi managed resurse.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; base.Dispose handles the form
            // itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Koristi se main designer ove klase za potrebe inicijalizacije Window class Designera i ne bi trebalo da se modifikuje.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_Close = new NorvovikButton();
            this.button_Apply = new NorvovikButton();
            this.groupBox_Main = new Base_Lib.UserControls.NorvovikGroupBox();
            this.label_DistFromElementAbove = new NorvovikLabel_M();
            this.textBox_DistFromElementAbove = new NorvovikSingleLineTextBox();
            this.textBox_Text = new NorvovikSingleLineTextBox();
            this.label_Text = new NorvovikLabel_M();
            this.textBox_Y_Coord = new NorvovikSingleLineTextBox();
            this.label_Y_Coord = new NorvovikLabel_M();
            this.textBox_X_Coord = new NorvovikSingleLineTextBox();
            this.label_X_Coord = new NorvovikLabel_M();
            this.checkBox_CenterElement = new NorvovikCheckBox();
            this.label_CenterElement = new NorvovikLabel_M();
            this.textBox_Width = new NorvovikSingleLineTextBox();
            this.label_Width = new NorvovikLabel_M();
            this.button_SelectFile = new NorvovikButton();
            this.textBox_FilePath = new NorvovikSingleLineTextBox();
            this.label_FilePath = new NorvovikLabel_M();
            this.checkBox_ShowLogo = new NorvovikCheckBox();
            this.label_ShowLogo = new NorvovikLabel_M();
            this.comboBox_NumberOfDigitsInID = new NorvovikComboBox();
            this.label_NumberOfDigitsInID = new NorvovikLabel_M();
            this.button_AddInstructionLine = new NorvovikButton();
            this.panel_InstructionLinesGridView = new System.Windows.Forms.Panel();
            this.groupBox_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button_Close.Location = new System.Drawing.Point(578, 632);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(98, 30);
            this.button_Close.TabIndex = 30;
            this.button_Close.Text = "Close";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button_Apply.Location = new System.Drawing.Point(476, 632);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(98, 30);
            this.button_Apply.TabIndex = 29;
            this.button_Apply.Text = "Apply";
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // groupBox_Main
            // 
            this.groupBox_Main.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBox_Main.Controls.Add(this.panel_InstructionLinesGridView);
            this.groupBox_Main.Controls.Add(this.button_AddInstructionLine);
            this.groupBox_Main.Controls.Add(this.comboBox_NumberOfDigitsInID);
            this.groupBox_Main.Controls.Add(this.label_NumberOfDigitsInID);
            this.groupBox_Main.Controls.Add(this.checkBox_ShowLogo);
            this.groupBox_Main.Controls.Add(this.label_ShowLogo);
            this.groupBox_Main.Controls.Add(this.button_SelectFile);
            this.groupBox_Main.Controls.Add(this.textBox_FilePath);
            this.groupBox_Main.Controls.Add(this.label_FilePath);
            this.groupBox_Main.Controls.Add(this.textBox_Width);
            this.groupBox_Main.Controls.Add(this.label_Width);
            this.groupBox_Main.Controls.Add(this.textBox_X_Coord);
            this.groupBox_Main.Controls.Add(this.label_X_Coord);
            this.groupBox_Main.Controls.Add(this.checkBox_CenterElement);
            this.groupBox_Main.Controls.Add(this.label_CenterElement);
            this.groupBox_Main.Controls.Add(this.textBox_Y_Coord);
            this.groupBox_Main.Controls.Add(this.label_Y_Coord);
            this.groupBox_Main.Controls.Add(this.textBox_Text);
            this.groupBox_Main.Controls.Add(this.label_Text);
            this.groupBox_Main.Controls.Add(this.textBox_DistFromElementAbove);
            this.groupBox_Main.Controls.Add(this.label_DistFromElementAbove);
            this.groupBox_Main.Location = new System.Drawing.Point(4, 3);
            this.groupBox_Main.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox_Main.Name = "groupBox_Main";
            this.groupBox_Main.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox_Main.Size = new System.Drawing.Size(674, 624);
            this.groupBox_Main.TabIndex = 31;
            this.groupBox_Main.TabStop = false;
            // 
            // label_DistFromElementAbove
            // 
            this.label_DistFromElementAbove.AutoSize = true;
            this.label_DistFromElementAbove.Location = new System.Drawing.Point(8, 255);
            this.label_DistFromElementAbove.Name = "label_DistFromElementAbove";
            this.label_DistFromElementAbove.Size = new System.Drawing.Size(233, 17);
            this.label_DistFromElementAbove.TabIndex = 1;
            this.label_DistFromElementAbove.Text = "Vertical offset from element above:";
            // 
            // textBox_DistFromElementAbove
            // 
            this.textBox_DistFromElementAbove.Location = new System.Drawing.Point(251, 252);
            this.textBox_DistFromElementAbove.Name = "textBox_DistFromElementAbove";
            this.textBox_DistFromElementAbove.Size = new System.Drawing.Size(100, 24);
            this.textBox_DistFromElementAbove.TabIndex = 3;
            this.textBox_DistFromElementAbove.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // textBox_Text
            // 
            this.textBox_Text.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBox_Text.Location = new System.Drawing.Point(54, 20);
            this.textBox_Text.Name = "textBox_Text";
            this.textBox_Text.Size = new System.Drawing.Size(614, 24);
            this.textBox_Text.TabIndex = 5;
            this.textBox_Text.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_Text
            // 
            this.label_Text.AutoSize = true;
            this.label_Text.Location = new System.Drawing.Point(8, 23);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(40, 17);
            this.label_Text.TabIndex = 4;
            this.label_Text.Text = "Text:";
            // 
            // textBox_Y_Coord
            // 
            this.textBox_Y_Coord.Location = new System.Drawing.Point(251, 220);
            this.textBox_Y_Coord.Name = "textBox_Y_Coord";
            this.textBox_Y_Coord.Size = new System.Drawing.Size(100, 24);
            this.textBox_Y_Coord.TabIndex = 7;
            this.textBox_Y_Coord.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_Y_Coord
            // 
            this.label_Y_Coord.AutoSize = true;
            this.label_Y_Coord.Location = new System.Drawing.Point(8, 223);
            this.label_Y_Coord.Name = "label_Y_Coord";
            this.label_Y_Coord.Size = new System.Drawing.Size(21, 17);
            this.label_Y_Coord.TabIndex = 6;
            this.label_Y_Coord.Text = "Y:";
            // 
            // textBox_X_Coord
            // 
            this.textBox_X_Coord.Location = new System.Drawing.Point(251, 159);
            this.textBox_X_Coord.Name = "textBox_X_Coord";
            this.textBox_X_Coord.Size = new System.Drawing.Size(100, 24);
            this.textBox_X_Coord.TabIndex = 11;
            this.textBox_X_Coord.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_X_Coord
            // 
            this.label_X_Coord.AutoSize = true;
            this.label_X_Coord.Location = new System.Drawing.Point(8, 162);
            this.label_X_Coord.Name = "label_X_Coord";
            this.label_X_Coord.Size = new System.Drawing.Size(21, 17);
            this.label_X_Coord.TabIndex = 10;
            this.label_X_Coord.Text = "X:";
            // 
            // checkBox_CenterElement
            // 
            this.checkBox_CenterElement.AutoSize = true;
            this.checkBox_CenterElement.Location = new System.Drawing.Point(251, 137);
            this.checkBox_CenterElement.Name = "checkBox_CenterElement";
            this.checkBox_CenterElement.Size = new System.Drawing.Size(15, 14);
            this.checkBox_CenterElement.TabIndex = 9;
            this.checkBox_CenterElement.UseVisualStyleBackColor = true;
            this.checkBox_CenterElement.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // label_CenterElement
            // 
            this.label_CenterElement.AutoSize = true;
            this.label_CenterElement.Location = new System.Drawing.Point(8, 134);
            this.label_CenterElement.Name = "label_CenterElement";
            this.label_CenterElement.Size = new System.Drawing.Size(189, 17);
            this.label_CenterElement.TabIndex = 8;
            this.label_CenterElement.Text = "Center element horizontally:";
            // 
            // textBox_Width
            // 
            this.textBox_Width.Location = new System.Drawing.Point(251, 189);
            this.textBox_Width.Name = "textBox_Width";
            this.textBox_Width.Size = new System.Drawing.Size(100, 24);
            this.textBox_Width.TabIndex = 13;
            this.textBox_Width.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // label_Width
            // 
            this.label_Width.AutoSize = true;
            this.label_Width.Location = new System.Drawing.Point(8, 192);
            this.label_Width.Name = "label_Width";
            this.label_Width.Size = new System.Drawing.Size(50, 17);
            this.label_Width.TabIndex = 12;
            this.label_Width.Text = "Width:";
            // 
            // button_SelectFile
            // 
            this.button_SelectFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button_SelectFile.Location = new System.Drawing.Point(620, 49);
            this.button_SelectFile.Name = "button_SelectFile";
            this.button_SelectFile.Size = new System.Drawing.Size(48, 25);
            this.button_SelectFile.TabIndex = 16;
            this.button_SelectFile.Text = "...";
            this.button_SelectFile.Click += new System.EventHandler(this.button_SelectFile_Click);
            // 
            // textBox_FilePath
            // 
            this.textBox_FilePath.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBox_FilePath.Location = new System.Drawing.Point(54, 50);
            this.textBox_FilePath.Name = "textBox_FilePath";
            this.textBox_FilePath.ReadOnly = true;
            this.textBox_FilePath.Size = new System.Drawing.Size(560, 24);
            this.textBox_FilePath.TabIndex = 15;
            // 
            // label_FilePath
            // 
            this.label_FilePath.AutoSize = true;
            this.label_FilePath.Location = new System.Drawing.Point(8, 53);
            this.label_FilePath.Name = "label_FilePath";
            this.label_FilePath.Size = new System.Drawing.Size(35, 17);
            this.label_FilePath.TabIndex = 14;
            this.label_FilePath.Text = "File:";
            // 
            // checkBox_ShowLogo
            // 
            this.checkBox_ShowLogo.AutoSize = true;
            this.checkBox_ShowLogo.Location = new System.Drawing.Point(251, 87);
            this.checkBox_ShowLogo.Name = "checkBox_ShowLogo";
            this.checkBox_ShowLogo.Size = new System.Drawing.Size(15, 14);
            this.checkBox_ShowLogo.TabIndex = 18;
            this.checkBox_ShowLogo.UseVisualStyleBackColor = true;
            this.checkBox_ShowLogo.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // label_ShowLogo
            // 
            this.label_ShowLogo.AutoSize = true;
            this.label_ShowLogo.Location = new System.Drawing.Point(8, 84);
            this.label_ShowLogo.Name = "label_ShowLogo";
            this.label_ShowLogo.Size = new System.Drawing.Size(80, 17);
            this.label_ShowLogo.TabIndex = 17;
            this.label_ShowLogo.Text = "Show logo:";
            // 
            // comboBox_NumberOfDigitsInID
            // 
            this.comboBox_NumberOfDigitsInID.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_NumberOfDigitsInID.FormattingEnabled = true;
            this.comboBox_NumberOfDigitsInID.Location = new System.Drawing.Point(251, 107);
            this.comboBox_NumberOfDigitsInID.Name = "comboBox_NumberOfDigitsInID";
            this.comboBox_NumberOfDigitsInID.Size = new System.Drawing.Size(100, 25);
            this.comboBox_NumberOfDigitsInID.TabIndex = 20;
            this.comboBox_NumberOfDigitsInID.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // label_NumberOfDigitsInID
            // 
            this.label_NumberOfDigitsInID.AutoSize = true;
            this.label_NumberOfDigitsInID.Location = new System.Drawing.Point(8, 110);
            this.label_NumberOfDigitsInID.Name = "label_NumberOfDigitsInID";
            this.label_NumberOfDigitsInID.Size = new System.Drawing.Size(151, 17);
            this.label_NumberOfDigitsInID.TabIndex = 19;
            this.label_NumberOfDigitsInID.Text = "Number of digits in ID:";
            // 
            // button_AddInstructionLine
            // 
            this.button_AddInstructionLine.Location = new System.Drawing.Point(8, 291);
            this.button_AddInstructionLine.Name = "button_AddInstructionLine";
            this.button_AddInstructionLine.Size = new System.Drawing.Size(167, 30);
            this.button_AddInstructionLine.TabIndex = 21;
            this.button_AddInstructionLine.Text = "Add Instruction Line";
            this.button_AddInstructionLine.Click += new System.EventHandler(this.button_AddInstructionLine_Click);
            // 
            // panel_InstructionLinesGridView
            // 
            this.panel_InstructionLinesGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel_InstructionLinesGridView.AutoScroll = true;
            this.panel_InstructionLinesGridView.Location = new System.Drawing.Point(8, 327);
            this.panel_InstructionLinesGridView.Name = "panel_InstructionLinesGridView";
            this.panel_InstructionLinesGridView.Size = new System.Drawing.Size(658, 288);
            this.panel_InstructionLinesGridView.TabIndex = 22;
            // 
            // CoverPageObjectPropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 667);
            this.Controls.Add(this.groupBox_Main);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_Apply);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CoverPageObjectPropertiesForm";
            this.Text = "Cover Page Element Properties";
            this.groupBox_Main.ResumeLayout(false);
            this.groupBox_Main.PerformLayout();
            this.ResumeLayout(false);

        } // InitializeComponent

        #endregion InitializeComponent

    } // class CoverPageObjectPropertiesForm
} // namespace BelviVex.Intervention.Forms
