/*
 * Shows a questionnaire's cover page at page size and lets the user pick the objects laid out on
 * it. InitQuestionnaireCoverPagePanel must run before any paint or mouse press. It stores the
 * print manager and schema, fills in the logo image from the admin database when it is absent,
 * prepares a questionnaire print document and copies a fixed set of cover page objects into
 * _coverPageObjects. Each paint draws the page through the print manager, then frames every copied
 * object, drawing the selected one last with a solid pen. A left or right press hit-tests those
 * frames, stores the hit in _selectedObject and attaches a context menu that opens the object's
 * properties form or reports its position and size.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Base_Lib;
using Base_Lib.Styles;
using Base_Lib.Drawing;
using Base_Lib.UserControls;

using BelviVex.Printing;
using BelviVex.Intervention.BOL.Questionnaires;
using PrintD_Quest = BelviVex.Printing.Intervention.PrintDocument_IntervQuestionnaire;
using BelviVex.Printing.Intervention;

namespace BelviVex.Intervention.Forms
{
	public class QuestionnaireCoverPagePanel : Panel
	{
		/// <summary>
		/// Key of the logo object in the cover page map: it is one of the kept keys, gets the NO
		/// LOGO label when painted without a shown image, and takes precedence in hit tests.
		/// </summary>
		private const long CoverPageObjKey_LogoImage = 634103049865474917L;

		protected PrintManager						_printManeger;

        protected IntervQuestionnaireSchema         _questSchema;
        public IntervQuestionnaireSchema QuestSchema
        {
            get { return _questSchema; }
        }

        protected PrintD_Quest _printDocument_Quest;

		private bool								_graphicsObjInitialized		= false;

		/// <summary>
		/// Object hit by the last mouse press, or null; OnPaint and the menu handler cast it back
		/// to CoverPageObject.
		/// </summary>
		protected object							_selectedObject				= null;

        protected Font _logoFont;

		// Pens to draw
		protected Pen                 _unselectedObjectPen     = new Pen(new HatchBrush(
			HatchStyle.DarkDownwardDiagonal, System.Drawing.Color.Gray, Base_Lib.Styles.ControlStyles.DefaultBackroundColor), 3);
		/// <summary>
		/// Both pens are 3 wide; OnPaint pushes each frame out by the pen's width and OnMouseDown
		/// widens the hit area by the unselected pen's width, so changing a width changes both.
		/// </summary>
		protected Pen                 _selectedObjectPen       = new Pen(new SolidBrush(
			System.Drawing.Color.DarkBlue), 3);
		/// <summary>
		/// Scratch objects reused on every paint for the NO LOGO label; the alignment set on
		/// _stringFormat_Temp stays for later paints.
		/// </summary>
		protected Rectangle           _rectF_Temp              = new Rectangle();
		protected StringFormat        _stringFormat_Temp       = new StringFormat();

		/// <summary>
		/// Objects this panel frames and hit-tests, keyed as in the schema's map; only
		/// InitQuestionnaireCoverPagePanel fills it.
		/// </summary>
		protected Dictionary<long, BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject>	
															_coverPageObjects			= new Dictionary<long,BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject>(30);

		public QuestionnaireCoverPagePanel()
		{
			InitializeComponent();

            _logoFont = Base_Lib.ObjectPools.Fonts.GetFont(14, FontStyle.Bold);
		}
		/// <summary>
		/// Truncates toward zero, so 12.9 gives 12 and -0.5 gives 0.
		/// </summary>
		protected int ToGraphicsPixelInt_X(float x)
		{
			return (int)x;
		}
		protected int ToGraphicsPixelInt_Y(float y)
		{
			return (int)y;
		}
        public void InitQuestionnaireCoverPagePanel(PrintManager printManeger, IntervQuestionnaireSchema questSchema)
        {
            _printManeger = printManeger;

            _questSchema = questSchema;

			// The image is loaded only when the schema has none, and it is stored back on the
			// schema's logo object.
			if (_questSchema.CoverPageObjects.LogoObject.LogoImage == null)
			{
                _questSchema.CoverPageObjects.LogoObject.LogoImage = 
                    BelviVex.DB.LoadSaveByteArraysObjectsInAdminDB_Helper.LoadImageFromAdminDB(
                    _questSchema.IntervDBConnOptions,
				    Base_Lib.DB.SpirolaDBConnection.DatabaseType.SpirolaAdminDB,
				    BelviVex.DB.LoadSaveByteArraysObjectsInAdminDB_Helper.DBImageTypes.QuestLogo);
			}

			// The 'as' cast yields null if the manager returns another document type, and the next
			// call uses the result at once.
			_printDocument_Quest = _printManeger.CreatePrintDocument(
				PrintManager.PrintedDocumentTypes.IntervQuestionnaire) as PrintD_Quest;

			_printDocument_Quest.InitBeforePrinting(
				_questSchema, null, 
				true, 
				DateTime.Now, 
				PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintSummary, 
				true);


			// Size is in hundredths of an inch: a page 8.5 by 11 inches gives a 850 by 1100 panel.
			Bounds = new Rectangle(0, 0,
				(int)(BelviVex.Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthInches * 100),
				(int)(BelviVex.Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightInches * 100));

			// Only the listed keys are copied, so any other schema object is neither framed nor
			// selectable. _coverPageObjects is never cleared, so a second call on the same panel
			// makes Add throw on a repeated key.
			foreach (KeyValuePair<long,BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject> pair in
				questSchema.CoverPageObjects.CoverPageObjects)
			{
				if (pair.Key	== CoverPageObjKey_LogoImage
					|| pair.Key == 634103049865474916L
					|| pair.Key == 634103049865474925L
					|| pair.Key == 634103049865474926L
					|| pair.Key == 634103049865474927L
					|| pair.Key == 634103049865474928L
					|| pair.Key == 634103049865474929L
					|| pair.Key == 634103049865474918L
					|| pair.Key == 634103049865474930L
					|| pair.Key == 634103049865474919L
					|| pair.Key == 634103050201247568L
					|| pair.Key == 634103050201247565L
					|| pair.Key == 634103050201247566L
					|| pair.Key == 634103050201247569L
					|| pair.Key == 634103050201247567L
					|| pair.Key == 634103049865474920L
					|| pair.Key == 634103050201247571L
					|| pair.Key == 634103050201247570L
					|| pair.Key == 634103049865474921L
					)
				{
					_coverPageObjects.Add(pair.Key, pair.Value);
				}
			}
		}
		protected void OnPaint(object sender, PaintEventArgs e)
		{
			if (!_graphicsObjInitialized)
			{
				e.Graphics.TextContrast = 6;
				e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			}

			//--------------------------------------------------------------------
			// Draw the page with text
			// The page is laid out on the graphics' visible clip, which is to be the whole panel: Mono clips the
			// panel's first paint, and one after a dialog over it closes, to the part being redrawn.
			e.Graphics.SetClip(ClientRectangle);
			_printManeger.PrintQuestCoverPage(_printDocument_Quest, e.Graphics);

			//--------------------------------------------------------------------
			// Draw the objects
            BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject	selectedObj = 
                _selectedObject as BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject;

			// Pass 1 frames every object except the selected one; pass 0 frames only the selected
			// one, so its frame lies on top. With no selection the loop stops after pass 1.
			for (int i = 1; i >= 0; i--)
			{
				// Draw unselected objects first, selected object last
				ICollection<BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject> objs; 
				if (i == 1)
				{
					objs = _coverPageObjects.Values;
				}
				else
				{
					if (selectedObj != null)
					{
						objs = new BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject[] { selectedObj };
					}
					else
					{
						break;
					}
				}

				foreach (BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject obj in objs)
				{
                    Pen pen;
					// Reference comparison; in pass 1 the selected object is skipped so it is not
					// drawn twice.
					if ((object)obj == _selectedObject)
					{
						if (i == 1)
						{
							continue;
						}
						else
						{
							pen = _selectedObjectPen;
						}
					}
					else
					{
						pen = _unselectedObjectPen;
					}

					// The frame sits outside the bounds by one pen width on each side: bounds
					// (100,50,200,40) with width 3 give a rectangle at (97,47) sized 206 by 46.
					int pen_width = (int)pen.Width;
					
					//------------------------------------------------------------
					// Draw the frame around the controls
					e.Graphics.DrawRectangle(pen,
						obj.BoundsCalculatedOnPrinting.X - pen_width,
						obj.BoundsCalculatedOnPrinting.Y - pen_width,
						obj.BoundsCalculatedOnPrinting.Width + (pen_width << 1),
						obj.BoundsCalculatedOnPrinting.Height + (pen_width << 1));

					//------------------------------------------------------------
					// Draw controls' info
					if (obj.CoverPageObjKey	== CoverPageObjKey_LogoImage
							&& (!_questSchema.CoverPageObjects.LogoObject.ShowLogoOnCoverPage || _questSchema.CoverPageObjects.LogoObject.LogoImage == null))
					{
                        // NO LOGO label
						obj.BoundsCalculatedOnPrinting.CopyTo(ref _rectF_Temp);
						// The label is centred in the logo's bounds when the logo is switched off
						// or has no image.
						_stringFormat_Temp.Alignment	= StringAlignment.Center;
						_stringFormat_Temp.LineAlignment	= StringAlignment.Center;
						e.Graphics.DrawString("NO LOGO", _logoFont, DrawingObjects.BlackBrush, _rectF_Temp, _stringFormat_Temp);
					}
				}
			}
		}		

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_Properties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_PositionInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Properties,
            this.toolStripMenuItem_PositionInfo});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(144, 48);
            // 
            // toolStripMenuItem_Properties
            // 
            this.toolStripMenuItem_Properties.Name = "toolStripMenuItem_Properties";
            this.toolStripMenuItem_Properties.Size = new System.Drawing.Size(143, 22);
            this.toolStripMenuItem_Properties.Text = "Properties";
            this.toolStripMenuItem_Properties.Click += new System.EventHandler(this.toolStripMenuItem_Click);
            // 
            // toolStripMenuItem_PositionInfo
            // 
            this.toolStripMenuItem_PositionInfo.Name = "toolStripMenuItem_PositionInfo";
            this.toolStripMenuItem_PositionInfo.Size = new System.Drawing.Size(143, 22);
            this.toolStripMenuItem_PositionInfo.Text = "Position info";
            this.toolStripMenuItem_PositionInfo.Click += new System.EventHandler(this.toolStripMenuItem_Click);
            // 
            // QuestionnaireCoverPagePanel
            // 
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			
			// A press with any other button leaves the selection and menu as they were.
			if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
			{
				return;
			}

			// Clearing first means a press outside every object deselects and removes the menu.
			ContextMenuStrip	= null;
			_selectedObject		= null;

			int selWidth = (int)(_unselectedObjectPen.Width);
			bool logoFound = false;
			foreach (KeyValuePair<long,BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject> pair in _coverPageObjects)
			{
				BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject obj = pair.Value;

				// The hit area is the bounds widened by the pen width, inclusive at both ends:
				// with X 100 and Right 300, presses from X 97 to 303 hit.
				if (e.X >= obj.BoundsCalculatedOnPrinting.X - selWidth
					&& e.X <= obj.BoundsCalculatedOnPrinting.Right + selWidth
					&& e.Y >= obj.BoundsCalculatedOnPrinting.Y - selWidth
					&& e.Y <= obj.BoundsCalculatedOnPrinting.Bottom + selWidth)
				{
					// The logo object takes precedence over other objects at the pressed location
					if (pair.Key == CoverPageObjKey_LogoImage)
					{
						logoFound = true;
					}

					_selectedObject = obj;
					
					// Without a logo hit, each later match overwrites the earlier one, so the last
					// match in the dictionary's enumeration order wins; a logo hit stops the scan
					// so nothing replaces it.
					if (logoFound)
					{
						break;
					}
				}
			}

			// Repaint so the solid frame moves to the new selection or disappears.
			Invalidate();

			if (_selectedObject != null) 
			{
				// The menu is attached only when an object was hit.
				ContextMenuStrip = contextMenuStrip;
			}
		}
		/// <summary>
		/// Repaints so the page reflects the saved schema.
		/// </summary>
		public void OnQuestSchemaSaved()
		{		
			Invalidate();
		}

        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem toolStripMenuItem_PositionInfo;
        private ToolStripMenuItem toolStripMenuItem_Properties;

		/// <summary>
		/// The menu is detached on each click; the next press that hits an object attaches it
		/// again.
		/// </summary>
		protected void toolStripMenuItem_Click(object sender, EventArgs e)
		{
			ContextMenuStrip = null;

            BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject obj = _selectedObject as BelviVex.Intervention.BOL.IntervPlanQuestSchema.PlanQuestCoverPageObjects.CoverPageObject;

			if (obj != null)
			{
				if (sender == toolStripMenuItem_Properties)
				{
                    CoverPageObjectPropertiesForm.OpenCoverPageObjectPropertiesForm(obj, this);
				}
				else
				{
					// For an object described as 'Title' at (100,50) sized 200 by 40, the text
					// reads: 'Title': position(x,y)=(100,50), size(width,height)=(200,40).
					CustomMessageBox.Show(
						String.Format("'{0}': position(x,y)=({1},{2}), size(width,height)=({3},{4}).", 
                        obj.Description, 
                        obj.BoundsCalculatedOnPrinting.X, obj.BoundsCalculatedOnPrinting.Y, 
						obj.BoundsCalculatedOnPrinting.Width, obj.BoundsCalculatedOnPrinting.Height), 
						String.Format("{0} position info...", obj.Description), 
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			} // if (obj != null)
		}
    }
}
