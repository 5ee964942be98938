/*
 * Pairs a cache update type with the item it applies to; both values are set only by the
 * constructor.
 */
namespace ObvaTo.Map
{
    public class ItemOperation
    {
        public CacheUpdateTypeEnum Operation { get; private set; }
        public ItemT Item { get; private set; }

        public ItemOperation(CacheUpdateTypeEnum operation, ItemT item)
        {
            Operation = operation;
            Item = item;
        }
    }
}
