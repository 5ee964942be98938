/*
 * Describes an electricity meter reached over Modbus through Pch3Art.dll, with current parameters
 * and three archives: a 30-minute profile, days and months. Some settings are read from the device
 * by register id (67600–67605). Others are local with id 0: the version picked from the Pch3Art
 * catalogue, and the current and voltage transformation ratios with a switch to use them. Reading
 * settings may take two passes: OnGetEquipSettingProcessInfo drops the type-name request, and
 * OnProcessEquipSettingResponses adds it back only for models that need it before it builds the
 * numeric version code. When archives are shown, field values are scaled by the device
 * coefficients times the transformation ratio. Each day or month row then gets the sum of its four
 * tariffs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Pch3Art : EquipTypeInfoModbus
    {
        #region Const Registers

        /// <summary>
        /// Archive register ids also serve as table keys. OnDefineTable,
        /// OnMakePresentEquipSettingsChanged and OnMakePresentRowEnd switch on them.
        /// </summary>
        private const int Archive_Profile = 67696;
        private const int Archive_Day = 67698;
        private const int Archive_Month = 67699;

        /// <summary>
        /// These names are shared between the measure parameters and the profile table fields that
        /// point back to them.
        /// </summary>
        public const string Param_PmaxTSum = "PmaxTсум";
        public const string Param_QmaxTSum = "QmaxTсум";

        #endregion

        #region Construct

        internal EquipTypeInfo_Pch3Art(EquipTypeInfoSettings settings)
            : base(settings)
        {
            //----------
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            //----------
            this.DriverFileName = "Pch3Art.dll";
            //----------
            this.DefaultPassword = "00000";


            // Sets the connection group type to ASDV for every connection type case.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            #region Настройки

            // Settings marked Stored = false are kept only in TempData while settings are being
            // read. OnProcessEquipSettingResponses uses them to build the version code.
            DefineSettings(
                new EquipSettingParam(67600, EquipSettingParamPurposeEnum.All)
                {
                    Name = "VersionNumber",
                    Caption = "Номер версии",
                    Stored = false,
                    ValueType = EquipSettingParamValueTypeEnum.String,                   
                });
            var esSerialNumber = DefineSettings(
                new EquipSettingParam(67602, EquipSettingParamPurposeEnum.All)
                {
                    Name = "SerialNumber",
                    Caption = "Заводской номер прибора",
                });
            var esVersionVariant = DefineSettings(
                new EquipSettingParam(67601, EquipSettingParamPurposeEnum.All)
                {
                    Name = "VersionVariant",
                    Caption = "Вариант исполнения",
                    Stored = false,
                    ValueType = EquipSettingParamValueTypeEnum.String,                    
                });
            // The consumer category is parsed into Units1 and must lie in 0..99 to pass
            // OnCheckEquipSettings.
            var esConsumerCode = DefineSettings(
                new EquipSettingParam(67604, EquipSettingParamPurposeEnum.All)
                {
                    Name = "UnitCode1",
                    Caption = "Категория потребителя",
                    ValueType = EquipSettingParamValueTypeEnum.String,                    
                });
            var esVersionName = DefineSettings(
                new EquipSettingParam(67605, EquipSettingParamPurposeEnum.All)
                {
                    Name = "VersionName",
                    Caption = "Тип и вариант исполнения",
                    Stored = false,
                    ValueType = EquipSettingParamValueTypeEnum.String,                    
                });

            // Id 0 with purpose None marks a setting that is entered locally rather than read from
            // a register. The version is computed from other registers instead.
            var EquipSettingVersion = DefineSettings(
                new EquipSettingParam(0, EquipSettingParamPurposeEnum.None)
                {
                    Name = "Version",
                    Caption = "Версия прибора",
                    ValueType = EquipSettingParamValueTypeEnum.List,
                });
            // List keys are plain version numbers. OnGetVersionGroup and
            // OnMakePresentEquipSettingsChanged both parse them back with int.Parse.
            foreach (var i in Pch3Art.All)
                EquipSettingVersion.values.Add(i.VerNum.ToString(), i.GetFullShowName());

            // Units6 and Units7 hold the current and voltage ratios. The default "1" leaves values
            // unscaled. OnCheckEquipSettings requires each to be within 1..65535.
            var EquipSettingOfCoeffTransformationCurrent = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None) { Name = "UnitCode6", Caption = "Коэффициент трансформации по току", ValueType = EquipSettingParamValueTypeEnum.String, });
            EquipSettingOfCoeffTransformationCurrent.DefaultValue = "1";

            var EquipSettingOfCoeffTransformationVoltage = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None) { Name = "UnitCode7", Caption = "Коэффициент трансформации по напряжению", ValueType = EquipSettingParamValueTypeEnum.String, });
            EquipSettingOfCoeffTransformationVoltage.DefaultValue = "1";

            // Only the value "1" makes OnMakePresentEquipSettingsChanged multiply by the two
            // ratios. Any other value uses a multiplier of 1.
            var EquipSettingOfCoeffTransformationCurrent_UsingOrNot = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None) { Name = "UsingTransformationRatio", Caption = "Использование коэффициентов трансформации", ValueType = EquipSettingParamValueTypeEnum.List, });
            EquipSettingOfCoeffTransformationCurrent_UsingOrNot.DefaultValue = "1";
            EquipSettingOfCoeffTransformationCurrent_UsingOrNot.values.Add("0", "нет");
            EquipSettingOfCoeffTransformationCurrent_UsingOrNot.values.Add("1", "да");

            #endregion


            #region Схема

            SchemeSystemType = SchemeSystemTypeEnum.ES;

            #endregion


            #region Параметры

            //---------- Время ----------//
            DefineMeasureParam(new MeasureParam("Time", 67603, CommonParamEnum.DateTime));

            //---------- Изм. система ----------//
            var MS1 = new MeasureSystem(1, string.Format("ЭС"));
            DefineMeasureSystem(MS1);

            //---------- Группа каналов 1 ----------//
            var MCG1 = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(MCG1);

            //---------- Группа каналов 3 ----------//
            var MCG3 = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(MCG3);

            // These four parameters have no register id. The archive tables refer to them by name
            // in OnDefineTable.
            DefineMeasureParam(new MeasureParam(MS1, "ATсум", CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(MS1, Param_PmaxTSum, CommonParamEnum.ElectricMaxPowerActiveDirect));
            DefineMeasureParam(new MeasureParam(MS1, "RTсум", CommonParamEnum.ElectricEnergyReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(MS1, Param_QmaxTSum, CommonParamEnum.ElectricMaxPowerReactiveDirect));
            DefineMeasureParam(new MeasureParam(MS1, "P", 67666, CommonParamEnum.ElectricPowerActiveSum));
            DefineMeasureParam(new MeasureParam(MS1, "Q", 67670, CommonParamEnum.ElectricPowerReactiveSum));
            DefineMeasureParam(new MeasureParam(MS1, "F", 67662, CommonParamEnum.ElectricFrequency));


            //---------- Канал 1.1 ----------//
            for (var i = 1; i <= 4; i++)
            {
                var MC1 = new MeasureChannel(MCG1, i, string.Format("Тариф {0}", i), MS1, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(MC1);
                DefineMeasureParam(new MeasureParam(MC1, "EA_T" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect));
                DefineMeasureParam(new MeasureParam(MC1, "ER_T" + i.ToString(), CommonParamEnum.ElectricEnergyReactiveDirect));
            }

            //---------- Канал 3.1 ----------//
            var pActiveAddrs = new[] { 67667, 67668, 67669 };
            var pReactiveAddrs = new[] { 67671, 67672, 67673 };
            var iAddrs = new[] { 67674, 67675, 67676 };
            var uAddrs = new[] { 67677, 67678, 67679 };

            for (var i = 1; i <= 3; i++)
            {
                var MC3 = new MeasureChannel(MCG3, i, String.Format("Фаза {0}", i), MS1, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(MC3);

                DefineMeasureParam(new MeasureParam(MC3, "P" + i.ToString(), pActiveAddrs[i - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(MC3, "Q" + i.ToString(), pReactiveAddrs[i - 1], CommonParamEnum.ElectricPowerReactive));
                DefineMeasureParam(new MeasureParam(MC3, "I" + i.ToString(), iAddrs[i - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(MC3, "U" + i.ToString(), uAddrs[i - 1], CommonParamEnum.ElectricVoltage));
            }

            #endregion


            #region Архивные параметры

            //---------- Профили ----------//
            DefineTable(new TableInfo(Archive_Profile, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(0, 30, 0)),
                        null, "Profile");

            //---------- Сутки ----------//
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2, 0),
                        null, null);

            //---------- Месяцы ----------//
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0),
                        null, null);

            #endregion
        }

        /// <summary>
        /// Возвращает тип момента архивной записи.
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table reports row times as the end of the interval, so a row stamped 12:30
            // covers 12:00–12:30 in the profile.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        #endregion


        #region Events

        /// <param name="version">Версия из настроек.</param>
        /// <returns>Если -1 то версия не поддерживается.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            //----------
            int verNum;
            // The version group is simply the version number. For example, "12" gives 12, while an
            // empty or non-numeric string gives -1.
            return int.TryParse(version, out verNum) ? verNum : -1;
        }

        /// <summary>
        /// Each failed rule ORs in its own flag, so one result can carry both NoVersion and
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            //----------
            var ret = EquipSettingsCheckResultEnum.Ok;
            //----------
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                ret |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings.Units1 < 0 || equipSettings.Units1 > 99)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            // Ratios below 1 are rejected, since they are multipliers applied to archive values.
            if (equipSettings.Units6 < 1 || equipSettings.Units6 > 65535)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units7 < 1 || equipSettings.Units7 > 65535)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            return ret;
        }

        protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
        {
            //----------
            if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.Receive)
            {
                // On receive, the first pass skips the type-and-variant-name register.
                // OnProcessEquipSettingResponses requests it again only for models where
                // Pch3Art.IsHasTypeVariantName is true.
                esProcessInfo.Requests.Remove(esProcessInfo.Requests.FirstOrDefault(c => c.ParamId == 67605));
            }
        }

        /// <summary>
        /// Заполнение версии прибора.
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            //----------
            foreach (var c in responses)
            {
                // Only the first parsed value of each response is used. Responses with other ids
                // are ignored.
                var r = ResponseData.Parse(c);
                //----------
                switch (c.ParamId)
                {
                    case 67600:
                        esProcessInfo.EquipSettingsInfo.TempData["VersionNumber"] = r.Values[0];
                        break;
                    case 67602:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
                        break;
                    case 67601:
                        esProcessInfo.EquipSettingsInfo.TempData["VersionVariant"] = r.Values[0];
                        break;
                    case 67604:
                        // int.Parse throws if the category register returns a non-numeric string.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(r.Values[0]);
                        break;
                    case 67605:
                        esProcessInfo.EquipSettingsInfo.TempData["VersionName"] = r.Values[0];
                        break;
                }
            }

            // The version number comes from TempData, which the 67600 case fills during the pass
            // that read it.
            var verNum = (string)esProcessInfo.EquipSettingsInfo.TempData["VersionNumber"];

            //---------- Читаем данные со 2й позиции, если прибора 
            if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.Receive &&
                esProcessInfo.Stage == 0 &&
                Pch3Art.IsHasTypeVariantName(verNum))            
            {
                // Raising Stage to 1 means that when the added VersionName request is answered,
                // this method takes the else branch and computes the code. It does not queue the
                // request a second time.
                esProcessInfo.Stage++;
                esProcessInfo.Requests.Add(GetEquipSettingRequest(EquipSettings.FindByName("VersionName"), esProcessInfo.EquipId));
            }
            else
            {
                // Models without a type name pass an empty string, so their code depends only on
                // the version number and variant.
                int verCode;
                if (Pch3Art.IsHasTypeVariantName(verNum))
                    verCode = Pch3Art.GetVersionCode(verNum,
                                                     (string)esProcessInfo.EquipSettingsInfo.TempData["VersionVariant"],
                                                     (string)esProcessInfo.EquipSettingsInfo.TempData["VersionName"]);
                else
                    verCode = Pch3Art.GetVersionCode(verNum,
                                                     (string)esProcessInfo.EquipSettingsInfo.TempData["VersionVariant"],
                                                     "");
                // The code is stored as a string, which is the form OnGetVersionGroup and
                // OnMakePresentEquipSettingsChanged parse.
                esProcessInfo.EquipSettingsInfo["Version"] = verCode.ToString();
            }
        }



        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            //----------
            switch (args.Table.ParamId)
            {
                // Field names matter later: names starting with "E" are scaled as energy and names
                // starting with "P" as power in OnMakePresentEquipSettingsChanged.
                case Archive_Profile:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["ATсум"], "EA", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams[Param_PmaxTSum], "PmaxA", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["RTсум"], "ER", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams[Param_QmaxTSum], "PmaxR", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    break;
                case Archive_Day:
                case Archive_Month:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // The tariff sums use storage type None because no stored column feeds them.
                    // OnMakePresentRowEnd fills them from the tariff fields of the same row.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["ATсум"], "EA_Tсум", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["RTсум"], "ER_Tсум", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.None, TableFieldDataType.Double));

                    for (var i = 1; i <= 4; i++)
                    {
                        var iStr = i.ToString();
                        // Each tariff energy is stored as UInt64 and shown as a per-row delta. Its
                        // upper bound is set in OnMakePresentEquipSettingsChanged.
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["EA_T" + iStr], "EA_T" + iStr, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt64, TableFieldDataType.Double), 0);
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["ER_T" + iStr], "ER_T" + iStr, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt64, TableFieldDataType.Double), 0);
                    }
                    break;
            }
        }



        /// <summary>
        /// Возвращает архивную таблицу по интервалу.
        /// </summary>
        /// <param name="archiveTimeSpan"></param>
        /// <returns></returns>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            //----------
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return this.Tables[Archive_Profile];
            //----------
            return null;
        }

        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            //----------
            var e = Pch3Art.GetDevice(int.Parse(args.EquipSettings.Version));
            var coef = e.GetDeviceCoefficient();

            // With ratios on and, for example, Units6 = 200 and Units7 = 100, mul is 20000. With
            // the switch off, mul stays 1.
            var mul = args.EquipSettings["UsingTransformationRatio"] == "1" ? args.EquipSettings.Units6 * args.EquipSettings.Units7 : 1;


            switch (args.Table.ParamId)
            {
                case Archive_Profile:
                    #region

                    // ToArray takes a snapshot of the matching fields before their Settings are
                    // replaced. Profile energy uses KImpulse, and profile power uses
                    // KProfilePower, each multiplied by mul.
                    foreach (var i in args.Fields.Values.Where(c => c.Field.Name.StartsWith("E")).ToArray()) // "EA", "ER"
                        i.Settings = new TableFieldSettings(i.Field.Settings.MeasureUnit,
                                                            new ConvertInfo(ConvertTypeEnum.Multiply, coef.KImpulse * mul));

                    foreach (var i in args.Fields.Values.Where(c => c.Field.Name.StartsWith("P")).ToArray()) // "PmaxA", "PmaxR"
                        i.Settings = new TableFieldSettings(i.Field.Settings.MeasureUnit,
                                                            new ConvertInfo(ConvertTypeEnum.Multiply, coef.KProfilePower * mul));

                    #endregion
                    break;

                case Archive_Day:
                case Archive_Month:
                    #region

                    // In day and month tables, every field whose name starts with "E" uses KE
                    // times mul. That covers both the tariff fields and the two sums.
                    foreach (var i in args.Fields.Values.Where(c => c.Field.Name.StartsWith("E")).ToArray()) // "EA", "ER", "EАТ*", "ERT*"
                        i.Settings = new TableFieldSettings(i.Field.Settings.MeasureUnit,
                                                            new ConvertInfo(ConvertTypeEnum.Multiply, coef.KE * mul));


                    // Only delta integrators get a MaxValue. The bound depends on whether the
                    // device model is ten-digit.
                    foreach (var i in args.Integrators)
                    {
                        if (i.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                        {
                            if (e.IsTenDigital)
                                i.MaxValue = ZeroValue_10_000_000_000;
                            else
                                i.MaxValue = ZeroValue_100_000_000;
                        }
                    }

                    #endregion
                    break;
            }
        }

        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            //----------
            if (args.Table != null)
            {
                // The sums are rebuilt after all other fields of a day or month row are filled.
                // Profile rows and calls without a table are left as they are.
                if (args.Table.ParamId == Archive_Day || args.Table.ParamId == Archive_Month)
                {
                    //----------
                    double? sumEA = null;
                    // A sum stays null only when all four tariffs are null. For example, EA_T1 =
                    // 5, EA_T2 = null, EA_T3 = 2 and EA_T4 = 1 give EA_Tсум = 8.
                    double? sumER = null;
                    //----------
                    for (var i = 1; i <= 4; i++)
                    {
                        #region Тариф

                        if (args.Fields["EA_T" + i.ToString()].Value != null)
                            if (sumEA == null)
                                sumEA = (double)args.Fields["EA_T" + i.ToString()].Value;
                            else
                                sumEA += (double)args.Fields["EA_T" + i.ToString()].Value;

                        if (args.Fields["ER_T" + i.ToString()].Value != null)
                            if (sumER == null)
                                sumER = (double)args.Fields["ER_T" + i.ToString()].Value;
                            else
                                sumER += (double)args.Fields["ER_T" + i.ToString()].Value;

                        #endregion
                    }
                    //----------
                    args.Fields["EA_Tсум"].Value = sumEA;
                    args.Fields["ER_Tсум"].Value = sumER;
                    //----------
                }
            }
        }

        #endregion
    }
}
