using System;

namespace DordeRo.Converters.Plumbing
{
	/// <summary>
	/// Specifies the progress state for the Convert method.
	/// </summary>
	/// <remarks/>
	public enum ConversionProgressState
	{
		/// <summary>
		/// No progress state is current.
		/// </summary>
		None = 0,
		/// <summary>
		/// Convert method finished work on current file.
		/// </summary>
		EndFileProcessing = -1
	}
}
