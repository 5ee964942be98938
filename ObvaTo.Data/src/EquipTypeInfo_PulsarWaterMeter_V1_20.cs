/*
 * Describes a Pulsar water-meter model whose archived volume is an integer in litres. Besides the
 * version and serial number, it reads two unit-code settings labelled as volume per disc turn and
 * counter overflow threshold. The check reports NoVersion unless the version is exactly "408", and
 * NoSettings if either unit code is missing. When settings change, a nonzero UnitCode2 replaces
 * MaxValue on the make-delta integrators. Table fields, events and setting responses are all
 * matched by the same 209xxx ids and names used in the constructor.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о средстве измерений: "Пульсар" (версия 1.20) в составе водомера
    /// ("Пульсар" ДС2R; ДС2iR;ДВС2R;ХВС2R; ХВС2iR;ВС2R; ВС2iR; ут водосчетчик, ППВ50 и т.д.)
    /// </summary>
    public class EquipTypeInfo_PulsarWaterMeter_V1_20 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Registration order matters. The status-word parameters must exist before their event
        /// groups index MeasureParams by name, and "V" must exist before OnDefineTable reads it.
        /// </summary>
        internal EquipTypeInfo_PulsarWaterMeter_V1_20(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки (чтение-запись)
            // -----------------------------
            DefineSettings(new EquipSettingParam(209000, EquipSettingParamPurposeEnum.All, null, "Version",
                       "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(209001, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                       "Заводской номер прибора"));
            // UnitCode1 and UnitCode2 are string-typed settings. OnCheckEquipSettings requires
            // both to be non-null, and OnMakePresentEquipSettingsChanged parses UnitCode2 as a
            // number.
            DefineSettings(new EquipSettingParam(209008, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                       "Объём на поворот диска", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(209009, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
                       "Порог переполнения счетчика", EquipSettingParamValueTypeEnum.String));

            // Схема
            // -----------------------------
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // Система измеряемых величин
            // -----------------------------
            const int MeasureSystem_IS_idx = 1;
            MeasureSystem MeasureSystem_IS = new MeasureSystem(MeasureSystem_IS_idx, "ИС");
            DefineMeasureSystem(MeasureSystem_IS);

            // Измеряемые параметры для измерительной системы
            // -----------------------------            
            DefineMeasureParam(new MeasureParam("Time", 209002, CommonParamEnum.DateTime));

            // Группа каналов измерений
            // -----------------------------
            // формируется по условиям: Общие параметры ИУ должны быть одинаковыми
            MeasureChannelGroup mChGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChGroup);

            // Канал измерений
            // -----------------------------
            MeasureChannel mCh_1 = new MeasureChannel(mChGroup, 1, string.Format("Канал {0}", 1), MeasureSystem_IS,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // The single channel accepts the hot-water in/out, cold-water and STV scheme types,
            // which matches the SchemeSystemType set above.
            DefineMeasureChannel(mCh_1);
            // Данные канала
            // ---
            DefineMeasureParam(new MeasureParam(mCh_1, "V", 209016, CommonParamEnum.Volume));

            // Измеряемые параметры для измерительной системы, имеющие свойства, одинаковые для всех каналов измерений
            // -----------------------------
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НС", 209012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The event group is created from the parameter registered on the previous line. Its
            // "НС" name is what OnGetEquipEvents tests with StartsWith.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НСнакоп", 209013, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));

            // Таблица для хранения данных 
            // -----------------------------
            var table = new TableInfo(209017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488);
            // The hourly, daily and monthly tables use ids 209017 to 209019, which OnDefineTable
            // matches to add their fields. The last argument differs per archive type: 1488, 160
            // and 24.
            DefineTable(table);

            table = new TableInfo(209018, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160);
            DefineTable(table);

            table = new TableInfo(209019, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24);
            DefineTable(table);
        }

        protected override int OnGetVersionGroup(string version)
        {
            // Null or whitespace gives -1 at once.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            const int VersionGroup_Default = 0;

            // Only the exact string "408" maps to group 0. Any other text, including padded forms
            // like " 408", returns -1.
            if (version == "408")
                return VersionGroup_Default;

            return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef resp in responses)
            {
                // Each response is parsed, and the first value is used for the four known ids.
                // Unknown ids are skipped.
                var data = ResponseData.Parse(resp);

                switch (resp.ParamId)
                {
                    case 209000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 209001:
                        // The serial number is kept in TempData, while the version and both unit
                        // codes below go through the settings indexer, where OnCheckEquipSettings
                        // reads the unit codes back.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 209008:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 209009:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                }
            }                
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // The loop builds the keys "UnitCode1" and "UnitCode2". A null value for either adds
            // NoSettings, which can combine with NoVersion. For example, version "408" with
            // UnitCode2 missing gives NoSettings only. A whitespace value is not null, so it
            // passes this check.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 209017:
                case 209018:
                case 209019:
                    {
                        // Таблица архивная ...
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                            new RealDeviceDataType(typeof(DateTime), 6)));

                        // The volume is stored as a double in litres and read from the device as
                        // an int through PulsarArchiveStructure(1). It is registered as a
                        // make-delta integrator with the ZeroValue_1_000_000_000 limit, which
                        // UnitCode2 may later replace.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(int), 4, 0, new PulsarArchiveStructure(1))), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                        break;
                    }
            }
        }

        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // UnitCode2 defaults to 0 when it is blank. It is also 0 when StringToDouble yields no
            // value, because GetValueOrDefault turns that into 0.
            double unitCode2 = 0;
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
                unitCode2 = StringHelper.StringToDouble(args.EquipSettings["UnitCode2"]).GetValueOrDefault();

            foreach (PresentIntegrator pi in args.Integrators)
            {
                // MaxValue changes only on make-delta integrators whose total field has
                // non-default settings, and only when unitCode2 is nonzero. For example, UnitCode2
                // "500000" sets MaxValue to 500000, while "" or "0" leave every integrator
                // unchanged.
                if (pi.Integrator.Type == TableIntegratorTypeEnum.MakeDelta &&
                    !VspCommonHelper.IsNullOrDefaultValue(pi.TotalField.Field.Settings) &&
                    unitCode2 != 0)
                {
                    pi.MaxValue = unitCode2;
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Both "НС" and "НСнакоп" start with "НС", so both status-word groups get this same
            // numbered list.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                // Event 1 is the only entry mapped to a common event type, LowBattery_Equip.
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Ошибка направления течения жидкости (обратный поток)");
                args.DefineEquipEvent(4, "Замкнут геркон");
                args.DefineEquipEvent(5, "Неисправность трансивера (радио)");
                args.DefineEquipEvent(6, "Неисправность часового кварца");
                // Event numbers jump from 6 to 8, so number 7 gets no event definition here.
                args.DefineEquipEvent(8, "Косвенно указывает на поднесенный магнит");
                args.DefineEquipEvent(9, "Косвенно указывает на снятие модуля с проливной части");
                args.DefineEquipEvent(10, "Слишком низкое значение добротности");
                args.DefineEquipEvent(11, "Ошибка счета связанная с дросселем");
                // Events 12 and 13 repeat the descriptions of events 10 and 11, so only the number
                // distinguishes these pairs.
                args.DefineEquipEvent(12, "Слишком низкое значение добротности");
                args.DefineEquipEvent(13, "Ошибка счета связанная с дросселем");
            }
        }

    }
}
