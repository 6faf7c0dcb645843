/*
 * Decides whether to place or remove the administrative database file at the end of installer
 * configuration. An install with no file in the installation folder copies in the template copy.
 * An existing file on install is left alone after a warning. An uninstall keeps the file. The task
 * code is 3 for nothing, 1 for copy and 2 for delete.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Generic;

using System.ComponentModel;

using InstallerActtionsLib;

namespace SpirolaInstallerActions {
   [RunInstaller(true)]
   public class InstallerActions : InstallerActtionsLib.InstallerActionsBase {
      /// <summary>
      /// Static, yet assigned in the instance constructor, so every new instance writes these
      /// values again.
      /// </summary>
      protected static string _SPIROLA_ADMIN_FILE_NAME;
      protected static string _SPIROLA_TEMPLATES_FOLDER_REL_PATH;

      public InstallerActions() {
         _SPIROLA_ADMIN_FILE_NAME = "SPIROLA_Admin.mdb";
         _SPIROLA_TEMPLATES_FOLDER_REL_PATH = "Template Files";
      }

      //
      //  Configures the Administrative File
      //
      //    isOnInstall - whether or not we are performing install tasks
      //
      protected override void ConfigureInstallationFiles(bool isOnInstall) {
         // The base configuration runs first; then the shared installation info is checked, and
         // nothing is done if its assembly info is not loaded.
         base.ConfigureInstallationFiles(isOnInstall);

         // are we configured...
         if (!InstallerActionsBase._installationInfo.AssemblyInfoIsLoaded) {
            return;
         }            
         
         // create helper stuff
         StringBuilder helpStr;
         // The live file is the file name joined to the installation folder path.
         FileInfo currentDatabase = new FileInfo(Path.Combine(InstallerActionsBase._installationInfo.InstallationFolderPath, 
                                                              _SPIROLA_ADMIN_FILE_NAME));
		// tasks
		int tasksToExecute = 3;    // initially none

       
           // 1. configured database
        if (!currentDatabase.Exists) {

			// no file yet => copy it into place on install
			if (isOnInstall) {
				// yes => copy file
				tasksToExecute = 1;				// copy file
            }
               
         } else {          

            // prepare dialog stuff
            helpStr = new StringBuilder(5000);
            MessageBoxButtons messageButtons = MessageBoxButtons.YesNo;

			if (isOnInstall) {
				
                // instruct user how to proceed
                helpStr.Append("The folder '"); 
                helpStr.Append(InstallerActionsBase._installationInfo.InstallationFolderPath);
                helpStr.Append("' already contains the SPIROLA administrative file '");
                helpStr.Append(currentDatabase.Name);
				helpStr.Append("'.");

                helpStr.Append("The installer will not create an administrative file."); 
				
				// bail-out
				messageButtons = MessageBoxButtons.OK;
            } else {				
				helpStr.Append("Do you want the SPIROLA uninstaller to delete the file '"); 
                helpStr.Append(currentDatabase.FullName); 
                helpStr.Append("'?");
			}
			
			// ask the user
			DialogResult dlgResult;
			// On uninstall no dialog is shown and the result is set to No, so the task stays 3 and
			// the file is kept.
			if (isOnInstall) {
				dlgResult = MessageBox.Show(helpStr.ToString(), "Warning", messageButtons);
			} else {
				dlgResult = DialogResult.No;
			}
			
            // On install the buttons are OK only, so the result is never Yes and an existing file
            // is not overwritten.
            if (dlgResult == DialogResult.Yes) {
				if (isOnInstall) {
               		// configure copy
               		tasksToExecute = 1;
				} else {
					tasksToExecute = 2;		// delete
				}
        	}


         }	// configured (else branch)	

         if (tasksToExecute != 3) {
          
            try {
				if (tasksToExecute == 1) {
					// The template sits in the "Template Files" subfolder of the installation
					// folder, under the same file name.
					FileInfo templateDatabase = new FileInfo(Path.Combine(Path.Combine(InstallerActionsBase._installationInfo.InstallationFolderPath, _SPIROLA_TEMPLATES_FOLDER_REL_PATH), _SPIROLA_ADMIN_FILE_NAME));
                    // Passing true lets the copy replace a file of that name if one exists.
                    templateDatabase.CopyTo((currentDatabase.FullName), true);
                } else {
                    // delete
                    currentDatabase.Delete();
                }
            } catch (Exception) {
               // Any exception, including a missing template, is only reported in a message box
               // and not rethrown.
               MessageBox.Show(String.Format("Failed to {0} the file: '{1}'. Please make sure that the file is not locked!", isOnInstall ? "overwrite" : "delete", currentDatabase.FullName), "Warning");
            }
         }
      }   


   }  // SPIROLA_InstallerActions 
}
