/*
 * Extends the Pulsar tag state with per-task data for IoT transmitter reads: a list of transmitter
 * tuples with a segment index and a raw byte buffer, a date list and a date dictionary, and flags
 * that mark when the full transmitter and date lists have arrived. Refresh resets the transmitter
 * and date state between runs. GetIoTDeviceDescription turns a one-byte device code into a display
 * name.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class PulsarIoTTagInfo : PulsarTagInfo
    {
        public List<(uint ID, DateTime Dt, float kLev, byte T, byte status)> ListOfTransmittersInfo { get; set; } = new List<(uint ID, DateTime Dt, float kLev, byte T, byte status)>(); 
        public ushort ListOfTransmittersSegmentIndex { get; set; }
        public byte[] FullTransmittersArray;

        public DateTime MessageTaskTime;
        public List<DateTime> ListOfTransmitterDates { get; set; } = new List<DateTime>();
        public Dictionary<ArchiveTimeStamp, DateTime> TransmitterDatesDictionary { get; set; } = new Dictionary<ArchiveTimeStamp, DateTime>();

        public bool IsReceivedFullTrasmittersList;
        public bool IsReceivedFullDatesList;
        public byte[] FullMessageByDateArray;

        /// <summary>
        /// Sets the three collections to null rather than emptying them, so code that adds to them
        /// after a Refresh must assign new instances first; MessageTaskTime and
        /// FullMessageByDateArray are left unchanged.
        /// </summary>
        public void Refresh()
        {
            ListOfTransmittersSegmentIndex = 0;
            FullTransmittersArray = null;
            ListOfTransmittersInfo = null;
            ListOfTransmitterDates = null;
            TransmitterDatesDictionary = null;
            IsReceivedFullTrasmittersList = false;
            IsReceivedFullDatesList = false;
        }

        public string GetIoTDeviceDescription(byte VDI)
        {
           // Codes 3 and 11, 5 and 13, and 9 and 12 each share one equipment type name, 8 returns
           // a fixed literal, and every unlisted code, such as 0 or 4, falls through to the
           // default text.
           switch(VDI)
            {
                case 1: return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_HEAT).Name;
                case 2: return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_LIQUID).Name ;
                case 3: 
                case 11: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_WA_HOT).Name;
                case 5:
                case 13: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_WA_COLD).Name;
                case 6: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_WA_FIRE).Name;
                case 7: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_WA_FM).Name;
                case 8:
                    return  "Пульсар IoT счетчик воды электронный v1/v2";
                case 9:
                case 12: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_EL1F).Name;
                case 10: 
                    return EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.PULSAR_EL3F).Name;
                default:
                    return "Неизвестный передатчик";
            }
        }
    }
}
