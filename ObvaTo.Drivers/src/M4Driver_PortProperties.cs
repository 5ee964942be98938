/*
 * Adjusts serial port settings for this driver: one stop bit for the listed equipment types, and
 * on RS485 and USB connections RTS enabled and the stream flushed after each full send. The
 * sending hooks leave the length as given.
 */
using System.IO.Ports;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
    public partial class M4Driver : LogikaDriverBase
    {
        #region PortProperties

        /// <summary>
        /// Types not listed keep their StopBits, and other connection types keep RtsEnable.
        /// </summary>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            switch (EquipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.CalculationExpense943:
                case EquipTypeCodeEnum.Day:
                case EquipTypeCodeEnum.CalculationExpense943Our:
                case EquipTypeCodeEnum.MonthArchiveOur:
                case EquipTypeCodeEnum.FlowArchive:
                case EquipTypeCodeEnum.MonthArchive:
                    portProperties.StopBits = StopBits.One;
                    break;
            }

            switch (Equip.GroupConnectionDef.Type)
            {
                case ConnectionTypeEnum.RS485:
                case ConnectionTypeEnum.Usb:
                    portProperties.RtsEnable = true;
                    break;
            }
        }

        /// <summary>
        /// Both length hooks return len unchanged, so buffers are sent without adjustment.
        /// </summary>
        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
        {
            return len;
        }

        protected override int OnAfterSendingPartBuffer(TsSerialProperties portProperties, int len)
        {
            return len;
        }

        /// <summary>
        /// Flushes only for RS485 and USB, the same connection types that get RTS.
        /// </summary>
        protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
        {
            switch (Equip.GroupConnectionDef.Type)
            {
                case ConnectionTypeEnum.RS485:
                case ConnectionTypeEnum.Usb:
                    portProperties.FlushStream();
                    break;
            }
        }

        #endregion
    }
}
