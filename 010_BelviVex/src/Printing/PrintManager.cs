/*
 * Renders SpirolaPrintDocument instances to a printer, a print preview, a PDF file, page bitmaps
 * or a caller's Graphics, and acts itself as the documents' print controller. The constructor sets
 * up portrait, Letter-sized page settings from the current Settings. Each print path calls
 * ResetBeforePrint first, to record the current document and its margins, and ResetAfterPrint
 * afterwards, to drop it and dispose the cached page arguments. Rendering without a device goes
 * through PrintDocumentToDevice, which drives the document's custom begin, page and end callbacks
 * page by page. Those pages are drawn onto a NorvovikPrintPageEventArgs that
 * CreateNorvovikPrintPageEventArgs reuses while resolution and graphics stay the same. Saving to
 * PDF runs as an async task through DocumentSaveHandler.
 */
using System;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


using Base_Lib;
using Base_Lib.AsyncTasks;
using Base_Lib.ExceptionHandling;


using BelviVex.Participant;
using BelviVex.Intervention.Forms.IntervPlans;
using BelviVex.Intervention.Forms.PlansQuestionnairesListControls;
using BelviVex.Intervention;
using BelviVex.Intervention.BOL;
using BelviVex.Settings;
using BelviVex.Printing.Intervention;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp;
using Base_Lib.Drawing;
using Base_Lib.Printing;

namespace BelviVex.Printing
{
    public class PrintManager: StandardPrintController
    {
        /// <summary>
        /// Rendering without a device works in units of 100 per inch; higher resolutions scale the
        /// page bitmap up from this base.
        /// </summary>
        public const int RESOLUTION_DPI_BASE = 100;
        public const int RESOLUTION_DPI_PDF = 300; 
        public const int RESOLUTION_DPI_INIT_QUEST_LAYOUT = 300; 

        /// <summary>
        /// Cached page bitmaps are written at this resolution, downscaled when rendering used a
        /// higher one.
        /// </summary>
        public const int RESOLUTION_DPI_CACHED_QUEST_BITMAPS = 100; 

        protected PageSettings _pageSettings; 
        protected PrinterSettings _printerSettings;

        protected PaperSize _paperSize_Letter;

        protected SpirolaPrintDocument _currNorvovikDocument;

        /// <summary>
        /// Kept between calls so renders at the same resolution on the same graphics reuse one
        /// bitmap; ResetAfterPrint disposes it.
        /// </summary>
        protected NorvovikPrintPageEventArgs _norvovikPrintPageEventArgs;


        public  PrintManager()
        {
            _pageSettings = new PageSettings();
            _pageSettings.Landscape = false;

            _printerSettings = new PrinterSettings();

            //find the setting
            PrinterSettings.PaperSizeCollection paperSizes = _printerSettings.PaperSizes;

            // The loop does not stop at the first match, so the last paper size that is Letter, or
            // has the configured width and height in hundredths of an inch, wins.
            foreach(PaperSize paperSize in paperSizes)
            {
                if(paperSize.Kind == PaperKind.Letter || 
                    (paperSize.Width ==  Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthHandredthsOfInches
						&& paperSize.Height ==  Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightHandredthsOfInches))
                {
                    _paperSize_Letter = paperSize;
                }
            }

            // When no installed size matches, a custom size named Letter with the configured
            // dimensions is used instead.
            if(_paperSize_Letter == null)
            {
                _paperSize_Letter = new PaperSize
						("Letter", Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthHandredthsOfInches,
						Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightHandredthsOfInches);                        
            }

            // Preview, printing and the page argument builder all use this shared PageSettings.
            _pageSettings.PaperSize = _paperSize_Letter;           
        }

        public void InitPrintManeger()
        {
        }

        


        /// <summary>
        /// Charts, RiskListRecords and Interventions are not handled and give null, so callers must
        /// check the result.
        /// </summary>
        public virtual SpirolaPrintDocument CreatePrintDocument(PrintedDocumentTypes printedDocumentType)
        {
            SpirolaPrintDocument norvovikPrintDocument = null;

            if(printedDocumentType == PrintedDocumentTypes.IntervPlan)
            {
                norvovikPrintDocument = new PrintDocument_IntervPlan(this);
            }
            else if(printedDocumentType == PrintedDocumentTypes.IntervQuestionnaire)
            {
                norvovikPrintDocument = new PrintDocument_IntervQuestionnaire(this);
            }
            else if(printedDocumentType == PrintedDocumentTypes.IntervPlansQuestionnaires)
            {
                norvovikPrintDocument = new PrintDocument_IntervPlansQuestionnnaires(this);
            }
            else
                return null;

            return norvovikPrintDocument;
        }

