/*
 * Wraps an XPO criteria and lets through only XPBaseObject instances that fit it; Parse builds the
 * criteria from its text form.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class XpBaseObjectFilter : ObjectFilter
    {
        public CriteriaOperator Condition { get; private set; }
        public XpBaseObjectFilter(CriteriaOperator condition)
        {
            Condition = condition;
        }
        public static XpBaseObjectFilter Parse(string str)
        {
            return new XpBaseObjectFilter(CriteriaOperator.Parse(str));
        }
        public override bool AllowObject(object obj)
        {
            // Objects that are not an XPBaseObject are rejected without evaluating the condition.
            if(obj is XPBaseObject xpObj) return xpObj.Fit(Condition);
            return false;
        }
    }
}
