/*
 * Shared base for PDF-to-Office converters that pushes page auto-rotation and text-recognition
 * settings into the native converter before running the base conversion. Callers set the public
 * properties first. Convert then writes them as named options under the lock on
 * LicenseCollection.Instance, and any rejected option aborts with an InvalidOperationException
 * before base.Convert runs. Auto-rotation is always sent, while the OCR language, recovery mode
 * and NSE mode are sent only when a language other than None is chosen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using DordeRo.Plumbing;
using DordeRo.Properties;
using DordeRo.Interop;
using DordeRo.Converters.Interop;
using DordeRo.Pdf;
using DordeRo.Converters.Plumbing;

namespace DordeRo.Converters
{
	/// <summary>
	/// 
	/// </summary>
	public abstract class PdfToOfficeDocumentConverter : GarmeVex
	{
		/// <summary>
		///
		/// </summary>
		/// <param name="permissionsRequired"></param>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1032:ImplementStandardExceptionConstructors")]
		public PdfToOfficeDocumentConverter( LicensePermissions permissionsRequired )
			:
			base( permissionsRequired )
		{
		}

		/// <summary>
		///
		/// </summary>
		public TextRecovery TextRecoveryType
		{
			get { return textRecovery; }
			set { textRecovery = value; }
		}

		/// <summary>
		/// Sent as the UseOCR option, but only when TextRecoveryLanguage is not None.
		/// </summary>
		private TextRecovery textRecovery;

		/// <summary>
		///
		/// </summary>
		public TextRecoveryNSE TextRecoveryNseType
		{
			get { return textRecoveryNSE; }
			set { textRecoveryNSE = value; }
		}

		/// <summary>
		/// Defaults to Automatic; like textRecovery, it reaches the native converter only together
		/// with an OCR language.
		/// </summary>
		private TextRecoveryNSE textRecoveryNSE = TextRecoveryNSE.Automatic;

		/// <summary>
		///
		/// </summary>
		public TextRecoveryLang TextRecoveryLanguage
		{
			get { return textRecoveryLang; }
			set { textRecoveryLang = value; }
		}

		/// <summary>
		/// Choosing None skips all three OCR options in Convert.
		/// </summary>
		private TextRecoveryLang textRecoveryLang;

		/// <summary>
		///
		/// </summary>
		public bool AutoRotate
		{
			get { return autoRotate; }
			set { autoRotate = value; }
		}

		/// <summary>
		/// Defaults to on and is sent as 1 or 0 under PageAutoRotation on every Convert.
		/// </summary>
		private bool autoRotate = true;

		/// <summary>
		///
		/// </summary>
		public override void Convert()
		{
			// The lock is held across setting the options and base.Convert, so no other code
			// locking the same instance runs native calls between them.
			lock ( LicenseCollection.Instance )
			{
				NativeError err = NativeError.Success;

				err = SafeNativeMethods.PdfConverterSetOption(
					converter,
					@"//ToolOptions/FilterOptions/PageAutoRotation",
					autoRotate ? 1 : 0 );

				if ( err != NativeError.Success )
				{
					throw new InvalidOperationException(
						Resources.FrameworkError + " PdfConverterSetOption("
						+ converter + ", "
						+ @"""//ToolOptions/FilterOptions/PageAutoRotation"""
						+ "," + autoRotate
						+ ") == " + err );
				}

				// With no language chosen, the current textRecovery and textRecoveryNSE values are
				// not sent, whatever they hold.
				if ( textRecoveryLang != TextRecoveryLang.None )
				{
					Int32 ocrLang = 0;

					// Each supported language maps to the fixed integer that the native OCRLang
					// option takes. A value with no case here, such as a newly added enum member,
					// throws instead of sending 0.
					switch ( textRecoveryLang )
					{
						case TextRecoveryLang.ChineseSimplified:
						{
							ocrLang = 2052;
							break;
						}
						case TextRecoveryLang.ChineseTraditional:
						{
							ocrLang = 1028;
							break;
						}
						case TextRecoveryLang.Czech:
						{
							ocrLang = 5;
							break;
						}
						case TextRecoveryLang.Danish:
						{
							ocrLang = 6;
							break;
						}
						case TextRecoveryLang.Dutch:
						{
							ocrLang = 19;
							break;
						}
						case TextRecoveryLang.English:
						{
							ocrLang = 9;
							break;
						}
						case TextRecoveryLang.Finnish:
						{
							ocrLang = 11;
							break;
						}
						case TextRecoveryLang.French:
						{
							ocrLang = 12;
							break;
						}
						case TextRecoveryLang.German:
						{
							ocrLang = 7;
							break;
						}
						case TextRecoveryLang.Greek:
						{
							ocrLang = 8;
							break;
						}
						case TextRecoveryLang.Hungarian:
						{
							ocrLang = 14;
							break;
						}
						case TextRecoveryLang.Italian:
						{
							ocrLang = 16;
							break;
						}
						case TextRecoveryLang.Japanese:
						{
							ocrLang = 17;
							break;
						}
						case TextRecoveryLang.Korean:
						{
							ocrLang = 18;
							break;
						}
						case TextRecoveryLang.Norwegian:
						{
							ocrLang = 20;
							break;
						}
						case TextRecoveryLang.Polish:
						{
							ocrLang = 21;
							break;
						}
						case TextRecoveryLang.Portuguese:
						{
							ocrLang = 22;
							break;
						}
						case TextRecoveryLang.Russian:
						{
							ocrLang = 25;
							break;
						}
						case TextRecoveryLang.Spanish:
						{
							ocrLang = 10;
							break;
						}
						case TextRecoveryLang.Swedish:
						{
							ocrLang = 29;
							break;
						}
						case TextRecoveryLang.Turkish:
						{
							ocrLang = 31;
							break;
						}
						default:
						{
							throw new InvalidOperationException(
								Resources.FrameworkError
								+ " Unsupported  textRecoveryLang = "
								+ textRecoveryLang.ToString() );
						}
					}

					err = SafeNativeMethods.PdfConverterSetOption(
						converter,
						@"//ToolOptions/OCROptions/OCRLang",
						ocrLang );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError
							+ " PdfConverterSetOption("
							+ converter
							+ ", \"//ToolOptions/OCROptions/OCRLang\" ,"
							+ ocrLang
							+ ") == " + err );
					}


					// If OCRLang is rejected, the exception above means UseOCR and UseOCRforNSE
					// are never set.
					err = SafeNativeMethods.PdfConverterSetOption(
						converter,
						@"//ToolOptions/OCROptions/UseOCR",
						textRecovery );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError
							+ " PdfConverterSetOption("
							+ converter
							+ ", \"//ToolOptions/OCROptions/UseOCR\" ,"
							+ textRecovery
							+ ") == " + err );
					}

					err = SafeNativeMethods.PdfConverterSetOption(
						converter,
						@"//ToolOptions/OCROptions/UseOCRforNSE",
						textRecoveryNSE );

					if ( err != NativeError.Success )
					{
						throw new InvalidOperationException(
							Resources.FrameworkError
							+ " PdfConverterSetOption("
							+ converter
							+ ", \"//ToolOptions/OCROptions/UseOCRforNSE\" ,"
							+ textRecoveryNSE
							+ ") == " + err );
					}
				}

				// Runs the conversion only after every option above was accepted.
				base.Convert();
			}
		}
	}
}
