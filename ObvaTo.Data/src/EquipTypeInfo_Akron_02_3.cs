/*
 * Describes the AKRON-02-3 device on the Signur base. The constructor registers the version list,
 * a read-only software version under "UnitCode2", the serial number, one measurement system with
 * error and run-time parameters, one volume channel and three archive tables. OnDefineTable
 * recognizes each table by its id when it adds fields. Parsed setting responses fill the values
 * that the software version getter and the settings check read. Presentation scales each row's
 * volume by its Pu exponent, and the error word becomes a single event bit whose names
 * OnGetEquipEvents defines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Akron_02_3 : EquipTypeInfo_Signur_Base
    {
        internal EquipTypeInfo_Akron_02_3(EquipTypeInfoSettings settings) : base(settings)
        {
            //--------------------------------------------------------------
            // Параметры устройства
            //--------------------------------------------------------------

            var ver = DefineSettings(new EquipSettingParam(194000, EquipSettingParamPurposeEnum.All, null, "Version", "Тип устройства", EquipSettingParamValueTypeEnum.List));
            // "11" is the only listed version key, and OnGetVersionGroup recognizes only that
            // string, so new models need both entries.
            ver.values.Add("11", "АКРОН-02-3");

            // The software version is stored under the key "UnitCode2".
            // OnProcessEquipSettingResponses writes it, and OnGetSoftwareVersion and
            // OnCheckEquipSettings read it.
            DefineSettings(new EquipSettingParam(194001, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            DefineSettings(new EquipSettingParam(194002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            //--------------------------------------------------------------
            // Настройки измерений
            //--------------------------------------------------------------

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            var msrSys1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msrSys1);

            // Unlike the parameters that follow, Time is not attached to msrSys1.
            DefineMeasureParam(new MeasureParam("Time", 194021, CommonParamEnum.DateTime));
            // "Ошибки" is the name that DefineEquipEventGroup below looks up and that
            // OnGetEquipGroupValues and OnGetEquipEvents compare against, so keep all uses
            // identical.
            DefineMeasureParam(new MeasureParam(msrSys1, "Ошибки", 194008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineMeasureParam(new MeasureParam(msrSys1, "Наработка", 194007, CommonParamGroupEnum.TimeWork));

            // The name lookup here works only because the error parameter was defined above.
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

            var chg1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chg1);
            // The three scheme channel types correspond to the SchemeSystemType flags set earlier.
            var dc1 = new MeasureChannel(chg1, 1, "Канал 1", msrSys1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(dc1);
            // The name "Объем" is looked up again in OnDefineTable and OnMakePresentRowBegin.
            DefineMeasureParam(new MeasureParam(dc1, "Объем", 194005, CommonParamEnum.Volume));

            //--------------------------------------------------------------
            // Архивы
            //--------------------------------------------------------------

            DefineTable(
                new TableInfo(194024, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1896, 0)
            );

            // Each id needs a matching case in OnDefineTable to receive fields. The hourly table
            // above passes 1896 where this daily one passes 2200.
            DefineTable(
                new TableInfo(194025, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200, 0)
            );

            // The index-keyed table without an archive type gets an Index and two date-time fields
            // in OnDefineTable.
            DefineTable(
                new TableInfo(194026, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0)
            );

        }

        /// <summary>
        /// Можно и нужно обработать ответы на запросы параметров
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled in list order, and a later response for the same id replaces
            // the earlier value.
            foreach (var r in responses)
            {
                // Parsing happens for every response before the switch, and only the first parsed
                // value is kept.
                var par = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 194000:    // Тип устройства
                        esProcessInfo.EquipSettingsInfo["Version"] = par.Values[0];
                        break;

                    case 194001:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = par.Values[0];
                        break;

                    case 194002:    // Заводской номер прибора
                        // The serial number is stored in TempData, so it plays no part in
                        // OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = par.Values[0];
                        break;
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the "UnitCode2" value set from the 194001 response.
            return equipSettingsInfo["UnitCode2"];
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 194024:    // "Часовые"
                    {
                        // The daily table reuses this layout, except that its Time field uses 3
                        // where this one uses 4.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 5)));
                        // Volume is added through DefineMakeDelta with ZeroValue_UInt32 instead of
                        // Fields.Add; it is read as a uint and typed Float and Double.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0)), ZeroValue_UInt32);

                        // Pu supplies the exponent that OnMakePresentRowBegin applies to volume;
                        // its second data type is None.
                        args.Fields.Add(new TableFieldInfo("Pu", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                        break;
                    }
                case 194025:    // "ПЕРВОГО ЧИСЛА"
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 3, 5)));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Объем"], "Объем", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0)), ZeroValue_UInt32);

                        args.Fields.Add(new TableFieldInfo("Pu", TableFieldDataType.Byte, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 4)));
                        break;
                    }
                case 194026:
                    {
                        // Index has no device data type, while both date-time fields after it do.
                        args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                        args.Fields.Add(new TableFieldInfo("Начало", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5, 0)));
                        args.Fields.Add(new TableFieldInfo("Окончание", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 5, 0)));
                        break;
                    }
            }
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A row without volume is left unchanged, and Pu is read only when volume is present.
            if (args.Fields["Объем"].Value != null)
            {
                // The multiplier is 10 to the power of Pu minus 3. Pu 3 leaves the value as it is,
                // and Pu 0 turns a raw 2500 into 2.5; a null Pu also converts to 0.
                var n = Math.Pow(10, Convert.ToInt32(args.Fields["Pu"].Value) - 3);
                // The scaled value replaces the raw one as a string in the current culture's
                // number format.
                args.Fields["Объем"].Value = Convert.ToString(Convert.ToDouble(args.Fields["Объем"].Value) * n);
            }
        }

        protected override int OnGetVersionGroup(string version)
        {
            // A blank or null version returns -1, just like an unrecognized one.
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            switch (version)
            {
                case "11": return 0;
                default:
                    return -1;
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var res = EquipSettingsCheckResultEnum.Ok;
            // NoVersion and NoSettings are OR-ed separately, so both may appear in one result.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                res |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // This check catches only null, so an empty UnitCode2 still passes.
            if (equipSettings["UnitCode2"] == null) res |= EquipSettingsCheckResultEnum.NoSettings;

            return res;
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Mapping applies only to current values boxed as ushort; everything else returns
            // null.
            if (isCurrentValue && val is ushort)
            {
                // документация на русском языке: "Аkron-01M_01.05.2013_(Ru).pdf" раздел "5.2.5.1 Диагностика состояний компонентов прибора."
                // документация на английском языке: "DiagnosticEvents_Akron-01M_W16.pdf"

                // ВНИМАНИЕ:
                // Логика отображения диагностических событий реализована по документации, но её можно считать устаревшей
                // Сейчас для прошивок 0x16 оказалась совсем другой
                // По трём устройствам прочитал состояние регистра диагностик 0x0132:
                //      0 - рабочее состояние - ошибок нет ни у одного устройства
                //      1 - ошибка контрольной суммы памяти программы (устройство забирали на экспертизу, после этого работает нормально, в памяти установленны старые значения - 0)
                //      2 - ошибка таймера часов (плохая батарейка: протрите контакты в нишах под батарейку, по возможности, замените батарею на литиевую CR2032 минимум на 210 мАч;
                //      4 -  нет связи с копиром//TDS, видимо при неправильном монтаже линии связи
                //      8 - дефект питания (значения выше верхнего или ниже нижнего предела (верхний: 5В+5 (5,25В), нижний: 5В-5 (4,75В));
                //      16 - ошибка АЦП (дефект фотоприемника, клеммника (не обратное направление потока) или сигнального кабеля
                //      32 - превышение порога скорости потока (макс. измеренный расход Q > Qmax
                //
                ushort val1 = (ushort)val;
                // Zero, or any group not named "Ошибки", skips the mapping and returns null.
                if (val1 > 0 && equipEventGroup.Name == "Ошибки")
                {
                    // The word is treated as a code. Codes 1 to 5 become bit 0 and 6 to 11 become
                    // bit 1, while 12 to 15 each map to one of bits 2 to 5. Values above 15 pass
                    // through unchanged, so 48 sets bits 4 and 5.
                    if (val1 >= 1 && val1 <= 5)
                    {
                        val1 = 1;
                    }
                    else if (val1 >= 6 && val1 <= 11)
                    {
                        val1 = 2;
                    }
                    else if (val1 == 12)
                    {
                        val1 = 4;
                    }
                    else if (val1 == 13)
                    {
                        val1 = 8;
                    }
                    else if (val1 == 14)
                    {
                        val1 = 16;
                    }
                    else if (val1 == 15)
                    {
                        val1 = 32;
                    }
                    // A ushort gives two bytes, so the BitArray holds 16 bits. For code 15, val1
                    // becomes 32 and only bit 5 is set.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(val1))));
                }
            }
            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            var equipEventGroup = args.EquipEventGroup;
            if (equipEventGroup.Name == "Ошибки")
            {
                // Event indices 0 to 5 correspond to the bits that OnGetEquipGroupValues sets for
                // codes 1 to 15.
                args.DefineEquipEvent(0, "Ошибка памяти");
                args.DefineEquipEvent(1, "Ошибка таймера");
                args.DefineEquipEvent(2, "Не установлены часы");
                args.DefineEquipEvent(3, "Нет связи с ТDС");
                args.DefineEquipEvent(4, "Дефект питания");
                args.DefineEquipEvent(5, "Q > Qmax");
            }
        }
    }
}
