/*
 * Pairs a DbNode with a balance subgroup. Object returns the wrapped value cast to DbNode,
 * CompareTo orders by node Id and then by subgroup, and ToString gives a label for the subgroup.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data;

public class WrapObjectNodeSubGroup : WrapObject
{
    public new DbNode Object {
        get { return (DbNode)base.Object; }
        protected set { base.Object = value; }
    }

    public BalanceSubGroupEnum SubGroup { get; set; }

    public WrapObjectNodeSubGroup(DbNode node, BalanceSubGroupEnum subGroup) : base(node)
    {
        SubGroup = subGroup;
    }

    public int CompareTo(object obj)
    {
        // A null or differently typed argument compares as -1, so this instance sorts before it.
        if(obj == null || obj.GetType() != GetType()) {
            return -1;
        }
        WrapObjectNodeSubGroup another = (WrapObjectNodeSubGroup)obj;
        int result = Object.Id.CompareTo(another.Object.Id);
        if (result == 0) {
            result = SubGroup.CompareTo(another.SubGroup);
        }
        return result;
    }

    public override string ToString()
    {
        // None and unrecognised subgroups give empty text.
        switch (SubGroup) {
            case BalanceSubGroupEnum.None: return string.Empty;
            case BalanceSubGroupEnum.All: return "Все";
            case BalanceSubGroupEnum.Consumers: return "Квартирные точки объекта";
            case BalanceSubGroupEnum.Sources: return "Общедомовые точки учета";
            default: return string.Empty;
        }
    }
}