        /// <summary>
        /// Must run before rendering, because PrintDocument and PrintDocumentToDevice read
        /// _currNorvovikDocument after this call.
        /// </summary>
        public void ResetBeforePrint(SpirolaPrintDocument norvovikPrintDocument)
        {
            _currNorvovikDocument = norvovikPrintDocument;

            PrintDocument_IntervQuestionnaire quest = _currNorvovikDocument as PrintDocument_IntervQuestionnaire;

            int margin_LeftRight = 0;
            int margin_TopBottom = 0;

            // A document with a fixed margin size gets zero page margins on that axis; otherwise
            // the configured default margin applies.
            if(norvovikPrintDocument.FixedPageMarginsWidth <= 0)
            {
                margin_LeftRight = Settings.Settings.CurrSettings.DefaultPageSettings.LeftRightMargins;
            }

            if(norvovikPrintDocument.FixedPageMarginsHeight <= 0)
            {
                margin_TopBottom = Settings.Settings.CurrSettings.DefaultPageSettings.TopBottomMargins;
            }

            _pageSettings.Margins = new Margins(margin_LeftRight, margin_LeftRight, margin_TopBottom, margin_TopBottom);
        }

        /// <summary>
        /// Can be called more than once; a second call finds nothing left to release.
        /// </summary>
        public void ResetAfterPrint()
        {
            _currNorvovikDocument = null;
           
            if(_norvovikPrintPageEventArgs != null)
            {
                _norvovikPrintPageEventArgs.Dispose();
                _norvovikPrintPageEventArgs = null;
            }
        }

        public void ConfigurePageSettingsDialog(SpirolaPrintDocument norvovikPrintDocument)
        {
            PageSetupDialog pageSetupDialog = new PageSetupDialog();
            pageSetupDialog.PageSettings = this.PageSettings;

            // Margins, paper and orientation are locked, so the dialog cannot change what the
            // constructor and ResetBeforePrint put into the shared PageSettings.
            pageSetupDialog.AllowMargins = false;
            pageSetupDialog.AllowPaper = false;
            pageSetupDialog.AllowOrientation = false;

            pageSetupDialog.Document = norvovikPrintDocument;

            pageSetupDialog.ShowDialog();
        }

        public void PrintPreviewDocument(SpirolaPrintDocument norvovikPrintDocument, 										 
										 Form formMakingTheCall)
        {
            ResetBeforePrint(norvovikPrintDocument);		

            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
            Form previewForm = printPreviewDialog;           
            previewForm.Text = "Print Preview";

            printPreviewDialog.UseAntiAlias = true;
            printPreviewDialog.Owner = formMakingTheCall;
            previewForm.Icon = BelviVex.Resource.norvovik;

            int width = 450;
            int height = 575;

            // Questionnaires preview at full size in a 900-pixel-wide window; other documents
            // preview at half size in a 450 by 575 window.
            double zoom = 0.5d;

            if(norvovikPrintDocument is PrintDocument_IntervQuestionnaire)
            {
                zoom = 1d;
                width = 900;
            }

            printPreviewDialog.PrintPreviewControl.UseAntiAlias = true;
            printPreviewDialog.PrintPreviewControl.Zoom = zoom;

            previewForm.Bounds = new Rectangle(50, 50, width, height);

            printPreviewDialog.Document = norvovikPrintDocument;
            try
            {
                printPreviewDialog.ShowDialog(formMakingTheCall);
            }
            finally
            {
                // Runs even if the dialog throws, so the document reference and cached page
                // arguments are released.
                ResetAfterPrint();
            }
        }

