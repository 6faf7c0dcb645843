using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using DordeRo.Plumbing;
using DordeRo;

namespace DordeRo.Plumbing
{
	/// <summary>
	/// Static class that allows for validation of the version of the DordeRo.
	/// </summary>
	public sealed class VerifyVersions
	{
		private VerifyVersions(){}

		/// <summary>
		/// Tests that all the assemblies in the directory of this dll are the specific version.
		/// </summary>
		/// <param name="build">The required build number.</param>
		/// <returns>The build of DordeRo.</returns>
		public static string Test(int build)
		{
			Assembly thisAssembly = Assembly.GetExecutingAssembly();

			string path = Path.GetDirectoryName(thisAssembly.Location);

			// Only .dll files directly in this assembly's own folder are checked. Subfolders are
			// not searched.
			string[] filePaths = Directory.GetFiles(path, "*.dll");

			foreach(string filePath in filePaths)
			{
				string fileName = Path.GetFileName(filePath);

				int reqBuildPart = 0;
				// The match is on exact, case-sensitive file names. Only these three files are
				// checked, and any other DLL is ignored.
				switch(fileName)
				{
					case "DordeRo.dll": reqBuildPart = build;break;
					case "Framework.dll": reqBuildPart = build;break;
					case "PDFLibTool.dll": reqBuildPart = build;break;
					default:break;
				}

				// A build of 0 leaves reqBuildPart at 0, so no file is checked at all.
				if(reqBuildPart != 0)
				{
					FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
	
					if(fileVersionInfo.FileBuildPart != build)
					{
						throw new InvalidOperationException(DordeRo.Properties.Resources.InvalidVersion + ": "+fileName+" is build "+fileVersionInfo.FileBuildPart.ToString());
					}
				}
			}

			return CynoLio.Build;
		}
	}
}
