/*
 * Describes the STU-1 meter of version 2.x to the data layer. The constructor registers the device
 * settings, measurement parameters, two measure systems, six channels and four tables. The
 * overrides then plug into the base class's processing steps. Setting responses are parsed into
 * the settings info, and OnCheckEquipSettings validates them with the help of OnGetVersionGroup.
 * OnDefineTable maps the byte positions of each table record, OnMakePresentRowBegin scales raw
 * integer readings into physical units, and OnGetEquipEvents maps the bits of the НС status word
 * to events. The later overrides look up parameters and channels by the names and numbers given in
 * the constructor, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

#pragma warning disable 108, 114

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация об оборудовании СТУ-1 версий 2.*
    /// </summary>
    public class EquipTypeInfo_STU_1_2 : EquipTypeInfo_Tess_Base
    {
        /// <summary>
        /// Registration order matters wherever a later call refers to an earlier object. The НС
        /// parameter must exist before its event group is attached, and each measure system or
        /// channel must be defined before the parameters that name it as owner.
        /// </summary>
        internal EquipTypeInfo_STU_1_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            { //настройки оборудования
                // Each setting is keyed by the parameter ID that OnProcessEquipSettingResponses
                // switches on. Version is read-only and is the string that OnCheckEquipSettings
                // passes to OnGetVersionGroup.
                this.DefineSettings(new EquipSettingParam(167000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
                this.DefineSettings(new EquipSettingParam(167001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
                // IDs 167057 and 167056 are used again below for the ContractTime and ContractDay
                // measure parameters, so the same device value appears both as a setting and as a
                // measurement.
                this.DefineSettings(new EquipSettingParam(167057, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
                this.DefineSettings(new EquipSettingParam(167056, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
                // UnitCode3 completes the three entries that OnCheckEquipSettings requires to be
                // non-null.
                this.DefineSettings(new EquipSettingParam(167049, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Схема"));
            }

            // Flag combination of every system type the meter can serve; each channel created
            // below accepts the matching channel types.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            { //поля
                // Time has its own ID, 167002, apart from the time fields that OnDefineTable adds
                // to each table.
                this.DefineMeasureParam(new MeasureParam("Time", 167002, CommonParamEnum.DateTime));

                this.DefineMeasureParam(new MeasureParam("ContractTime", 167057, CommonParamEnum.ContractTime));
                this.DefineMeasureParam(new MeasureParam("ContractDay", 167056, CommonParamEnum.ContractDay));


                // The status word is read as a binary bit field under the name НС, which the event
                // group and both table layouts refer to.
                this.DefineMeasureParam(new MeasureParam("НС", 167044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // The event group is attached with bit-number style, so OnGetEquipEvents can
                // define one event per bit of this word, found through the group name НС.
                this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

                // These three parameters belong to no measure system or channel. tатм and Tнс are
                // created without a parameter ID, while tх has 167050, and all three are filled
                // from the table fields of the same names.
                this.DefineMeasureParam(new MeasureParam(null, "tатм", CommonParamEnum.TemperatureOutside));
                this.DefineMeasureParam(new MeasureParam(null, "tх", 167050, CommonParamEnum.TemperatureColdWater));
                this.DefineMeasureParam(new MeasureParam(null, "Tнс", CommonParamGroupEnum.TimeIdle));
                //Measuer Systems
                System.Int32[] pwParamIds = new Int32[2] { 167028, 167029 };
                // Both arrays are indexed by system number minus one, so system 1 gets 167028 and
                // 167030, and system 2 gets 167029 and 167031.
                System.Int32[] enParamIds = new Int32[2] { 167030, 167031 };

                // Creates the two measure systems, ТВ 1 and ТВ 2. Each gets a thermal power W_i
                // and a consumed energy E_i, and these names are the keys OnDefineTable looks up
                // for the minute and archive tables.
                for (int i = 1; i <= 2; i++)
                {

                    var TB = new MeasureSystem(i, string.Format("ТВ {0}", i));
                    this.DefineMeasureSystem(TB);
                    //W
                    this.DefineMeasureParam(new MeasureParam(TB, "W_" + i, pwParamIds[i - 1], CommonParamGroupEnum.ThermalPowerSystem));

                    //E
                    this.DefineMeasureParam(new MeasureParam(TB, "E_" + i, enParamIds[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));


                }
                //channels
                //G (-30h)
                System.Int32[] ghParamIds = new Int32[6] { 167003, 167004, 167005, 167006, 167007, 167008 };
                //t (-30h)
                System.Int32[] thParamIds = new Int32[5] { 167009, 167010, 167011, 167012, 167013 };
                //P (-30h)
                System.Int32[] phParamIds = new Int32[4] { 167014, 167015, 167016, 167017 };
                //G (-30d)
                System.Int32[] gdParamIds = new Int32[6] { 167022, 167023, 167024, 167025, 167026, 167027 };
                //V (-30h)
                System.Int32[] vhParamIds = new Int32[6] { 167032, 167033, 167034, 167035, 167036, 167037 };
                //M (-30d)
                System.Int32[] mdParamIds = new Int32[6] { 167038, 167039, 167040, 167041, 167042, 167043 };

                // A single channel group holds all six channels. Every channel accepts every
                // scheme channel type, so the scheme chosen for the meter, not this class, decides
                // each channel's role.
                var SO = new MeasureChannelGroup(); this.DefineMeasureChannelGroup(SO);
                for (int i = 1; i <= 6; i++)
                {
                    // Channel numbers 1 to 6 are the keys OnGetEquipEvents uses to attach events
                    // to channels.
                    var chn = new MeasureChannel(SO, i, string.Format("Канал {0}", i), null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                    this.DefineMeasureChannel(chn);

                    // Every channel gets mass flow, mass, volume flow and volume. The six-entry ID
                    // arrays are indexed by channel number minus one, so channel 3 gets 167024 for
                    // Gм3 and 167040 for M3.
                    this.DefineMeasureParam(new MeasureParam(chn, ("Gм" + i), gdParamIds[i - 1], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(chn, ("M" + i), mdParamIds[i - 1], CommonParamEnum.Weight));

                    this.DefineMeasureParam(new MeasureParam(chn, ("G" + i), ghParamIds[i - 1], CommonParamEnum.ExpenseVolume));
                    this.DefineMeasureParam(new MeasureParam(chn, ("V" + i), vhParamIds[i - 1], CommonParamEnum.Volume));

                    // Only channels 1 to 5 get a temperature, because thParamIds has five entries;
                    // at i = 6 the guard keeps index 5 from being read past the end.
                    if (i <= 5)
                        this.DefineMeasureParam(new MeasureParam(chn, ("t" + i), thParamIds[i - 1], CommonParamEnum.Temperature));

                    // Only channels 1 to 4 get a pressure, matching the four entries of
                    // phParamIds.
                    if (i <= 4)
                        this.DefineMeasureParam(new MeasureParam(chn, ("P" + i), phParamIds[i - 1], CommonParamEnum.Pressure));
                }

            }
            //Таблицы
            this.DefineTable(new TableInfo(167052, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1744, 50), null, null);//архив -30ч
            // The hour, day and month tables are time-keyed and share the record layout that
            // OnDefineTable builds for IDs 167052 to 167054.
            this.DefineTable(new TableInfo(167053, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 280, 50), null, null);//архив -30дн
            this.DefineTable(new TableInfo(167054, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 50), null, null);//архив -36мес
            // Table 167055 is declared with ArchiveTimeSpan.Empty instead of an archive type.
            // OnGetTableSpan gives it a fixed span, and OnDefineTable gives it the layout with
            // flows and powers.
            this.DefineTable(new TableInfo(167055, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 720, 50), null, null);
        }



        /// <summary>
        /// Returns group 0 only when the version contains STU-1 and its first part from
        /// GetVersionParts equals 2. Any other first part, a missing STU-1 marker or a null parts
        /// list gives -1; for example, a string with STU-1 whose first part is 3 gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<Int32> match = EquipTypeInfo.GetVersionParts(version, 2, 2);
            if ((match != null) && version.Contains("STU-1"))
                if (match[0] == 2)
                    return 0;
            return -1;
        }
        /// <summary>
        /// Handles the responses one by one, matched by ParamId. Only the first parsed value of
        /// each response is kept, and responses with IDs not listed are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData resData = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case 167000: esProcessInfo.EquipSettingsInfo["Version"] = resData.Values[0]; break;
                    // The serial number goes into TempData rather than through the settings
                    // indexer, so OnCheckEquipSettings never inspects it.
                    case 167001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resData.Values[0]; break;
                    case 167057: esProcessInfo.EquipSettingsInfo["UnitCode1"] = resData.Values[0]; break;
                    case 167056: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resData.Values[0]; break;
                    case 167049: esProcessInfo.EquipSettingsInfo["UnitCode3"] = resData.Values[0]; break;
                }
            }
        }
        /// <summary>
        /// Starts from Ok and ORs in a flag for each failed check, so one result can carry both
        /// NoVersion and NoSettings. Every check runs; none returns early.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {

            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // Uses the same version rule as the version grouping, so any version this class does
            // not place in group 0 is reported as NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // All three UnitCode entries must be present; any one that is null adds NoSettings.
            for (int i = 1; i <= 3; i++)
                if (equipSettings["UnitCode" + i] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;

            // The value at index 1 must lie in 0 to 23 inclusive; for example, 24 adds NoSettings.
            if ((equipSettings[1] < 0) || (equipSettings[1] > 23))
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The value at index 2 must lie in 1 to 28 inclusive, so 0, 29, 30 or 31 adds
            // NoSettings.
            if ((equipSettings[2] < 1) || (equipSettings[2] > 28))
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;

        }

        /// <summary>
        /// Builds the field list of a table from its ParamId; IDs other than the four handled here
        /// get no fields. Each RealDeviceDataType gives the raw type, its size in bytes and its
        /// byte position, and most positions are written as record offset plus 3.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                //HOUR
                //DAY
                //MONTH
                case 167052:
                // The three archive tables share one gap-free record: six 4-byte volumes at 0–23,
                // four 2-byte temperatures at 24–31 and four 2-byte pressures at 32–39. These are
                // followed by the 4-byte status word at 40–43, a 2-byte idle time at 44, 1-byte
                // temperatures at 46 and 47, six 4-byte masses at 48–71 and two 4-byte energies at
                // 72–79.
                case 167053:
                case 167054:
                    {
                        // Every name looked up in m must match one given in the constructor.
                        var m = MeasureParams;

                        // The time field is given a RealDeviceDataType built with no arguments,
                        // unlike the fields below, which give a raw type, size and offset.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));//Дата-время

                        //V
                        args.DefineMakeTotal(new TableFieldInfo(m["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0 + 3, null)));
                        // Cumulative quantities are registered through DefineMakeTotal: the
                        // volumes here and, further on, the idle time, masses and energies.
                        // Instantaneous readings are added straight to args.Fields.
                        args.DefineMakeTotal(new TableFieldInfo(m["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 4 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 8 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["V4"], "V4", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 12 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["V5"], "V5", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 16 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["V6"], "V6", MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 20 + 3, null)));


                        // Temperatures and pressures are stored raw as UInt16 and become degrees
                        // and megapascals only after OnMakePresentRowBegin scales them.
                        args.Fields.Add(new TableFieldInfo(m["t1"], "t1", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 24 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t2"], "t2", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 26 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t3"], "t3", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 28 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t4"], "t4", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 30 + 3, null)));

                        args.Fields.Add(new TableFieldInfo(m["P1"], "P1", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 32 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P2"], "P2", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 34 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P3"], "P3", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 36 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P4"], "P4", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 38 + 3, null)));


                        // The offset 43 is the same position as 40 + 3. DefineEventPair ties this
                        // field to the НС status word whose bits OnGetEquipEvents names.
                        args.DefineEventPair(new TableFieldInfo(m["НС"], "НС",
                            TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 43, null)));

                        // Month records count idle time in hours. Hour and day records use
                        // minutes once OnMakePresentRowBegin has applied its scaling.
                        args.DefineMakeTotal(new TableFieldInfo(m["Tнс"], "Tнс", (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month] ?
                                MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 44 + 3, null)));



                        // The outdoor and cold-water temperatures are single bytes.
                        // OnMakePresentRowBegin scales tх but leaves tатм as read.
                        args.Fields.Add(new TableFieldInfo(m["tатм"], "tатм", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 46 + 3, null)));//t атм,
                        args.Fields.Add(new TableFieldInfo(m["tх"], "tх", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 47 + 3, null)));//t хв,


                        // Channel masses in tons, each a 4-byte Single following the two
                        // byte-sized temperatures.
                        args.DefineMakeTotal(new TableFieldInfo(m["M1"], "M1", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 48 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["M2"], "M2", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 52 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["M3"], "M3", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 56 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["M4"], "M4", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 60 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["M5"], "M5", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 64 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["M6"], "M6", MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 68 + 3, null)));

                        // Energy per measure system in gigajoules, taking the last eight bytes of
                        // the record.
                        args.DefineMakeTotal(new TableFieldInfo(m["E_1"], "E_1", MeasureUnitTypeEnum.GigaJoule,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 72 + 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(m["E_2"], "E_2", MeasureUnitTypeEnum.GigaJoule,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 76 + 3, null)));
                    }
                    break;
                //MINUTE
                case 167055:
                    {
                        // The minute table reuses the archive byte positions but holds rates
                        // instead of totals: G flows in place of V, Gм in place of M and W in
                        // place of E. All of these are added as plain fields.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));//Дата-время
                        var m = this.MeasureParams;

                        //G
                        args.Fields.Add(new TableFieldInfo(m["G1"], "G1", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["G2"], "G2", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 4 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["G3"], "G3", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 8 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["G4"], "G4", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 12 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["G5"], "G5", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 16 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["G6"], "G6", MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 20 + 3, null)));


                        args.Fields.Add(new TableFieldInfo(m["t1"], "t1", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 24 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t2"], "t2", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 26 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t3"], "t3", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 28 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["t4"], "t4", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 30 + 3, null)));

                        args.Fields.Add(new TableFieldInfo(m["P1"], "P1", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 32 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P2"], "P2", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 34 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P3"], "P3", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 36 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["P4"], "P4", MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 38 + 3, null)));


                        args.DefineEventPair(new TableFieldInfo(m["НС"], "НС",
                            TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 43, null)));
                        // Idle time here is in seconds. This table is not the month table, so
                        // OnMakePresentRowBegin still multiplies it by 30; a raw 4 becomes 120.
                        args.DefineMakeTotal(new TableFieldInfo(m["Tнс"], "Tнс", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 44 + 3, null)));



                        args.Fields.Add(new TableFieldInfo(m["tатм"], "tатм", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 46 + 3, null)));//t атм,
                        args.Fields.Add(new TableFieldInfo(m["tх"], "tх", MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 47 + 3, null)));//t хв,



                        //mG
                        args.Fields.Add(new TableFieldInfo(m["Gм1"], "Gм1", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 48 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["Gм2"], "Gм2", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 52 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["Gм3"], "Gм3", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 56 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["Gм4"], "Gм4", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 60 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["Gм5"], "Gм5", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 64 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["Gм6"], "Gм6", MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 68 + 3, null)));

                        args.Fields.Add(new TableFieldInfo(m["W_1"], "W_1", MeasureUnitTypeEnum.GigaJoulePerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 72 + 3, null)));
                        args.Fields.Add(new TableFieldInfo(m["W_2"], "W_2", MeasureUnitTypeEnum.GigaJoulePerHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 76 + 3, null)));
                    }
                    break;

            }
        }
        /// <summary>
        /// Runs before a row is presented and changes values in place. It only touches fields that
        /// have a raw device type, a StoreNatural setting, a non-null value and a unit group, and
        /// each (double) unboxing cast requires the value to already hold a boxed double.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                foreach (var p in args.Fields.Where(f => (f.Value.Field.DataTypeRealDevice != null) && (f.Value.Field.StoreNatural != null)).Select(f => f.Value))
                {
                    if ((p.Value != null) && (p.Settings != null) && (p.Settings.MeasureUnitGroup != null))
                        switch (p.Settings.MeasureUnitGroup.Type)
                        {
                            // tатм is left as read. tх is a byte scaled to 0–25.5, so a raw 200
                            // gives 20.0. Every other temperature is a UInt16 scaled to 0–151, so
                            // a raw 32768 gives about 75.5.
                            case MeasureUnitGroupTypeEnum.Temperature:
                                if (!p.Field.Name.Contains("tатм"))
                                    if (p.Field.Name == "tх")
                                        p.Value = (double)p.Value * 25.5 / 255;
                                    else
                                        p.Value = (double)p.Value * 151d / 65535;
                                break;
                            case MeasureUnitGroupTypeEnum.Pressure:
                                // Full scale maps to 1.6: a raw 65535 gives 1.6 MPa, and a raw
                                // 40960 gives about 1.0.
                                p.Value = (double)p.Value * 1.6 / 65535;
                                break;
                            // For example, a raw 5 in an hour or day record becomes 150, while a
                            // raw 5 in a month record stays 5.
                            case MeasureUnitGroupTypeEnum.TimeSpan:
                                // Every table except the month table multiplies idle time by 30.
                                // Month values are kept as read, in the Hour unit set in
                                // OnDefineTable.
                                if (args.Table.Span != ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                                    p.Value = (double)p.Value * 30;
                                break;
                        }
                }
            }
        }


        /// <summary>
        /// Only table 167055, and only when both settings and table info are non-null, gets the
        /// fixed span ArchiveTimeSpan.FromTimes(0, 2, 0); every other case returns Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if ((equipSettingsInfo != null) && (tableInfo != null) && (tableInfo.ParamId == 167055))
                return ArchiveTimeSpan.FromTimes(0, 2, 0);
            else
                return ArchiveTimeSpan.Empty;
        }



        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Acts only on event groups whose name starts with НС, which is the group attached to
            // the status word in the constructor.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Channels are keyed by Number. ToDictionary throws if two channels share a
                // number, and each chsByNumber[k] lookup below throws if channel k is absent, so
                // this relies on channels 1 to 6 from the constructor.
                var chsByNumber = this.MeasureChannels.ToDictionary(it => it.Number);

                // Bits 0 to 7 cover the flow limits of channels 1 and 2, their mass balance, and
                // the flow failures of channels 1, 2 and 5.
                args.DefineEquipEvent(0, "P1B – измеренный расход 1 канала превышает договорный расход 1 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[1]);
                args.DefineEquipEvent(1, "P1H – измеренный расход 1 канала ниже минимального расхода 1 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[1]);
                args.DefineEquipEvent(2, "P2B – измеренный расход 2 канала превышает договорный расход 2 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[2]);
                args.DefineEquipEvent(3, "P2H – измеренный расход 2 канала ниже минимального расхода 2 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[2]);
                args.DefineEquipEvent(4, "M12 – дисбаланс измеренных масс 1 и 2 каналов (только в закрытых системах)").DefineMeaning
                    (CommonEventTypeEnum.NotBalance_Weight, chsByNumber[1], chsByNumber[2]);
                args.DefineEquipEvent(5, "P1 – отказ по расходу 1 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[1]);
                args.DefineEquipEvent(6, "P2 – отказ по расходу 2 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[2]);
                args.DefineEquipEvent(7, "P5 – отказ по расходу 5 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[5]);

                // Bits 8 to 15 repeat the same pattern for channels 3 and 4, with the flow
                // failures of channels 3, 4 and 6.
                args.DefineEquipEvent(8, "P3B – измеренный расход 3 канала превышает договорный расход 3 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[3]);
                args.DefineEquipEvent(9, "P3H – измеренный расход 3 канала ниже минимального расхода 3 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[3]);
                args.DefineEquipEvent(10, "P4B – измеренный расход 4 канала превышает договорный расход 4 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[4]);
                args.DefineEquipEvent(11, "P4H – измеренный расход 4 канала ниже минимального расхода 4 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[4]);
                args.DefineEquipEvent(12, "M34 – дисбаланс измеренных масс 3 и 4 каналов (только в закрытых системах)").DefineMeaning
                    (CommonEventTypeEnum.NotBalance_Weight, chsByNumber[3], chsByNumber[4]);
                args.DefineEquipEvent(13, "P3 – отказ по расходу 3 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[3]);
                args.DefineEquipEvent(14, "P4 – отказ по расходу 4 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[4]);
                args.DefineEquipEvent(15, "P6 – отказ по расходу 6 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chsByNumber[6]);

                // Bits 16 to 19 are the flow limits of channels 5 and 6, and bits 20 to 23 are the
                // temperature sensor failures of channels 1 to 4.
                args.DefineEquipEvent(16, "P5B – измеренный расход 5 канала превышает договорный расход 5 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[5]);
                args.DefineEquipEvent(17, "P5H – измеренный расход 5 канала ниже минимального расхода 5 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[5]);
                args.DefineEquipEvent(18, "P6B – измеренный расход 6 канала превышает договорный расход 6 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chsByNumber[6]);
                args.DefineEquipEvent(19, "P6H – измеренный расход 6 канала ниже минимального расхода 6 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chsByNumber[6]);
                args.DefineEquipEvent(20, "T1 – отказ температуры 1 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_TemperatureSensor, chsByNumber[1]);
                args.DefineEquipEvent(21, "T2 – отказ температуры 2 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_TemperatureSensor, chsByNumber[2]);
                args.DefineEquipEvent(22, "T3 – отказ температуры 3 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_TemperatureSensor, chsByNumber[3]);
                args.DefineEquipEvent(23, "T4 – отказ температуры 4 канала").DefineMeaning
                    (CommonEventTypeEnum.Failure_TemperatureSensor, chsByNumber[4]);

                // Bits 24 to 27 are temperature limits: low for channels 1 and 3, high for
                // channels 2 and 4.
                args.DefineEquipEvent(24, "T1H – измеренная температура 1 канала ниже договорной температуры 1 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, chsByNumber[1]);
                args.DefineEquipEvent(25, "T2B – измеренная температура 2 канала превышает договорную температуру 2 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, chsByNumber[2]);
                args.DefineEquipEvent(26, "T3H – измеренная температура 3 канала ниже договорной температуры 3 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, chsByNumber[3]);
                args.DefineEquipEvent(27, "T4B – измеренная температура 4 канала превышает договорную температуру 4 канала").DefineMeaning
                    (CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, chsByNumber[4]);
                // Bits 28 to 30 get no event. Bit 31 marks that the meter was without power and is
                // tied to no channel.
                args.DefineEquipEvent(31, "БП – теплосчетчик находился без питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }
        }

    }


}
