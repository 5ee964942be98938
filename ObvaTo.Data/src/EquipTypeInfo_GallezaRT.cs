/*
 * Describes a four-channel Modbus device type whose hourly archive stores raw frequencies that are
 * turned into pressure or flow values. The constructor registers the settings to read (version,
 * serial number and, for each channel, Fmin, Fmax, Pmin, Pmax and a unit name), the measure
 * parameters, the status-word event group and archive table 33818. OnProcessEquipSettingResponses
 * files each reply under its setting name, and OnCheckEquipSettings decides whether those settings
 * are complete. OnMakePresentEquipSettingsChanged parses them into a GallezaRTChannel array kept
 * under the "channels" key of args.Objects, which OnMakePresentRowBegin reads back to fill a row's
 * P, Qv or Qm column from its F column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data.Transport;
using static ObvaTo.Data.EquipSettingParam;

namespace ObvaTo.Data
{
    #region Class : EquipTypeInfo_GallezaRT

    public sealed class EquipTypeInfo_GallezaRT : EquipTypeInfoGallezaModbus
    {
        #region Constructors

        internal EquipTypeInfo_GallezaRT(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = @"Rt.dll";
            AllowProtocolMerge = true;

            DataBufferSize = 36;

            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                {3, new[]{new Range<int>(79,91), new Range<int>(137,148), new Range<int>(175,8311) } },
            });

            //--- Настройки

            EquipSettingParam settingParam;

            // The list keys are the version strings the device reports, and the values are display
            // labels. The three entries line up with groups 0, 1 and 2 from OnGetVersionGroup, so
            // the two should be kept in step.
            settingParam = DefineSettings(new EquipSettingParam(33820, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("GALLEZA 53.21.00.00", "53.21.00.00+");
            settingParam.values.Add("GALLEZA 53.21.00.17", "53.21.00.17+");
            settingParam.values.Add("GALLEZA 53.21.02.00", "53.21.02.xx");

            DefineSettings(new EquipSettingParam(33840, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Each channel i takes a block of six ids starting at 33700 + 6(i-1) and uses the
            // first four for Fmin, Fmax, Pmin and Pmax. Unit name ids step by two from 33800, so
            // channel 3 uses 33712 to 33715 and 33804. These offsets must match the switch in
            // OnProcessEquipSettingResponses.
            for (int i = 1; i <= 4; i++)
            {
                DefineSettings(new EquipSettingParam(33700 + ((i - 1) * 6), EquipSettingParamPurposeEnum.Equip, null,
                    string.Format("Fmin{0}", i), string.Format("Канал {0} - Fmin", i), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                DefineSettings(new EquipSettingParam(33701 + ((i - 1) * 6), EquipSettingParamPurposeEnum.Equip, null,
                    string.Format("Fmax{0}", i), string.Format("Канал {0} - Fmax", i), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                DefineSettings(new EquipSettingParam(33702 + ((i - 1) * 6), EquipSettingParamPurposeEnum.Equip, null,
                    string.Format("Pmin{0}", i), string.Format("Канал {0} - Pmin", i), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                DefineSettings(new EquipSettingParam(33703 + ((i - 1) * 6), EquipSettingParamPurposeEnum.Equip, null,
                    string.Format("Pmax{0}", i), string.Format("Канал {0} - Pmax", i), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

                DefineSettings(new EquipSettingParam(33800 + ((i - 1) * 2), EquipSettingParamPurposeEnum.Equip, null,
                    string.Format("MeasureUnitName{0}", i), string.Format("Канал {0} - Наименование размерности", i), EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            }

            //--- Теплообменные

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 33812, CommonParamEnum.DateTime));

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            // The status word is attached to the measure system rather than to a channel, and the
            // НС event group defined below names its bits in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 33813, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // Each channel gets P, Qv and Qm with id 0 instead of a register. In this file their
            // values come only from the archive columns that OnMakePresentRowBegin derives from F,
            // and only one of the three per channel, chosen by the channel's unit group.
            for (int i = 1; i <= 4; i++)
            {
                var measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem,
                    SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);
                DefineMeasureParam(new MeasureParam(measureChannel, "P" + i, 0, CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel, "Qv" + i, 0, CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(measureChannel, "Qm" + i, 0, CommonParamEnum.ExpenseWeight));
            }

            // События

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Таблицы

            DefineTable(new TableInfo(33818, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 768, 13));
        }

        #endregion Constructors

        #region Methods : Event handlers

        /// <summary>
        /// Builds the columns of archive 33818 in order: Time, then F, P, Qv and Qm for channels 1
        /// to 4, making 17 fields in all. Other tables are left untouched.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 33818)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                for (int i = 1; i <= 4; i++)
                {
                    // F is read as UInt16 and presented as Double in hertz. A raw 65535 is cleared
                    // later, in OnMakePresentRowBegin.
                    args.Fields.Add(new TableFieldInfo("F" + i, MeasureUnitTypeEnum.Hertz, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    // P, Qv and Qm have raw type None and are linked to the channel's measure
                    // parameters; OnMakePresentRowBegin is what writes into them.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qv" + i], "Qv" + i, MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.None, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qm" + i], "Qm" + i, MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.None, TableFieldDataType.Double));
                }
            }
        }

        /// <summary>
        /// For table 33818, turns the channel setting strings into one GallezaRTChannel per
        /// channel. A channel whose Fmin, Fmax, Pmin or Pmax is missing, unparsable or rejected by
        /// VspCommonHelper.IsGood stays null in the array. Its unit name is passed through without
        /// checks.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            if (args.Table.ParamId == 33818)
            {
                GallezaRTChannel[] equipSettings = new GallezaRTChannel[4];

                for (int i = 1; i <= 4; i++)
                {
                    string s;
                    float f1, f2, f3, f4;

                    // The conditions short-circuit left to right and reuse s for each lookup, so
                    // the constructor runs only when all four floats were assigned and accepted.
                    if ((s = args.EquipSettings["Fmin" + i]) != null && float.TryParse(s, out f1) && VspCommonHelper.IsGood(f1) &&
                        (s = args.EquipSettings["Fmax" + i]) != null && float.TryParse(s, out f2) && VspCommonHelper.IsGood(f2) &&
                        (s = args.EquipSettings["Pmin" + i]) != null && float.TryParse(s, out f3) && VspCommonHelper.IsGood(f3) &&
                        (s = args.EquipSettings["Pmax" + i]) != null && float.TryParse(s, out f4) && VspCommonHelper.IsGood(f4))
                    {
                        equipSettings[i - 1] = new GallezaRTChannel(f1, f2, f3, f4, args.EquipSettings["MeasureUnitName" + i]);
                    }
                }

                // The array is stored even when every entry is null, and OnMakePresentRowBegin
                // skips null entries.
                args.Objects["channels"] = equipSettings;
            }
        }

        /// <summary>
        /// For each row and channel, replaces a raw 65535 in F with null. Otherwise, where the
        /// channel has settings, distinct Fmin and Fmax and a non-blank unit name, it maps F
        /// linearly onto the Pmin..Pmax range, converts the result to the unit group's base unit
        /// and writes it into P, Qv or Qm.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            GallezaRTChannel[] equipSettings = null;
            object value;
            if (args.Objects.TryGetValue("channels", out value) && value.GetType() == typeof(GallezaRTChannel[]))
            {
                equipSettings = (GallezaRTChannel[])value;
            }

            for (int i = 1; i <= 4; i++)
            {
                PresentField presentField = args.Fields["F" + i];

                if (presentField.Value != null)
                {
                    // 65535, the UInt16 maximum, is treated as no reading: the field is blanked
                    // and no conversion follows for that channel.
                    if (Convert.ToUInt16(presentField.Value) == 65535)
                    {
                        presentField.Value = null;
                    }
                    else if (equipSettings != null && equipSettings[i - 1] != null && equipSettings[i - 1].Fmax != equipSettings[i - 1].Fmin &&
                        !equipSettings[i - 1].MeasureUnitName.IsNullOrWhiteSpace())
                    {
                        var measureUnit = MeasureUnitHelper.FindMeasureUnit(equipSettings[i - 1].MeasureUnitName, false);
                        // Unknown unit names, groups without a base unit and groups other than
                        // pressure, volume flow and mass flow all leave P, Qv and Qm untouched.
                        if (measureUnit != null && measureUnit.Group?.BaseMeasureUnit != null &&
                            (measureUnit.Group.Type == MeasureUnitGroupTypeEnum.Pressure ||
                            measureUnit.Group.Type == MeasureUnitGroupTypeEnum.VolumeExpense ||
                            measureUnit.Group.Type == MeasureUnitGroupTypeEnum.WeightExpense))
                        {
                            // v = Pmin + (Pmax - Pmin) * (F - Fmin) / (Fmax - Fmin), and the Fmax
                            // != Fmin test above keeps the divisor non-zero. With Fmin 500, Fmax
                            // 5000, Pmin 0, Pmax 10 and F 2750, this gives 10 * 2250 / 4500 + 0 =
                            // 5, in the channel's own unit.
                            double v = equipSettings[i - 1].Pmax - equipSettings[i - 1].Pmin;
                            v *= Convert.ToSingle(presentField.Value) - equipSettings[i - 1].Fmin;
                            v /= equipSettings[i - 1].Fmax - equipSettings[i - 1].Fmin;
                            v += equipSettings[i - 1].Pmin;

                            // Only one target column is written per channel, picked by the unit
                            // group. The value is first converted from the channel unit to the
                            // group's base unit.
                            if (measureUnit.Group.Type == MeasureUnitGroupTypeEnum.Pressure)
                            {
                                args.Fields["P" + i].Value = MeasureUnitHelper.Convert(v, measureUnit, measureUnit.Group.BaseMeasureUnit);
                            }
                            else if (measureUnit.Group.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                            {
                                args.Fields["Qv" + i].Value = MeasureUnitHelper.Convert(v, measureUnit, measureUnit.Group.BaseMeasureUnit);
                            }
                            else if (measureUnit.Group.Type == MeasureUnitGroupTypeEnum.WeightExpense)
                            {
                                args.Fields["Qm" + i].Value = MeasureUnitHelper.Convert(v, measureUnit, measureUnit.Group.BaseMeasureUnit);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bits 0 to 3 of НС report a break on channels 4 down to 1, in reverse order, and each is
        /// tied to its channel as a volume-flow sensor failure. Bits 4 to 7 carry text only.
        /// MeasureChannels.First throws if a number is absent, so these rely on the four channels
        /// created in the constructor.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "НС")
            {
                args.DefineEquipEvent(0, "Обрыв канала 4")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MeasureChannels.First(it => it.Number == 4));
                args.DefineEquipEvent(1, "Обрыв канала 3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MeasureChannels.First(it => it.Number == 3));
                args.DefineEquipEvent(2, "Обрыв канала 2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MeasureChannels.First(it => it.Number == 2));
                args.DefineEquipEvent(3, "Обрыв канала 1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MeasureChannels.First(it => it.Number == 1));

                args.DefineEquipEvent(4, "Тайм-аут часов");
                args.DefineEquipEvent(5, "Отказ EEPROM2");
                args.DefineEquipEvent(6, "Отказ EEPROM1");
                args.DefineEquipEvent(7, "Отказ м/с часов");
            }
        }

        /// <summary>
        /// Sorts a version into the groups behind the Version list. Parts 53, 21, 0 and below 17
        /// return 0; 53, 21, 0 and 17 or more return 1; 53, 21, 2 and anything return 2. Any other
        /// prefix or third part, or null parts, return -1. Indexing up to versions[3] requires four
        /// parts whenever the first two match.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versions = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (versions != null && versions[0] == 53 && versions[1] == 21)
            {
                if (versions[2] == 0)
                {
                    if (versions[3] < 17)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (versions[2] == 2)
                {
                    return 2;
                }
            }

            return -1;
        }

        /// <summary>
        /// Проверка настроек прибора
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are or-ed together, so one result can carry both NoVersion and NoSettings.
            // Only a missing Version is flagged here; its value is not matched against
            // OnGetVersionGroup.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (equipSettings["Version"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            string str;
            float f;
            for (int ch = 1; ch <= 4; ch++)
            {
                // Fmin and Fmax must parse and pass IsGood, Pmin and Pmax may also be the literal
                // "NaN", and the unit name only has to be present. The first failing channel sets
                // NoSettings and ends the loop, since later channels cannot change the result.
                if ((str = equipSettings["Fmin" + ch]) == null || !float.TryParse(str, out f) || VspCommonHelper.IsGood(f) == false ||
                    (str = equipSettings["Fmax" + ch]) == null || !float.TryParse(str, out f) || VspCommonHelper.IsGood(f) == false ||
                    (str = equipSettings["Pmin" + ch]) == null || (str != "NaN" && !(float.TryParse(str, out f) && VspCommonHelper.IsGood(f))) ||
                    (str = equipSettings["Pmax" + ch]) == null || (str != "NaN" && !(float.TryParse(str, out f) && VspCommonHelper.IsGood(f))) ||
                    (equipSettings["MeasureUnitName" + ch]) == null
                    )
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Получение данных с устройства - завершено
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is parsed and routed by ParamId, and ids not listed are ignored. Channel
            // settings are trimmed, and the channel number comes from the id: for 33714, (33714 -
            // 33702) / 6 + 1 = 3, which gives "Pmin3".
            foreach (RequestDef response in responses)
            {
                ResponseData responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 33820: // Версия
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 33840: // Заводской номер прибора
                        // The serial number goes into TempData rather than into a named setting.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 33700: // Каналы - Fmin
                    case 33706:
                    case 33712:
                    case 33718:
                        esProcessInfo.EquipSettingsInfo["Fmin" + ((response.ParamId - 33700) / 6 + 1)] = responseData.Values[0].Trim();
                        break;
                    case 33701: // Каналы - Fmax
                    case 33707:
                    case 33713:
                    case 33719:
                        esProcessInfo.EquipSettingsInfo["Fmax" + ((response.ParamId - 33701) / 6 + 1)] = responseData.Values[0].Trim();
                        break;
                    case 33702: // Каналы - Pmin
                    case 33708:
                    case 33714:
                    case 33720:
                        esProcessInfo.EquipSettingsInfo["Pmin" + ((response.ParamId - 33702) / 6 + 1)] = responseData.Values[0].Trim();
                        break;
                    case 33703: // Каналы - Pmax
                    case 33709:
                    case 33715:
                    case 33721:
                        esProcessInfo.EquipSettingsInfo["Pmax" + ((response.ParamId - 33703) / 6 + 1)] = responseData.Values[0].Trim();
                        break;

                    case 33800: // Каналы - размерность
                    case 33802:
                    case 33804:
                    case 33806:
                        // Unit name ids are two apart, so 33804 gives (33804 - 33800) / 2 + 1 = 3.
                        esProcessInfo.EquipSettingsInfo["MeasureUnitName" + ((response.ParamId - 33800) / 2 + 1)] = responseData.Values[0].Trim();
                        break;
                }
            }
        }

        #endregion Methods : Event handlers
    }

    #endregion Class : EquipTypeInfo_GallezaRT
}
