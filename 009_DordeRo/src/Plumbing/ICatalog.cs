namespace DordeRo.Plumbing
{
  /// <summary>
  /// Aggregates properties associated with a PDF document.
  /// </summary>
  public interface ICatalog
  {
    /// <summary>
    /// Gets the current page of the current PDF document.
    /// </summary>
    /// <value></value>
    int CurrentPage { get; }
    /// <summary>
    /// Gets a collection of pages contained in the current PDF document.
    /// </summary>
    /// <value></value>
    IPagesCollection Pages { get; }
  }
}
