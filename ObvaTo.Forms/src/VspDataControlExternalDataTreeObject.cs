/*
 * Holds one name string, set only through the constructor.
 */
namespace ObvaTo.Forms
{
    internal class VspDataControlExternalDataTreeObject
    {
        public string Name { get; private set; }

        /// <summary>
        /// A null or empty name is stored unchanged.
        /// </summary>
        public VspDataControlExternalDataTreeObject(string name) => Name = name;
    }
}
