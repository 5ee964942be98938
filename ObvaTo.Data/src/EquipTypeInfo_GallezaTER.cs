/*
 * Describes a single-channel Modbus device type that reads current parameters only and defines no
 * archive table. The constructor sets connection types and register maps, then the settings to
 * read: version, serial number and three unit-code lists. It also sets up two status words with an
 * event group each, and one channel with forward volume, reverse volume and volume flow.
 * OnProcessEquipSettingResponses stores the replies, OnCheckEquipSettings requires a recognised
 * version and all three unit codes, and OnGetEquipEvents names the status bits.
 */
using System;
using System.Collections.Generic;
using ObvaTo;
using ObvaTo.Data.Transport;
using static ObvaTo.Data.EquipSettingParam;

namespace ObvaTo.Data
{
    #region Class : EquipTypeInfo_GallezaTER

    public sealed class EquipTypeInfo_GallezaTER : EquipTypeInfoGallezaModbus
    {
        #region Constructors

        internal EquipTypeInfo_GallezaTER(EquipTypeInfoSettings settings)
                : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;
            DriverFileName = @"Ter.dll";

            base.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            base.SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            AllowProtocolMerge = true;

            DataBufferSize = 180;

            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                { 4, new[] { 32800, 32804 } }
            });

            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                {3, new[]{new Range<int>(7,54), new Range<int>(56,56), new Range<int>(58,58), new Range<int>(60,60), new Range<int>(62,62), new Range<int>(64,64),
                    new Range<int>(71,88), new Range<int>(90,131), new Range<int>(149,152), new Range<int>(164,165), new Range<int>(168,168), new Range<int>(173,183),
                    new Range<int>(194,16383), new Range<int>(16387,16405), new Range<int>(16425,32773), new Range<int>(32780,49189), new Range<int>(49192,49193),
                    new Range<int>(49196,49197), new Range<int>(49200,49201), new Range<int>(49204,49205), new Range<int>(49208,49209), new Range<int>(49212,49361),
                    new Range<int>(49390,49391), new Range<int>(49396,49397), new Range<int>(49402,49429), new Range<int>(49460, 49463) } },
                {4, new[]{new Range<int>(1,20), new Range<int>(22,37), new Range<int>(39,44), new Range<int>(50,16383), new Range<int>(16390,16396), new Range<int>(16398,32791),
                    new Range<int>(32796,32797), new Range<int>(32816,32851), new Range<int>(32854,32855), new Range<int>(32866,49203), new Range<int>(49222,49223), new Range<int>(49226,49227) } },
            });

            //--- Настройки

            DefineSettings(new EquipSettingParam(47544, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 76.71.00.00", "76.71.xx.xx");
            // Unlike the version, the serial number is an Equip-only setting, and its reply is
            // kept in TempData.
            DefineSettings(new EquipSettingParam(47479, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

            EquipSettingParam settingParam;
            // Each unit list is keyed "1" and "2". The reply is raised by one before storage, so a
            // raw 0 for flow selects key "1" (л/мин) and a raw 1 selects "2" (м3/час).
            settingParam = DefineSettings(new EquipSettingParam(47427, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("1", "л/мин");
            settingParam.values.Add("2", "м3/час");

            settingParam = DefineSettings(new EquipSettingParam(47428, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("1", "м3");
            settingParam.values.Add("2", "л ");

            settingParam = DefineSettings(new EquipSettingParam(47429, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения сопротивления", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("1", "кОм");
            settingParam.values.Add("2", "Ом");

            //--- Теплообменные

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Both status words stand alone, attached to neither the measure system nor the
            // channel, and each feeds its own event group below.
            DefineMeasureParam(new MeasureParam("НС", 47510, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("ДопНС", 47511, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // События

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["ДопНС"], new EquipEventGroup("ДопНС", BitNumberStyleEnum.BitNumber));

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // The loop runs once and creates channel 1 only, whose scheme types leave out
            // Pressure.
            for (int i = 1; i <= 1; i++)
            {
                var measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);

                // Forward and reverse volume each carry both their direction and the general
                // Volume kind, while Gv is the volume flow.
                DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 47525, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 47527, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 47543, CommonParamEnum.ExpenseVolume));
            }
        }

        #endregion Constructors

        #region Methods : Event handlers

        /// <summary>
        /// НС names bits 0 to 7 and ДопНС names bits 0 to 6. None of these events gets a
        /// DefineMeaning, so they carry text only and are not tied to a channel. Other group names
        /// define nothing.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "НС")
            {
                args.DefineEquipEvent(0, "Ошибка токового выхода");
                args.DefineEquipEvent(1, "Зашкаливание входного сигнала");
                args.DefineEquipEvent(2, "Некорректный Кр по выходу 1");
                args.DefineEquipEvent(3, "Некорректный Кр по выходу 2");

                args.DefineEquipEvent(4, "Устойчивое зашкаливание входного сигнала");
                args.DefineEquipEvent(5, "Qt > Qmax");
                args.DefineEquipEvent(6, "Нет промера опоры, аппаратная неисправность");
                args.DefineEquipEvent(7, "Рабочий режим без инициализации (или разрушение баз данных)");
            }
            else if (args.EquipEventGroup.Name == "ДопНС")
            {
                args.DefineEquipEvent(0, "Флаг «Пустая труба» ");
                args.DefineEquipEvent(1, "Флаг «Проводимость вне диапазона»");
                args.DefineEquipEvent(2, "Флаг «Расход вне диапазона»");
                args.DefineEquipEvent(3, "Флаг «Расход меньше нижней уставки»");

                args.DefineEquipEvent(4, "Флаг «Расход больше верхней уставки»");
                args.DefineEquipEvent(5, "Флаг «Зашкаливание по входному усилителю»");
                args.DefineEquipEvent(6, "Флаг «Перегрев прибора (tвнутр. > tкрит.)»");
            }
        }

        /// <summary>
        /// Only the first two parts are checked: 76 and 71 give group 0 whatever follows, matching
        /// the single 76.71.xx.xx list entry. Anything else, or null parts, gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versions = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (versions != null && versions[0] == 76 && versions[1] == 71)
            {
                return 0;
            }

            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The version must fall into a known group, not merely be present, so an unrecognised
            // version also raises NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Any missing unit code sets NoSettings; the codes' values are not checked.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                // Replies with ids outside the switch are still parsed but then ignored.
                ResponseData responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 47427: // Единицы измерения расхода
                        // int.Parse throws FormatException on a non-numeric reply. Otherwise the
                        // code is raised by one, so a raw 0 becomes 1, the first key of the
                        // matching unit list. These three are written by numeric index 1 to 3,
                        // while the check reads them by name.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(responseData.Values[0]) + 1;
                        break;
                    case 47428: // Единицы измерения объема
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(responseData.Values[0]) + 1;
                        break;
                    case 47429: // Единицы измерения сопротивления
                        esProcessInfo.EquipSettingsInfo[3] = int.Parse(responseData.Values[0]) + 1;
                        break;

                    case 47479: // Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 47544: // Версия
                        // The version string is stored as received, without trimming.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }
            }
        }

        #endregion Methods : Event handlers
    }

    #endregion Class : EquipTypeInfo_GallezaTER
}
