
/*
 * Subclass of EquipTypeInfo that adds nothing; its protected constructor only forwards settings
 * and category to the base.
 */
namespace ObvaTo.Data;

public class EquipTypeInfo_TSV_1_V2 : EquipTypeInfo
{ 
    protected EquipTypeInfo_TSV_1_V2(EquipTypeInfoSettings settings, EquipTypeCategoryEnum category) : base(settings, category)
    {

    }
}
