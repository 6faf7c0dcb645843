using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.AsyncTasks
{
	/// <summary>
	/// Spinner-style control: each UpdateProgress call fills one more slice of a circle, then
	/// starts over.
	/// </summary>
	public class PieProgressBar : System.Windows.Forms.Control
	{
		protected int _numOfSteps = 8;
		protected int _currStepInd = 1;

		// Constructor
		public PieProgressBar()
		{
		}

		//------------------------------------------------------


		public override System.Drawing.Size MinimumSize
		{
			get
			{
				// Fixed at 20x20; assigned values are ignored.
				return new Size(20, 20);
			}
			set
			{
			}
		} // end of MinimumSize

		//------------------------------------------------------

		// Paint event handler
		protected override void OnPaint(PaintEventArgs e)
		{
			// define common attributes of image drawn

			// left top corner of bounding rectangle
			int leftTopEllipseX = 3;
			int leftTopEllipseY = 3;

			// define bounding rectangle size
			int rectWidth = this.Width - (leftTopEllipseX << 1);
			// Height is taken from Width, so the circle stays round whatever the control's height.
			int rectHeight = this.Width - (leftTopEllipseY << 1);

			// define area of the circle, which should be filled in (in degrees)
			int angleToFill = (int)((360 / _numOfSteps) * _currStepInd);
			
			// draw ellipse
			e.Graphics.DrawEllipse(Pens.DarkBlue, leftTopEllipseX,
				leftTopEllipseY, rectWidth, rectHeight);
			
			// fill in area
			e.Graphics.FillPie(Brushes.DarkBlue, 
				leftTopEllipseX, leftTopEllipseY, rectWidth, rectHeight, 270, angleToFill);
		} // end of OnPaint

		//------------------------------------------------------

		public void UpdateProgress()
		{
			this.Invalidate();
			// The step runs 1..N and wraps back to 1, so the circle is never drawn empty.
			if (_currStepInd == _numOfSteps)
			{
				_currStepInd = 1;
			}
			else
			{
				_currStepInd++;
			}
		}

	} // end of class

} // end of namespace
