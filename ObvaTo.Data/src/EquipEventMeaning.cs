/*
 * Pairs a general CommonEvent with the scope it applies to, forming one meaning of a journal
 * event. Two meanings are equal when both their events (compared by Type) and their scopes are
 * equal, and the hash combines the two parts' hashes with XOR.
 */
namespace ObvaTo.Data
{
    public class EquipEventMeaning
    {
        public CommonEvent CommonEvent { get; private set; }
        public EquipEventScope EquipEventScope { get; private set; }

        public EquipEventMeaning(CommonEvent commonEvent, EquipEventScope equipEventScope)
        {
            CommonEvent = commonEvent;
            EquipEventScope = equipEventScope;
        }

        public override string ToString()
        {
            string res = CommonEvent.Name;

            // Equipment-wide meanings show only the event name; other scopes add " => " and the
            // scope text.
            if (EquipEventScope.Type != CommonEventSourceTypeEnum.Equip)
                res += string.Format(" => {0}", EquipEventScope);

            return res;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType()) return false;

            EquipEventMeaning other = ((EquipEventMeaning)obj);
            return object.Equals(CommonEvent, other.CommonEvent) && object.Equals(EquipEventScope, other.EquipEventScope);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            if (CommonEvent != null) hashCode ^= CommonEvent.GetHashCode();
            if (EquipEventScope != null) hashCode ^= EquipEventScope.GetHashCode();

            return hashCode;
        }
    }
}
