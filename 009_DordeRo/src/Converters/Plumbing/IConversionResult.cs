using System;
using System.Collections.ObjectModel;

namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Defines the fundamental properties of the conversion results.
	/// </summary>
	public interface IConversionResult : IDisposable
	{
		/// <summary>
		/// Registers a folder that is treated as temporary together with this result.
		/// </summary>
		void AddTemporaryFolder( string path );
		/// <summary>
		/// temporary marks whether the file at path is treated as temporary.
		/// </summary>
		void AddResult( string path, bool temporary );

		/// <summary>
		/// Gets the path to the PDF document which has been converted to the paths exposed through Paths property.
		/// </summary>
		/// <value></value>
		string Source { get; }
		/// <summary>
		/// Gets the paths to the converted documents or images.
		/// </summary>
		ReadOnlyCollection<string> Paths { get; }
		/// <summary>
		/// Status of the conversion that produced Paths.
		/// </summary>
		ConversionStatus Status { get; }
	}
}
