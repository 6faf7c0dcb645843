namespace Base_Lib.Charts
{
	/// <summary>
	/// This is a base class for graph objects.
	/// </summary>
	public abstract class ChartObject
	{
		/// <summary>
		/// Returns parent chart of this object.
		/// </summary>
		public abstract ChartBase ParentChart { get;}
	}
}
