using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.External
{
    /// <summary>
    /// Lookup of a value by a sequence of keys (the multi-tag mappings of the Excel import): one
    /// level of the tree per key.
    /// </summary>
    public class GenericLookupTree<TKey, TValue>
    {
        private readonly Dictionary<TKey, GenericLookupTree<TKey, TValue>> children = new Dictionary<TKey, GenericLookupTree<TKey, TValue>>();
        private bool hasValue;
        private TValue value;

        /// <summary>Sets the value of a key sequence (a later call for the same keys replaces it).</summary>
        public void Upsert(IEnumerable<TKey> keys, TValue newValue)
        {
            var node = this;
            foreach (var key in keys)
            {
                if (!node.children.TryGetValue(key, out var child))
                    node.children.Add(key, child = new GenericLookupTree<TKey, TValue>());
                node = child;
            }
            node.value = newValue;
            node.hasValue = true;
        }

        /// <summary>Finds the value of a key sequence.</summary>
        public bool Lookup(IEnumerable<TKey> keys, out TValue result)
        {
            var node = this;
            foreach (var key in keys)
            {
                if (!node.children.TryGetValue(key, out node))
                {
                    result = default(TValue);
                    return false;
                }
            }
            result = node.value;
            return node.hasValue;
        }
    }
}
