using System.Drawing;
using System.Windows.Forms;

namespace Base_Lib.UserControls.GridViews
{
	/// <summary>
	/// Title of a value shown beside a grid, in the medium label style.
	/// </summary>
	public class DataGridViewStatisticsTitleLabel : Label
	{
		public DataGridViewStatisticsTitleLabel()
		{
		}

		public override Font Font
		{
			get { return Styles.ControlStyles.LabelsStyleMedium.Font; }
		}
	}

	/// <summary>
	/// A value shown beside a grid, such as the number of its records, in the medium control style.
	/// </summary>
	public class DataGridViewStatisticsValueLabel : Label
	{
		public DataGridViewStatisticsValueLabel()
		{
		}

		public override Font Font
		{
			get { return Styles.ControlStyles.ControlsStyleMedium.Font; }
		}
	}
}
