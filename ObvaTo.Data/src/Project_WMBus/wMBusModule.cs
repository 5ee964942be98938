using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Project_WMBus
{
    /// <summary>
    /// Разбор телеграмм Wireless M-Bus (EN 13757-3): идентификатор прибора (производитель, номер,
    /// версия, тип) и блоки данных (DIF, DIFE, VIF, VIFE, данные).
    /// </summary>
    public static class wMBusModule
    {
        /// <summary>
        /// Тип прибора из идентификатора. Значения совпадают с таблицами приборов
        /// (VzljotwMBusDevices, EquipTypeHelper): 0x04 - ТСРК, 0x07 - УРСВ/US.
        /// </summary>
        public enum DeviceTypeCode : byte
        {
            [Description("Прочее")]
            OTHER = 0x04,
            [Description("Вода (ТСРК)")]
            TSRK_Water = 0x04,
            [Description("Тепло/холод")]
            Heat___cooling_load_meter = 0x07,
            [Description("Газ")]
            GasMeter = 0x07,
        }

        public class DIFStruct
        {
            public byte _Value;
        }

        public class VIFStruct
        {
            public byte _Value;

            /// <summary>
            /// Код единицы и множителя (VIF без бита расширения).
            /// </summary>
            public byte _UnitAndMultiplier => (byte)(_Value & 0x7F);
        }

        /// <summary>
        /// Блок данных: DIF, DIFE, VIF, VIFE и данные.
        /// </summary>
        public class VDBStruct
        {
            public DIFStruct _DIF;
            public DIFStruct[] _DIFEs;
            public VIFStruct _VIF;
            public VIFStruct[] _VIFEs;
            public byte[] _Data;
        }

        /// <summary>
        /// Идентификатор прибора: производитель (2 байта), номер (4 байта), версия, тип.
        /// </summary>
        public struct IdentificatorStruct
        {
            public byte[] _Identificator;
            public byte[] _ManufacturerID;
            public byte[] _IdentNumber;
            public byte _Version;
            public DeviceTypeCode _Type;
        }

        public static IdentificatorStruct FillIdentificatorStruct(byte[] data)
        {
            var result = new IdentificatorStruct
            {
                _Identificator = data,
                _ManufacturerID = new byte[2],
                _IdentNumber = new byte[4],
            };
            Array.Copy(data, 0, result._ManufacturerID, 0, 2);
            Array.Copy(data, 2, result._IdentNumber, 0, 4);
            result._Version = data[6];
            result._Type = (DeviceTypeCode)data[7];
            return result;
        }

        /// <summary>
        /// Длина данных по коду DIF (младшие 4 бита); -1 - переменная длина (LVAR).
        /// </summary>
        private static int GetDataLength(byte dif)
        {
            switch (dif & 0x0F)
            {
                case 0x0: return 0;
                case 0x1: return 1;
                case 0x2: return 2;
                case 0x3: return 3;
                case 0x4: return 4;
                case 0x5: return 4;
                case 0x6: return 6;
                case 0x7: return 8;
                case 0x8: return 0;
                case 0x9: return 1;
                case 0xA: return 2;
                case 0xB: return 3;
                case 0xC: return 4;
                case 0xD: return -1;
                case 0xE: return 6;
                default: return 0;
            }
        }

        /// <summary>
        /// Разбирает записи данных телеграммы. Разбор прекращается на DIF 0x0F/0x1F (дальше данные
        /// производителя) или когда данных не хватает на очередную запись.
        /// </summary>
        public static VDBStruct[] FillVDBStructs(byte[] data)
        {
            var result = new List<VDBStruct>();
            int pos = 0;
            while (pos < data.Length)
            {
                byte dif = data[pos++];
                if (dif == 0x2F)
                    continue; // заполнитель
                if (dif == 0x0F || dif == 0x1F)
                    break;

                var record = new VDBStruct { _DIF = new DIFStruct { _Value = dif } };
                var difes = new List<DIFStruct>();
                byte last = dif;
                while ((last & 0x80) != 0 && pos < data.Length)
                {
                    last = data[pos++];
                    difes.Add(new DIFStruct { _Value = last });
                }
                record._DIFEs = difes.ToArray();
                if (pos >= data.Length)
                    break;

                byte vif = data[pos++];
                record._VIF = new VIFStruct { _Value = vif };
                var vifes = new List<VIFStruct>();
                last = vif;
                while ((last & 0x80) != 0 && pos < data.Length)
                {
                    last = data[pos++];
                    vifes.Add(new VIFStruct { _Value = last });
                }
                record._VIFEs = vifes.ToArray();

                int length = GetDataLength(dif);
                if (length < 0)
                {
                    if (pos >= data.Length)
                        break;
                    length = data[pos++];
                }
                if (pos + length > data.Length)
                    break;
                record._Data = new byte[length];
                Array.Copy(data, pos, record._Data, 0, length);
                pos += length;
                result.Add(record);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Дата и время в формате типа I (EN 13757-3): секунды, минуты, часы, день, месяц, год
        /// (6 байт) или типа F (4 байта, без секунд).
        /// </summary>
        public static DateTime TypeIToDateTime(byte[] data)
        {
            int offset = data.Length >= 6 ? 1 : 0;
            int second = offset == 1 ? data[0] & 0x3F : 0;
            int minute = data[offset] & 0x3F;
            int hour = data[offset + 1] & 0x1F;
            int day = data[offset + 2] & 0x1F;
            int month = data[offset + 3] & 0x0F;
            int year = ((data[offset + 2] & 0xE0) >> 5) | ((data[offset + 3] & 0xF0) >> 1);
            return new DateTime(2000 + year, month, day, hour, minute, second);
        }
    }
}
