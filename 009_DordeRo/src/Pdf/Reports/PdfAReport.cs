/*
 * Loads a PDF/A compliance report from an XML file and indexes its per-file results by file name.
 * The constructor scans the document's top-level nodes for a compliance element, then keeps its
 * version, tool and date children and builds a PdfAResult for each results child. Save writes the
 * loaded document back, and ApplicationName reads the tool's name attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DordeRo.Pdf.Reports
{
	/// <summary>
	/// Items that require PDFA-1b compliancy.
	/// </summary>
	public class PdfAReport
	{
		XmlDocument report;
		XmlNode compliance;
		XmlNode version;
		XmlNode tool;
		XmlNode date;

		Dictionary<String, PdfAResult> results;

		/// <summary>
		///
		/// </summary>
		/// <param name="path"></param>
		public PdfAReport( String path )
		{
			report = new XmlDocument();
			report.Load( path );

			XmlNode node = report.FirstChild;
			while ( node != null )
			{
				switch ( node.Name )
				{
					case "compliance":
					{
						compliance = node;
						break;
					}
					default:
					{
						break;
					}
				}
				node = node.NextSibling;
			}

			// Without a compliance element, Results stays null rather than empty.
			if ( compliance != null )
			{
				results = new Dictionary<String, PdfAResult>();

				node = compliance.FirstChild;
				while ( node != null )
				{
					switch ( node.Name )
					{
						case "version":
						{
							version = node;
							break;
						}
						case "tool":
						{
							tool = node;
							break;
						}
						case "date":
						{
							date = node;
							break;
						}
						case "results":
						{
							XmlNode filenameAttr =
								node.Attributes.GetNamedItem( @"file" );

							// Results elements lacking a file attribute are skipped, and a
							// repeated file name keeps the last one.
							if ( filenameAttr != null )
							{
								results[filenameAttr.Value] =
									new PdfAResult( node );
							}
							break;
						}
						default:
						{
							break;
						}
					}
					node = node.NextSibling;
				}
			}
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="path"></param>
		public void Save( String path )
		{
				report.Save( path );
		}

		/// <summary>
		///
		/// </summary>
		public String ApplicationName
		{
			get
			{
				String appName = String.Empty;

				// Falls back to the placeholder when there is no tool element or it has no name
				// attribute.
				appName = @"<unknown tool>";
				if ( tool != null )
				{
					XmlNode nameAttr =
								tool.Attributes.GetNamedItem( @"name" );

					if ( nameAttr != null )
					{
						appName = nameAttr.Value;
					}
				}

				return appName;
			}
		}

		/// <summary>
		///
		/// </summary>
		public Dictionary<String, PdfAResult> Results
		{
			get { return results; }
		}
	}
}
