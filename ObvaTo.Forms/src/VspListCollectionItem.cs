using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// A plain id and name pair that the list managers build from database objects.
    /// </summary>
    public class VspListCollectionItem : IIdProvider, INameProvider
    {
        public string Name { get; set; }
        public int Id { get; set; }

        /// <summary>The id under which the list grids keep the item (= Id).</summary>
        public int ObjectId => Id;
    }
}
