/*
 * Describes one metering device type to the framework: the settings read from the device, its
 * measured parameters, its archive tables and how its status word becomes events. The constructor
 * registers the settings, two measure systems, three pipelines with their parameters, and a tree
 * of archive tables in which each child names a parent defined before it. The overridden methods
 * rely on that registry. Device responses fill the settings, OnCheckEquipSettings validates them,
 * OnDefineTable builds each table's columns by looking parameters up by name, and
 * GetTableFieldSettings picks units from UnitCode1. OnGetEquipGroupValues turns the status string
 * into bits, and OnGetEquipEvents gives those bit numbers their meaning.
 */
#nullable enable
namespace ObvaTo.Data {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObvaTo.Data.Transport;

    /// <summary>
    /// The whole device description is built in the constructor and read back by the overrides
    /// below. Many string keys are written out in full in two places: parameter names such as
    /// "Тт1", setting names such as "UnitCode1", and the group name "Сост". They appear once where
    /// they are defined and again where they are looked up. A rename must therefore change every
    /// occurrence in this class, or a lookup will stop matching its definition.
    /// </summary>
    public sealed class EquipTypeInfo_SPG761 : EquipTypeInfoSpData3
    {
        //-----------------------------------------------------------------------------
        static class ParentTableParamId
        {
            /// <summary>
            /// Each constant holds the table ParamId given in its name. The first thirty-two, from
            /// Table14071 down to Table14184 in the order listed, are exactly the ids the
            /// constructor defines with a null parent. They are the roots of the archive families.
            /// Because they are const, they can serve directly as case labels in OnDefineTable and
            /// OnGetTableSpan.
            /// </summary>
            public const Int32 Table14071 = 14071;
            public const Int32 Table14078 = 14078;
            public const Int32 Table14088 = 14088;
            public const Int32 Table14098 = 14098;
            public const Int32 Table14082 = 14082;
            public const Int32 Table14092 = 14092;
            public const Int32 Table14102 = 14102;
            public const Int32 Table14086 = 14086;
            public const Int32 Table14096 = 14096;
            public const Int32 Table14106 = 14106;
            public const Int32 Table14110 = 14110;
            public const Int32 Table14125 = 14125;
            public const Int32 Table14140 = 14140;
            public const Int32 Table14114 = 14114;
            public const Int32 Table14129 = 14129;
            public const Int32 Table14144 = 14144;
            public const Int32 Table14117 = 14117;
            public const Int32 Table14132 = 14132;
            public const Int32 Table14147 = 14147;
            public const Int32 Table14120 = 14120;
            public const Int32 Table14135 = 14135;
            public const Int32 Table14150 = 14150;
            public const Int32 Table14153 = 14153;
            public const Int32 Table14170 = 14170;
            public const Int32 Table14157 = 14157;
            public const Int32 Table14174 = 14174;
            public const Int32 Table14161 = 14161;
            public const Int32 Table14178 = 14178;
            public const Int32 Table14164 = 14164;
            public const Int32 Table14181 = 14181;
            public const Int32 Table14167 = 14167;
            public const Int32 Table14184 = 14184;
            /// <summary>
            /// From here on the ids are in ascending order. Apart from 14074 to 14077, which
            /// OnGetTableSpan treats as timer tables, each one is defined in the constructor as a
            /// daily, decade or monthly child of one of the roots listed above. For example, 14072
            /// is the decade child of 14071, and 14108 is the decade child of 14086.
            /// </summary>
            public const Int32 Table14072 = 14072;
            public const Int32 Table14073 = 14073;
            public const Int32 Table14074 = 14074;
            public const Int32 Table14075 = 14075;
            public const Int32 Table14076 = 14076;
            public const Int32 Table14077 = 14077;
            public const Int32 Table14079 = 14079;
            public const Int32 Table14080 = 14080;
            public const Int32 Table14081 = 14081;
            public const Int32 Table14083 = 14083;
            public const Int32 Table14084 = 14084;
            public const Int32 Table14085 = 14085;
            public const Int32 Table14087 = 14087;
            public const Int32 Table14089 = 14089;
            public const Int32 Table14090 = 14090;
            public const Int32 Table14091 = 14091;
            public const Int32 Table14093 = 14093;
            public const Int32 Table14094 = 14094;
            public const Int32 Table14095 = 14095;
            public const Int32 Table14097 = 14097;
            public const Int32 Table14099 = 14099;
            public const Int32 Table14100 = 14100;
            public const Int32 Table14101 = 14101;
            public const Int32 Table14103 = 14103;
            public const Int32 Table14104 = 14104;
            public const Int32 Table14105 = 14105;
            public const Int32 Table14107 = 14107;
            public const Int32 Table14108 = 14108;
            public const Int32 Table14109 = 14109;
            public const Int32 Table14111 = 14111;
            public const Int32 Table14112 = 14112;
            public const Int32 Table14113 = 14113;
            public const Int32 Table14115 = 14115;
            public const Int32 Table14116 = 14116;
            public const Int32 Table14118 = 14118;
            public const Int32 Table14119 = 14119;
            public const Int32 Table14121 = 14121;
            public const Int32 Table14122 = 14122;
            public const Int32 Table14123 = 14123;
            public const Int32 Table14124 = 14124;
            public const Int32 Table14126 = 14126;
            public const Int32 Table14127 = 14127;
            public const Int32 Table14128 = 14128;
            public const Int32 Table14130 = 14130;
            public const Int32 Table14131 = 14131;
            public const Int32 Table14133 = 14133;
            public const Int32 Table14134 = 14134;
            public const Int32 Table14136 = 14136;
            public const Int32 Table14137 = 14137;
            public const Int32 Table14138 = 14138;
            public const Int32 Table14139 = 14139;
            public const Int32 Table14141 = 14141;
            public const Int32 Table14142 = 14142;
            public const Int32 Table14143 = 14143;
            public const Int32 Table14145 = 14145;
            public const Int32 Table14146 = 14146;
            public const Int32 Table14148 = 14148;
            public const Int32 Table14149 = 14149;
            public const Int32 Table14151 = 14151;
            public const Int32 Table14152 = 14152;
            public const Int32 Table14154 = 14154;
            public const Int32 Table14155 = 14155;
            public const Int32 Table14156 = 14156;
            public const Int32 Table14158 = 14158;
            public const Int32 Table14159 = 14159;
            public const Int32 Table14160 = 14160;
            public const Int32 Table14162 = 14162;
            public const Int32 Table14163 = 14163;
            public const Int32 Table14165 = 14165;
            public const Int32 Table14166 = 14166;
            public const Int32 Table14168 = 14168;
            public const Int32 Table14169 = 14169;
            public const Int32 Table14171 = 14171;
            public const Int32 Table14172 = 14172;
            public const Int32 Table14173 = 14173;
            public const Int32 Table14175 = 14175;
            public const Int32 Table14176 = 14176;
            public const Int32 Table14177 = 14177;
            public const Int32 Table14179 = 14179;
            public const Int32 Table14180 = 14180;
            public const Int32 Table14182 = 14182;
            public const Int32 Table14183 = 14183;
            public const Int32 Table14185 = 14185;
            public const Int32 Table14186 = 14186;
        }

