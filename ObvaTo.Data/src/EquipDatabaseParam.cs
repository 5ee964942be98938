/*
 * Mutable holder pairing a parameter name with its numeric id.
 */
namespace ObvaTo.Data
{
    public class EquipDatabaseParam
    {
        public string Name;
        public int ParamId;

        public EquipDatabaseParam(string name, int paramId)
        {
            Name = name;
            ParamId = paramId;
        }
    }
}
