/*
 * Lists three logging categories, implicitly numbered 0, 1 and 2.
 */
namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Категории логирования
    /// </summary>
    public enum VSpLogCategories
    {
        TransportService,
        ArchiveService,
        FileTranslateService
    }
}