        //-----------------------------------------------------------------------------
        internal EquipTypeInfo_SPG761(EquipTypeInfoSettings settings)
          : base(settings) {
            // Both capability flags are OR-ed into a single value. Code that tests Capability for
            // either Params or Archives finds that flag set.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // A single call covers every connection case through ConnectionTypeCaseEnum.All, so
            // ASDV is set for all of them at once.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            #region Настройки
            // The version is only read from the device, never written back.
            this.DefineSettings(new EquipSettingParam(14015, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            {
                // The returned setting is kept in a local so that its list of allowed values can
                // be filled after DefineSettings has registered it. The braces limit the local's
                // scope to this one setting.
                EquipSettingParam _eqp_param = this.DefineSettings(
                  new EquipSettingParam(14389, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения",
                    EquipSettingParamValueTypeEnum.List));

                // The list keys are the unit codes tested in GetTableFieldSettings. The first
                // character picks energy and pressure units, the second picks volume and mass
                // scale.
                _eqp_param.values.Add("00", "МДж, МПа, м3, кг");
                // Worked example for code "10": its first character is 1, so pressure fields get
                // kgf/cm2 and energy per volume gets kcal per cubic metre. Its second character is
                // 0, so mass stays in kilograms and volume in plain cubic metres with no
                // conversion.
                _eqp_param.values.Add("10", "ккал, кгс/см2, м3, кг");
                // Codes "01" and "11" are the scaled ones. For them, GetTableFieldSettings
                // switches mass fields to tonnes and attaches a multiply conversion to volume
                // fields. The other two codes keep kilograms and unconverted cubic metres.
                _eqp_param.values.Add("01", "МДж, МПа, 1000*м3, т");
                _eqp_param.values.Add("11", "ккал, кгс/см2, 1000*м3, т");
            }
            // 13849 is also the case label that OnProcessEquipSettingResponses matches for this
            // setting. Every setting id defined here has a matching case there: 14015, 14389,
            // 13849, 14391, 14390, 13861 and 13862. A setting added without its own case would
            // have its response parsed and then dropped.
            this.DefineSettings(new EquipSettingParam(13849, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The archive structure entries are hidden from the user; they are stored in TempData
            // when read.
            this.DefineSettings(new EquipSettingParam(14391, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
            // The structure settings and SerialNumber use the constructor overload without a value
            // type. Only Version and UnitCode1 pass an explicit String or List type.
            this.DefineSettings(new EquipSettingParam(14390, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;
            // Contract hour and day are stored as Units2 and Units3 and range-checked in
            // OnCheckEquipSettings.
            this.DefineSettings(new EquipSettingParam(13861, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            // Contract hour and contract day are the only settings defined with
            // EquipSettingParamPurposeEnum.Equip. All the others here use
            // EquipSettingParamPurposeEnum.All.
            this.DefineSettings(new EquipSettingParam(13862, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));
            #endregion

            // GS is also the channel type given to each pipeline channel in the loop below, so the
            // system and its channels share one scheme type.
            this.SchemeSystemType = SchemeSystemTypeEnum.GS;

            #region Параметры
            //-----------------------------------------------------------------------------
            //-----------------------------------------------------------------------------
            Int32[] PAIDs_Temperature_On_Channel = new Int32[] {
                                                                    14037,
                                                                    14038,
                                                                    14039
                                                              };
            // Each pipeline array holds one device id per pipeline, in pipeline order, and the
            // loop reads entry i - 1. For example, Pт2 is built with PAIDs_Pressure_On_Channel[1],
            // which is 14032, and Тт3 with PAIDs_Temperature_On_Channel[2], which is 14039.
            Int32[] PAIDs_Pressure_On_Channel = new Int32[] {
                                                                14031,
                                                                14032,
                                                                14033
                                                            };
            // Standard and working volume use adjacent triples. 14052 to 14054 go to Vт1..Vт3, and
            // 14055 to 14057 go to Vот1..Vот3.
            Int32[] PAIDs_VolumeStandart_On_Channel = new Int32[] {
                                                                    14052,
                                                                    14053,
                                                                    14054
                                                                  };
            Int32[] PAIDs_VolumeWork_On_Channel = new Int32[] {
                                                                14055,
                                                                14056,
                                                                14057
                                                              };
            // The mass ids 14049 to 14051 become Mт1..Mт3. Those are the parameters that fill the
            // mass archive families rooted at 14110, 14125 and 14140.
            Int32[] PAIDs_Weight_On_Channel = new Int32[] {
                                                            14049,
                                                            14050,
                                                            14051
                                                          };
            Int32[] PAIDs_SpecificVolumeThermalEnergy_on_Channel = new Int32[] {
                                                                                    14061,
                                                                                    14062,
                                                                                    14063
                                                                                };
            // The flow ids come in three triples. Mass flow is 14040 to 14042, working volume flow
            // is 14043 to 14045 and standard volume flow is 14046 to 14048. The loop pairs Qот
            // with the working triple and Qт with the standard one, even though the arrays are
            // declared with standard before working.
            Int32[] PAIDs_ExpenseWeight_On_Channel = new Int32[] {
                                                                    14040,
                                                                    14041,
                                                                    14042
                                                                };
            Int32[] PAIDs_ExpenseVolumeStandart_On_Channel = new Int32[] {
                                                                            14046,
                                                                            14047,
                                                                            14048
                                                                          };
            Int32[] PAIDs_ExpenseVolumeWork_On_Channel = new Int32[] {
                                                                        14043,
                                                                        14044,
                                                                        14045
                                                                      };
            // For system 2 the loop reads entry [1] of both system arrays. Vп2 therefore gets
            // 14004 and Mп2 gets 14006.
            Int32[] PAIDs_VolumeStandartGas_with_MeasureSystem = new Int32[] {
                                                                                14003,
                                                                                14004
                                                                             };
            Int32[] PAIDs_WeightConsumedGas_with_MeasureSystem = new Int32[] {
                                                                                14005,
                                                                                14006
                                                                            };
            //-----------------------------------------------------------------------------
            //-----------------------------------------------------------------------------
            // время
            DefineMeasureParam(new MeasureParam("Time", 77516, CommonParamEnum.DateTime));
            // ContractTime and ContractDay reuse 13861 and 13862, the same ids as the UnitCode2
            // and UnitCode3 settings. The same device values are thus described both as settings
            // and as measure parameters.
            DefineMeasureParam(new MeasureParam("ContractTime", 13861, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 13862, CommonParamEnum.ContractDay));
            // tпр has a common parameter but no device id. hгп, Vлп, Vсп, tит and dPт below are
            // defined the same way, while tот has neither an id nor a common parameter. tпр is a
            // field only in layouts 14386, 14387, 14071 and 14073.
            DefineMeasureParam(new MeasureParam("tпр", CommonParamEnum.TimeIdlePowerLack));
            // "Сост" is defined with id 14007 and the Program status word format. It has to be
            // registered here, before the next statement reads MeasureParams["Сост"] to attach the
            // event group to it.
            DefineMeasureParam(new MeasureParam("Сост", 14007, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The group name "Сост" is matched by string in OnGetEquipGroupValues and
            // OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["Сост"], new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));
            #endregion
            #region ИС

            // Systems are numbered 1 and 2 and named "ИС 1" and "ИС 2". OnGetEquipEvents later
            // selects them with MeasureSystems.First by those numbers, so the numbering has to
            // stay 1 and 2.
            for (Int32 i = 1; i <= 2; i++)
            {
                MeasureSystem measSystem = new MeasureSystem(i, $"ИС {i}");
                // Each system is registered and then passed to its five parameters, which ties
                // every Vп, Mп, hгп, Vлп and Vсп parameter to exactly one of the two systems.
                DefineMeasureSystem(measSystem);

                // The id arrays are indexed with i - 1, so each array needs one entry per loop
                // pass: two for systems and three for pipelines.
                DefineMeasureParam(new MeasureParam(measSystem, "Vп" + i.ToString(), PAIDs_VolumeStandartGas_with_MeasureSystem[i - 1], CommonParamEnum.VolumeStandartGas));
                DefineMeasureParam(new MeasureParam(measSystem, "Mп" + i.ToString(), PAIDs_WeightConsumedGas_with_MeasureSystem[i - 1], CommonParamEnum.WeightConsumedGas));
                // hгп, Vлп and Vсп have no device id. For i = 1 their names are hгп1, Vлп1 and
                // Vсп1, which are the keys read by the daily layout and by the single-parameter
                // tables 14161, 14164 and 14167. For i = 2 the matching tables are 14178, 14181
                // and 14184.
                DefineMeasureParam(new MeasureParam(measSystem, "hгп" + i.ToString(), CommonParamEnum.SpecificVolumeThermalEnergyGas));
                DefineMeasureParam(new MeasureParam(measSystem, "Vлп" + i.ToString(), CommonParamEnum.VolumeMoreLimitGas));
                DefineMeasureParam(new MeasureParam(measSystem, "Vсп" + i.ToString(), CommonParamEnum.VolumeMoreDayNormGas));
            }
            #endregion
            #region Трубопроводы

            // Pipelines are numbered 1..3, and OnGetEquipEvents finds them by number.
            MeasureChannelGroup measChannelGroup_Pipelines = new MeasureChannelGroup(1, "Трубопроводы");
            // This is the only channel group. Each of the three pipeline channels below is created
            // with it as its group.
            DefineMeasureChannelGroup(measChannelGroup_Pipelines);

            for (Int32 i = 1; i <= 3; i++)
            {
                // The pipeline number i becomes the channel's Number, which is the value
                // OnGetEquipEvents compares when it attaches failure events to pipelines 1, 2 and
                // 3. The channel type GS matches SchemeSystemType.
                MeasureChannel measChannel_Pipeline_ = new MeasureChannel(measChannelGroup_Pipelines, i, $"Трубопровод {i}", null, SchemeChannelTypeEnum.GS);
                DefineMeasureChannel(measChannel_Pipeline_);

                //______________________________________________________________________
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "tот" + i.ToString()));
                // The parameter names built here ("Тт1", "Pт2", ...) are the keys OnDefineTable
                // uses to look the parameters up, so renaming one breaks the table layouts.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Тт" + i.ToString(), PAIDs_Temperature_On_Channel[i - 1], CommonParamEnum.Temperature));
                // For pipeline 1 this yields Pт1 with id 14031. Pт1 is also the single data column
                // of tables 14082, 14083 and 14085, and its unit follows the first character of
                // UnitCode1.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Pт" + i.ToString(), PAIDs_Pressure_On_Channel[i - 1], CommonParamEnum.Pressure));
                // Vт uses the standard-volume common parameter and Vот the working-volume one.
                // Both are totals in the main layouts, but only Vт has its own table family per
                // pipeline, rooted at 14086, 14096 and 14106.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Vт" + i.ToString(), PAIDs_VolumeStandart_On_Channel[i - 1], CommonParamEnum.VolumeStandart));
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Vот" + i.ToString(), PAIDs_VolumeWork_On_Channel[i - 1], CommonParamEnum.VolumeWork));
                // Mт1..Mт3 are registered as totals with the Weight group, so their unit is
                // kilograms or tonnes depending on the second character of UnitCode1.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Mт" + i.ToString(), PAIDs_Weight_On_Channel[i - 1], CommonParamEnum.Weight));
                // Unlike hгп at system level, hгт has a device id per pipeline. In tables it is
                // added as a plain field, not a total, and its family is rooted at a daily table:
                // 14114, 14129 or 14144.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "hгт" + i.ToString(), PAIDs_SpecificVolumeThermalEnergy_on_Channel[i - 1], CommonParamEnum.SpecificVolumeThermalEnergy));
                // tит has a common parameter but no id. In tables it is totalled in hours, in the
                // daily and monthly layouts and in the families rooted at 14117, 14132 and 14147.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "tит" + i.ToString(), CommonParamEnum.TimeWorkChannel));
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Gт" + i.ToString(), PAIDs_ExpenseWeight_On_Channel[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Qот" + i.ToString(), PAIDs_ExpenseVolumeWork_On_Channel[i - 1], CommonParamEnum.ExpenseVolumeWork));
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "Qт" + i.ToString(), PAIDs_ExpenseVolumeStandart_On_Channel[i - 1], CommonParamEnum.ExpenseVolumeStandart));
                // dPт has no device id and no single-parameter table. In the main layouts it is
                // registered with the Pressure group, so GetTableFieldSettings gives it the same
                // MPa or kgf/cm2 choice as Pт.
                DefineMeasureParam(new MeasureParam(measChannel_Pipeline_, "dPт" + i.ToString(), CommonParamEnum.DifferenceOfPressure));
            }
            #endregion
            #region Архивы

            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(14385, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 40),
              null);
            // суточный
            DefineTable(
              new TableInfo(14386, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366),
              null);
            // месячный
            DefineTable(
              new TableInfo(14387, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24),
              Tables[14386]);
            // декадный
            DefineTable(
              new TableInfo(
                14388,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[14386]);
            //--------------------------------------
            // архив параметров
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14071,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14072,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14071]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14073,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14071]);
            //--------------------------------------
            // архив параметров
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14078,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14079,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14078]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14080,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14078]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14081,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14078]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14088,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14089,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14088]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14090,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14088]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14091,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14088]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14098,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14099,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14098]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14100,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14098]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14101,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14098]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14082,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14083,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14082]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14084,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14082]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14085,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14082]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14092,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14093,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14092]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14094,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14092]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14095,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14092]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14102,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14103,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14102]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14104,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14102]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14105,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14102]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14086,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14087,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14086]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14108,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14086]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14109,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14086]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14096,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14097,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14096]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14123,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14096]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14124,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14096]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14106,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14107,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14106]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14138,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14106]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14139,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14106]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14110,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14111,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14110]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14112,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14110]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14113,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14110]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14125,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14126,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14125]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14127,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14125]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14128,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14125]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14140,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14141,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14140]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14142,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14140]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14143,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14140]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14114,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14115,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14114]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14116,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14114]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14129,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14130,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14129]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14131,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14129]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14144,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14145,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14144]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14146,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14144]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14117,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14118,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14117]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14119,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14117]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14132,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14133,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14132]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14134,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14132]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14147,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14148,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14147]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14149,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14147]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14120,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14121,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14120]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14122,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14120]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14135,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14136,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14135]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14137,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14135]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14150,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14151,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14150]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14152,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14150]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14153,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14154,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14153]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14155,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14153]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14156,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14153]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14170,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14171,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14170]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14172,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14170]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14173,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14170]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14157,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14158,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14157]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14159,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14157]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14160,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14157]);
            //--------------------------------------
            //часовой
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14174,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Hour,
                24 * 40),
              null);
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14175,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              Tables[ParentTableParamId.Table14174]);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14176,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14174]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14177,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14174]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14161,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14162,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14161]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14163,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14161]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14178,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14179,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14178]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14180,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14178]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14164,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14165,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14164]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14166,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14164]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14181,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14182,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14181]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14183,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14181]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14167,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14168,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3),
              Tables[ParentTableParamId.Table14167]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14169,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14167]);
            //--------------------------------------
            //суточный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14184,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Day,
                366),
              null);
            // декадный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14185, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade),
                24 * 3), Tables[ParentTableParamId.Table14184]);
            // месячный
            DefineTable(
              new TableInfo(
                ParentTableParamId.Table14186,
                TableKeyTypeEnum.Time,
                false,
                ArchiveTypeEnum.Month,
                24),
              Tables[ParentTableParamId.Table14184]);
            #endregion

            this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            // The version and the serial number are read with the SpData3 algorithm at the given
            // position pairs.
            this.VersionPositions = new Int32[] { 0xFF, 0 };

            // SpData3 is used for both reads. The two position arrays share their first entry,
            // 0xFF, and differ only in the second: 0 for the version and 2 for the serial number.
            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            this.SerialNumberPositions = new Int32[] { 0xFF, 2 };
        }

        //-----------------------------------------------------------------------------
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The flags are OR-combined, so several failures still yield a single NoSettings
            // result, and Ok remains only when every check passes.
            EquipSettingsCheckResultEnum rslt = EquipSettingsCheckResultEnum.Ok;
            // The three settings are looked up by the names the constructor gave them. A null in
            // any one of them adds NoSettings on its own, whatever the other two hold.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
                rslt |= EquipSettingsCheckResultEnum.NoSettings;
            // Contract hour must be 0..23 and contract day 1..28. A value outside these ranges
            // marks the settings as missing, the same as a null value.
            if (equipSettings[2] < 0 || equipSettings[2] > 23) //Контрактный час(0...23)
                rslt |= EquipSettingsCheckResultEnum.NoSettings;
            // Worked example of the two range checks. Hour 0 and hour 23 pass, and hour 24 adds
            // NoSettings. Day 28 passes, while day 0 or day 29 adds NoSettings. Both checks can
            // fire together, and the result is still just NoSettings.
            if (equipSettings[3] < 1 || equipSettings[3] > 28) //Контрактный день(1...28)
                rslt |= EquipSettingsCheckResultEnum.NoSettings;
            // checkReason is never read, so the same three checks run whatever the reason for the
            // call.
            return rslt;
        }

        //-----------------------------------------------------------------------------
        protected override void OnProcessEquipSettingResponses(
          EquipSettingProcessInfo esProcessInfo,
          List<RequestDef> responses)
        {
            // Responses are handled in list order. Each case assigns rather than appends, so if
            // two responses share a ParamId, the later one overwrites the earlier.
            foreach (RequestDef request in responses)
            {
                // Parse runs for every request, including those whose ParamId matches no case
                // below. If it throws, the exception leaves the loop, and the settings already
                // assigned in earlier passes stay assigned.
                ResponseData respData = ResponseData.Parse(request);
                // The switch keys on the request's ParamId, which is the id passed to the matching
                // DefineSettings call in the constructor. An id with no case falls out of the
                // switch with no effect.
                switch (request.ParamId)
                {
                    case 14015:
                        // Only the first value of each response is kept. Parameter ids not listed
                        // here are ignored.
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;
                    case 13849:
                        // The serial number and the archive structures go to TempData rather than
                        // the settings values, so OnCheckEquipSettings never sees them.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;
                    case 14389:
                        // This code drives every unit choice in GetTableFieldSettings, and it must
                        // be one of the four codes listed in the constructor.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
                        break;
                    // The day structure (14391) and the hour structure (14390) are each stored as
                    // a raw first value in TempData. They use the same names the constructor gave
                    // their hidden settings.
                    case 14391:
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = respData.Values[0];
                        break;
                    case 14390:
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = respData.Values[0];
                        break;
                    case 13861:
                        // Int32.Parse throws if the device returns a non-numeric contract hour.
                        // Only the first response value is used.
                        esProcessInfo.EquipSettingsInfo.Units2 = Int32.Parse(respData.Values[0]); // Контрактный час
                        break;
                    case 13862:
                        // Same parsing rule as the contract hour; the range 1..28 is checked later
                        // in OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.Units3 = Int32.Parse(respData.Values[0]); // Контрактный день
                        break;
                }
            }
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// DefineTable
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            #region Определение полей таблицы
            // Each case must supply fields for the id passed to DefineTable. Daily and monthly
            // children repeat their parent's layout so their rows line up with it.
            switch (args.Table.ParamId)
            {
                // The hourly archive registers Time and then, for each pipeline i, its fields in
                // this order: tот, Тт, Pт, Vт, Mт, dPт, Qот and Vот. After pipelines 1 and 2 only,
                // it adds that system's Vп and Mп. The sequence starts Time, tот1, Тт1, Pт1, Vт1,
                // Mт1, dPт1, Qот1, Vот1, Vп1, Mп1, tот2.
                case 14385:
                    {
                        // Time is built with the name-and-type constructor and is never totalled.
                        // Every non-empty layout in this switch registers it first.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        // The loop runs once per pipeline. Each pass registers 8 pipeline fields,
                        // and passes 1 and 2 add 2 system fields each. The total is 1 + 3 × 8 + 2
                        // × 2, that is 29 registrations.
                        for (Int32 i = 1; i <= 3; i++)
                        {
                            // Accumulated quantities (hours, volumes, masses) are registered
                            // through DefineMakeTotal. Point values such as temperature, pressure,
                            // differential pressure and flow rate are added as plain fields.
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот" + i.ToString()],
                                                                    "tот" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // Тт is given one fixed unit through MeasureUnitTypeEnum.Celsius. Pт
                            // on the next statement is given MeasureUnitGroupTypeEnum.Pressure,
                            // which is the group GetTableFieldSettings tests before choosing MPa
                            // or kgf/cm2.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт" + i.ToString()],
                                                                    "Тт" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт" + i.ToString()],
                                                                    "Pт" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            // Vт, Mт and Vот are registered with DefineMakeTotal under the Volume
                            // or Weight group. Their unit and conversion therefore follow the
                            // second character of UnitCode1.
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт" + i.ToString()],
                                                                    "Vт" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт" + i.ToString()],
                                                                    "Mт" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                            // dPт uses the same Pressure group as Pт, so whenever UnitCode1
                            // changes the pressure unit, both columns change together.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["dPт" + i.ToString()],
                                                                    "dPт" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            // Qот is declared with the fixed unit MeterCubicHour rather than the
                            // Volume group, unlike the volume totals around it.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qот" + i.ToString()],
                                                                    "Qот" + i.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот" + i.ToString()],
                                                                    "Vот" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            // Only two measure systems exist, so the Vп/Mп keys exist only for i =
                            // 1 and 2. Looking up "Vп3" in MeasureParams would fail.
                            if (i <= 2)
                            {
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп" + i.ToString()],
                                                                        "Vп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                                // Mп pairs with Vп. For i = 2 the keys become Vп2 and Mп2, which
                                // exist because the system loop in the constructor ran for i = 2.
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп" + i.ToString()],
                                                                        "Mп" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                            }
                        }
                    }
                    // 14385 is the only id with this layout. No other case label shares its block.
                    break;
                // The monthly archive 14387 uses exactly the daily field layout of 14386.
                case 14386:
                case 14387:
                    {
                        // tпр is registered once, before the loop, so it comes second, right after
                        // Time. Inside each pipeline pass, hгт and tит sit between Mт and dPт, and
                        // the rest keeps the hourly order.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        // Unlike the hourly archive, the daily and monthly layouts also carry tпр,
                        // hгт, tит and the per-system hгп, Vлп and Vсп.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tпр"],
                                                                "tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        // Each pass registers 10 pipeline fields, and passes 1 and 2 add 5 system
                        // fields each. With Time and tпр the total is 2 + 3 × 10 + 2 × 5, that is
                        // 42 registrations.
                        for (Int32 i = 1; i <= 3; i++)
                        {
                            // n holds the pipeline number as text, so the parameter key and the
                            // field name are built from the same string. The hourly case builds
                            // the same keys with i.ToString() each time.
                            String n = i.ToString();
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот" + n],
                                                                    "tот" + n, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт" + n],
                                                                    "Тт" + n, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт" + n],
                                                                    "Pт" + n, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт" + n],
                                                                    "Vт" + n, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт" + n],
                                                                    "Mт" + n, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                            // hгт and hгп use the ThermalEnergyOnVolume group. For them,
                            // GetTableFieldSettings picks MJ or kcal per cubic metre from the
                            // first character of UnitCode1.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгт" + n],
                                                                    "hгт" + n, MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                            // tит is totalled in hours, like tот and tпр.
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tит" + n],
                                                                    "tит" + n, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["dPт" + n],
                                                                    "dPт" + n, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qот" + n],
                                                                    "Qот" + n, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот" + n],
                                                                    "Vот" + n, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            if (i <= 2)
                            {
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп" + n],
                                                                        "Vп" + n, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп" + n],
                                                                        "Mп" + n, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                                // hгп is the only system field added as a plain field. Vп, Mп, Vлп
                                // and Vсп are all registered as totals.
                                args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгп" + n],
                                                                        "hгп" + n, MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vлп" + n],
                                                                        "Vлп" + n, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vсп" + n],
                                                                        "Vсп" + n, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            }
                        }
                    }
                    break;
                // 14071 and its monthly child 14073 hold only Time and the tпр total. Their decade
                // child 14072 is listed with the empty cases below.
                case ParentTableParamId.Table14071:
                case ParentTableParamId.Table14073:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tпр"],
                                                                "tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                // Decade tables and the timer tables are defined with no fields at all.
                case ParentTableParamId.Table14072:
                // Each decade id listed here is a child defined in the constructor under one of
                // the roots. For example, 14080 belongs to 14078, 14108 to 14086, 14123 to 14096,
                // 14138 to 14106 and 14185 to 14184.
                case ParentTableParamId.Table14074:
                case ParentTableParamId.Table14075:
                case ParentTableParamId.Table14076:
                case ParentTableParamId.Table14077:
                case ParentTableParamId.Table14080:
                case ParentTableParamId.Table14084:
                case ParentTableParamId.Table14090:
                case ParentTableParamId.Table14094:
                case ParentTableParamId.Table14100:
                case ParentTableParamId.Table14104:
                case ParentTableParamId.Table14108:
                case ParentTableParamId.Table14112:
                case ParentTableParamId.Table14115:
                case ParentTableParamId.Table14118:
                case ParentTableParamId.Table14121:
                case ParentTableParamId.Table14123:
                case ParentTableParamId.Table14127:
                case ParentTableParamId.Table14130:
                case ParentTableParamId.Table14133:
                case ParentTableParamId.Table14136:
                case ParentTableParamId.Table14138:
                case ParentTableParamId.Table14142:
                case ParentTableParamId.Table14145:
                case ParentTableParamId.Table14148:
                case ParentTableParamId.Table14151:
                case ParentTableParamId.Table14155:
                case ParentTableParamId.Table14159:
                case ParentTableParamId.Table14162:
                case ParentTableParamId.Table14165:
                case ParentTableParamId.Table14168:
                case ParentTableParamId.Table14172:
                case ParentTableParamId.Table14176:
                case ParentTableParamId.Table14179:
                case ParentTableParamId.Table14182:
                case ParentTableParamId.Table14185:
                    {
                        // This break is inside the braces, but it ends the switch just as the
                        // breaks written after a block do in the other cases.
                        break;
                    }
                // The hourly parent, daily child and monthly child of each single-parameter
                // archive share one layout. The decade table of the same family is in the empty
                // case above.
                case ParentTableParamId.Table14078:
                // 14079 is the daily child and 14081 the monthly child of the hourly root 14078.
                // The decade child 14080 is among the empty cases.
                case ParentTableParamId.Table14079:
                case ParentTableParamId.Table14081:
                    {
                        // Each single-parameter table still registers its own Time field first,
                        // exactly like the main layouts.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        // Тт1 goes in as a plain Celsius field, not a total, the same way Тт is
                        // registered in the hourly and daily layouts.
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт1"],
                                                                "Тт1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    }
                    break;
                // This is the same shape for pipeline 2: hourly root 14088 with daily child 14089
                // and monthly child 14091.
                case ParentTableParamId.Table14088:
                case ParentTableParamId.Table14089:
                case ParentTableParamId.Table14091:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт2"],
                                                                "Тт2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    }
                    break;
                // This is the same shape for pipeline 3: hourly root 14098 with daily child 14099
                // and monthly child 14101.
                case ParentTableParamId.Table14098:
                case ParentTableParamId.Table14099:
                case ParentTableParamId.Table14101:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт3"],
                                                                "Тт3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    }
                    break;
                // The pressure tables follow the temperature pattern, with Pт1 under the Pressure
                // group, so their unit follows UnitCode1 as it does in the main layouts.
                case ParentTableParamId.Table14082:
                case ParentTableParamId.Table14083:
                case ParentTableParamId.Table14085:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт1"],
                                                                "Pт1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
                // Pт2 uses hourly root 14092 with daily child 14093 and monthly child 14095.
                case ParentTableParamId.Table14092:
                case ParentTableParamId.Table14093:
                case ParentTableParamId.Table14095:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт2"],
                                                                "Pт2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
                // Pт3 uses hourly root 14102 with daily child 14103 and monthly child 14105.
                case ParentTableParamId.Table14102:
                case ParentTableParamId.Table14103:
                case ParentTableParamId.Table14105:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт3"],
                                                                "Pт3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
                // The monthly child of 14086 is 14109, not 14089, matching the ids used in the
                // constructor's DefineTable calls.
                case ParentTableParamId.Table14086:
                // Vт1 is registered with DefineMakeTotal. All the Vт and Mт single-parameter
                // tables are totals in this way, whereas the temperature and pressure tables use
                // plain fields.
                case ParentTableParamId.Table14087:
                case ParentTableParamId.Table14109:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт1"],
                                                                "Vт1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // For pipeline 2 the daily child is 14097 but the monthly child is 14124. That
                // matches the constructor, where 14124 is defined with parent 14096.
                case ParentTableParamId.Table14096:
                case ParentTableParamId.Table14097:
                case ParentTableParamId.Table14124:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт2"],
                                                                "Vт2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // For pipeline 3 the daily child is 14107 and the monthly child is 14139, both
                // defined in the constructor with parent 14106.
                case ParentTableParamId.Table14106:
                case ParentTableParamId.Table14107:
                case ParentTableParamId.Table14139:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт3"],
                                                                "Vт3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // The mass tables for pipelines 1, 2 and 3 are rooted at 14110, 14125 and 14140.
                // Each root is followed by its daily child, then its decade child, then its
                // monthly child at the next three ids, for example 14111, 14112 and 14113.
                case ParentTableParamId.Table14110:
                case ParentTableParamId.Table14111:
                case ParentTableParamId.Table14113:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт1"],
                                                                "Mт1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14125:
                case ParentTableParamId.Table14126:
                case ParentTableParamId.Table14128:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт2"],
                                                                "Mт2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14140:
                case ParentTableParamId.Table14141:
                case ParentTableParamId.Table14143:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт3"],
                                                                "Mт3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }
                    break;
                // The hгт, tит and tот families have no hourly table, so their daily table is the
                // parent.
                case ParentTableParamId.Table14114:
                // Daily root 14114 shares its layout with its monthly child 14116. The decade
                // child 14115 is one of the empty cases.
                case ParentTableParamId.Table14116:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгт1"],
                                                                "hгт1", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                    }
                    break;
                // hгт2 uses daily root 14129 and monthly child 14131.
                case ParentTableParamId.Table14129:
                case ParentTableParamId.Table14131:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгт2"],
                                                                "hгт2", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                    }
                    break;
                // hгт3 uses daily root 14144 and monthly child 14146.
                case ParentTableParamId.Table14144:
                case ParentTableParamId.Table14146:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгт3"],
                                                                "hгт3", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                    }
                    break;
                // The tит tables total hours and are rooted at 14117, 14132 and 14147, each with
                // its monthly child two ids higher.
                case ParentTableParamId.Table14117:
                case ParentTableParamId.Table14119:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tит1"],
                                                                "tит1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14132:
                case ParentTableParamId.Table14134:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tит2"],
                                                                "tит2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14147:
                case ParentTableParamId.Table14149:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tит3"],
                                                                "tит3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                // The tот tables for pipelines 1, 2 and 3 are rooted at 14120, 14135 and 14150,
                // each with its monthly child two ids higher.
                case ParentTableParamId.Table14120:
                case ParentTableParamId.Table14122:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот1"],
                                                                "tот1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14135:
                case ParentTableParamId.Table14137:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот2"],
                                                                "tот2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14150:
                case ParentTableParamId.Table14152:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот3"],
                                                                "tот3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                    break;
                // The system-level families start here. Vп and Mп have hourly roots with daily,
                // decade and monthly children. hгп, Vлп and Vсп have only daily roots with decade
                // and monthly children.
                case ParentTableParamId.Table14153:
                case ParentTableParamId.Table14154:
                case ParentTableParamId.Table14156:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп1"],
                                                                "Vп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // Vп2 is rooted at 14170. Every system-2 root lies 17 above its system-1
                // counterpart: 14153 to 14170, 14157 to 14174, 14161 to 14178, 14164 to 14181 and
                // 14167 to 14184.
                case ParentTableParamId.Table14170:
                case ParentTableParamId.Table14171:
                case ParentTableParamId.Table14173:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп2"],
                                                                "Vп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // Mп1 uses hourly root 14157 with daily child 14158 and monthly child 14160, and
                // it is totalled under the Weight group.
                case ParentTableParamId.Table14157:
                case ParentTableParamId.Table14158:
                case ParentTableParamId.Table14160:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп1"],
                                                                "Mп1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14174:
                case ParentTableParamId.Table14175:
                case ParentTableParamId.Table14177:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп2"],
                                                                "Mп2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    }
                    break;
                // The hгп tables add a plain ThermalEnergyOnVolume field. 14161 and 14178 are
                // daily roots, and their monthly children are 14163 and 14180.
                case ParentTableParamId.Table14161:
                case ParentTableParamId.Table14163:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгп1"],
                                                                "hгп1", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14178:
                case ParentTableParamId.Table14180:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["hгп2"],
                                                                "hгп2", MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume, TableFieldDataType.Double));
                    }
                    break;
                // The Vлп tables are totals under the Volume group, rooted at 14164 for system 1
                // and 14181 for system 2.
                case ParentTableParamId.Table14164:
                case ParentTableParamId.Table14166:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vлп1"],
                                                                "Vлп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14181:
                case ParentTableParamId.Table14183:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vлп2"],
                                                                "Vлп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                case ParentTableParamId.Table14167:
                case ParentTableParamId.Table14169:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vсп1"],
                                                                "Vсп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    break;
                // 14184 is the last root the constructor defines, and 14186 is its monthly child.
                case ParentTableParamId.Table14184:
                case ParentTableParamId.Table14186:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vсп2"],
                                                                "Vсп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                    // An id with no case, such as the main decade table 14388, leaves the switch
                    // without this method adding anything to args.Fields.
                    break;
            }
            #endregion
        }

        //-----------------------------------------------------------------------------
        // Устанавливает для конкретного устройства параметры поля, как часть конфигурации(например единицы измерения)
        public override TableFieldSettings? GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without a unit group, such as Time, temperature in Celsius and hour counters,
            // get no per-device settings. Their fixed units from OnDefineTable apply.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // Each group test returns from inside its switch, so at most one group branch
                // decides the result. Worked example for UnitCode1 "11": Pт1 gets kgf/cm2, Mт1
                // gets tonnes, Vт1 gets cubic metres with the multiply conversion, and hгт1 gets
                // kcal per cubic metre.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // UnitCode1 is a two-character code. The first character selects MPa (0) or
                    // kgf/cm2 (1). The second character selects kg and m3 (0) or tonnes and
                    // thousands of m3 (1). Any other code, including null, leaves the field
                    // without a device-specific unit.
                    switch (equipSettings["UnitCode1"])
                    {
                        // Only the four exact codes match here, because the switch compares whole
                        // values. A value such as "0" or "2" falls to default.
                        case "00":
                        case "01":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        // A first character of 1 selects kgf/cm2 whatever the second character is.
                        case "10":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        default:
                            return null;
                    }
                }
                // Mass follows only the second character: "00" and "10" give kilograms, while "01"
                // and "11" give tonnes.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);
                        case "01":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                        default:
                            return null;
                    }
                }
                // Volume also follows the second character. The unit stays MeterCubic in both
                // cases, and only the conversion differs.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            // Codes "00" and "10" attach no ConvertInfo, so volume values are used
                            // exactly as they were read.
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                        case "01":
                        case "11":
                            // The "1000*м3" codes keep the unit as cubic metres and multiply the
                            // stored value by ZeroValue_1_000, so archived volumes come out in
                            // plain cubic metres.
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Multiply, ZeroValue_1_000));
                        default:
                            return null;
                    }
                }
                // The first character also selects MJ or kcal for energy per volume. An unknown
                // code falls through to the final return null.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume)
                {
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "01":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaJoulePerCubicMeter);
                        case "10":
                        case "11":
                            // Same code split as pressure: a first character of 1 selects kcal.
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloCaloriePerMeterCubic);
                        default:
                            // Unlike the three groups above, an unknown code here breaks out of
                            // the switch instead of returning null directly. It reaches the same
                            // null at the end of the method.
                            break;
                    }
                }
            }
            // This is reached for fields with no settings or no unit group, for groups other than
            // the four tested, and for an unknown code in the energy branch.
            return null;
        }

        //-----------------------------------------------------------------------------
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo? equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // With either argument null the switch is skipped, and every table gets
            // ArchiveTimeSpan.Empty. tableInfo is never read, and the id comes from
            // tableParamInfo, which is a nullable value, hence .Value.
            if (equipSettingsInfo != null && tableParamInfo != null)
            {
                switch (tableParamInfo.Value.Id)
                {
                    //Таймер
                    case ParentTableParamId.Table14074:
                    case ParentTableParamId.Table14075:
                    case ParentTableParamId.Table14076:
                    case ParentTableParamId.Table14077:
                        // Only the timer tables 14074..14077 get a fixed span, and only when both
                        // settings and table parameter info are present. Every other table returns
                        // Empty.
                        return ArchiveTimeSpan.FromTimes(0, 0, 1);
                }
            }
            // Empty is returned both when settings are missing and when the id is not a timer id.
            // A caller cannot tell those two cases apart from the result.
            return ArchiveTimeSpan.Empty;
        }

        //-----------------------------------------------------------------------------
        protected override EquipEventBitNumberGroup? OnGetEquipGroupValues(EquipEventGroup equipEventGroup, Object? val, Boolean isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // statusWordFormat is never read, so the same digit parsing below applies whatever
            // format the parameter was defined with.
            if (isCurrentValue)
            {
                // Events are decoded only from a current value of the "Сост" group. An empty
                // string, a non-string value or an archived value returns null.
                if (val is String && ((String)val).Length > 0 && equipEventGroup.Name == "Сост")
                {
                    // The status value is taken as a string of state digits, one per position. If
                    // any character is outside '0'..'4', the whole value is rejected and the
                    // method returns null, so no events are raised. It does not set any bits for
                    // the valid positions.
                    if (((String)val).All(c => c == '0' || c == '1' || c == '2' || c == '3' || c == '4'))
                    {
                        // 0 - Нештатная ситуация(ии) в трубопроводе 1
                        // 1 - Нештатная ситуация(ии) в трубопроводе 2
                        // 2 - Нештатная ситуация(ии) в трубопроводе 3
                        // 3 - Нештатная ситуация(ии) по потребителю 1
                        // 4 - Нештатная ситуация(ии) по потребителю 2
                        // 5 - Системные НС(аппаратные средства прибора или датчик барометрического давления)

                        BitNumberArray statusWord = new BitNumberArray();
                        // Only the first six positions are read, matching event numbers 0..5
                        // defined in OnGetEquipEvents. A shorter string leaves the missing
                        // positions false. Extra characters beyond six are ignored. Only the
                        // digits '2' and '4' set a bit. For example, "020004" sets bits 1 and 5,
                        // and "1133" sets nothing.
                        for (Int32 idx = 0; idx < 6 && idx < ((String)val).Length; idx++)
                            if (((String)val)[idx] == '2' || ((String)val)[idx] == '4')
                                statusWord[idx] = true;
                        // The returned group wraps the same EquipEventGroup it was given, so each
                        // set bit maps to the event OnGetEquipEvents defines under that number.
                        // For "400000", only bit 0 is set, which is the failure on pipeline 1.
                        return new EquipEventBitNumberGroup(equipEventGroup, statusWord);
                    }
                }
            }
            // A null result is not the same as a group with every bit false. For "000000" the
            // method returns a group with no bits set, while for "5", or for any archived value,
            // it returns null.
            return null;
        }

        //-----------------------------------------------------------------------------
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The event numbers here must match the bit positions set in OnGetEquipGroupValues.
            // First() needs channels 1..3 and systems 1..2 to exist, and the constructor defines
            // exactly those.
            if (args.EquipEventGroup.Name == "Сост")
            {
                // 0 - Нештатная ситуация(ии) в трубопроводе 1
                args.DefineEquipEvent(0, "Нештатная ситуация(ии) в трубопроводе 1")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 1));
                // 1 - Нештатная ситуация(ии) в трубопроводе 2
                args.DefineEquipEvent(1, "Нештатная ситуация(ии) в трубопроводе 2")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 2));
                // 2 - Нештатная ситуация(ии) в трубопроводе 3
                args.DefineEquipEvent(2, "Нештатная ситуация(ии) в трубопроводе 3")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 3));

                // 3 - Нештатная ситуация(ии) по потребителю 1
                args.DefineEquipEvent(3, "Нештатная ситуация(ии) по потребителю 1")
                        .DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == 1));
                // 4 - Нештатная ситуация(ии) по потребителю 2
                args.DefineEquipEvent(4, "Нештатная ситуация(ии) по потребителю 2")
                        .DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == 2));

                // 5 - Системные НС(аппаратные средства прибора или датчик барометрического давления)
                args.DefineEquipEvent(5, "Системные НС (аппаратные средства прибора или датчик барометрического давления)");

            }
        }
    }
}
