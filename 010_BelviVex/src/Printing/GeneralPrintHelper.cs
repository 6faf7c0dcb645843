/*
 * Prints a blank intervention plan or questionnaire template, either interactively to a preview or
 * a printer for an owner form, or to a device-style target: a PDF file, a layout pass with no
 * device, or a questionnaire cover page drawn onto given Graphics. Each public entry point has two
 * overloads: one loads the schema from the admin database, and the other takes a schema already
 * loaded. The loading overload calls the schema overload, which creates the print document through
 * PrintManager, initialises it and hands it to the chosen output. The document is returned to the
 * caller. Null is returned if the schema load throws or the PDF save fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BelviVex;

using BelviVex.Printing;
using BelviVex.Printing.Intervention;
using BelviVex.Participant.BOL;
using BelviVex.Intervention.BOL;
using BelviVex.Intervention.DAL;

using SpirolaDataProviderBase.DB;

using Base_Lib.DB;
using Base_Lib.ExceptionHandling;

namespace BelviVex.Printing
{
    /// <summary>
    /// Holds only static members, so it is used without an instance.
    /// </summary>
    public class GeneralPrintHelper
    {
        // --- 1. print or print preview a plan or questionnaire template (no pdf file generated) ---

        public static PrintDocument_IntervPlanQuestionnaire PrintOrPrintPreviewPlanQuestTemplate(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, GeneralPrintHelper.PrintOperType printOperType,
            DateTime? dateBlankPlanQuestToBeCompleted, DBConnectionOptions adminDBConnOptions, SpirolaDBConnection.DatabaseType databaseType,
            ParticipantInfoBasic participantInfo, Form owner)
        {
            // Interactive path: isPrintToDeviceOperationType is false, so the device operation
            // passed here only affects which objects get printed. It is not a cover page, so the
            // summary and the categories are both printed. No PDF path, cache folder or cover
            // Graphics is needed.
            return PrintPlanQuestTemplate(printManager, documentType, false, printOperType, PrintManager.PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings,
                null, null, dateBlankPlanQuestToBeCompleted, adminDBConnOptions, databaseType, null, participantInfo, owner);
        }
        public static PrintDocument_IntervPlanQuestionnaire PrintOrPrintPreviewPlanQuestTemplate(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, GeneralPrintHelper.PrintOperType printOperType,
            DateTime? dateBlankPlanQuestToBeCompleted, IntervPlanQuestSchema planQuestSchema, ParticipantInfoBasic participantInfo, Form owner)
        {
            // Same interactive path as above, but the schema is supplied, so no database access
            // happens.
            return PrintPlanQuestTemplate(printManager, documentType, false, printOperType, PrintManager.PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings,
                null, null, dateBlankPlanQuestToBeCompleted, planQuestSchema, null, participantInfo, owner);
        }



        // --- 2. print a plan or questionnaire template to a virtual device ---

        public static PrintDocument_IntervPlanQuestionnaire PrintPlanQuestTemplateToDevice(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, PrintManager.PrintToDeviceOperationType printToDeviceOperationType,
            string pdfFilePathIfPrintToPDF, string tempFolderPathToCachPageBitmaps,
            DateTime? dateBlankPlanQuestToBeCompleted, DBConnectionOptions adminDBConnOptions, SpirolaDBConnection.DatabaseType databaseType,
            Graphics graphicsToDrawCoverPage, ParticipantInfoBasic participantInfo)
        {
            // Device path: PrintToPreview is passed only to fill the parameter and is never read,
            // because the device branch takes precedence. The owner is null because no window is
            // involved.
            return PrintPlanQuestTemplate(printManager, documentType, true, GeneralPrintHelper.PrintOperType.PrintToPreview, printToDeviceOperationType,
                pdfFilePathIfPrintToPDF, tempFolderPathToCachPageBitmaps, dateBlankPlanQuestToBeCompleted, adminDBConnOptions, databaseType, graphicsToDrawCoverPage, participantInfo, null);
        }
        public static PrintDocument_IntervPlanQuestionnaire PrintPlanQuestTemplateToDevice(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, PrintManager.PrintToDeviceOperationType printToDeviceOperationType,
            string pdfFilePathIfPrintToPDF, string tempFolderPathToCachPageBitmaps,
            DateTime? dateBlankPlanQuestToBeCompleted, IntervPlanQuestSchema planQuestSchema, Graphics graphicsToDrawCoverPage,
            ParticipantInfoBasic participantInfo)
        {
            // Device path with a supplied schema. As above, the print operation type is ignored
            // and there is no owner form.
            return PrintPlanQuestTemplate(printManager, documentType, true, GeneralPrintHelper.PrintOperType.PrintToPreview, printToDeviceOperationType,
                pdfFilePathIfPrintToPDF, tempFolderPathToCachPageBitmaps, dateBlankPlanQuestToBeCompleted, planQuestSchema, graphicsToDrawCoverPage, participantInfo, null);
        }




        // --- internal: general print (or print preview) plan or questionnaire blank template ---

        protected static PrintDocument_IntervPlanQuestionnaire PrintPlanQuestTemplate(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, bool isPrintToDeviceOperationType, GeneralPrintHelper.PrintOperType printOperType,
            PrintManager.PrintToDeviceOperationType printToDeviceOperationType, string pdfFilePathIfPrintToPDF, string tempFolderPathToCachPageBitmaps,
            DateTime? dateBlankPlanQuestToBeCompleted, DBConnectionOptions adminDBConnOptions, SpirolaDBConnection.DatabaseType databaseType,
            Graphics graphicsToDrawCoverPage, ParticipantInfoBasic participantInfo, Form owner)
        {
            // Callers must check for null. Any exception from loading is swallowed here without
            // being reported.
            IntervPlanQuestSchema planQuestSchema;
            try
            {
                // Plan selects the all-categories plan request set. Every other DocumentType value
                // selects the questionnaire requests.
                planQuestSchema = IntervPlanQuestDao.LoadIntervPlanQuestSchema(adminDBConnOptions, databaseType, (documentType == DocumentType.Plan) ? BelviVex.Intervention.BOL.Session.SessionRequestsType.IntervPlanAllCategories : BelviVex.Intervention.BOL.Session.SessionRequestsType.QuestionnaireRequests, false);
            }
            catch (Exception)
            {
                return null;
            }

            return PrintPlanQuestTemplate(printManager, documentType, isPrintToDeviceOperationType, printOperType, printToDeviceOperationType,
                pdfFilePathIfPrintToPDF, tempFolderPathToCachPageBitmaps, dateBlankPlanQuestToBeCompleted, planQuestSchema, graphicsToDrawCoverPage, participantInfo, owner);
        }

        protected static PrintDocument_IntervPlanQuestionnaire PrintPlanQuestTemplate(PrintManager printManager,
            GeneralPrintHelper.DocumentType documentType, bool isPrintToDeviceOperationType, GeneralPrintHelper.PrintOperType printOperType,
            PrintManager.PrintToDeviceOperationType printToDeviceOperationType, string pdfFilePathIfPrintToPDF, string tempFolderPathToCachPageBitmaps,
            DateTime? dateBlankPlanQuestToBeCompleted, IntervPlanQuestSchema planQuestSchema, Graphics graphicsToDrawCoverPage,
            ParticipantInfoBasic participantInfo, Form owner)
        {
            // A schema can still carry a plan or questionnaire mapped during earlier use. Because
            // this path prints a template, that mapping is released before the document is
            // initialised from the schema.
            if (planQuestSchema.MappedIntervPlanQuest != null)
            {
                planQuestSchema.ReleaseIntervPlanQuest();   // scrap all content in schema
            }


            // Maps the helper's two-value DocumentType onto PrintManager's document kinds.
            // Questionnaire is the fallback for anything that is not Plan.
            PrintManager.PrintedDocumentTypes printedDocType;
            if (documentType == DocumentType.Plan)
            {
                printedDocType = PrintManager.PrintedDocumentTypes.IntervPlan;
            }
            else
            {
                printedDocType = PrintManager.PrintedDocumentTypes.IntervQuestionnaire;
            }
            // The as-cast yields null if PrintManager creates a different document class. The
            // calls that follow require this class for both plan and questionnaire.
            PrintDocument_IntervPlanQuestionnaire printDocIntervPlanQuestionnaire = printManager.CreatePrintDocument(printedDocType) as PrintDocument_IntervPlanQuestionnaire;

            // Summary and categories are printed by default. A cover page needs only the summary,
            // so for PrintQuestCoverPage the flags shrink to PrintSummary alone.
            PrintDocument_IntervPlanQuestionnaire.PrintedObjects printedObjects = PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintSummary | PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintCategories;
            if (printToDeviceOperationType == PrintManager.PrintToDeviceOperationType.PrintQuestCoverPage)
            {
                printedObjects = PrintDocument_IntervPlanQuestionnaire.PrintedObjects.PrintSummary;
            }


            // The last argument is true only for device output other than PDF. For example,
            // PrintToNoDeviceToInitLayoutSettings or PrintQuestCoverPage on the device path give
            // true, while PDF output and both interactive operations give false.
            printDocIntervPlanQuestionnaire.InitBeforePrinting(planQuestSchema, participantInfo, true, dateBlankPlanQuestToBeCompleted,
                printedObjects, (isPrintToDeviceOperationType && (printToDeviceOperationType != PrintManager.PrintToDeviceOperationType.PrintToPDFFile)));


            // The device flag decides the branch, and printOperType is read only when it is false.
            // In the device branch, a device operation matching none of the three cases produces
            // no output, but the initialised document is still returned.
            if (isPrintToDeviceOperationType)
            {
                if (printToDeviceOperationType == PrintManager.PrintToDeviceOperationType.PrintToPDFFile)
                {
                    // A failed PDF save discards the document and returns null, the same signal
                    // used for a failed schema load.
                    if (!printManager.SaveDocumentToPDFFile(printDocIntervPlanQuestionnaire, pdfFilePathIfPrintToPDF))
                    {
                        return null;
                    }
                }
                else if (printToDeviceOperationType == PrintManager.PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings)
                {
                    // Page bitmaps may be cached in the temporary folder the caller gives. Nothing
                    // is returned from this call, so the document is returned whatever happens.
                    printManager.PrintToNoDeviceToInitLayoutSettings(printDocIntervPlanQuestionnaire, tempFolderPathToCachPageBitmaps);
                }
                else if (printToDeviceOperationType == PrintManager.PrintToDeviceOperationType.PrintQuestCoverPage)
                {
                    // Draws onto the caller's Graphics. The caller owns that Graphics and its
                    // lifetime.
                    printManager.PrintQuestCoverPage(printDocIntervPlanQuestionnaire, graphicsToDrawCoverPage);
                }
            }
            else
            {
                // PrintOperType has only these two values, so one of the two calls always runs.
                if (printOperType == GeneralPrintHelper.PrintOperType.PrintToPreview)
                {
                    printManager.PrintPreviewDocument(printDocIntervPlanQuestionnaire, owner);
                }
                else if (printOperType == GeneralPrintHelper.PrintOperType.PrintToPrinter)
                {
                    printManager.PrintDocument(printDocIntervPlanQuestionnaire, true, owner);
                }
            }

            // Returned after preview or printing as well, so the caller can still reach the
            // initialised document.
            return printDocIntervPlanQuestionnaire;
        }



        #region --- Enums ---

        /// <summary>
        /// Chooses both the schema request set that is loaded and the PrintManager document kind.
        /// </summary>
        public enum DocumentType
        {
            Plan,
            Questionnaire
        }

        /// <summary>
        /// Used only on the interactive path. On the device path it is passed but ignored.
        /// </summary>
        public enum PrintOperType
        {
            PrintToPreview, 
            PrintToPrinter
        }

        #endregion
    }
}
