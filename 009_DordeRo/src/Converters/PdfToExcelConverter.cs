/*
 * Converts a single PDF into an .xls workbook by asking the native converter to extract its
 * tables. DoConversion picks the output path and refuses to overwrite an existing file when the
 * overwrite mode says so. It then makes the native call under the shared license lock and wraps
 * the returned status in a result that lists the output file only on success.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using DordeRo.Converters.Plumbing;
using DordeRo.Converters.Interop;
using DordeRo.Plumbing;
using DordeRo.Properties;
using DordeRo.Interop;

namespace DordeRo.Converters
{
	/// <summary>
	/// Converts PDF Files to MS Excel Format.
	/// </summary>
	public class PdfToExcelConverter : PdfToOfficeDocumentConverter
	{
		/// <summary>
		///
		/// </summary>
		public PdfToExcelConverter()
			:
			base( LicensePermissions.PdfToWord )
		{
		}

		internal override string SourceFileExtension
		{
			get { return @"pdf"; }
		}

		internal override string OutputFileExtension
		{
			get { return @"xls"; }
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		internal override IConversionResult DoConversion( String source )
		{
			// One-slot buffer that the native call fills with the status for the single source
			// file; it is cast to ConversionStatus after the call.
			UInt32[] conversionStatus = { 0 };
			ConversionStatus status = ConversionStatus.Success;
			Boolean outputToStdOut = true;

			// Without an output directory, the workbook goes to a unique temp file and is flagged
			// for standard output.
			String outputFilename
				= Utilities.CreateUniqueTempFileName( OutputFileExtension );

			if ( String.IsNullOrEmpty( OutputDirectory ) == false )
			{
				outputToStdOut = false;
				// For example, OutputDirectory D:\out and source C:\in\report.pdf give
				// D:\out\report.xls.
				outputFilename = OutputDirectory
					+ @"\"
					+ Path.GetFileNameWithoutExtension( source )
					+ @"." + OutputFileExtension;
			}

			// The existence check runs before the native call, so under AbortIfExists nothing is
			// converted when the target is already there.
			if ( overwriteMode == ConversionOverwriteMode.AbortIfExists
				&& File.Exists( outputFilename ) )
			{
				throw new InvalidOperationException(
					Resources.FileAlreadyExists );
			}

			lock ( LicenseCollection.Instance )
			{
				String[] sourceFiles = { source };
				String[] targetFiles = { outputFilename };

				// The count of 1 matches the one-element source and target arrays.
				NativeError err = UnsafeNativeMethods.PdfConverterExtractTables(
					converter, 1, sourceFiles, targetFiles,
					ref conversionStatus );

				if ( err != NativeError.Success )
				{
					throw new InvalidOperationException(
						Resources.FrameworkError + " PdfConverterExtractTables("
						+ converter + ", 1,"
						+ sourceFiles + "," + targetFiles + ","
						+ conversionStatus.ToString()
						+ ") == " + err );
				}
			}

			status = (ConversionStatus) conversionStatus[0];
			IConversionResult result = new ConversionResult( source, status );

			// On failure the result still carries the source and its status but no output file.
			if ( status == ConversionStatus.Success )
			{
				result.AddResult( outputFilename, outputToStdOut );
			}

			return result;
		}
	}
}
