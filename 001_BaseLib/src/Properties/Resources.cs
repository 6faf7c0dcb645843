using System.Drawing;

namespace Base_Lib.Properties
{
	/// <summary>
	/// Stand-in for the library's resources, whose images are not in the tree: each one is a blank
	/// placeholder made in code.
	/// </summary>
	internal class Resources
	{
		internal static Icon forms_icon
		{
			get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); }
		}

		internal static Bitmap go_next
		{
			get { return new Bitmap(16, 16); }
		}

		internal static Bitmap go_previous
		{
			get { return new Bitmap(16, 16); }
		}
	}
}
