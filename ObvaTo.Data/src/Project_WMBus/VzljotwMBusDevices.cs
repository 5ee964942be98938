/*
 * Turns a meter's readings, passed as an array of wMBusModule.VDBStruct blocks, into a DataStruct
 * of current and archive values, with status held as NS bit flags whose Description texts name
 * each condition. FillDataStruct picks its layout from the number of blocks and decodes each block
 * by position. The devices table maps a manufacturer code, device type code and version byte to an
 * equipment name from EquipTypeHelper. IsNewManufIdent tests raw identifier bytes for the 0x5B4C
 * manufacturer code used by part of that table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObvaTo.Data;

namespace Project_WMBus
{
    public static class VzljotwMBusDevices
    {

        /// <summary>
        /// Several conditions can be set at once, and NoERROR (0) means none is set; 0x0201, for
        /// example, is ERROR_TDC together with PT1_KZ. ToStringX returns the Description text for a
        /// single flag, but a combined value has no field with the comma-joined name, so its plain
        /// name is returned instead.
        /// </summary>
        [Flags]
        public enum NS : uint
        {
            [Description("Нештатные ситуации отсутствуют")]
            NoERROR = 0x00,
            [Description("Аппаратная неисправность прибора")]
            ERROR_TDC = 0x1,
            [Description("Напряжение батареи ниже заданного порога")]
            SVS_ALARM = 0x2,
            [Description("Нет УЗС")]
            NO_UZS = 0x4,
            [Description("Расход больше максимального")]
            OVF_QT = 0x8,
            [Description("Превышение верхнего порога по расходу, заданного для универсального выхода №1")]
            OVF_QLIM_HIGH1 = 0x10,
            [Description("Принижение нижнего порога по расходу, заданного для универсального выхода №1")]
            OVF_QLIM_LOW1 = 0x20,
            [Description("Превышение верхнего порога по расходу, заданного для универсального выхода №2")]
            OVF_QLIM_HIGH2 = 0x40,
            [Description("Принижение нижнего порога по расходу, заданного для универсального выхода №2")]
            OVF_QLIM_LOW2 = 0x80,
            [Description("Обрыв датчика ПТ1")]
            PT1_OBR = 0x100,
            [Description("Короткое замыкание датчика ПТ1")]
            PT1_KZ = 0x200,
            [Description("Обрыв датчика ПТ2")]
            PT2_OBR = 0x400,
            [Description("Короткое замыкание датчика ПТ2")]
            PT2_KZ = 0x800,
            [Description("Разница температур прямого и обратного трубопроводов меньше дельты (t1 -t2 < dt)")]
            T1_MINUS_T2_LESS_dT = 0x1000,
            [Description("Резерв")]
            Reserved_0 = 0x2000,
            [Description("Резерв")]
            Reserved_1 = 0x4000,
            [Description("Резерв")]
            Reserved_2 = 0x8000,
        }

        /// <summary>
        /// Holds one decoded reading: the first five fields are current values and the five
        /// Arch-prefixed fields are the matching archive values. Fields that are not filled keep
        /// their defaults: DateTime.MinValue, zero or NoERROR.
        /// </summary>
        public struct DataStruct
        {
            public DateTime _DateTime;
            public UInt64 _Volume_Heat;
            public UInt32 _TimeWork;
            public UInt32 _TimeWorkWoError;
            public NS _NS;

            public DateTime _ArchDateTime;
            public UInt64 _ArchVolume_Heat;
            public UInt32 _ArchTimeWork;
            public UInt32 _ArchTimeWorkWoError;
            public NS _ArchNS;
        }

        /// <summary>
        /// Blocks are read purely by position, so the caller must pass them in the device's order.
        /// A null array, or a count other than ten or four, yields an all-default struct rather
        /// than an error.
        /// </summary>
        public static DataStruct FillDataStruct(wMBusModule.VDBStruct[] VDBs)
        {
            DataStruct GallezaStruct = new DataStruct();

            if (VDBs != null)
            {
                if (VDBs.Length == 10)
                {
                    // Blocks are decoded with BitConverter in host byte order, not with the
                    // big-endian Utils readers. ToUInt64 and ToUInt32 need at least 8 and 4 bytes
                    // from offset 0, or they throw.
                    GallezaStruct._DateTime = wMBusModule.TypeIToDateTime(VDBs[0]._Data);
                    GallezaStruct._Volume_Heat = BitConverter.ToUInt64(VDBs[1]._Data, 0);
                    GallezaStruct._TimeWork = BitConverter.ToUInt32(VDBs[2]._Data, 0);
                    GallezaStruct._TimeWorkWoError = BitConverter.ToUInt32(VDBs[3]._Data, 0);
                    // Only two bytes are read for the status, so the cast can set only the low 16
                    // bits, which is where every NS flag lies.
                    GallezaStruct._NS = (NS)BitConverter.ToUInt16(VDBs[4]._Data, 0);

                    // Blocks 5 to 9 repeat the layout of blocks 0 to 4 for the archive record.
                    GallezaStruct._ArchDateTime = wMBusModule.TypeIToDateTime(VDBs[5]._Data);
                    GallezaStruct._ArchVolume_Heat = BitConverter.ToUInt64(VDBs[6]._Data, 0);
                    GallezaStruct._ArchTimeWork = BitConverter.ToUInt32(VDBs[7]._Data, 0);
                    GallezaStruct._ArchTimeWorkWoError = BitConverter.ToUInt32(VDBs[8]._Data, 0);
                    GallezaStruct._ArchNS = (NS)BitConverter.ToUInt16(VDBs[9]._Data, 0);

                    return GallezaStruct;
                }
                // The short form has no date block, so every field moves down one place: volume at
                // 0, the two work times at 1 and 2, status at 3. _DateTime and all archive fields
                // stay at their defaults.
                if (VDBs.Length == 4)
                {
                    GallezaStruct._Volume_Heat = BitConverter.ToUInt64(VDBs[0]._Data, 0);
                    GallezaStruct._TimeWork = BitConverter.ToUInt32(VDBs[1]._Data, 0);
                    GallezaStruct._TimeWorkWoError = BitConverter.ToUInt32(VDBs[2]._Data, 0);
                    GallezaStruct._NS = (NS)BitConverter.ToUInt16(VDBs[3]._Data, 0);
                    return GallezaStruct;
                }
            }

            return GallezaStruct;
        }

        /// <summary>
        /// Returns true only when at least two bytes are present and they are 0x5B then 0x4C, the
        /// same high-byte-first order as the 0x5B4C code in the devices list. Null or shorter input
        /// gives false.
        /// </summary>
        public static bool IsNewManufIdent(Byte[] ident)
        {
            if (ident != null)
                if (ident.Length >= 2)
                    if ((ident[0] == 0x5B) && (ident[1] == 0x4C))
                        return true;
            return false;
        }

        // Lst of devices:
        // Manufacturer ID, device type, version
        public static List<Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>> devices =
            new List<Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>>
        {
            // МПС, ‘УРСВ’ исп.011
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0xCE9A, (wMBusModule.DeviceTypeCode)0x7, 0x23, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.Galleza_MR_URSV_011].Name),
            // МПС, ТСРК
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0xCE9A, (wMBusModule.DeviceTypeCode)0x4, 0x23, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.GallezaTSRK].Name),

            // АПС, ‘УРСВ’ исп.311 с аппаратным интерфейсом WM-Bus
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0x5B4C, (wMBusModule.DeviceTypeCode)0x7, 0x23, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.Galleza_MR_URSV_311].Name),
            // АПС, ТСРК (счётчик тепла) с аппаратным интерфейсом WM-Bus
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0x5B4C, (wMBusModule.DeviceTypeCode)0x4, 0x23, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.GallezaTSRK].Name),
            // АПС, ‘УРСВ-011’ с аппаратным интерфейсом WM-Bus
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0x5B4C, (wMBusModule.DeviceTypeCode)0x7, 0x24, EquipTypeHelper.EquipTypeMakers [EquipTypeCodeEnum.Galleza_MR_URSV_011].Name),
            // АПС, ТСРК-01 (счётчик тепла) с аппаратным интерфейсом WM-Bus
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0x5B4C, (wMBusModule.DeviceTypeCode)0x4, 0x25, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.GallezaTSRK].Name),
            // АПС, ‘УС-01’ с аппаратным интерфейсом WM-Bus
            new Tuple<Int32, wMBusModule.DeviceTypeCode, Byte, String>( 0x5B4C, (wMBusModule.DeviceTypeCode)0x7, 0x26, EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.Galleza_US_01].Name),
        };

    }
}
