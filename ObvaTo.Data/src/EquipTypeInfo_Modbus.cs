
/*
 * Defines a Modbus equipment type with one measure parameter, "DI", which holds a status word at
 * index 0 and has an event group attached. OnGetEquipEvents fills that group with 32
 * discrete-input events when it is asked for them.
 */
using System;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Modbus : EquipTypeInfoModbus
    {
        internal EquipTypeInfo_Modbus(EquipTypeInfoSettings settings) : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params;

            this.DriverFileName = "ModBus.dll";

            this.DefineMeasureParam(new MeasureParam("DI", 0, CommonParamEnum.StatusWord));
            // The group is attached through MeasureParams["DI"], so this must come after
            // DefineMeasureParam.
            this.DefineEquipEventGroup(this.MeasureParams["DI"], new EquipEventGroup("DI", BitNumberStyleEnum.BitNumberPlusOne));
        }

        public override Int32 GetMinEnterChannel()
        {
            return 0;
        }

        public override Int32 GetMaxEnterChannel()
        {
            // The allowed channels are 0 to 65535, the full 16-bit range of Modbus addresses.
            return 65535;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "DI")
            {
                // Each of the 32 bits of the status word gets one event. Numbers run 0 to 31 while
                // labels start at 1, so bit 0 is labelled "Дискретный вход 1".
                for (Int32 number = 0; number < 32; number++)
                {
                    args.DefineEquipEvent(number, String.Format("Дискретный вход {0}", number + 1));
                }
            }
        }

        #region Флаги редактирования

        public override bool IsEditableReadCode()
        {
            return true;
        }

        public override bool IsEditableWriteCode()
        {
            return true;
        }

        #endregion
    }
}
