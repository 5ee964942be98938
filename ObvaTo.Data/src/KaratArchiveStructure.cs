/*
 * Holds one flag, set only in the constructor, marking the second half.
 */
namespace ObvaTo.Data
{
    public class KaratArchiveStructure
    {
        public bool IsSecondHalf { get; private set; }

        public KaratArchiveStructure(bool isSecondHalf)
        {
            this.IsSecondHalf = isSecondHalf;
        }
    }
}
