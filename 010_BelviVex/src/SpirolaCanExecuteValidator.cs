/*
 * Validates at startup that the application can run; the only check is that
 * Settings.AssemblyProductAttributeValue is not null. Problems are collected into one message,
 * shown in a CustomMessageBox, and then SpirolaExecutionValidatorException is thrown to the
 * caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Base_Lib.Settings;
using Base_Lib.UserControls;


namespace BelviVex
{
    public class SpirolaCanExecuteValidator
    {
        public static string AssemblyProductAttrValueEmptyErrorMessage
        {
            get
            {
                // Built once on first use and kept in the static field for later calls.
                if (_assemblyProductAttrValueEmptyErrorMessage == null)
                {
                    StringBuilder strBld = new StringBuilder(2000);
                    strBld.Append("Make sure that the value of 'AssemblyProduct' assembly attribute is not empty in AssemblyInfo.cs file.");
                    strBld.Append(Environment.NewLine);
                    strBld.Append("   Examples of 'AssemblyProduct' assembly attribute values are: 'SPIROLA V2.0' and 'SPIROLA V3.0'.");

                    _assemblyProductAttrValueEmptyErrorMessage = strBld.ToString();
                }

                return _assemblyProductAttrValueEmptyErrorMessage;
            }
        }
        protected static string _assemblyProductAttrValueEmptyErrorMessage;


        #region Checking Assembly Product Attribure

        public static void CheckIfApplicationCanRun()
        {
            StringBuilder strBld = new StringBuilder(5000);

            // Each failed check increments the count and appends a dash followed by its message;
            // with no problems the method returns without showing anything.
            int numOfProblems = 0;
            if (Base_Lib.Settings.Settings.AssemblyProductAttributeValue == null)
            {
                numOfProblems++;
                strBld.Append('-');
                strBld.Append(AssemblyProductAttrValueEmptyErrorMessage);
            }

            if (numOfProblems > 0)
            {
                string message = string.Format("The following problems should be fixed for SPIROLA to execute:{0}{1}", Environment.NewLine, strBld.ToString());
                CustomMessageBox.Show(message, "SPIROLA Execution Problems");
                
                // Thrown after the message is shown; the exception carries no text of its own.
                throw new SpirolaExecutionValidatorException();
            }
        }

        #endregion




        public class SpirolaExecutionValidatorException : Exception
        {}
    }
}
