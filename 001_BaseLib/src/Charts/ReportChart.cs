using System.Windows.Forms;

using Base_Lib.Drawing;

namespace Base_Lib.Charts
{
	/// <summary>
	/// A chart shown as a report in a control of its own: on screen it draws on that control's
	/// graphics, and it prints through DrawReport_OnPrint.
	/// </summary>
	public abstract class ReportChart : ChartBase
	{
		public ReportChart(ChartsManager chartsManager) : base(chartsManager)
		{
		}

		public abstract Control ReportPanel { get; }

		public virtual void ConfigureChartVisibility()
		{
			ReportPanel.Visible = ChartShouldBeVisible;
		}

		public abstract void DrawReport_OnPrint(NorvovikGraphics graphics, int left, int top, int right);
	}
}
