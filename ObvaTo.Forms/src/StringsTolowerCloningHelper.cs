using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Copy of a grid filter with every string constant in lower case (the system message
    /// requests compare lower-cased text); the grid's own filter is left as it is.
    /// </summary>
    public static class StringsTolowerCloningHelper
    {
        public static CriteriaOperator Process(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null))
                return null;
            var clone = CriteriaOperator.Parse(criteria.ToString());
            Lower(clone);
            return clone;
        }

        private static void Lower(object node)
        {
            if (node is OperandValue value && value.Value is string text)
                value.Value = text.ToLowerInvariant();
            if (!(node is CriteriaOperator))
                return;
            foreach (var property in node.GetType().GetProperties().Where(it => it.GetIndexParameters().Length == 0))
            {
                if (typeof(CriteriaOperator).IsAssignableFrom(property.PropertyType))
                    Lower(property.GetValue(node));
                else if (typeof(IEnumerable<CriteriaOperator>).IsAssignableFrom(property.PropertyType)
                         && property.GetValue(node) is IEnumerable<CriteriaOperator> items)
                    foreach (var item in items.ToList())
                        Lower(item);
            }
        }
    }
}
