using Base_Lib.Printing;
using BelviVex.Printing;



namespace SyroLia.Printing {
  /// <summary>
  /// Manages the printing for SyroLia
  /// </summary>
  public class IntervPlansQuestPrintManager : PrintManager {

    public IntervPlansQuestPrintManager() {
    }

    /// <summary>
    /// Creates the specified print document
    /// </summary>
    /// <param name="printedDocumentType">Printed document type</param>
    /// <returns>Printed document</returns>
    public override BelviVex.Printing.SpirolaPrintDocument CreatePrintDocument(BelviVex.Printing.PrintManager.PrintedDocumentTypes printedDocumentType) {
      // Starts null so that a child override can test whether the base recognised the requested
      // type before building its own.
      SpirolaPrintDocument printDoc = null;

      // The base builds every standard document type; extra types for this application would go
      // after this call.
      printDoc = base.CreatePrintDocument(printedDocumentType);

      //! Add custom print document types in child class here
      
      return printDoc;
    }

  }
}
