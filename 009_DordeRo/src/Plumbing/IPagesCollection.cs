using System.Collections;

namespace DordeRo.Plumbing
{
	/// <summary>
	/// Defines the methods and properties available on individual pages contained in a PDF document.
	/// </summary>
	public interface IPagesCollection : IEnumerable
	{
		/// <summary>
		/// Gets the number of pages contained in current PDF document.
		/// </summary>
		int PageCount { get; }
	}
}