        public void PrintDocument(SpirolaPrintDocument norvovikPrintDocument, 
                                                    bool openPrinterSettingsialog, Form formMakingTheCall)
        {
            bool printingDocument = true;

            ResetBeforePrint(norvovikPrintDocument);

            // TopMost is cleared while the print dialog may be shown and restored in finally
            // whatever happens.
            bool topMostOrig = formMakingTheCall.TopMost;

            formMakingTheCall.TopMost = false;

            try
            {
                PrintDialog printDialog = new PrintDialog();
                printDialog.AllowSomePages = false;
                printDialog.AllowCurrentPage = false;
                printDialog.AllowPrintToFile = true;
                // The dialog edits the manager's shared PrinterSettings object, so the settings
                // chosen there are reused by later calls.
                printDialog.PrinterSettings = _printerSettings;

                printDialog.Document = _currNorvovikDocument;

                // Without the dialog the document prints at once with the current settings; with
                // it, only OK or Yes lead to printing.
                if(openPrinterSettingsialog)
                {
                    formMakingTheCall.TopMost = false;
                    DialogResult dialogResult = printDialog.ShowDialog(formMakingTheCall); 
                       
                    if(dialogResult != DialogResult.OK && dialogResult != DialogResult.Yes)
                        printingDocument = false;
                }

                if(printingDocument)
                {
                    // Exceptions thrown by Print are caught and not reported; TopMost and the
                    // reset still run in finally.
                    try
                    {
                        _currNorvovikDocument.Print();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                formMakingTheCall.TopMost = topMostOrig;
                ResetAfterPrint();
            }
        }

        public bool SaveDocumentToPDFFile(SpirolaPrintDocument norvovikDocument, string pdfFilePath)
        {
            DocumentSaveHandler documentSaveHandler = new DocumentSaveHandler(this);
            // No bitmap cache folder is passed, so only the PDF is written; the result is whether
            // the background save set its success flag.
            return documentSaveHandler.SaveDocument(norvovikDocument,  pdfFilePath, null);
        }

       

        /// <summary>
        /// Renders all pages without a device, at 300 dpi for questionnaires and 100 otherwise, and
        /// optionally caches each page as a bitmap file; the cached page arguments are kept
        /// afterwards.
        /// </summary>
        public bool PrintToNoDeviceToInitLayoutSettings(SpirolaPrintDocument norvovikDocument, string tempFolderPathToCachPageBitmaps)
        {
            return PrintDocumentToDevice(PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings, norvovikDocument,
                                            null, null, tempFolderPathToCachPageBitmaps);
        }

        /// <summary>
        /// Draws only the first page, straight onto the given Graphics at 100 dpi; no bitmap is
        /// created and nothing is reset afterwards.
        /// </summary>
        public bool PrintQuestCoverPage(SpirolaPrintDocument norvovikDocument, System.Drawing.Graphics graphics)
        {
            return PrintDocumentToDevice(PrintToDeviceOperationType.PrintQuestCoverPage, norvovikDocument, graphics,
                                                    null, null);
        }

        /// <summary>
        /// Reads Page_1.bmp to Page_20.bmp from a Temp folder next to the executable and writes
        /// them, one per Letter page stretched to 8.5 by 11 inches, into Temp/CreatedPDF.pdf.
        /// </summary>
        public static void CreatePDFFromImageFilesForTesting()
        {
            //create image file list and pdf file name
            List<string> imageFilePaths = new List<string>(10);
            string pdfFilePath = null;

            {
                #region Temp
                string tempFolderPath;
                string PDFFileName;

                tempFolderPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Temp");
                PDFFileName = "CreatedPDF.pdf";


                pdfFilePath = System.IO.Path.Combine(tempFolderPath, PDFFileName);

                int startPageInd = 1;
                int endPageInd = 20;

                for(int pageInd = startPageInd; pageInd <= endPageInd; pageInd++)
                {
                    //create the input file name
                    string fileName = "Page_" + pageInd + ".bmp";
                    imageFilePaths.Add(System.IO.Path.Combine(tempFolderPath, fileName));
                }
                #endregion
            }

            //create page that is 8.5 inches by 11 inches

            //1) create the PdfDocument

            //pdf doc page dimensions 
            int resolutionInDotsPerInch = 100;
            float pageWidthInches = 8.5f;
            float pageHeightInches = 11f;

            double zoom = 1.0f;

            //bitmap dimensions
            int bitmapResolutionDotsPerInc = (int)(resolutionInDotsPerInch * zoom);

            //bitmap file dimenstionts
            System.Drawing.Rectangle cellBottomCanvasBounds =
                new System.Drawing.Rectangle(0, 0, 
                                                (int)(pageWidthInches * resolutionInDotsPerInch), 
                                                (int)(pageHeightInches * resolutionInDotsPerInch));

            PdfDocument document = new PdfDocument();
            PageSize pageSize = PageSize.Letter;


            //pdf doc manipulation

            for(int pageInd = 0; pageInd < imageFilePaths.Count; pageInd++)
            {
                string imageFilePath = imageFilePaths[pageInd];

                PdfPage pdfPage = null;
                XGraphics xGraphics = null; 


                pdfPage = document.AddPage();
                pdfPage.Size = pageSize;

                xGraphics = XGraphics.FromPdfPage(pdfPage, XGraphicsUnit.Inch);

                XImage image = XImage.FromFile(imageFilePath);

                xGraphics.DrawImage(image, 0, 0, pageWidthInches, pageHeightInches); 
            }

            //write the pdf file
            document.Save(pdfFilePath); 
        }

        /// <summary>
        /// Passes no graphics, so the page is always drawn into a new or cached bitmap.
        /// </summary>
        public NorvovikPrintPageEventArgs CreateNorvovikPrintPageEventArgs(int resolutionDotsPerInc, SpirolaPrintDocument norvovikDocument )
        {
            return this.CreateNorvovikPrintPageEventArgs(resolutionDotsPerInc, norvovikDocument, null);
        }

        /// <summary>
        /// Returns page arguments for the given resolution. They draw onto the caller's graphics
        /// when one is given, or onto a bitmap of the whole page created here when graphics is
        /// null.
        /// </summary>
        protected NorvovikPrintPageEventArgs CreateNorvovikPrintPageEventArgs(int resolutionDotsPerInch, SpirolaPrintDocument norvovikDocument,
                                                                         System.Drawing.Graphics graphics)
        {
            if(_norvovikPrintPageEventArgs != null)
            {
                try
                {
                    // Reuse needs the same graphics, or none requested, and a matching resolution
                    // on both axes; any exception while checking this falls through to building a
                    // new object.
                    if((graphics == null || graphics == _norvovikPrintPageEventArgs.PrintPageEventArgs.Graphics)
                        && _norvovikPrintPageEventArgs.Graphics.DpiX == resolutionDotsPerInch
                        && _norvovikPrintPageEventArgs.Graphics.DpiY == resolutionDotsPerInch)
                    {
                        //reuse
                        _norvovikPrintPageEventArgs.PageInd = norvovikDocument.NumOfPrintedPages;
                        return _norvovikPrintPageEventArgs;
                    }
                }
                catch(Exception)
                {
                    //reset the object, when the object was not in some kind of exception with graphics being passed
                }
            }

            // The old object is disposed before it is replaced, which releases its bitmap and
            // graphics only if it created them.
            if(_norvovikPrintPageEventArgs != null)
                _norvovikPrintPageEventArgs.Dispose();

            Bitmap pageBitmap = null;

            //pdf doc page dimensions 
            float pageWidthInches = Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthInches;
            float pageHeightInches = Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightInches;

            int currResolutionDotsPerInch = RESOLUTION_DPI_BASE;

            // Scale from base units to the requested resolution; at 300 dpi, 300 / 100 gives 3.
            float zoom = resolutionDotsPerInch / currResolutionDotsPerInch;

            // Bounds stay in base units of 100 per inch at any resolution, so an 8.5 by 11 inch
            // page gives 850 by 1100.
            System.Drawing.Rectangle pageBounds =
                new System.Drawing.Rectangle(0, 0,
                                                (int)(pageWidthInches * currResolutionDotsPerInch),
                                                (int)(pageHeightInches * currResolutionDotsPerInch));

            System.Drawing.Rectangle pageMargins = new System.Drawing.Rectangle();

            // Without fixed margins, the printable area is the page less twice
            // PrintedPageMarginsMin on each axis.
            if(norvovikDocument.FixedPageMarginsWidth > 0)
                pageMargins.Width = norvovikDocument.FixedPageMarginsWidth;
            else
                pageMargins.Width = pageBounds.Width - (Settings.Settings.CurrSettings.PrintedPageMarginsMin << 1);

            if(norvovikDocument.FixedPageMarginsHeight > 0)
                pageMargins.Height = norvovikDocument.FixedPageMarginsHeight;
            else
                pageMargins.Height = pageBounds.Height - (Settings.Settings.CurrSettings.PrintedPageMarginsMin << 1);

            // Centres the printable area. With width 850 and a minimum margin of 50, the area is
            // 750 wide and X is (850 - 750) >> 1 = 50.
            pageMargins.X = pageBounds.X + ((pageBounds.Width - pageMargins.Width) >> 1);
            pageMargins.Y = pageBounds.Y + ((pageBounds.Height - pageMargins.Height) >> 1);

            //set
            _pageSettings.Margins = new Margins(pageMargins.X, pageMargins.X, pageMargins.Y, pageMargins.Y); 

            // Only a bitmap and graphics created here are disposed later; a caller's graphics is
            // left alone.
            bool disposeGraphicsObjects = (graphics == null);

            if(graphics == null)
            {
                // The bitmap is the base page size times zoom, for example 850 by 1100 at 300 dpi
                // becomes 2550 by 3300, and it is tagged with that resolution.
                pageBitmap =
                           new Bitmap((int)(zoom * pageBounds.Width), (int)(zoom * pageBounds.Height));

                pageBitmap.SetResolution(resolutionDotsPerInch, resolutionDotsPerInch);

                graphics = System.Drawing.Graphics.FromImage(pageBitmap);

                graphics.PageUnit = GraphicsUnit.Pixel;

                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                graphics.TextContrast = 12;
            }

            // The arguments combine the base-unit bounds and the centred margins with the shared
            // page settings, whose margins were just set to match.
            PrintPageEventArgs printPageEventArgs = new PrintPageEventArgs(graphics, pageMargins,                                                                            
                                                                            pageBounds, 
                                                                            _pageSettings);

            _norvovikPrintPageEventArgs =
                                   new NorvovikPrintPageEventArgs(printPageEventArgs, 
                                                                   norvovikDocument.NumOfPrintedPages, pageBitmap, 
                                                                   disposeGraphicsObjects);

            return _norvovikPrintPageEventArgs;
        }

        /// <summary>
        /// Renders a document without a printer. It resets, picks a resolution and builds or reuses
        /// page arguments, then calls OnBeginPrintCustom. It renders pages until HasMorePages is
        /// false, optionally caching bitmaps and building a PDF, then calls OnEndPrintCustom. Any
        /// exception goes to ExceptionProcessor and the method returns false.
        /// </summary>
        protected bool PrintDocumentToDevice(PrintToDeviceOperationType printOperationType, SpirolaPrintDocument norvovikDocument,
                                                                     System.Drawing.Graphics graphics, string filePath, 
                                                                     string tempFolderPathToCachPageBitmaps)
        {
            
            try
            {
                ResetBeforePrint(norvovikDocument);

                PageSize pageSize = Settings.Settings.CurrSettings.DefaultPageSettings.PageFormat;

                int resolutionInDotsPerInch = RESOLUTION_DPI_BASE;

                // Only questionnaires rendered for layout or for PDF use 300 dpi; everything else,
                // cover pages included, renders at 100.
                if(norvovikDocument is PrintDocument_IntervQuestionnaire
                    && (printOperationType == PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings
                        || printOperationType == PrintToDeviceOperationType.PrintToPDFFile))
                {
                    if(printOperationType == PrintToDeviceOperationType.PrintToNoDeviceToInitLayoutSettings)
                    {
                        resolutionInDotsPerInch = RESOLUTION_DPI_INIT_QUEST_LAYOUT;
                    }
                    else
                    {
                        resolutionInDotsPerInch = RESOLUTION_DPI_PDF;
                    }
                }

                // _currNorvovikDocument is the same document, set by ResetBeforePrint just above.
                NorvovikPrintPageEventArgs norvovikPrintPageEventArgs = CreateNorvovikPrintPageEventArgs(resolutionInDotsPerInch, _currNorvovikDocument, graphics);
                PrintEventArgs printEventArgs = new PrintEventArgs(); //needs to be called before the OnBeginPrint, because sometimes it is needed in the OnBeginPrint method

                PdfDocument pdfDocument = null;
                if(printOperationType == PrintToDeviceOperationType.PrintToPDFFile)
                    pdfDocument = new PdfDocument();

                // The document's print controller is set to this manager before its begin callback
                // runs.
                norvovikDocument.PrintController = this;

                norvovikDocument.OnBeginPrintCustom(printEventArgs);

                int pageInd = 0;

                // The do-while renders at least one page; the cover page operation stops after the
                // first page whatever HasMorePages says.
                do
                {
                    PdfPage pdfPage = null;
                    XGraphics xGraphics = null;

                    if(printOperationType == PrintToDeviceOperationType.PrintToPDFFile)
                    {
                        pdfPage = pdfDocument.AddPage();
                        pdfPage.Size = pageSize;

                        xGraphics = XGraphics.FromPdfPage(pdfPage, XGraphicsUnit.Inch);
                    }

                    // One arguments object and bitmap serve every page; only the page index
                    // changes between calls.
                    norvovikPrintPageEventArgs.PageInd = pageInd;
                    norvovikDocument.OnPrintPageCustom(norvovikPrintPageEventArgs);

                    if(tempFolderPathToCachPageBitmaps != null)
                    {                        

                        // File names count from 1, so page index 0 is saved as BlankPage_1.bmp.
                        string filePathDest = System.IO.Path.Combine(tempFolderPathToCachPageBitmaps, String.Format("BlankPage_{0}.bmp", pageInd + 1));

                        if(resolutionInDotsPerInch == RESOLUTION_DPI_CACHED_QUEST_BITMAPS)
                        {
                            norvovikPrintPageEventArgs.PageBitmap.Save(filePathDest);
                        }
                        else
                        {
                            // A page rendered at 300 dpi is shrunk by 300 / 100 = 3, so a 2550 by
                            // 3300 bitmap is saved as 850 by 1100.
                            float zoom = resolutionInDotsPerInch / RESOLUTION_DPI_CACHED_QUEST_BITMAPS;

                            Bitmap pageBitmapZoomed = 
                                            new Bitmap(norvovikPrintPageEventArgs.PageBitmap, 
                                                            new System.Drawing.Size((int)(norvovikPrintPageEventArgs.PageBitmap.Width / zoom), 
                                                                                        (int)(norvovikPrintPageEventArgs.PageBitmap.Height / zoom)));
                            pageBitmapZoomed.Save(filePathDest);

                            pageBitmapZoomed.Dispose();
                        }
                    }                   

                    if(printOperationType == PrintToDeviceOperationType.PrintToPDFFile)
                    {                        
                        // The page goes to PDFsharp as a PNG stream.
                        System.IO.MemoryStream pageImageStream = new System.IO.MemoryStream();
                        norvovikPrintPageEventArgs.PageBitmap.Save(pageImageStream, System.Drawing.Imaging.ImageFormat.Png);
                        // Rewound so XImage reads the PNG data from its start.
                        pageImageStream.Position = 0;
                        // The image is stretched over the full configured page in inches, matching
                        // the XGraphics unit, so any margins come from the rendered bitmap.
                        xGraphics.DrawImage(XImage.FromStream(pageImageStream), 0 ,0, 
                                                Settings.Settings.CurrSettings.DefaultPageSettings.PageWidthInches, 
                                                Settings.Settings.CurrSettings.DefaultPageSettings.PageHeightInches);
                    }

                    pageInd++;

                    // A full garbage collection runs after each page, except when printing the
                    // single cover page.
                    if(printOperationType != PrintToDeviceOperationType.PrintQuestCoverPage)
                        GC.Collect();

                }while(norvovikPrintPageEventArgs.PrintPageEventArgs.HasMorePages
                        && printOperationType != PrintToDeviceOperationType.PrintQuestCoverPage);

                 norvovikDocument.OnEndPrintCustom(printEventArgs);

                 // The PDF is saved only after OnEndPrintCustom; an exception before this point
                 // means Save is never reached and false is returned.
                 if(printOperationType == PrintToDeviceOperationType.PrintToPDFFile)
                     pdfDocument.Save(filePath);

                  
                return true;
            }            
            catch (Exception exception)
            {

                ExceptionProcessor.ProcessException(exception, false);
                return false;
            }
            finally
            {
                // Only the PDF path resets; layout and cover page runs keep _currNorvovikDocument
                // and the cached page arguments.
                if(printOperationType == PrintToDeviceOperationType.PrintToPDFFile)
                    ResetAfterPrint();
            }
        }

        public PageSettings PageSettings
        {
            get{return _pageSettings;}
        }

        public PrinterSettings PrinterSettings
        {
            get{return _printerSettings;}
        }

        public override void OnStartPrint(System.Drawing.Printing.PrintDocument document, PrintEventArgs e)
        {
            base.OnStartPrint(document, e);
        }

        public override void OnEndPrint(System.Drawing.Printing.PrintDocument document, PrintEventArgs e)
        {
            base.OnEndPrint(document, e);
        }

        public override System.Drawing.Graphics OnStartPage(System.Drawing.Printing.PrintDocument document, PrintPageEventArgs e)
        {
            return base.OnStartPage(document, e);
        }

        public override void OnEndPage(System.Drawing.Printing.PrintDocument document, PrintPageEventArgs e)
        {
            base.OnEndPage(document, e);
        }

        public enum PrintedDocumentTypes
        {
            Charts,
            RiskListRecords,
            IntervPlan,
            IntervQuestionnaire,
            Interventions,
            IntervPlansQuestionnaires
        }   

        public enum FileType
        {
            Pdf = 1,
            Tiff = 2,
            Gpeg = 3
        }

        public enum PrintToDeviceOperationType
        {
            PrintToPDFFile,
            PrintToNoDeviceToInitLayoutSettings,
            PrintQuestCoverPage
        }

        /// <summary>
        /// Holds the save arguments in fields because the task delegate receives only a params
        /// array. SaveDocumentToDeviceAsynch reads those fields and records success in
        /// _documentWasSaved.
        /// </summary>
        protected class DocumentSaveHandler
        {
            protected PrintManager _printManeger;

            protected SpirolaPrintDocument _norvovikDocument;

            protected string _filePath;
            protected string _tempFolderPathToCachPageBitmaps;

            protected bool _documentWasSaved = false;

            public DocumentSaveHandler(PrintManager printManeger)
            {
                _printManeger = printManeger;
            }

            public bool SaveDocument(SpirolaPrintDocument norvovikDocument, string pdfFilePath, string tempFolderPathToCachPageBitmaps)
            {
                _documentWasSaved =  false;
                _norvovikDocument = norvovikDocument;

                // A document that was not successfully initialised is refused with false before
                // any task starts.
                if(!_norvovikDocument.DocumentWasSuccessfullyInitialized)
                    return false;

                _filePath = pdfFilePath;
                _tempFolderPathToCachPageBitmaps = tempFolderPathToCachPageBitmaps;

                // The task shows a simple progress bar while SaveDocumentToDeviceAsynch runs.
                TaskHandler taskHandler = TaskHandler.CreateTaskHandlerWithSimpleProgressBar
                                                        ("SAVE_DOCUMENT_TO_PDF", 
                                                        "Saving the document to a file.", 
                                                        false, null, null, null,
                                                        new TaskDelegate(SaveDocumentToDeviceAsynch));
                                                        
                AsyncTasksManager.AsyncTasksManagerInstance.StartTask(taskHandler);

                // Returns the flag as it stands when StartTask returns; only
                // SaveDocumentToDeviceAsynch sets it to true.
                return _documentWasSaved ;
            }

            public void SaveDocumentToDeviceAsynch(params object[] args)
            {
                if(_printManeger.PrintDocumentToDevice(PrintToDeviceOperationType.PrintToPDFFile, _norvovikDocument, null, _filePath, 
                                                                _tempFolderPathToCachPageBitmaps))
                    _documentWasSaved = true;

                // The document reference is dropped after every save attempt, whether it succeeded
                // or not.
                _norvovikDocument = null;
            }

        }

        
    }
}
