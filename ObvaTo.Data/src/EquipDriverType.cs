/*
 * Immutable pairing of a ReprealCodeEnum driver type with the EquipTypeInfoMaker used for it; the
 * constructor fixes both values.
 */
namespace ObvaTo.Data {
    public class EquipDriverType {

        public ReprealCodeEnum DriverType { get; private set; }
        public EquipTypeInfoMaker EquipTypeMaker { get; private set; }

        public EquipDriverType(ReprealCodeEnum driverType, EquipTypeInfoMaker equipTypeMaker) {
            DriverType = driverType;
            EquipTypeMaker = equipTypeMaker;
        }
    }
}
