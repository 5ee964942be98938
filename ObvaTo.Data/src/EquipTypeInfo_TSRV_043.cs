/*
 * Describes one device type to the surrounding framework. The constructor registers its connection
 * types, register maps, settings, measure systems, channels, parameters, event groups and archive
 * tables. The overrides below are hooks that process setting responses, shape archive rows and
 * turn raw values into labels. State is shared by name: parameters and channels stored in
 * MeasureParams and MeasureChannels are looked up again by string key in the hooks, and the field
 * names created in OnDefineTable are the keys the two row hooks read and write, so a rename must
 * be made everywhere at once. OnMakePresentRowBegin packs the Статизм parts and the accumulated
 * times into one 80-bit array whose bit numbers match the events OnGetEquipEvents names.
 * OnMakePresentRowEnd derives per-system time fields from the Tраб delta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device-type descriptor. All of its configuration is registered in the constructor
    /// through the inherited Define and Set calls. Every override in the class then reads those
    /// registrations back, either by parameter id or by name string.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_043 : EquipTypeInfoGallezaModbus
    {
        #region " Constructor "

        /// <summary>
        /// Order matters here. The measure params "Стат" and "Статизм" must be defined before
        /// DefineEquipEventGroup looks them up by name. The six channels must be defined before
        /// OnGetEquipEvents builds its dictionary from MeasureChannels. Being internal, the
        /// constructor can only be called from inside this assembly, with settings handed straight
        /// to the base class.
        /// </summary>
        internal EquipTypeInfo_TSRV_043(EquipTypeInfoSettings settings) : base(settings)
        {
            // The two capability flags are combined with bitwise OR, so this type advertises both
            // parameter reading and archive reading. The measure params and tables defined further
            // down are what back those two capabilities.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "Tsrv043.dll";
            // Both the connection type and the connection group type below are registered with
            // ConnectionTypeCaseEnum.All rather than for a single case.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All);

            AllowProtocolMerge      = true;
            DataBufferSize          = 248;

            // Only key 4 is populated. It holds twenty addresses spaced four apart: 32772 + 4 × 19
            // = 32848. Every one of them falls in the gap 32768–32851, which NotExistRegisters
            // leaves open for key 4 between its ranges 16464–32767 and 32852–32853.
            Group4Registers = new ReadOnlyDictionary<Int32, Int32[]>(new Dictionary<Int32, Int32[]>
            {
                { 4, new Int32[] {
                    32772, 32776, 32780, 32784, 32788, 32792, 32796, 32800, 32804, 32808,
                    32812, 32816, 32820, 32824, 32828, 32832, 32836, 32840, 32844, 32848
                }}
            });

            // Address ranges listed per key, 3 and 4, each as a start and end bound. Within each
            // key the ranges are written in ascending order and do not overlap. A new register
            // address added for this device type has to stay outside the ranges of its key, or it
            // falls inside a block declared as not existing.
            NotExistRegisters = new ReadOnlyDictionary<Int32, Range<Int32>[]>(new Dictionary<Int32, Range<Int32>[]>
            {
                { 3, new []
                    {
                        new Range<int>(29, 29),
                        new Range<int>(57, 58),
                        new Range<int>(64, 65),
                        new Range<int>(84, 89),
                        new Range<int>(100, 103),
                        new Range<int>(110, 114),
                        new Range<int>(125, 125),
                        new Range<int>(148, 149),
                        new Range<int>(156, 156),
                        new Range<int>(163, 167),
                        new Range<int>(180, 180),
                        new Range<int>(195, 195),
                        new Range<int>(200, 200),
                        new Range<int>(209, 209),
                        new Range<int>(216, 216),
                        new Range<int>(221, 221),
                        new Range<int>(228, 228),
                        new Range<int>(235, 235),
                        new Range<int>(240, 240),
                        new Range<int>(245, 16383),
                        new Range<int>(16387, 16403),
                        new Range<int>(16406, 16406),
                        new Range<int>(16413, 16418),
                        new Range<int>(16423, 16435),
                        new Range<int>(16446, 32767),
                        new Range<int>(32770, 32771),
                        new Range<int>(32806, 49151),
                        new Range<int>(49182, 49191),
                        new Range<int>(49230, 49231),
                        new Range<int>(49244, 49245),
                        new Range<int>(49250, 49251),
                        new Range<int>(49256, 49257),
                        new Range<int>(49262, 49263),
                        new Range<int>(49288, 49289),
                        new Range<int>(49298, 49299),
                        new Range<int>(49348, 49371),
                        new Range<int>(49392, 49393),
                        new Range<int>(49406, 49407),
                        new Range<int>(49424, 49425),
                    }
                },
                { 4, new []
                    {
                        new Range<int>(13, 13),
                        new Range<int>(50, 70),
                        new Range<int>(72, 88),
                        new Range<int>(98, 16383),
                        new Range<int>(16387, 16387),
                        new Range<int>(16419, 16419),
                        new Range<int>(16421, 16421),
                        new Range<int>(16427, 16430),
                        new Range<int>(16434, 16460),
                        new Range<int>(16464, 32767),
                        new Range<int>(32852, 32853),
                        new Range<int>(32860, 32861),
                        new Range<int>(32864, 32865),
                        new Range<int>(32868, 32869),
                        new Range<int>(32872, 32933),
                        new Range<int>(32950, 49151),
                        new Range<int>(49184, 49185),
                        new Range<int>(49202, 49209),
                        new Range<int>(49310, 49457),
                        new Range<int>(49468, 49469),
                        new Range<int>(49478, 49479),
                        new Range<int>(49504, 49505),
                    }
                }
            });

            #region " Equip Settings "

            // DefineSettings returns the parameter it registers, which is how the two version
            // strings can be appended to its value list. Both strings contain the marker substring
            // that OnGetVersionGroup searches for, so either choice yields version group 0.
            DefineSettings(new EquipSettingParam(76503, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add
                         (
                             "Galleza TSRV-043 76.30.05.00",
                             "TSRV-043 76.30.04/05.xx"
                         );
            // The serial number response is written into TempData by
            // OnProcessEquipSettingResponses, not into the settings indexer. OnCheckEquipSettings
            // never inspects it.
            DefineSettings(new EquipSettingParam(76504, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Ids 76506 through 76509 are marked read-only. OnProcessEquipSettingResponses stores
            // their responses under Version1 and UnitCode1 to UnitCode3.
            DefineSettings(new EquipSettingParam(76506, EquipSettingParamPurposeEnum.All, null, "Version1", "Версия модуля", EquipSettingParamValueTypeEnum.String)).ReadOnly   = true;
            DefineSettings(new EquipSettingParam(76507, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Цифровой идентификатор")).ReadOnly                                  = true;
            DefineSettings(new EquipSettingParam(76508, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "КС базы калибровочных параметров")).ReadOnly                     = true;
            DefineSettings(new EquipSettingParam(76509, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "КС базы настроечных параметров")).ReadOnly                      = true;
            // 76510 and 76511 stay writable. The same two ids are reused below for the
            // ContractTime and ContractDay measure params. The response handler maps them to
            // UnitCode4 and UnitCode5 by subtracting 76507 and adding 1.
            DefineSettings(new EquipSettingParam(76510, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час"));
            DefineSettings(new EquipSettingParam(76511, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день"));

            #endregion

            #region " Константы для объявления параметров измерений "

            // Scheme system types are combined as a flag union. Each of the six flags enables one
            // kind of system scheme for this device type.
            SchemeSystemType = SchemeSystemTypeEnum.SO |
                               SchemeSystemTypeEnum.GVS |
                               SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.Refill |
                               SchemeSystemTypeEnum.SV |
                               SchemeSystemTypeEnum.STV;

            // Register id tables read as array[n - 1] in the loops below. Their lengths set the
            // loop guards: three entries for per-system quantities, six for per-channel M, V, Gm
            // and Gv, five for t and four for P. The per-system Qтс ids 77390–77392 are followed
            // by 77393, and the Mтс ids 77386–77388 by 77389; both of those next ids are used for
            // the sum system.
            var regQtcN = new int[] { 77390, 77391, 77392 };
            var regMtcN = new int[] { 77386, 77387, 77388 };
            var regMN = new int[] { 77380, 77381, 77382, 77383, 77384, 77385 };
            var regVN = new int[] { 77374, 77375, 77376, 77377, 77378, 77379 };
            // Only five temperature registers are listed. Channel 6 therefore gets no t param,
            // which the i <= 5 guard in the channel loop enforces.
            var regTN = new int[] { 77305, 77306, 77307, 77308, 77309 }; //Не используется вход 6
            var regPN = new int[] { 77324, 77325, 77326, 77327 };
            var regGmN = new int[] { 77360, 77361, 77362, 77363, 77364, 77365 };
            var regGvN = new int[] { 77348, 77349, 77350, 77351, 77352, 77353 };

            #endregion

            #region " Group 1 Measure params "

            // Время
            DefineMeasureParam(new MeasureParam("Time", 76505, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));

            // Контрактное время
            DefineMeasureParam(new MeasureParam("ContractTime", 76510, CommonParamEnum.ContractTime));

            // Контрактное день
            DefineMeasureParam(new MeasureParam("ContractDay", 76511, CommonParamEnum.ContractDay));

            // КС
            DefineMeasureParam(new MeasureParam("КС", 76509, CommonParamEnum.CrcSettings));

            // КСПО
            DefineMeasureParam(new MeasureParam("КСПО", 76507, CommonParamEnum.CrcSoftware));
 
            // КСК
            DefineMeasureParam(new MeasureParam("КСК", 76508, CommonParamEnum.CrcCalibration));

            // Tхв удал
            DefineMeasureParam(new MeasureParam("tхв.удал", 76888, CommonParamEnum.SetDataTemperatureColdWater));

            // Ppxв удал
            DefineMeasureParam(new MeasureParam("Pхв.удал", 76914, CommonParamEnum.SetDataPressureColdWater));

            // часы работы
            DefineMeasureParam(new MeasureParam("Tраб", 77201, CommonParamGroupEnum.TimeWork).SetIsNoDefault());

            // ТЭП, время отказа по питанию
            DefineMeasureParam(new MeasureParam("Тэп", CommonParamEnum.TimeIdlePowerLack));

            // Температура ХВ
            DefineMeasureParam(new MeasureParam("tхв", 77315, CommonParamEnum.TemperatureColdWater));

            // Давление ХВ
            DefineMeasureParam(new MeasureParam("Pхв", 77328, CommonParamEnum.PressureColdWater));

            // Tпит отказа по питанию
            DefineMeasureParam(new MeasureParam("Tпит", CommonParamEnum.TimeExternalPowerLack));

            //стат
            DefineMeasureParam(new MeasureParam("Стат", CommonParamEnum.StatusWord));

            //Статизм
            DefineMeasureParam(new MeasureParam("Статизм", 77400, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

            #endregion

            #region " System 1, 2, 3, 4ут, 4 Measure params "

            // Declared before the loop but assigned only after it, so it always holds the sum
            // system, numbered 4.
            MeasureSystem msSum = null;
            // Creates systems ТС1 to ТС3, each numbered by i. For example, i = 2 reads Qтс from
            // regQtcN[1] = 77391 and Mтс from regMtcN[1] = 77387.
            for (int i = 1; i <= 3; i++)
            {
                // Системы
                var msI = new MeasureSystem(i, string.Format("ТС{0}", i));
                DefineMeasureSystem(msI);
                DefineMeasureParam(new MeasureParam(msI, "Qтс" + i, regQtcN[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(msI, "Mтс" + i, regMtcN[i - 1], CommonParamGroupEnum.WeightConsumed));
                // Траб_штат, Тф and Тош carry no register id. Their values are computed per row by
                // OnMakePresentRowEnd from other fields.
                DefineMeasureParam(new MeasureParam(msI, "Траб_штат" + i, CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(msI, "Тф" + i, CommonParamGroupEnum.TimeIdleFailure));
                DefineMeasureParam(new MeasureParam(msI, "Тош" + i, CommonParamGroupEnum.TimeIdle));
                // Each system gets four consecutive Tнс numbers, from 1 + (i − 1) × 4 to 4 + (i −
                // 1) × 4. So i = 1 gives Tнс1–Tнс4, i = 2 gives Tнс5–Tнс8 and i = 3 gives
                // Tнс9–Tнс12. OnMakePresentRowEnd relies on exactly this grouping when it
                // subtracts and adds them per system.
                DefineMeasureParam(new MeasureParam(msI, "Tнс" + (1 + (i - 1) * 4), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(msI, "Tнс" + (2 + (i - 1) * 4), CommonParamGroupEnum.TimeReverseMoreDirect));
                DefineMeasureParam(new MeasureParam(msI, "Tнс" + (3 + (i - 1) * 4), CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(msI, "Tнс" + (4 + (i - 1) * 4), CommonParamGroupEnum.TimeGLessGmin));
                // Tотк1 to Tотк3 are created here per system. Their names are read back by
                // OnDefineTable and by both row hooks.
                DefineMeasureParam(new MeasureParam(msI, "Tотк" + i, CommonParamGroupEnum.TimeIdleSensorFailure));
            }
            // The sum system takes number 4. Its mass and energy ids are the ones that directly
            // follow the per-system arrays.
            msSum = new MeasureSystem(4, "ТС сум");
            DefineMeasureSystem(msSum);
            DefineMeasureParam(new MeasureParam(msSum, "Mсум", 77389, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(msSum, "Qсум", 77393, CommonParamGroupEnum.ThermalEnergyConsumed));
            // The names end in 4 so that OnDefineTable's loop over 1..4 finds a Траб_штат, Тф and
            // Тош param for this system as well.
            DefineMeasureParam(new MeasureParam(msSum, "Траб_штат" + 4, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(msSum, "Тф" + 4, CommonParamGroupEnum.TimeIdleFailure));
            DefineMeasureParam(new MeasureParam(msSum, "Тош" + 4, CommonParamGroupEnum.TimeIdle));
            // Tоткс has no numeric suffix. It is read by this exact name in OnDefineTable, in
            // OnMakePresentRowBegin (as bit 57) and in OnMakePresentRowEnd (for the ТС4 fields).
            DefineMeasureParam(new MeasureParam(msSum, "Tоткс", CommonParamGroupEnum.TimeIdle));

            #endregion

            #region " Group 1, Channels 1-6 "

            // Группы каналов для групповой настройки
            var mcg1 = new MeasureChannelGroup(1, "Группа каналов 1", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // The single channel group is flagged AllowDifferentChannels, and all six channels
            // below are placed in it.
            DefineMeasureChannelGroup(mcg1);

            // Каналы
            MeasureChannel mc = null;
            // Channel numbers 1 to 6 are created here. OnGetEquipEvents later uses them as
            // dictionary keys to attach Статизм events to the right channel.
            for (int i = 1; i <= 6; i++)
            {
                // Each channel accepts the same set of scheme channel types, so any input can be
                // assigned to supply, return, hot water, refill, cold water or the other listed
                // roles.
                mc = new MeasureChannel(mcg1, i,
                                        string.Format("Канал {0}", i),
                                        SchemeChannelTypeEnum.SO_in,
                                        SchemeChannelTypeEnum.SO_out,
                                        SchemeChannelTypeEnum.SO_out_rev,
                                        SchemeChannelTypeEnum.GVS_in,
                                        SchemeChannelTypeEnum.GVS_out,
                                        SchemeChannelTypeEnum.Refill,
                                        SchemeChannelTypeEnum.HVS,
                                        SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mc);

              
                // Every channel has M, V, Gm and Gv, read from the six-entry arrays at index i −
                // 1. For example, channel 3 uses regMN[2] = 77382.
                DefineMeasureParam(new MeasureParam(mc, "M" + i, regMN[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, "V" + i, regVN[i - 1], CommonParamEnum.Volume));
                // The guard keeps regTN[5] from being read; that index is past the end of the
                // five-entry array and would throw IndexOutOfRangeException. It also matches
                // OnDefineTable's t1..t5 loop and the temperature events, which only cover inputs
                // 1 to 5.
                if (i <= 5)
                    DefineMeasureParam(new MeasureParam(mc, "t" + i, regTN[i - 1], CommonParamEnum.Temperature));
                // Pressure exists only on channels 1–4. This matches regPN's four entries, the
                // P1..P4 table fields and pressure events 39–50.
                if (i <= 4)
                    DefineMeasureParam(new MeasureParam(mc, "P" + i, regPN[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mc, "Gm" + i, regGmN[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mc, "Gv" + i, regGvN[i - 1], CommonParamEnum.ExpenseVolume));
            }

            #endregion

            #region " Point groups "

            // The indexer lookups need "Стат" and "Статизм" to have been defined in the group 1
            // section above. The group names given here are the strings OnGetEquipEvents compares
            // against, so the two must stay identical.
            DefineEquipEventGroup(MeasureParams["Стат"], new EquipEventGroup("Стат", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Статизм"], new EquipEventGroup("Статизм", BitNumberStyleEnum.BitNumber));

            #endregion

            #region " Tables "
            // The hour, day and month archives are time-keyed. Their ids 76500–76502 are exactly
            // the ones OnDefineTable checks before adding fields. Apart from the archive type,
            // they differ only in their counts and in the last argument, 0, 1 or 2.
            DefineTable(new TableInfo(76500, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 163, 0));
            DefineTable(new TableInfo(76501, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 163, 1));
            // The index-keyed chronological table defined next has an id that OnDefineTable does
            // not test for, so that hook adds no fields to it.
            DefineTable(new TableInfo(76502, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 163, 2));

            // Хронологический архив
            DefineTable(new TableInfo(77401, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1700, 16));
            #endregion

            #region " Algorithm calc params "
            // Row length is set to 0 for the archive-row length calculation.
            AlgorithmCalcLengthArchiveRow = 0;
            // The version and the serial number are both resolved with the Modbus algorithm. Each
            // uses a two-element position array, and the two arrays differ only in their second
            // element.
            VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            VersionPositions = new int[] { 0xFF, 0x00 };

            SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            SerialNumberPositions = new int[] {0xFF, 0x01};
            #endregion
        }

        #endregion

        #region " Public methods "

        /// <summary>
        /// Returns group 0 when the string contains the marker substring that both listed versions
        /// share, and −1 otherwise. String.Contains(string) is an ordinal, case-sensitive match. So
        /// "TSRV-043 76.30.04/05.xx" gives 0, while a lower-case spelling of the same marker gives
        /// −1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Contains is only reached for strings the StringHelper check lets through. Any
            // rejected input falls straight through to the −1 return.
            if (!StringHelper.IsNullOrWhiteSpace(version))
                if (version.Contains("TSRV-043")) return 0;
            return -1;
        }

        /// <summary>
        /// Starts from Ok, and each failed check ORs in a flag. The result can therefore carry
        /// NoVersion and NoSettings together. Repeated failures of the same kind add nothing beyond
        /// their single flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = (EquipSettingsCheckResultEnum.Ok);

            // версия ПО
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]))
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // The second version test reads the Version property rather than the "Version" indexer
            // used above. Both tests OR in the same NoVersion flag.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // как минимум необходимо иметь эти настройки
            if (equipSettings["UnitCode1"] == null ||
                equipSettings["UnitCode2"] == null ||
                equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null ||
                equipSettings["UnitCode5"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            //Проверка настроек контрактного часа и дня
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // The value at index 4 is accepted only from 0 to 23 and the value at index 5 only
            // from 1 to 28, both inclusive. For example, 29 at index 5 or 24 at index 4 adds
            // NoSettings.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Returns the accumulated flags. Ok is returned only when none of the checks above
            // added a flag.
            return result;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is kept. The switch is on ParamId; ids
        /// not listed are skipped without error. The ids match those registered through
        /// DefineSettings in the constructor.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 76503:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 76504:
                        // The serial number goes into TempData, unlike the other settings, which
                        // go through the EquipSettingsInfo indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                    case 76506:
                        esProcessInfo.EquipSettingsInfo["Version1"] = responseData.Values[0];
                        break;

                    case 76507:
                    case 76508:
                    case 76509:
                    case 76510:
                    case 76511:
                        // Maps the five consecutive ids onto UnitCode names by offset. 76507 −
                        // 76507 + 1 gives UnitCode1, 76509 gives UnitCode3, and 76511 gives
                        // UnitCode5. So the contract hour and day arrive as UnitCode4 and
                        // UnitCode5, which OnCheckEquipSettings requires to be present.
                        esProcessInfo.EquipSettingsInfo["UnitCode" + (response.ParamId - 76507 + 1)] = responseData.Values[0];
                        break;
                }
            }
        }

        #endregion

        #region " Event processors "

        /// <summary>
        /// Builds the field list for the three time-keyed archives only. Fields are appended in the
        /// order of the calls, through four kinds of definition: delta integrators, plain converted
        /// fields, accumulated totals and event pairs. The field names used here are the keys the
        /// two row hooks index args.Fields with, so a missing or renamed field would break their
        /// lookups.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int tableIndex = args.Table.ParamId;

            if ((tableIndex == 76500) ||
                (tableIndex == 76501) ||
                (tableIndex == 76502))
            {
                // Time comes first. The Tраб delta defined right after it, in seconds, is the
                // integrator that OnMakePresentRowEnd finds by checking whether the delta field's
                // text contains "Tраб".
                args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

                // Интеграторы
                // Архивные параметры, интегрирование, используем старое значение при ошибке
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"],"Tраб", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_UInt32);

                // Volumes and masses per channel are integrated as deltas: raw UInt32 in, Double
                // out, in liters and kilograms. Each passes the same ZeroValue_1_000_000_000
                // constant to DefineMakeDelta.
                for (int i = 1; i <= 6; i++)
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                for (int i = 1; i <= 6; i++)
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                // Per-system and sum masses, and below them energies, use Int32 as the raw type,
                // unlike the UInt32 channel values above.
                for (int i = 1; i <= 3; i++)
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mсум"], "Mсум", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                for (int i = 1; i <= 3; i++)
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qсум"], "Qсум", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                // интегральные
                for (int i = 1; i <= 5; i++)
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                // Temperatures t1..t5 and tхв are divided by 100 after reading. For example, a raw
                // 6525 becomes 65.25 °C.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                // Pressures P1..P4 and Pхв are divided by the ZeroValue_10_000 constant to give
                // MegaPascal.
                for (int i = 1; i <= 4; i++)
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.UInt32, TableFieldDataType.Double));

                // аккумулируемые
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                // Tакт5 and Tакт6 have no measure param, because the constructor defines none
                // under those names. They exist only as table fields, and OnMakePresentRowBegin
                // turns them into bits 52 and 53.
                args.DefineMakeTotal(new TableFieldInfo("Tакт5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo("Tакт6", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк1"], "Tотк1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк2"], "Tотк2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк3"], "Tотк3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tоткс"], "Tоткс", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                // Only Tнс1 to Tнс12 exist as measure params, so TryGetValue leaves measureParam
                // null for 13 to 22 instead of throwing. All 22 fields are still created, which
                // keeps OnMakePresentRowBegin's lookups of every Tнс name working.
                for (int i = 1; i <= 22; i++)
                {
                    MeasureParam measureParam = null;
                    MeasureParams.TryGetValue("Tнс" + i, out measureParam);
                    args.DefineMakeTotal(new TableFieldInfo(measureParam, "Tнс" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double));
                }

                // стат, статизм, часы работы в моменте
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Стат"], "Стат", TableFieldDataType.UInt32, TableFieldDataType.UInt32));
                // Статизм1 to Статизм7 are raw UInt32 inputs with target type None.
                // OnMakePresentRowBegin copies them into bytes 0–6 of the combined Статизм array.
                for (int i = 1; i <= 7; i++)
                    args.Fields.Add(new TableFieldInfo("Статизм" + i, TableFieldDataType.UInt32, TableFieldDataType.None));
                // The combined Статизм field is a 10-byte array event pair. Its value is the array
                // OnMakePresentRowBegin writes, or null.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Статизм"], "Статизм", TableFieldDataType.None, new TableFieldDataType(typeof(byte[]), 10)));
                // These fields have source type None, so no raw value is read into them.
                // OnMakePresentRowEnd computes all twelve of them, plus Тэп defined below, for
                // every row it handles.
                for (int i = 1; i <= 4; i++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Траб_штат" + i], "Траб_штат" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тф" + i], "Тф" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тош" + i], "Тош" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
                }
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тэп"], "Тэп", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
            }
        }

        /// <summary>
        /// Assembles the 10-byte Статизм value. Bytes 0–6 come from the seven raw parts. After
        /// that, bits 51 to 79 are set for every accumulated time that is positive. If any input
        /// needed is null, the whole field is written as null.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Ten bytes give 80 bits, which is enough for the highest bit set below: 51 + 28 = 79.
            byte[] newstatizm = new byte[10];

            // Интернет статизм
            for (int i = 1; i <= 7; i++)
                if (args.Fields["Статизм" + i].Value != null)
                    newstatizm[i - 1] = (byte)((uint)args.Fields["Статизм" + i].Value);
                else
                {
                    // One missing part makes the whole array null. The break stops the copy, and
                    // the later stage is skipped because of the null check that follows.
                    newstatizm = null;
                    break;
                }

            // The bit stage runs only when all seven raw parts were present.
            if (newstatizm != null)
            {
                //*Часы работы типовых устройств защиты.
                var KeyLst = new List<string>
                {
                    "Tпит",
                    "Tакт5",
                    "Tакт6",
                    "Tотк1",
                    "Tотк2",
                    "Tотк3",
                    "Tоткс",
                };
                // Appends Tнс1..Tнс22 to the seven fixed keys, for 29 in all. The list order fixes
                // the bit numbers. Index n maps to bit 51 + n: Tпит→51, Tакт5→52, Tакт6→53,
                // Tотк1–3→54–56, Tоткс→57, Tнс1→58 and Tнс22→79. These are the same numbers
                // OnGetEquipEvents names.
                for (int n = 1; n <= 22; n++)
                {
                    KeyLst.Add("Tнс" + n);
                }

                for (int n = 0; n < KeyLst.Count; n++)
                {
                    if (args.Fields[KeyLst[n]].Value != null)
                    {
                        // Any value above zero sets the bit, and zero leaves it as it was. For
                        // example, Tнс3 = 2 sets bit 60.
                        if (Convert.ToDouble(args.Fields[KeyLst[n]].Value) > 0)
                        {
                            // SetBit returns the array, which is assigned back so the next
                            // iteration sees the accumulated bits.
                            newstatizm = SystemMessageHelper.SetBit(newstatizm, 51 + n, true);
                        }
                    }
                    else
                    {
                        // A null accumulated time discards everything, including the bytes already
                        // copied from the raw parts.
                        newstatizm = null;
                        break;
                    }
                }

            }

            // Writes either the completed array or null. It is written in both cases, so no stale
            // value from an earlier row survives here.
            args.Fields["Статизм"].Value = newstatizm;
        }

        /// <summary>
        /// Derives per-system time fields from the Tраб delta rounded up to a whole minute, written
        /// in seconds as Tactualisation. Траб_штат subtracts each system's Tнс and Tотк times; Тф
        /// adds the Tотк time to the system's second Tнс. Тэп is the part of the row time span
        /// beyond Tactualisation, and Тош adds Тэп to the same Tнс and Tотк sums. Тэп is assigned
        /// before the Тош block because Тош reads it.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            //Часы работы, действительные значения в архивные записи
            var integratorTraboth = args.Integrators.Find(IT => IT.DeltaField.ToString().Contains("Tраб"));
            // Holds the Tраб delta after rounding up to a multiple of 60.
            double Tactualisation;  //кол-во интересующих минут
            byte Stat1;

            // With no Tраб integrator or no delta, all thirteen derived fields are set to null and
            // the method stops.
            if (integratorTraboth == null || integratorTraboth.DeltaValue == null)
            {
                args.Fields["Траб_штат1"].Value = null;
                args.Fields["Тош1"].Value = null;
                args.Fields["Тф1"].Value = null;

                args.Fields["Траб_штат2"].Value = null;
                args.Fields["Тош2"].Value = null;
                args.Fields["Тф2"].Value = null;

                args.Fields["Траб_штат3"].Value = null;
                args.Fields["Тош3"].Value = null;
                args.Fields["Тф3"].Value = null;

                args.Fields["Траб_штат4"].Value = null;
                args.Fields["Тош4"].Value = null;
                args.Fields["Тф4"].Value = null;

                args.Fields["Тэп"].Value = null;
                return;
            }

            // A null Tраб field returns without touching the derived fields, unlike the branch
            // above, which nulls them.
            if (args.Fields["Tраб"].Value == null)
            {
                return;
            }

            // время актализации
            Tactualisation = Convert.ToDouble(integratorTraboth.DeltaValue);
            // Rounds up to the next multiple of 60. For example, 3601 % 60 = 1, so 60 − 1 + 3601 =
            // 3660. A value of 3600 stays as it is, and 30 becomes 60.
            if ((Tactualisation % 60) > 0)
                Tactualisation = 60 - Tactualisation % 60 + Tactualisation;

            // Convert.ToByte(object) returns 0 for null, so a missing Стат value counts as no
            // flags set.
            Stat1 = Convert.ToByte(args.Fields["Стат"].Value);
            // 0x80 is bit 7, which OnGetEquipEvents names as an archive record checksum error for
            // the Стат group. On that bit the method returns before writing any derived field, so
            // they keep the values they had.
            if ((Stat1 & 0x80) > 0) return;

            // ТС1 uses Tнс1–Tнс4 and Tотк1. If any of them is null, Траб_штат1 becomes null
            // instead of being computed from partial inputs.
            if (args.Fields["Tнс1"].Value == null ||
                args.Fields["Tнс2"].Value == null ||
                args.Fields["Tнс3"].Value == null ||
                args.Fields["Tнс4"].Value == null ||
                args.Fields["Tотк1"].Value == null)
            {
                args.Fields["Траб_штат1"].Value = null;
            }
            else
            {
                // Example: Tactualisation 3660, Tнс1..4 = 10, 0, 5 and 0, and Tотк1 = 45. That
                // gives 3660 − 60 = 3600. A result below zero is clamped to 0.0.
                args.Fields["Траб_штат1"].Value = Tactualisation -
                                                  Convert.ToDouble(args.Fields["Tнс1"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс2"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс3"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс4"].Value) -
                                                  Convert.ToDouble(args.Fields["Tотк1"].Value);
                if (Convert.ToDouble(args.Fields["Траб_штат1"].Value) < 0)
                    args.Fields["Траб_штат1"].Value = 0.0;
            }

            // ТС2 follows the same rule with Tнс5–Tнс8 and Tотк2.
            if (args.Fields["Tнс5"].Value == null ||
                args.Fields["Tнс6"].Value == null ||
                args.Fields["Tнс7"].Value == null ||
                args.Fields["Tнс8"].Value == null ||
                args.Fields["Tотк2"].Value == null)
            {
                args.Fields["Траб_штат2"].Value = null;
            }
            else
            {
                args.Fields["Траб_штат2"].Value = Tactualisation -
                                                  Convert.ToDouble(args.Fields["Tнс5"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс6"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс7"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс8"].Value) -
                                                  Convert.ToDouble(args.Fields["Tотк2"].Value);
                if (Convert.ToDouble(args.Fields["Траб_штат2"].Value) < 0)
                    args.Fields["Траб_штат2"].Value = 0.0;
            }

            // ТС3 follows the same rule with Tнс9–Tнс12 and Tотк3.
            if (args.Fields["Tнс9"].Value == null ||
                args.Fields["Tнс10"].Value == null ||
                args.Fields["Tнс11"].Value == null ||
                args.Fields["Tнс12"].Value == null ||
                args.Fields["Tотк3"].Value == null)
            {
                args.Fields["Траб_штат3"].Value = null;
            }
            else
            {
                args.Fields["Траб_штат3"].Value = Tactualisation -
                                                  Convert.ToDouble(args.Fields["Tнс9"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс10"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс11"].Value) -
                                                  Convert.ToDouble(args.Fields["Tнс12"].Value) -
                                                  Convert.ToDouble(args.Fields["Tотк3"].Value);
                if (Convert.ToDouble(args.Fields["Траб_штат3"].Value) < 0)
                    args.Fields["Траб_штат3"].Value = (0.0);
            }

            // The sum system has no Tнс fields, so ТС4 subtracts only Tоткс. Next, Тэп is set to
            // RowTimeSpan.TotalSeconds − Tactualisation when the span is non-zero and at least
            // that large, otherwise to 0. For example, a 3600 s span with 3540 gives 60, while
            // 3600 with 3660 gives 0.
            if (args.Fields["Tоткс"].Value == null)
            {
                args.Fields["Траб_штат4"].Value = null;
            }
            else
            {
                args.Fields["Траб_штат4"].Value = Tactualisation -
                                                  Convert.ToDouble(args.Fields["Tоткс"].Value);
                if (Convert.ToDouble(args.Fields["Траб_штат4"].Value) < 0)
                    args.Fields["Траб_штат4"].Value = 0.0;
            }

            // Time span
            args.Fields["Тэп"].Value = args.RowTimeSpan != TimeSpan.Zero && args.RowTimeSpan.TotalSeconds >= Tactualisation
                ? args.RowTimeSpan.TotalSeconds - Tactualisation
                : (double?) 0;

            // Общее время отказов Tотк1
            if (args.Fields["Tнс2"].Value == null ||
                args.Fields["Tотк1"].Value == null)
            {
                // Тф1 adds Tотк1 and Tнс2. Tнс2 is the second Tнс of system 1, defined with the
                // TimeReverseMoreDirect group. Systems 2 and 3 use their second Tнс as well, Tнс6
                // and Tнс10, following 2 + (i − 1) × 4.
                args.Fields["Тф1"].Value = null;
            }
            else
            {
                args.Fields["Тф1"].Value = Convert.ToDouble(args.Fields["Tотк1"].Value) +
                                           Convert.ToDouble(args.Fields["Tнс2"].Value);
                if (Convert.ToDouble(args.Fields["Тф1"].Value) < 0)
                    args.Fields["Тф1"].Value = 0.0;
            }

            // Общее время отказов Tотк2
            if (args.Fields["Tнс6"].Value == null ||
                args.Fields["Tотк2"].Value == null)
            {
                args.Fields["Тф2"].Value = null;
            }
            else
            {
                args.Fields["Тф2"].Value = Convert.ToDouble(args.Fields["Tотк2"].Value) +
                                           Convert.ToDouble(args.Fields["Tнс6"].Value);
                if (Convert.ToDouble(args.Fields["Тф2"].Value) < 0)
                    args.Fields["Тф2"].Value = 0.0;
            }

            // Общее время отказов Tотк3
            if (args.Fields["Tнс10"].Value == null ||
                args.Fields["Tотк3"].Value == null)
            {
                args.Fields["Тф3"].Value = null;
            }
            else
            {
                args.Fields["Тф3"].Value = Convert.ToDouble(args.Fields["Tотк3"].Value) +
                                           Convert.ToDouble(args.Fields["Tнс10"].Value);
                if (Convert.ToDouble(args.Fields["Тф3"].Value) < 0)
                    args.Fields["Тф3"].Value = (0.0);
            }

            // Tотк - отказ ТС
            if (args.Fields["Tоткс"].Value == null)
            {
                args.Fields["Тф4"].Value = null;
            }
            else
            {
                // For the sum system, Тф4 is Tоткс copied as a double.
                args.Fields["Тф4"].Value = Convert.ToDouble(args.Fields["Tоткс"].Value);
                if (Convert.ToDouble(args.Fields["Тф4"].Value) < 0)
                    args.Fields["Тф4"].Value = 0.0;
            }

            // Time span
            if (args.Fields["Tнс1"].Value == null ||
                args.Fields["Tнс2"].Value == null ||
                args.Fields["Tнс3"].Value == null ||
                args.Fields["Tнс4"].Value == null ||
                args.Fields["Tотк1"].Value == null)
            {
                // Тош1 needs the same five inputs as Траб_штат1. Тэп is never null at this point,
                // so only those inputs can make Тош1 null.
                args.Fields["Тош1"].Value = null;
            }
            else
            {
                // Example: Тэп 60, plus Tнс1..4 = 10, 0, 5 and 0, plus Tотк1 = 45, gives 120.
                args.Fields["Тош1"].Value = Convert.ToDouble(args.Fields["Тэп"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс1"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс2"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс3"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс4"].Value) +
                                            Convert.ToDouble(args.Fields["Tотк1"].Value);

                if (Convert.ToDouble(args.Fields["Тош1"].Value) < 0)
                    args.Fields["Тош1"].Value = 0.0;
            }

            // Тош2 follows the same rule with Tнс5–Tнс8 and Tотк2 added to Тэп.
            if (args.Fields["Tнс5"].Value == null ||
                args.Fields["Tнс6"].Value == null ||
                args.Fields["Tнс7"].Value == null ||
                args.Fields["Tнс8"].Value == null ||
                args.Fields["Tотк2"].Value == null)
            {
                args.Fields["Тош2"].Value = null;
            }
            else
            {
                args.Fields["Тош2"].Value = Convert.ToDouble(args.Fields["Тэп"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс5"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс6"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс7"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс8"].Value) +
                                            Convert.ToDouble(args.Fields["Tотк2"].Value);
                if (Convert.ToDouble(args.Fields["Тош2"].Value) < 0)
                    args.Fields["Тош2"].Value = 0.0;
            }

            // Тош3 follows the same rule with Tнс9–Tнс12 and Tотк3 added to Тэп.
            if (args.Fields["Tнс9"].Value == null ||
                args.Fields["Tнс10"].Value == null ||
                args.Fields["Tнс11"].Value == null ||
                args.Fields["Tнс12"].Value == null ||
                args.Fields["Tотк3"].Value == null)
            {
                args.Fields["Тош3"].Value = null;
            }
            else
            {
                args.Fields["Тош3"].Value = Convert.ToDouble(args.Fields["Тэп"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс9"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс10"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс11"].Value) +
                                            Convert.ToDouble(args.Fields["Tнс12"].Value) +
                                            Convert.ToDouble(args.Fields["Tотк3"].Value);
                if (Convert.ToDouble(args.Fields["Тош3"].Value) < 0)
                    args.Fields["Тош3"].Value = (0.0);
            }

            if (args.Fields["Tоткс"].Value == null)
            {
                args.Fields["Тош4"].Value = null;
            }
            else
            {
                // Тош4 is Тэп plus Tоткс, since the sum system has no Tнс fields.
                args.Fields["Тош4"].Value = Convert.ToDouble(args.Fields["Тэп"].Value) + Convert.ToDouble(args.Fields["Tоткс"].Value);
                if (Convert.ToDouble(args.Fields["Тош4"].Value) < 0)
                    args.Fields["Тош4"].Value = (0.0);
            }
        }

        /// <summary>
        /// Names the bits of the two event groups registered in the constructor, chosen by group
        /// name. Any other group name gets no events from this method.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            //---------События---------
            if (args.EquipEventGroup.Name == "Стат")
            {
                // Стат uses bits 0–7. Only bits 2, 3 and 4 get a common meaning attached; the rest
                // are named only.
                args.DefineEquipEvent(0, "Сброс накопленных значений");
                args.DefineEquipEvent(1, "Ошибка накопленных значений при рестарте");
                args.DefineEquipEvent(2, "Ошибка параметров при рестарте")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(3, "Режим Сервис")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(4, "Режим Настройка")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(5, "Перевод времени");
                args.DefineEquipEvent(6, "Пустая запись");
                args.DefineEquipEvent(7, "Ошибка контрольной суммы архивной записи");
            }
            else if (args.EquipEventGroup.Name == "Статизм")
            {
                // The dictionary is keyed by channel Number. ToDictionary throws ArgumentException
                // on duplicate keys, and the constructor creates channels 1–6 exactly once each,
                // so mc[1]..mc[6] all resolve.
                var mc = MeasureChannels.ToDictionary(it => it.Number);

                // Per-input bit layout in blocks of six: 0–5 input failure, 6–11 frequency
                // exceeded, 12–17 flow above maximum, 18–23 flow below minimum. Temperature uses
                // blocks of five, 24–28, 29–33 and 34–38. Pressure uses blocks of four, 39–42,
                // 43–46 and 47–50. Each event is linked to the matching channel.
                for (var i = 1; i <= 6; i++)
                {
                    args.DefineEquipEvent(i - 1, $"Сбой входа {i}")
                        .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc[i]);
                    args.DefineEquipEvent(6 + (i - 1), $"Превышение частоты входа {i}")
                        .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc[i]);
                    args.DefineEquipEvent(12 + (i - 1), $"Расход {i} выше метрологического максимума")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc[i]);
                    args.DefineEquipEvent(18 + (i - 1), $"Расход {i} ниже метрологического минимума")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mc[i]);
                    if (i <= 5)
                    {
                        args.DefineEquipEvent(24 + (i - 1), $"Сбой измерений температуры {i}")
                            .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mc[i]);
                        args.DefineEquipEvent(29 + (i - 1), $"Температура {i} выше верхней уставки")
                            .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, mc[i]);
                        args.DefineEquipEvent(34 + (i - 1), $"Температура {i} ниже нижней уставки")
                            .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, mc[i]);
                    }
                    if (i <= 4)
                    {
                        args.DefineEquipEvent(39 + (i - 1), $"Сбой измерений давления {i}")
                            .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mc[i]);
                        args.DefineEquipEvent(43 + (i - 1), $"Давление {i} выше верхней уставки")
                            .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, mc[i]);
                        args.DefineEquipEvent(47 + (i - 1), $"Давление {i} ниже нижней уставки")
                            .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, mc[i]);
                    }
                }
                // Bits 51–53 and 57 correspond to Tпит, Tакт5, Tакт6 and Tоткс, which
                // OnMakePresentRowBegin sets from positive accumulated times.
                args.DefineEquipEvent(51, "Отсутствие внешнего питания");
                args.DefineEquipEvent(52, "Активный уровень входа 5");
                args.DefineEquipEvent(53, "Активный уровень входа 6");
                args.DefineEquipEvent(57, "Останов накопления по ТС4");

                // Bits 54–56 follow Tотк1–Tотк3. 58 + 4(i − 1) to 61 + 4(i − 1) give bits 58–69,
                // one per Tнс1 to Tнс12. For example, i = 3 gives 66–69.
                for (var i = 1; i <= 3; i++)
                {
                    args.DefineEquipEvent(54 + (i - 1), $"Останов накопления/отказ датчиков по ТС {i}");
                    args.DefineEquipEvent(58 + 4 * (i - 1), $"Возникновение НС1 по {i}");
                    args.DefineEquipEvent(59 + 4 * (i - 1), $"Возникновение НС2 по {i}");
                    args.DefineEquipEvent(60 + 4 * (i - 1), $"Возникновение НС3 по {i}");
                    args.DefineEquipEvent(61 + 4 * (i - 1), $"Возникновение НС4 по {i}");
                }

                // Bits 70–79 are the positions OnMakePresentRowBegin fills from Tнс13 to Tнс22.
                for (var i = 1; i <= 10; i++)
                {
                    args.DefineEquipEvent(70 + (i - 1), $"Возникновение С{i}");
                }

            }
        }

        /// <summary>
        /// Attaches a display form to device parameter ids, either as a fixed label list
        /// (DefineValues) or as a function from the raw value string to text (DefineFunc). The
        /// functions call byte.Parse or ushort.Parse, which throw FormatException or
        /// OverflowException on non-numeric or out-of-range text.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            args.Define(76410)
                .DefineValues("ч:мин", "0,01 ч");
            args.Define(76411);
            args.Define(new[] { 76412, 76513 })
                .DefineValues("1200 бит/с", "2400 бит/с", "4800 бит/с");

            // Bits 0–2 plus one give the ПР number, and bit 3 picks the formula. For example, "9"
            // = 0b1001 gives nPR 2 with bit 3 set, producing "Мтс4ут*h2". "1" gives nPR 2 with bit
            // 3 clear, producing "Мтс4ут*(h2-hхв)".
            args.Define(76414)
                .DefineFunc(value =>
                {
                    var b = byte.Parse(value);
                    var nPR = (b & 0b111) + 1;
                    return ((b >> 3) & 0b1) switch
                    {
                        0 => $"Мтс4ут*(h{nPR}-hхв)",
                        1 => $"Мтс4ут*h{nPR}",
                        _ => value
                    };
                });

            args.Define(new[] { 76416, 76417, 76418, 76419, 76420, 76421 })
                .DefineValues("отключена", "включена");

            args.Define(76422)
                .DefineValues("не используются", "используются");

            args.Define(new[] { 76423, 76424, 76425, 76426, 76427, 76428, 76429, 76430, 76431, 76438, 76439, 76440, 76441, 76442, 76443 })
                .DefineValues("не используются", "по датам", "по ТС1", "по ТС2", "по ТС3", "по ТС4");

            args.Define(new[] { 76432, 76433, 76434, 76435, 76436, 76437 })
                .DefineValues("Gv=0, стоп расч.", "Gv=Gv.дог.");

            args.Define(new[] { 76444, 76445, 76446, 76447 })
                .DefineValues("E=0, Gm.тс=0, стоп расч.", "E=E.дог., Gm.тс=Gm.тс.дог.");

            // The tuple form gives explicit numeric codes with their labels instead of a plain
            // list. That is what allows the negative codes used for the next three ids.
            args.Define(76448)
                .DefineValues
                    (
                        (0, "не используются"),
                        (1, "по датам"),
                        (2, "по датам, Gобр"),
                        (3, "по Gобр")
                    );

            // The three ids after this one accept codes pointing back to earlier systems: −1 for
            // ТС1 here, down to −3 for ТС3 at 76451. 76451 also offers fewer positive choices than
            // the others.
            args.Define(76449)
                .DefineValues
                    (
                        (-1, "по ТС1"),
                        (0, "не используются"),
                        (1, "по датам"),
                        (2, "по датам, Gобр"),
                        (3, "по Gобр")
                    );

            args.Define(76450)
                .DefineValues
                    (
                        (-2, "по ТС2"),
                        (-1, "по ТС1"),
                        (0, "не используются"),
                        (1, "по датам"),
                        (2, "по датам, Gобр"),
                        (3, "по Gобр")
                    );

            args.Define(76451)
                .DefineValues
                    (
                        (-3, "по ТС3"),
                        (-2, "по ТС2"),
                        (-1, "по ТС1"),
                        (0, "не используются"),
                        (1, "по датам")
                    );

            args.Define(new[] { 76492, 76493, 76494, 76495, 76496 })
                .DefineValues("зима", "лето");

            // Codes 0–20 describe the calculation state of a value, and each label quotes the
            // indicator text shown with it. The same table serves three consecutive ids and 77394.
            args.Define(new[] { 76497, 76498, 76499, 77394 })
                .DefineValues
                    (
                        (0, "вычисления не проведены (\"..\")"),
                        (1, "вычисления отключены (\"..(откл)\")"),
                        (2, "вычисления отключены, установлено договорное значение (\"-(дог)\")"),
                        (3, "вычисления отключены, установлено удалённое значение (\"-(удал)\")"),
                        (4, "вычисления отключены, установлено договорное сезонное значение (\"-(дог.с)\")"),
                        (5, "нулевое значение (\"0\")"),
                        (6, "вычисления в норме (\"+\")"),
                        (7, "значение не выше отсечки (\"!(<=отс)\")"),
                        (8, "значение ниже ну (\"!(<ну)\")"),
                        (9, "значение выше ву (\"!(>ву)\")"),
                        (10, "значение установлено на нм (\"(нм)\")"),
                        (11, "значение ниже нм (\"!(<нм)\")"),
                        (12, "значение выше вм (\"(>вм)\")"),
                        (13, "ошибки измерений, значение установлено на дог (\"Д(дог)\")"),
                        (14, "предупреждения у исходных значений (\"!\")"),
                        (15, "измеренное значение ниже нм, значение недействительно (\"!!(<нм)\")"),
                        (16, "измеренное значение выше вм, значение недействительно (\"!!(>вм)\")"),
                        (17, "отсутствие электропитания, значение недействительно (\"!!(Э)\")"),
                        (18, "обрыв контура тока, значение недействительно (\"!!(обрыв)\")"),
                        (19, "сбой АЦП, значение недействительно (\"!!(АЦП)\")"),
                        (20, "ошибка измерений, значение недействительно (\"!!\")")
                    );

            args.Define(76515)
                .DefineValues("нет управления", "однонаправленное", "двунаправленное");

            args.Define(76516)
                .DefineValues("прямое", "модемное");

            args.Define(76517)
                .DefineValues("нет автоответа");

            args.Define(new[] { 76518, 76519, 76520, 76521, 76522 })
                .DefineValues("не используется", "используется для воды(диапазон 0..+180 °C)", "используется для воздуха(диапазон: - 50..+180 °C)");

            args.Define(new[] { 76523, 76524, 76525, 76526, 76527 })
                .DefineValues("Pt100", "100П", "Pt500", "500П", "Pt1000", "1000П");

            args.Define(new[] { 76528, 76529, 76530, 76531, 76532 })
                .DefineValues("t=0, стоп расч.", "t=t.дог");

            args.Define(76533)
                .DefineValues("договорное", "удалённое", "договорное сезонное", "t1", "t2", "t3", "t4", "t5");

            args.Define(new[] { 76534, 76535, 76536, 76537, 76538, 76562, 76563, 76564, 76565 })
                .DefineValues("T", "M1", "M2", "M3", "M4", "M5/M2", "M6/M4", "Mтс1", "Mтс2", "Mтс3", "Mтс4");

            args.Define(new[] { 76539, 76566 })
                .DefineValues("T");

            args.Define(new[] { 76540, 76541, 76542, 76543 })
                .DefineValues("не используется", "используется");

            args.Define(new[] { 76544, 76545, 76546, 76547 })
                .DefineValues("абсолютное", "избыточное (к атмосферному)");

            args.Define(new[] { 76548, 76549, 76550, 76551 })
                .DefineValues("0 - 5", "0 - 20", "4 - 20");

            args.Define(new[] { 76552, 76553, 76554, 76555 })
                .DefineValues("работа", "ошибка");

            args.Define(new[] { 76556, 76557, 76558, 76559 })
                .DefineValues("P=0, стоп расч.", "P=P.дог");

            args.Define(76560)
                .DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4");

            args.Define(76561)
                .DefineValues("договорное", "удалённое");

            args.Define(new[] { 76567, 76568, 76569, 76570, 76571 })
                .DefineValues("0, стоп расч.", "по ti, P1", "по ti, P2", "по ti, P3", "по ti, P4", "по ti, Pхв");

            args.Define(new[] { 76572, 76573, 76574, 76575, 76576, 76577 })
                .DefineValues("низкий", "высокий");

            args.Define(new[] { 76578, 76579, 76580, 76581 })
                .DefineValues("не используется", "импульсы ПР");

            args.Define(76582)
                .DefineValues("не используется", "импульсы ПР", "логический", "направление G2", "сигнал отсутствия (питания) ПР", "сигнал пустой трубы (нулевого расхода)");

            args.Define(76583)
                .DefineValues("не используется", "импульсы", "логический", "направление G4", "сигнал отсутствия (питания) ПР", "сигнал пустой трубы (нулевого расхода)");

            args.Define(new[] { 76584, 76585, 76586, 76587, 76588, 76589 })
                .DefineValues("работа", "ошибка");

            args.Define(new[] { 76590, 76591, 76592, 76593 })
                .DefineValues("10 Гц", "100 Гц");

            // Bits 0–3 each add one ПР name. For example, 5 gives "для ПР1, ПР3", while 0, or any
            // value with only bits 4–7 set, gives "не используется".
            args.Define(new[] { 76596, 76597, 76598, 76599 })
                .DefineFunc(value =>
                {
                    var b = byte.Parse(value);
                    var list = new List<string>();

                    if (SystemMessageHelper.HasBit(b, 0))
                        list.Add("ПР1");
                    if (SystemMessageHelper.HasBit(b, 1))
                        list.Add("ПР2");
                    if (SystemMessageHelper.HasBit(b, 2))
                        list.Add("ПР3");
                    if (SystemMessageHelper.HasBit(b, 3))
                        list.Add("ПР4");

                    if (list.Count <= 0)
                        return "не используется";

                    return "для " + string.Join(", ", list);
                });

            args.Define(new[] { 76600, 76601, 76602, 76603, 76604, 76605 })
                .DefineValues("плотность 1", "плотность 2", "плотность 3", "плотность 4", "плотность 5", "плотность хв");

            args.Define(new[] { 76606, 76607, 76608 })
                .DefineValues("баланс масс отключён", "стандартное условие: Gпод < Gобр < Gпод * Кпр", "полное условие: Gпод / Кпр < Gобр < Gпод * Кпр");

            args.Define(new[] { 76609, 76610, 76611 })
                .DefineValues("не задан", "СО", "ГВ", "СО + ГВ", "подпитка");

            args.Define(76612)
                .DefineValues("не задан Σ", "СО Σ", "ГВ Σ", "СО + ГВ Σ", "утечки");

            args.Define(new[] { 76613, 76614, 76615 })
                .DefineValues("=Mподача", "=Mобрат.", "=Mсредн.");

            args.Define(new[] { 76616, 76617, 76618, 76620, 76621, 76622, 76624, 76625, 76626 })
                .DefineValues("отключён", "включён");

            args.Define(new[] { 76619, 76623, 76627 })
                .DefineValues("отключён", "включён", "включен зимой");

            args.Define(new[] { 76628, 76629, 76630, 76631, 76632, 76633, 76634, 76635, 76636, 76637 })
                .DefineValues("отключена", "включена");

            args.Define(new[] { 76640, 76641, 76642, 76648, 76649, 76650 })
                .DefineValues("запись: нет операции", "запись: запуск");

            args.Define(76643)
                .DefineValues("отключён", "включён");

            args.Define(76645)
                .DefineValues("дисплей включён; запись: нет операции", "дисплей отключён; запись: отключение дисплея");

            args.Define(76646)
                .DefineValues("питание дисплея включено, для отключения дисплея передаётся команда дисплею", "для отключения снимается питание дисплея");

            args.Define(new[] { 76651, 76653, 76655, 76657, 76659, 76661 })
                .DefineValues("Gv=0, стоп расч.", "Gv=Gv.изм, требуется счёт времени НС в ТС", "Gv=Gv.дог, требуется счёт времени НС в ТС");

            args.Define(new[] { 76652, 76654, 76656, 76658, 76660, 76662 })
                .DefineValues("Gv=0, стоп расч.", "Gv=Gv.изм, требуется счёт времени НС в ТС", "Gv=Gv.нм, требуется счёт времени НС в ТС", "Gv=Gv.дог, требуется счёт времени НС в ТС");

            args.Define(76663)
                .DefineValues((1, "включен"));

            args.Define(76665)
                .DefineValues("МПа", "кгс/см2", "бар");
            args.Define(76666)
                .DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
            args.Define(76667)
                .DefineValues("имп./л", "имп./м3");
            args.Define(76668)
                .DefineValues("м3/ч", "л/мин.");

            args.Define(76669)
                .DefineValues("т/ч", "кг/мин.");

            args.Define(76670)
                .DefineValues("м3", "л");

            args.Define(76671)
                .DefineValues("т", "кг");

            args.Define(76672)
                .DefineValues("Гкал/ч", "ГДж/ч", "МВт");

            args.Define(76673)
                .DefineValues("Гкал", "ГДж", "МВт*ч");

            args.Define(76674)
                .DefineValues("кДж/кг", "МДж/т", "ккал/кг", "Мкал/т");

            args.Define(76675)
                .DefineValues("т/м3", "кг/м3", "кг/л");

            args.Define(new[] { 76676, 76677 })
                .DefineValues("запись разрешена", "запись запрещена");

            // Formats the low byte before the high byte, each as two digits. For example, 0x0C05 =
            // 3077 gives "05.12".
            args.Define(new[] { 76704, 76705, 77404, 77405 })
                .DefineFunc(strValue =>
                {
                    var value = ushort.Parse(strValue);
                    var valueLo = value & 0xFF;
                    var valueHi = (value >> 8) & 0xFF;

                    return $"{valueLo:00}.{valueHi:00}";
                });

            args.Define(new[] { 76706, 76707, 76708, 76709, 76710, 76711 })
                .DefineValues("отключен", "включен");

            // Decodes a 16-bit field: operation in bits 0–2, MTC in bits 3–5 plus one, MTCsrc in
            // bits 6–8 plus one, numberN in bits 9–11 plus one, numberNsrc in bits 12–14 plus one,
            // and the sign in bit 15, where 0 means '-'. For example, 513 = 1 + (1 << 9) gives
            // operation 1, MTC 1 and numberN 2, producing "M1*h2".
            args.Define(new[] { 76712, 76713, 76714 })
                .DefineFunc(value =>
                {
                    var bits = ushort.Parse(value);

                    var operationNumber = bits & 7;
                    var MTC             = ((bits >> 3) & 7) + 1;
                    var MTCsrc          = ((bits >> 6) & 7) + 1;
                    var numberN         = ((bits >> 9) & 7) + 1;
                    var numberNsrc      = ((bits >> 12) & 7) + 1;
                    var sign            = ((bits >> 15) & 1) == 0 ? '-' : '+';

                    // Operation values 0–7 each have an arm, since three bits cannot exceed 7.
                    // Only operations 4–7 use the sign and the second mass.
                    return operationNumber switch
                    {
                        0 => $"0",
                        1 => $"M{MTC}*h{numberN}",
                        2 => $"M{MTC}*(h{numberN}-hхв)",
                        3 => $"M{MTC}*(h{numberN}-h{numberNsrc})",
                        4 => $"M{MTC}*h{numberN}{sign}M{MTCsrc}*h{numberNsrc}",
                        5 => $"M{MTC}*(h{numberN}-hхв){sign}M{MTCsrc}*(h{numberNsrc}-hхв)",
                        6 => $"(M{MTC}{sign}M{MTCsrc})*h{numberN}",
                        7 => $"(M{MTC}{sign}M{MTCsrc})*(h{numberN}-hхв)",
                        _ => value
                    };
                });
            // For each of Qтс1–3, a set low bit (0–2) gives '+' and takes precedence over the
            // matching high bit (8–10), which gives '-'. For example, 258 has bit 8 and bit 1 set,
            // giving "-Qтс1+Qтс2". A value with none of these bits gives "0".
            args.Define(76715)
                .DefineFunc(strValue =>
                {
                    var value = ushort.Parse(strValue);
                    var s = "";

                    if (SystemMessageHelper.HasBit(value, 0)) s += "+Qтс1";
                    else
                    if (SystemMessageHelper.HasBit(value, 8)) s += "-Qтс1";

                    if (SystemMessageHelper.HasBit(value, 1)) s += "+Qтс2";
                    else
                    if (SystemMessageHelper.HasBit(value, 9)) s += "-Qтс2";

                    if (SystemMessageHelper.HasBit(value, 2)) s += "+Qтс3";
                    else
                    if (SystemMessageHelper.HasBit(value, 10)) s += "-Qтс3";

                    if (s == "")
                        s = "0";

                    return s;
                });

            // Decodes a condition word: variable kind in bits 0–1, first parameter in bits 2–5,
            // comparison in bits 6–8, constant operation in bits 9–10, second parameter in bits
            // 11–13. For example, 0 gives "t1 < K", and 2560 = (1 << 9) | (1 << 11) gives "t1 < K
            // + t2".
            args.Define(new[] { 76716, 76717, 76718, 76719, 76720, 76721, 76722, 76723, 76724, 76725 })
                .DefineFunc(strValue =>
                {
                    var bit = ushort.Parse(strValue);

                    int variable = bit & 3;
                    int parameterNumber1 = (bit >> 2) & 0b1111;
                    int logicOperation = (bit >> 6) & 0b111;
                    int constOperation = (bit >> 9) & 0b11;
                    int parameterNumber2 = (bit >> 11) & 0b111;


                    string paramName1 = string.Empty;
                    string paramName2 = string.Empty;

                    switch (variable)
                    {
                        case 0:
                            // Parameter numbers above the per-kind range fall to a shared name.
                            // Temperatures 0–4 give t1–t5, otherwise tхв. Pressures 0–3 give
                            // P1–P4, otherwise Pхв. Flows 0–5 give Gm1–Gm6, and 6 upward give
                            // Gmтс(n − 5), so 6 gives Gmтс1. Energy always gives Eтс(n + 1).
                            paramName1 = parameterNumber1 <= 4 ? "t" + (parameterNumber1 + 1) : "tхв";
                            paramName2 = parameterNumber2 <= 4 ? "t" + (parameterNumber2 + 1) : "tхв";
                            break;

                        case 1:
                            paramName1 = parameterNumber1 <= 3 ? "P" + (parameterNumber1 + 1) : "Pхв";
                            paramName2 = parameterNumber2 <= 3 ? "P" + (parameterNumber2 + 1) : "Pхв";
                            break;

                        case 2:
                            paramName1 = parameterNumber1 <= 5 ? "Gm" + (parameterNumber1 + 1) : "Gmтс" + (parameterNumber1 - 5);
                            paramName2 = parameterNumber2 <= 5 ? "Gm" + (parameterNumber2 + 1) : "Gmтс" + (parameterNumber2 - 5);
                            break;

                        case 3:
                            paramName1 = "Eтс" + (parameterNumber1 + 1);
                            paramName2 = "Eтс" + (parameterNumber2 + 1);
                            break;
                    }

                    string constValue = string.Empty;
                    // Comparison codes 6 and 7 have no case, so constValue stays empty and the
                    // text has two spaces before K.
                    switch (logicOperation)
                    {
                        case 0: constValue = "<"; break;
                        case 1: constValue = "<="; break;
                        case 2: constValue = "="; break;
                        case 3: constValue = "<>"; break;
                        case 4: constValue = ">="; break;
                        case 5: constValue = ">"; break;
                    }

                    string result = paramName1 + " " + constValue + " K";

                    // Constant operations 0 and 3 append nothing, so the second parameter name is
                    // computed but not shown.
                    switch (constOperation)
                    {
                        case 1: result += " + " + paramName2; break;
                        case 2: result += " * " + paramName2; break;
                    }

                    return result;
                });

            args.Define(76980)
                .DefineValues("Работа", "Сервис", "Настройка");

            args.Define(new[] { 76982, 76983, 76984, 76985, 76986 })
                .DefineValues("ПТ не используется", "норма", "сопротивление ниже диапазона", "сопротивление выше диапазона", "разрыв контура тока термосопротивления", "сбой АЦП измерений температуры");

            args.Define(new[] { 76987, 76988, 76989, 76990, 76991, 76992, 76997, 76998, 76999, 77000, 77001, 77002, 77003, 77004, 77005, 77006, 77007, 77008, 77025, 77026, 77027, 77028 })
                .DefineValues("значение недействительно", "значение действительно");

            args.Define(new[] { 76993, 76994, 76995, 76996 })
                .DefineValues("ПД не используется", "норма", "ток ниже диапазона", "ток выше диапазона", "нет внешнего питания");

            args.Define(new[] { 77009, 77010, 77011, 77012, 77013, 77014 })
                .DefineValues("вход не используется для расхода", "расход ниже отсечки", "норма", "расход ниже метрологического минимума", "расход выше метрологического максимума", "нет(питания) ПР");

            // Bit 0 reports whether the volumetric flow is valid and bit 1 whether the mass flow
            // is valid. For example, 1 gives valid volumetric flow and invalid mass flow.
            args.Define(new[] { 77015, 77016, 77017, 77018, 77019, 77020 })
                .DefineFunc(strValue =>
                {
                    var value = byte.Parse(strValue);

                    return $"значение объемного преобразованного расхода {(SystemMessageHelper.HasBit(value, 0) ? "" : "не")}действительно; " +
                           $"значение массового расхода {(SystemMessageHelper.HasBit(value, 1) ? "" : "не")}действительно";
                });

            // Only bit 1 is read here, so bit 0 has no effect on the text for these four ids.
            args.Define(new[] { 77021, 77022, 77023, 77024 })
                .DefineFunc(strValue =>
                {
                    var value = byte.Parse(strValue);

                    return $"значение массового расхода {(SystemMessageHelper.HasBit(value, 1) ? "" : "не")}действительно";
                });

            // Same scheme as 76715, extended to M1–M6, with '+' bits 0–5 taking precedence over
            // '-' bits 8–13. For example, 513 has bits 0 and 9 set, giving "+M1-M2". Zero gives
            // "0".
            args.Define(77402)
                .DefineFunc(strValue =>
                {
                    var value = ushort.Parse(strValue);
                    var s = "";

                    if (SystemMessageHelper.HasBit(value, 0)) s += "+M1";
                    else
                    if (SystemMessageHelper.HasBit(value, 8)) s += "-M1";

                    if (SystemMessageHelper.HasBit(value, 1)) s += "+M2";
                    else
                    if (SystemMessageHelper.HasBit(value, 9)) s += "-M2";

                    if (SystemMessageHelper.HasBit(value, 2)) s += "+M3";
                    else
                    if (SystemMessageHelper.HasBit(value, 10)) s += "-M3";

                    if (SystemMessageHelper.HasBit(value, 3)) s += "+M4";
                    else
                    if (SystemMessageHelper.HasBit(value, 11)) s += "-M4";

                    if (SystemMessageHelper.HasBit(value, 4)) s += "+M5";
                    else
                    if (SystemMessageHelper.HasBit(value, 12)) s += "-M5";

                    if (SystemMessageHelper.HasBit(value, 5)) s += "+M6";
                    else
                    if (SystemMessageHelper.HasBit(value, 13)) s += "-M6";

                    if (s == "")
                        s = "0";

                    return s;
                });
        }

        /// <summary>
        /// Pairs a numbered label with a device parameter id. Several of these ids also get a
        /// display form in OnDefineEquipTypeParamInfos. "КС" reuses 76509, which is also the
        /// CrcSettings measure param and the UnitCode3 setting.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            args.Define("КС", 76509);
            // The Qтс entries for ТС1–ТС3 point at 76712–76714, which OnDefineEquipTypeParamInfos
            // decodes into M·h formulas.
            args.Define("1: Qтс1", 76712);
            args.Define("2: Dtтс1", 76954);
            args.Define("3: Kпр.тс1", 76951);
            args.Define("4: ТС1 НС1 учёт", 76616);
            args.Define("5: ТС1 НС2 учёт", 76617);
            args.Define("6: ТС1 НС3 учёт", 76618);
            args.Define("7: ТС1 НС4 учёт", 76619);
            args.Define("8: Qтс2", 76713);
            args.Define("9: Dtтс2", 76955);
            args.Define("10: Kпр.тс2", 76952);
            args.Define("11: ТС2 НС1 учёт", 76620);
            args.Define("12: ТС2 НС2 учёт", 76621);
            args.Define("13: ТС2 НС3 учёт", 76622);
            args.Define("14: ТС2 НС4 учёт", 76623);
            args.Define("15: Qтс3", 76714);
            args.Define("16: Dtтс3", 76956);
            args.Define("17: Kпр.тс3", 76953);
            args.Define("18: ТС3 НС1 учёт", 76624);
            args.Define("19: ТС3 НС2 учёт", 76625);
            args.Define("20: ТС3 НС3 учёт", 76626);
            args.Define("21: ТС3 НС4 учёт", 76627);
            // 76715, 76414 and 77402 are the three ids with custom bit decoders, rendering a
            // signed Qтс sum, the Мтс4ут formula and a signed M sum.
            args.Define("22: Qтс4S", 76715);
            args.Define("23: Qтс4ут", 76414);
            args.Define("24: Mтс4ут", 77402);
            args.Define("25: ТС(1:3) T НС баланс", 76663);
            args.Define("26: tхв значение", 76533);
            args.Define("27: tхв.дог", 76887);
            args.Define("28: tхв.дог.л", 76885);
            args.Define("29: tхв.дог.з", 76886);
            args.Define("30: Вход 1 имп.", 76578);
            args.Define("31: Вх.1 контроль", 76706);
            args.Define("32: ПР1 Kp", 76917);
            args.Define("33: ПР1 Gv.вм", 76924);
            args.Define("34: При Gv1>вм", 76651);
            args.Define("35: ПР1 Gv.нм", 76923);
            args.Define("36: При Gv1<нм", 76652);
            args.Define("37: Вход 2 имп.", 76579);
            args.Define("38: Вх.2 контроль", 76707);
            args.Define("39: ПР2 Kp", 76918);
            args.Define("40: ПР2 Gv.вм", 76927);
            args.Define("41: При Gv2>вм", 76653);
            args.Define("42: ПР2 Gv.нм", 76926);
            args.Define("43: При Gv2<нм", 76654);
            args.Define("44: Вход 3 имп.", 76580);
            args.Define("45: Вх.3 контроль", 76708);
            args.Define("46: ПР3 Kp", 76919);
            args.Define("47: ПР3 Gv.вм", 76930);
            args.Define("48: При Gv3>вм", 76655);
            args.Define("49: ПР3 Gv.нм", 76929);
            args.Define("50: При Gv3<нм", 76656);
            args.Define("51: Вход 4 имп.", 76581);
            args.Define("52: Вх.4 контроль", 76709);
            args.Define("53: ПР4 Kp", 76920);
            args.Define("54: ПР4 Gv.вм", 76933);
            args.Define("55: При Gv4>вм", 76657);
            args.Define("56: ПР4 Gv.нм", 76932);
            args.Define("57: При Gv4<нм", 76658);
            args.Define("58: Вход 5 и/л", 76582);
            args.Define("59: Вх.5 контроль", 76710);
            args.Define("60: ПР5 Kp", 76921);
            args.Define("61: ПР5 Gv.вм", 76936);
            args.Define("62: При Gv5>вм", 76659);
            args.Define("63: ПР5 Gv.нм", 76935);
            args.Define("64: При Gv5<нм", 76660);
            args.Define("65: Вход 6 и/л", 76583);
            args.Define("66: Вх.6 контроль", 76711);
            args.Define("67: ПР6 Kp", 76922);
            args.Define("68: ПР6 Gv.вм", 76939);
            args.Define("69: При Gv6>вм", 76661);
            args.Define("70: ПР6 Gv.нм", 76938);
            args.Define("71: При Gv6<нм", 76662);
            args.Define("72: ПТ1 использ.", 76518);
            args.Define("73: ПТ1 тип", 76523);
            args.Define("74: t1 при ош.изм.", 76528);
            args.Define("75: t1.дог/t1.дог.з", 76872);
            args.Define("76: ПТ2 использ.", 76519);
            args.Define("77: ПТ2 тип", 76524);
            args.Define("78: t2 при ош.изм.", 76529);
            args.Define("79: t2.дог/t2.дог.з", 76875);
            args.Define("80: ПТ3 использ.", 76520);
            args.Define("81: ПТ3 тип", 76525);
            args.Define("82: t3 при ош.изм.", 76530);
            args.Define("83: t3.дог/t3.дог.з", 76878);
            args.Define("84: ПТ4 использ.", 76521);
            args.Define("85: ПТ4 тип", 76526);
            args.Define("86: t4 при ош.изм.", 76531);
            args.Define("87: t4.дог/t4.дог.з", 76881);
            args.Define("88: ПТ5 использ.", 76522);
            args.Define("89: ПТ5 тип", 76527);
            args.Define("90: t5 при ош.изм.", 76532);
            args.Define("91: t5.дог/t5.дог.з", 76884);
            args.Define("92: ПД1 использ.", 76540);
            args.Define("93: ПД1 диап.тока", 76548);
            args.Define("94: ПД1 P Iнм", 76893);
            args.Define("95: ПД1 P Iвм", 76894);
            args.Define("96: P1 при ош.изм.", 76556);
            args.Define("97: P1.дог/P1.дог.з", 76902);
            args.Define("98: ПД2 использ.", 76541);
            args.Define("99: ПД2 диап.тока", 76549);
            args.Define("100: ПД2 P Iнм", 76895);
            args.Define("101: ПД2 P Iвм", 76896);
            args.Define("102: P2 при ош.изм.", 76557);
            args.Define("103: P2.дог/P2.дог.з", 76905);
            args.Define("104: ПД3 использ.", 76542);
            args.Define("105: ПД3 диап.тока", 76550);
            args.Define("106: ПД3 P Iнм", 76897);
            args.Define("107: ПД3 P Iвм", 76898);
            args.Define("108: P3 при ош.изм.", 76558);
            args.Define("109: P3.дог/P3.дог.з", 76908);
            args.Define("110: ПД4 использ.", 76543);
            args.Define("111: ПД4 диап.тока", 76551);
            args.Define("112: ПД4 P Iнм", 76899);
            args.Define("113: ПД4 P Iвм", 76912);
            args.Define("114: P4 при ош.изм.", 76559);
            args.Define("115: P4.дог/P4.дог.з", 76911);
            args.Define("116: Сезон лето/зима", 76422);
            // These two season dates use 77404 and 77405, which the low-byte/high-byte formatter
            // renders as "dd.mm"-style pairs of digits.
            args.Define("117: Летний сезон с даты", 77404);
            args.Define("118: Летний сезон по дату", 77405);
            args.Define("119: ТС1 тип", 76609);
            args.Define("120: ТС1 при ош.", 76444);
            args.Define("121: ТС1 сезон", 76448);
            args.Define("122: Eтс1.дог/Eтс1.дог.з", 76484);
            args.Define("123: Eтс1.дог.л", 76488);
            args.Define("124: Gm.тс1.дог/Gm.тс1.дог.з", 76476);
            args.Define("125: Gm.тс1.дог.л", 76480);
            args.Define("126: ТС2 тип", 76610);
            args.Define("127: ТС2 при ош.", 76445);
            args.Define("128: ТС2 сезон", 76449);
            args.Define("129: Eтс2.дог/Eтс2.дог.з", 76485);
            args.Define("130: Eтс2.дог.л", 76489);
            args.Define("131: Gm.тс2.дог/Gm.тс2.дог.з", 76477);
            args.Define("132: Gm.тс2.дог.л", 76481);
            args.Define("133: ТС3 тип", 76611);
            args.Define("136: ТС3 при ош.", 76446);
            args.Define("137: ТС3 сезон", 76450);
            args.Define("138: Eтс3.дог/Eтс3.дог.з", 76486);
            args.Define("139: Eтс3.дог.л", 76490);
            args.Define("140: Gm.тс3.дог/Gm.тс3.дог.з", 76478);
            args.Define("141: Gm.тс3.дог.л", 76482);
            args.Define("142: ТС4 тип", 76612);
            args.Define("145: ТС4 при ош.", 76447);
            args.Define("146: ТС4 сезон", 76451);
            args.Define("147: Eтс4.дог/Eтс4.дог.з", 76487);
            args.Define("148: Eтс4.дог.л", 76491);
            args.Define("149: Gm.тс4.дог/Gm.тс4.дог.з", 76479);
            args.Define("150: Gm.тс4.дог.л", 76483);
            args.Define("151: Gv1 при ош.изм.", 76432);
            args.Define("152: Gv1.дог сезон", 76438);
            args.Define("153: Gv1.дог/Gv1.дог.з", 76462);
            args.Define("154: Gv1.дог.л", 76469);
            args.Define("155: Gv2 при ош.изм.", 76433);
            args.Define("156: Gv2.дог сезон", 76439);
            args.Define("157: Gv2.дог/Gv2.дог.з", 76463);
            args.Define("158: Gv2.дог.л", 76470);
            args.Define("159: Gv3 при ош.изм.", 76434);
            args.Define("160: Gv3.дог сезон", 76440);
            args.Define("161: Gv3.дог/Gv3.дог.з", 76464);
            args.Define("162: Gv3.дог.л", 76472);
            args.Define("163: Gv4 при ош.изм.", 76435);
            args.Define("164: Gv4.дог сезон", 76441);
            args.Define("165: Gv4.дог/Gv4.дог.з", 76466);
            args.Define("166: Gv4.дог.л", 76473);
            args.Define("167: Gv5 при ош.изм.", 76436);
            args.Define("168: Gv5.дог сезон", 76442);
            args.Define("169: Gv5.дог/Gv5.дог.з", 76467);
            args.Define("170: Gv5.дог.л", 76474);
            args.Define("171: Gv6 при ош.изм.", 76437);
            args.Define("172: Gv6.дог сезон", 76443);
            args.Define("173: Gv6.дог/Gv6.дог.з", 76468);
            args.Define("174: Gv6.дог.л", 76475);
            args.Define("175: t1.дог сезон", 76423);
            args.Define("176: t1.дог.л", 76452);
            args.Define("177: t2.дог сезон", 76424);
            args.Define("178: t2.дог.л", 76453);
            args.Define("179: t3.дог сезон", 76425);
            args.Define("180: t3.дог.л", 76454);
            args.Define("181: t4.дог сезон", 76426);
            args.Define("182: t4.дог.л", 76455);
            args.Define("183: t5.дог сезон", 76427);
            args.Define("184: t5.дог.л", 76456);
            args.Define("185: P1.дог сезон", 76428);
            args.Define("186: P1.дог.л", 76457);
            args.Define("187: P2.дог сезон", 76429);
            args.Define("188: P2.дог.л", 76458);
            args.Define("189: P3.дог сезон", 76430);
            args.Define("190: P3.дог.л", 76460);
            args.Define("191: P4.дог сезон", 76431);
            args.Define("192: P4.дог.л", 76461);
        }

        #endregion
    }
}
