/*
 * Immutable pair of an archive type and a flag asking for only the top row; the flag defaults to
 * false.
 */
namespace ObvaTo.Services.ExtensionService.Itb
{
    public class ItbArchiveType
    {
        public ObvaTo.Data.ArchiveTypeEnum ArchiveType { get; private set; }
        public bool OnlyTopRow { get; private set; }

        public ItbArchiveType(ObvaTo.Data.ArchiveTypeEnum archiveType, bool onlyTopRow = false)
        {
            ArchiveType = archiveType;
            OnlyTopRow = onlyTopRow;
        }
    }
}
