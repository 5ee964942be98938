/*
 * Describes one metering device type to the surrounding framework. The constructor registers its
 * connection kinds, two protocols, its settings, the parameters of four systems and eight
 * channels, the status-word event groups and one hourly archive table. The later overrides look
 * all of these up again by the same parameter names and numeric IDs. Setting responses fill in the
 * version and serial number, and the settings check requires a version containing "MICOS" plus all
 * twelve medium codes. When archive rows are presented, single device values are routed into an
 * energy or mass column, or into a volume or density column, according to the medium code set for
 * that pipe or system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using System.ComponentModel;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Every string name given here to a parameter, setting or event group is also a lookup key in
    /// OnDefineTable, OnMakePresentRowBegin, OnGetEquipEvents, OnGetEquipGroupValues or
    /// OnCheckEquipSettings. A name changed in one place must be changed in all the others that
    /// build or compare the same string.
    /// </summary>
    public class EquipTypeInfo_MICONT_186 : EquipTypeInfo
    {
        #region .ctor

        /// <summary>
        /// Builds the whole static description of the type in one pass, passing MICONT_186 as the
        /// category to the base class. Order matters in places. Each MeasureParams[...] lookup that
        /// attaches an event group needs its parameter defined on the line before. The system and
        /// channel loops index fixed ID arrays whose lengths must equal the loop bounds of 4 and 8.
        /// The channel group must be defined before the channels that reference it.
        /// </summary>
        internal EquipTypeInfo_MICONT_186(EquipTypeInfoSettings settings) :
            base(settings, EquipTypeCategoryEnum.MICONT_186)
        {
            #region Base properties
            // Address 1 is the lowest value ValidateBusAddress accepts, so the default already
            // lies inside the 1..255 range checked there.
            this.DefaultBusAddress = 1;

            // Every connection group below is enabled with ConnectionTypeCaseEnum.All. Supporting
            // one more transport for this device type means adding one more call of this shape.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);
            #endregion

            #region Protocols
            // Each protocol is registered under an explicit number, 0 and 1, passed as the first
            // argument rather than taken from call order.
            this.DefineProtocol(0, "MicontBus RTU");
            this.DefineProtocol(1, "MicontBus ASCII 5040h");
            #endregion

            #region Capabilities
            // Only the Params and Archives flags are combined here, so this type declares no other
            // capability.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            #endregion

            #region EquipSettings

            // Версия прибора
            this.DefineSettings(new EquipSettingParam(235000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Заводской номер прибора
            this.DefineSettings(new EquipSettingParam(235001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Среда трубы 1
            EquipSettingParam UnitCode1 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Среда трубы 1", EquipSettingParamValueTypeEnum.List));
            // These six keys are the medium codes that OnMakePresentRowBegin parses as integers.
            // Codes 1 to 4 (water, condensate and both kinds of steam) send the device value to
            // the energy, mass or power column. Code 5 (gas) sends it to the volume, density or
            // compressibility column, and code 0 makes both columns null. The same six entries are
            // repeated for all twelve UnitCode settings.
            UnitCode1.values.Add("0", "Неизвестная");
            UnitCode1.values.Add("1", "Вода1 Q=G*h");
            UnitCode1.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode1.values.Add("3", "Насыщенный пар");
            UnitCode1.values.Add("4", "Перегретый пар");
            UnitCode1.values.Add("5", "Газ");
            // While a pipe keeps this stored value "0", OnMakePresentRowBegin sets the split gi_1,
            // qi_1, Gn_1 and Qn_1 columns to null instead of copying the device value into them.
            UnitCode1.DefaultValue = "0";
            // Среда трубы 2
            EquipSettingParam UnitCode2 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Среда трубы 2", EquipSettingParamValueTypeEnum.List));
            // UnitCode2 to UnitCode8 repeat the list for pipes 2 to 8. The number in each setting
            // name is the channel number whose gi_, qi_, Gn_ and Qn_ columns it controls, with no
            // offset.
            UnitCode2.values.Add("0", "Неизвестная");
            UnitCode2.values.Add("1", "Вода1 Q=G*h");
            UnitCode2.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode2.values.Add("3", "Насыщенный пар");
            UnitCode2.values.Add("4", "Перегретый пар");
            UnitCode2.values.Add("5", "Газ");
            // Each medium setting gets its own default, so a medium chosen for one pipe never
            // changes another pipe's setting.
            UnitCode2.DefaultValue = "0";
            // Среда трубы 3
            EquipSettingParam UnitCode3 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Среда трубы 3", EquipSettingParamValueTypeEnum.List));
            UnitCode3.values.Add("0", "Неизвестная");
            UnitCode3.values.Add("1", "Вода1 Q=G*h");
            UnitCode3.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode3.values.Add("3", "Насыщенный пар");
            UnitCode3.values.Add("4", "Перегретый пар");
            UnitCode3.values.Add("5", "Газ");
            UnitCode3.DefaultValue = "0";
            // Среда трубы 4
            EquipSettingParam UnitCode4 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Среда трубы 4", EquipSettingParamValueTypeEnum.List));
            UnitCode4.values.Add("0", "Неизвестная");
            UnitCode4.values.Add("1", "Вода1 Q=G*h");
            UnitCode4.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode4.values.Add("3", "Насыщенный пар");
            UnitCode4.values.Add("4", "Перегретый пар");
            UnitCode4.values.Add("5", "Газ");
            UnitCode4.DefaultValue = "0";
            // Среда трубы 5
            EquipSettingParam UnitCode5 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Среда трубы 5", EquipSettingParamValueTypeEnum.List));
            UnitCode5.values.Add("0", "Неизвестная");
            UnitCode5.values.Add("1", "Вода1 Q=G*h");
            UnitCode5.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode5.values.Add("3", "Насыщенный пар");
            UnitCode5.values.Add("4", "Перегретый пар");
            UnitCode5.values.Add("5", "Газ");
            UnitCode5.DefaultValue = "0";
            // Среда трубы 6
            EquipSettingParam UnitCode6 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Среда трубы 6", EquipSettingParamValueTypeEnum.List));
            UnitCode6.values.Add("0", "Неизвестная");
            UnitCode6.values.Add("1", "Вода1 Q=G*h");
            UnitCode6.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode6.values.Add("3", "Насыщенный пар");
            UnitCode6.values.Add("4", "Перегретый пар");
            UnitCode6.values.Add("5", "Газ");
            UnitCode6.DefaultValue = "0";
            // Среда трубы 7
            EquipSettingParam UnitCode7 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Среда трубы 7", EquipSettingParamValueTypeEnum.List));
            UnitCode7.values.Add("0", "Неизвестная");
            UnitCode7.values.Add("1", "Вода1 Q=G*h");
            UnitCode7.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode7.values.Add("3", "Насыщенный пар");
            UnitCode7.values.Add("4", "Перегретый пар");
            UnitCode7.values.Add("5", "Газ");
            UnitCode7.DefaultValue = "0";
            // Среда трубы 8
            EquipSettingParam UnitCode8 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Среда трубы 8", EquipSettingParamValueTypeEnum.List));
            UnitCode8.values.Add("0", "Неизвестная");
            UnitCode8.values.Add("1", "Вода1 Q=G*h");
            UnitCode8.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode8.values.Add("3", "Насыщенный пар");
            UnitCode8.values.Add("4", "Перегретый пар");
            UnitCode8.values.Add("5", "Газ");
            UnitCode8.DefaultValue = "0";
            // Среда системы 1
            EquipSettingParam UnitCode9 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Среда системы 1", EquipSettingParamValueTypeEnum.List));
            // UnitCode9 to UnitCode12 hold the medium of systems 1 to 4. OnMakePresentRowBegin
            // reaches them by adding 8 to the system number, so system 1 reads UnitCode9 and
            // system 4 reads UnitCode12. They affect only the QnaN_heat and QnaN_volume columns.
            UnitCode9.values.Add("0", "Неизвестная");
            UnitCode9.values.Add("1", "Вода1 Q=G*h");
            UnitCode9.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode9.values.Add("3", "Насыщенный пар");
            UnitCode9.values.Add("4", "Перегретый пар");
            UnitCode9.values.Add("5", "Газ");
            // As with the pipe settings, "0" here nulls both Qna1_heat and Qna1_volume during row
            // presentation.
            UnitCode9.DefaultValue = "0";
            // Среда системы 2
            EquipSettingParam UnitCode10 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Среда системы 2", EquipSettingParamValueTypeEnum.List));
            UnitCode10.values.Add("0", "Неизвестная");
            UnitCode10.values.Add("1", "Вода1 Q=G*h");
            UnitCode10.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode10.values.Add("3", "Насыщенный пар");
            UnitCode10.values.Add("4", "Перегретый пар");
            UnitCode10.values.Add("5", "Газ");
            UnitCode10.DefaultValue = "0";
            // Среда системы 3
            EquipSettingParam UnitCode11 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode11", "Среда системы 3", EquipSettingParamValueTypeEnum.List));
            UnitCode11.values.Add("0", "Неизвестная");
            UnitCode11.values.Add("1", "Вода1 Q=G*h");
            UnitCode11.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode11.values.Add("3", "Насыщенный пар");
            UnitCode11.values.Add("4", "Перегретый пар");
            UnitCode11.values.Add("5", "Газ");
            UnitCode11.DefaultValue = "0";
            // Среда системы 4
            EquipSettingParam UnitCode12 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode12", "Среда системы 4", EquipSettingParamValueTypeEnum.List));
            UnitCode12.values.Add("0", "Неизвестная");
            UnitCode12.values.Add("1", "Вода1 Q=G*h");
            UnitCode12.values.Add("2", "Вода2/Конденсат Q=G*(h-hхв)");
            UnitCode12.values.Add("3", "Насыщенный пар");
            UnitCode12.values.Add("4", "Перегретый пар");
            UnitCode12.values.Add("5", "Газ");
            // OnCheckEquipSettings reports NoSettings as soon as any of UnitCode1 to UnitCode12 is
            // missing by name, so all twelve must stay defined under exactly these names.
            UnitCode12.DefaultValue = "0";

            #endregion EquipSettings

            #region MeasureParams for SYSTEM

            // The device clock is mapped to the common DateTime parameter. The archive table keeps
            // its own separate "Time" column with no parameter behind it.
            DefineMeasureParam(new MeasureParam("Time", 235006, CommonParamEnum.DateTime));

            #region Status Words
            
            // SMOD and FCfg are plain parameters with no common mapping and no event group.
            // OnDefineTable stores them as UInt32 columns.
            DefineMeasureParam(new MeasureParam("SMOD", 235171));
            DefineMeasureParam(new MeasureParam("FCfg", 235172));

            // Each status word is first defined as a StatusWord parameter, and then an event group
            // of the same name is attached to it. OnGetEquipEvents matches that group name exactly
            // to define the bit texts, so the parameter name, group name and event strings must
            // agree.
            DefineMeasureParam(new MeasureParam("FV_w", 235173, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // MeasureParams["FV_w"] finds the parameter created on the line before, so this call
            // must stay after it. The same pairing holds for every status word below.
            DefineEquipEventGroup(MeasureParams["FV_w"], new EquipEventGroup("FV_w", BitNumberStyleEnum.BitNumber));

            // FV_d gets eight bit events in OnGetEquipEvents, one per pipe, and its other bits
            // have no text.
            DefineMeasureParam(new MeasureParam("FV_d", 235174, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["FV_d"], new EquipEventGroup("FV_d", BitNumberStyleEnum.BitNumber));

            // FV_z is described in OnGetEquipEvents with 24 bits, three per pipe.
            DefineMeasureParam(new MeasureParam("FV_z", 235175, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["FV_z"], new EquipEventGroup("FV_z", BitNumberStyleEnum.BitNumber));

            // FV_a uses the same three-bits-per-pipe layout as FV_z.
            DefineMeasureParam(new MeasureParam("FV_a", 235176, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["FV_a"], new EquipEventGroup("FV_a", BitNumberStyleEnum.BitNumber));

            // FV_s is the only status word with StatusWordFormatEnum.Program instead of Binary. It
            // is also the only group that OnGetEquipGroupValues decodes, keeping just its low 16
            // bits.
            DefineMeasureParam(new MeasureParam("FV_s", 235177, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["FV_s"], new EquipEventGroup("FV_s", BitNumberStyleEnum.BitNumber));

            // FV_i, FT_p and FV_e have no event group, so they are archived as plain UInt32
            // columns and produce no bit texts.
            DefineMeasureParam(new MeasureParam("FV_i", 235178));
            DefineMeasureParam(new MeasureParam("FT_p", 235179));
            DefineMeasureParam(new MeasureParam("FV_e", 235180));

            #endregion Status Words

            // Working time is mapped to the TimeWork parameter group rather than to a single
            // common parameter. The archive registers it in hours through DefineMakeDelta.
            DefineMeasureParam(new MeasureParam("TmWh", 235007, CommonParamGroupEnum.TimeWork));
            // p_at and phat are both mapped to barometric pressure, and the archive stores both in
            // megapascals.
            DefineMeasureParam(new MeasureParam("p_at", 235008, CommonParamEnum.PressureBarometric));
            DefineMeasureParam(new MeasureParam("phat", 235009, CommonParamEnum.PressureBarometric));


            // These are the cold-water values: tx and px have common mappings, while hx has none
            // and is archived in kJ/kg.
            DefineMeasureParam(new MeasureParam("tx", 235010, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("px", 235011, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("hx", 235012));

            #endregion MeasureParams for SYSTEM

            #region MeasureSystems for SCHEME

            // These flags cover every kind of system the scheme may assign to the four measurement
            // systems created below.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.GS | 
                                    SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Each system ID array holds one ID per system, in order from system 1 to system 4,
            // and is read with index systemNumber - 1. Each must keep exactly four entries, or the
            // loop below runs past the end.
            int[] ids_sys_Vna = new int[] 
            {
                235013, //"IS1 Vn
                235026, //"IS2 Vn
                235039, //"IS3 Vn
                235052  //"IS4 Vn
            };

            // Mass IDs for the a group, indexed in the same system order as ids_sys_Vna.
            int[] ids_sys_Gna = new int[] 
            {
                235014, //"IS1 Gn
                235027, //"IS2 Gn
                235040, //"IS3 Gn
                235053  //"IS4 Gn
            };

            // Each system has two parameters for the same device quantity: this array gives the
            // standard-volume one (QnaN_volume) and ids_sys_Qna_heat gives the consumed-energy one
            // (QnaN_heat). OnMakePresentRowBegin fills exactly one of them from the single QnaN
            // column, depending on the system's medium.
            int[] ids_sys_Qna = new int[] 
            {
                235015, //"IS1 Qn1
                235028, //"IS2 Qn1
                235041, //"IS3 Qn1
                235054  //"IS4 Qn1
            };

            // These IDs are not in the same run as the other per-system IDs, so adding a system
            // means extending this array separately.
            int[] ids_sys_Qna_heat = new int[] 
            {
                235213, //IS1 Qn
                235214, //IS2 Qn
                235215, //IS3 Qn
                235216  //IS4 Qn
            };

            // The b, c and d groups below each supply a volume, a mass and an energy ID per
            // system, indexed the same way.
            int[] ids_sys_Vnb = new int[] 
            {
                235016, //"IS1 Vn2
                235029, //"IS2 Vn2
                235042, //"IS3 Vn2
                235055  //"IS4 Vn2
            };

            int[] ids_sys_Gnb = new int[] 
            {
                235017, //"IS1 Gn2
                235030, //"IS2 Gn2
                235043, //"IS3 Gn2
                235056  //"IS4 Gn2
            };

            int[] ids_sys_Qnb = new int[] 
            {
                235018, //"IS1 Qn2
                235031, //"IS2 Qn2
                235044, //"IS3 Qn2
                235057  //"IS4 Qn2
            };

            int[] ids_sys_Vnc = new int[] 
            {
                235019, //"IS1 Vn3
                235032, //"IS2 Vn3
                235045, //"IS3 Vn3
                235058  //"IS4 Vn3
            };

            int[] ids_sys_Gnc = new int[] 
            {
                235020, //"IS1 Gn3
                235033, //"IS2 Gn3
                235046, //"IS3 Gn3
                235059  //"IS4 Gn3
            };

            int[] ids_sys_Qnc = new int[] 
            {
                235021, //"IS1 Qn3
                235034, //"IS2 Qn3
                235047, //"IS3 Qn3
                235060  //"IS4 Qn3
            };

            // The d group supplies the refill volume, mass and energy IDs.
            int[] ids_sys_Vnd = new int[] 
            {
                235022, //"IS1 Vn4
                235035, //"IS2 Vn4
                235048, //"IS3 Vn4
                235061  //"IS4 Vn4
            };

            int[] ids_sys_Gnd = new int[] 
            {
                235023, //"IS1 Gn4
                235036, //"IS2 Gn4
                235049, //"IS3 Gn4
                235062  //"IS4 Gn4
            };

            int[] ids_sys_Qnd = new int[] 
            {
                235024, //"IS1 Qn4
                235037, //"IS2 Qn4
                235050, //"IS3 Qn4
                235063  //"IS4 Qn4
            };

            // Qnf has only an energy ID per system, with no matching volume or mass parameter.
            int[] ids_sys_Qnf = new int[] 
            {
                235025, //"IS1 Qnf"
                235038, //"IS2 Qnf"
                235051, //"IS3 Qnf"
                235064  //"IS4 Qnf"
            };

            // Systems are numbered from 1, so the number serves both as the name suffix and, minus
            // one, as the array index.
            for (int systemNumber = 1; systemNumber <= 4; systemNumber++)
            {
                // The display name is built from the number; for example, systemNumber 2 gives "ИС
                // 2".
                MeasureSystem system = new MeasureSystem(systemNumber, string.Format("ИС {0}", systemNumber));
                // The system is registered before its parameters, because each parameter below
                // takes it as its owner.
                DefineMeasureSystem(system);

                #region Common params

                // Each name is a prefix plus the system number. For example, system 3 gives "Vna3"
                // with ID ids_sys_Vna[2] = 235039. OnDefineTable rebuilds the same strings to find
                // these parameters.
                DefineMeasureParam(new MeasureParam(system, "Vna" + systemNumber.ToString(), ids_sys_Vna[systemNumber - 1], CommonParamEnum.VolumeDirect));
                DefineMeasureParam(new MeasureParam(system, "Gna" + systemNumber.ToString(), ids_sys_Gna[systemNumber - 1], CommonParamEnum.WeightDirect));
                // No parameter is named plain "Qna1". Only the _volume and _heat variants exist,
                // and the plain name is used solely for the table column that holds the device
                // value.
                DefineMeasureParam(new MeasureParam(system, "Qna" + systemNumber.ToString() + "_volume", ids_sys_Qna[systemNumber - 1], CommonParamEnum.VolumeStandart));
                DefineMeasureParam(new MeasureParam(system, "Qna" + systemNumber.ToString() + "_heat", ids_sys_Qna_heat[systemNumber - 1], CommonParamEnum.ThermalEnergyConsumed));

                // The b group maps to GVS consumption: volume, mass and thermal energy.
                DefineMeasureParam(new MeasureParam(system, "Vnb" + systemNumber.ToString(), ids_sys_Vnb[systemNumber - 1], CommonParamEnum.VolumeConsumedGVS));
                DefineMeasureParam(new MeasureParam(system, "Gnb" + systemNumber.ToString(), ids_sys_Gnb[systemNumber - 1], CommonParamEnum.WeightConsumedGVS));
                DefineMeasureParam(new MeasureParam(system, "Qnb" + systemNumber.ToString(), ids_sys_Qnb[systemNumber - 1], CommonParamEnum.ThermalEnergyConsumedGVS));

                // The c group maps volume and mass to the reverse-line parameters. Qnc maps to
                // ThermalEnergyConsumed, the same common parameter as QnaN_heat and QnaN.
                DefineMeasureParam(new MeasureParam(system, "Vnc" + systemNumber.ToString(), ids_sys_Vnc[systemNumber - 1], CommonParamEnum.VolumeReverse));
                DefineMeasureParam(new MeasureParam(system, "Gnc" + systemNumber.ToString(), ids_sys_Gnc[systemNumber - 1], CommonParamEnum.WeightReverse));
                DefineMeasureParam(new MeasureParam(system, "Qnc" + systemNumber.ToString(), ids_sys_Qnc[systemNumber - 1], CommonParamEnum.ThermalEnergyConsumed));

                // The d group maps to refill consumption: volume, mass and thermal energy.
                DefineMeasureParam(new MeasureParam(system, "Vnd" + systemNumber.ToString(), ids_sys_Vnd[systemNumber - 1], CommonParamEnum.VolumeConsumedRefill));
                DefineMeasureParam(new MeasureParam(system, "Gnd" + systemNumber.ToString(), ids_sys_Gnd[systemNumber - 1], CommonParamEnum.WeightConsumedRefill));
                DefineMeasureParam(new MeasureParam(system, "Qnd" + systemNumber.ToString(), ids_sys_Qnd[systemNumber - 1], CommonParamEnum.ThermalEnergyConsumedRefill));


                // Qnf is also mapped to ThermalEnergyConsumed, so three parameters of each system
                // share that common parameter.
                DefineMeasureParam(new MeasureParam(system, "Qnf" + systemNumber.ToString(), ids_sys_Qnf[systemNumber - 1], CommonParamEnum.ThermalEnergyConsumed));
                #endregion Common params
            }
            #endregion // MeasureSystems for SCHEME

            #region MeasureChannels for SCHEME

            // The channel ID arrays follow the same rule as the system arrays but have eight
            // entries each, read with channelNumber - 1.
            int[] ids_channel_ti = new int[] 
            {
                235065, //The channel 1 Temperature (water, steam)
                235076, //The channel 2 Temperature (water, steam)
                235087, //The channel 3 Temperature (water, steam)
                235098, //The channel 4 Temperature (water, steam)
                235109, //The channel 5 Temperature (water, steam)
                235120, //The channel 6 Temperature (water, steam)
                235131, //The channel 7 Temperature (water, steam)
                235142  //The channel 8 Temperature (water, steam)
            };

            // Pressure IDs for the supply side, in channel order.
            int[] ids_channel_pi = new int[] 
            {
                235066, //The channel 1 Absolute pipeline Pa (water, steam)
                235077, //The channel 2 Absolute pipeline Pa (water, steam)
                235088, //The channel 3 Absolute pipeline Pa (water, steam)
                235099, //The channel 4 Absolute pipeline Pa (water, steam)
                235110, //The channel 5 Absolute pipeline Pa (water, steam)
                235121, //The channel 6 Absolute pipeline Pa (water, steam)
                235132, //The channel 7 Absolute pipeline Pa (water, steam)
                235143  //The channel 8 Absolute pipeline Pa (water, steam)
            };

            int[] ids_channel_vi = new int[] 
            {
                235067, //The channel 1 Expense of volume at working conditions (Q room) (water 1, steam)
                235078, //The channel 2 Expense of volume at working conditions (Q room) (water 1, steam)
                235089, //The channel 3 Expense of volume at working conditions (Q room) (water 1, steam)
                235100, //The channel 4 Expense of volume at working conditions (Q room) (water 1, steam)
                235111, //The channel 5 Expense of volume at working conditions (Q room) (water 1, steam)
                235122, //The channel 6 Expense of volume at working conditions (Q room) (water 1, steam)
                235133, //The channel 7 Expense of volume at working conditions (Q room) (water 1, steam)
                235144  //The channel 8 Expense of volume at working conditions (Q room) (water 1, steam)
            };

            // gi_N_flowrate and this array's partner gi_N_massflow share the single gi_N column.
            // OnMakePresentRowBegin gives the value to massflow for media 1 to 4 and to flowrate
            // for medium 5.
            int[] ids_channel_gi_flowrate = new int[] 
            {
                235068, //The channel 1 Flow of volume in standard conditions (water 1, steam)
                235079, //The channel 2 Flow of volume in standard conditions (water 1, steam)
                235090, //The channel 3 Flow of volume in standard conditions (water 1, steam)
                235101, //The channel 4 Flow of volume in standard conditions (water 1, steam)
                235112, //The channel 5 Flow of volume in standard conditions (water 1, steam)
                235123, //The channel 6 Flow of volume in standard conditions (water 1, steam)
                235134, //The channel 7 Flow of volume in standard conditions (water 1, steam)
                235145  //The channel 8 Flow of volume in standard conditions (water 1, steam)
            };

            int[] ids_channel_gi_massflow = new int[] 
            {
                235181, //The mass flow 1
                235182, //The mass flow 2
                235183, //The mass flow 3
                235184, //The mass flow 4
                235185, //The mass flow 5
                235186, //The mass flow 6
                235187, //The mass flow 7
                235188  //The mass flow 8
            };

            // qi_N_compressibility and qi_N_thermalpower share the single qi_N column: thermal
            // power receives the value for media 1 to 4, compressibility for medium 5.
            int[] ids_channel_qi_compressibility = new int[] 
            {
                235069, //The channel 1 Fluid density in working conditions (water, steam)
                235080, //The channel 2 Fluid density in working conditions (water, steam)
                235091, //The channel 3 Fluid density in working conditions (water, steam)
                235102, //The channel 4 Fluid density in working conditions (water, steam)
                235113, //The channel 5 Fluid density in working conditions (water, steam)
                235124, //The channel 6 Fluid density in working conditions (water, steam)
                235135, //The channel 7 Fluid density in working conditions (water, steam)
                235146  //The channel 8 Fluid density in working conditions (water, steam)
            };

            int[] ids_channel_qi_thermalpower = new int[] 
            {
                235189, //The thermal power 1
                235190, //The thermal power 2
                235191, //The thermal power 3
                235192, //The thermal power 4
                235193, //The thermal power 5
                235194, //The thermal power 6
                235195, //The thermal power 7
                235196  //The thermal power 8
            };

            // The th, ph and vh arrays are the reverse-side counterparts of ti, pi and vi.
            int[] ids_channel_th = new int[] 
            {
                235070, //The channel 1 Reverse temperature
                235081, //The channel 2 Reverse temperature
                235092, //The channel 3 Reverse temperature
                235103, //The channel 4 Reverse temperature
                235114, //The channel 5 Reverse temperature
                235125, //The channel 6 Reverse temperature
                235136, //The channel 7 Reverse temperature
                235147  //The channel 8 Reverse temperature
            };

            int[] ids_channel_ph = new int[] 
            {
                235071, //The channel 1 Reverse pressure
                235082, //The channel 2 Reverse pressure
                235093, //The channel 3 Reverse pressure
                235104, //The channel 4 Reverse pressure
                235115, //The channel 5 Reverse pressure
                235126, //The channel 6 Reverse pressure
                235137, //The channel 7 Reverse pressure
                235148  //The channel 8 Reverse pressure
            };

            int[] ids_channel_vh = new int[] 
            {
                235072, //The channel 1 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235083, //The channel 2 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235094, //The channel 3 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235105, //The channel 4 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235116, //The channel 5 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235127, //The channel 6 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235138, //The channel 7 Expense of volume at working conditions (Q reverse) (water 1, steam)
                235149  //The channel 8 Expense of volume at working conditions (Q reverse) (water 1, steam)
            };

            // Vn_N has a single parameter per channel and is not split by medium.
            int[] ids_channel_Vn = new int[] 
            {
                235073, //The channel 1 Direct volume consumption (water 1, steam)
                235084, //The channel 2 Direct volume consumption (water 1, steam)
                235095, //The channel 3 Direct volume consumption (water 1, steam)
                235106, //The channel 4 Direct volume consumption (water 1, steam)
                235117, //The channel 5 Direct volume consumption (water 1, steam)
                235128, //The channel 6 Direct volume consumption (water 1, steam)
                235139, //The channel 7 Direct volume consumption (water 1, steam)
                235150  //The channel 8 Direct volume consumption (water 1, steam)
            };

            // Gn_N_volume and Gn_N_weight share the single Gn_N column: weight receives the value
            // for media 1 to 4, volume for medium 5.
            int[] ids_channel_Gn_volume = new int[] 
            {
                235074, //The channel 1 Direct volume in standard conditions (water 1, steam)
                235085, //The channel 2 Direct volume in standard conditions (water 1, steam)
                235096, //The channel 3 Direct volume in standard conditions (water 1, steam)
                235107, //The channel 4 Direct volume in standard conditions (water 1, steam)
                235118, //The channel 5 Direct volume in standard conditions (water 1, steam)
                235129, //The channel 6 Direct volume in standard conditions (water 1, steam)
                235140, //The channel 7 Direct volume in standard conditions (water 1, steam)
                235151  //The channel 8 Direct volume in standard conditions (water 1, steam)
            };

            int[] ids_channel_Gn_weight = new int[] 
            {
                235197, //The mass Gn 1
                235198, //The mass Gn 2
                235199, //The mass Gn 3
                235200, //The mass Gn 4
                235201, //The mass Gn 5
                235202, //The mass Gn 6
                235203, //The mass Gn 7
                235204  //The mass Gn 8
            };

            // Qn_N_density and Qn_N_heat share the single Qn_N column: heat receives the value for
            // media 1 to 4, density for medium 5.
            int[] ids_channel_Qn_density = new int[] 
            {
                235075, //The channel 1 Fluid density in standard conditions (water, steam)
                235086, //The channel 2 Fluid density in standard conditions (water, steam)
                235097, //The channel 3 Fluid density in standard conditions (water, steam)
                235108, //The channel 4 Fluid density in standard conditions (water, steam)
                235119, //The channel 5 Fluid density in standard conditions (water, steam)
                235130, //The channel 6 Fluid density in standard conditions (water, steam)
                235141, //The channel 7 Fluid density in standard conditions (water, steam)
                235152  //The channel 8 Fluid density in standard conditions (water, steam)
                
            };

            int[] ids_channel_Qn_heat = new int[] 
            {
                235205, //The channel 1 Thermal Q energy (water 1, steam)
                235206, //The channel 2 Thermal Q energy (water 1, steam)
                235207, //The channel 3 Thermal Q energy (water 1, steam)
                235208, //The channel 4 Thermal Q energy (water 1, steam)
                235209, //The channel 5 Thermal Q energy (water 1, steam)
                235210, //The channel 6 Thermal Q energy (water 1, steam)
                235211, //The channel 7 Thermal Q energy (water 1, steam)
                235212  //The channel 8 Thermal Q energy (water 1, steam)
            };


            // One channel group, numbered 1 and with the AllowDifferentChannels flag, holds all
            // eight channels. It is registered before the loop because every channel references
            // it.
            MeasureChannelGroup cgChannels = new MeasureChannelGroup(1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(cgChannels);

            // Channels are numbered 1 to 8. This is the number OnMakePresentRowBegin uses to pick
            // UnitCode1 to UnitCode8.
            for (int channelNumber = 1; channelNumber <= 8; channelNumber++)
            {
                // Each channel has no owning measurement system and may be assigned any of the
                // nine scheme channel types listed.
                MeasureChannel channel = new MeasureChannel(cgChannels, channelNumber, string.Format("Канал {0}", channelNumber),
                                                            null, // no reference to MeasureSystem
                                                            SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                                                            SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                                                            SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.PS);
                // The channel is registered before its parameters, which take it as their owner.
                DefineMeasureChannel(channel);

                // Each channel gets fifteen parameters named with an underscore before the number.
                // For example, channel 2 gives "ti_2" with ID 235076, and split quantities add a
                // suffix, as in "gi_2_massflow". OnDefineTable and OnMakePresentRowBegin depend on
                // this exact pattern.
                DefineMeasureParam(new MeasureParam(channel, "ti_" + channelNumber.ToString(), ids_channel_ti[channelNumber-1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(channel, "pi_" + channelNumber.ToString(), ids_channel_pi[channelNumber-1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(channel, "vi_" + channelNumber.ToString(), ids_channel_vi[channelNumber-1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(channel, "gi_" + channelNumber.ToString() + "_flowrate", ids_channel_gi_flowrate[channelNumber-1], CommonParamEnum.ExpenseVolumeStandart));
                DefineMeasureParam(new MeasureParam(channel, "gi_" + channelNumber.ToString() + "_massflow", ids_channel_gi_massflow[channelNumber-1], CommonParamEnum.ExpenseWeight));
                // qi_N_compressibility and Qn_N_density are the only channel parameters with no
                // common-parameter mapping.
                DefineMeasureParam(new MeasureParam(channel, "qi_" + channelNumber.ToString() + "_compressibility", ids_channel_qi_compressibility[channelNumber-1]));
                DefineMeasureParam(new MeasureParam(channel, "qi_" + channelNumber.ToString() + "_thermalpower", ids_channel_qi_thermalpower[channelNumber-1], CommonParamEnum.ThermalPower));
                // The reverse-side temperature and pressure reuse the same Temperature and
                // Pressure common parameters as the supply side.
                DefineMeasureParam(new MeasureParam(channel, "th_" + channelNumber.ToString(), ids_channel_th[channelNumber-1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(channel, "ph_" + channelNumber.ToString(), ids_channel_ph[channelNumber-1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(channel, "vh_" + channelNumber.ToString(), ids_channel_vh[channelNumber-1], CommonParamEnum.ExpenseVolume));
                // Vn_N is mapped to the generic Volume parameter, while the system-level volumes
                // use more specific consumption parameters.
                DefineMeasureParam(new MeasureParam(channel, "Vn_" + channelNumber.ToString(), ids_channel_Vn[channelNumber-1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(channel, "Gn_" + channelNumber.ToString() + "_volume", ids_channel_Gn_volume[channelNumber-1], CommonParamEnum.VolumeStandart));
                DefineMeasureParam(new MeasureParam(channel, "Gn_" + channelNumber.ToString() + "_weight", ids_channel_Gn_weight[channelNumber-1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(channel, "Qn_" + channelNumber.ToString() + "_density", ids_channel_Qn_density[channelNumber-1]));
                DefineMeasureParam(new MeasureParam(channel, "Qn_" + channelNumber.ToString() + "_heat", ids_channel_Qn_heat[channelNumber-1], CommonParamEnum.ThermalEnergy));
            }
            #endregion // MeasureChannels for SCHEME

            #region Tables
            // This is the type's single archive table, keyed by time and of the hourly archive
            // type. Its ID 235170 is the value OnDefineTable checks before adding any columns.
            DefineTable(new TableInfo(235170, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2000, 0));
            #endregion Tables
        }

        #endregion // .ctor

        #region Methods Overridden

        #region Equip

        /// <summary>
        /// Collects problems as flags rather than stopping at the first one, so NoVersion and
        /// NoSettings can both be reported for the same settings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Ok is the starting value, and flags are ORed onto it below.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A version without "MICOS", or an empty one, gives group -1 and sets NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Checks UnitCode1 to UnitCode12 by name. One missing setting is enough to set the
            // flag, and later misses OR the same flag again with no further effect.
            for (int i_unitCode = 1; i_unitCode <= 12; i_unitCode++)
            {
                // Only null counts as missing. Any stored string passes here, even one that is not
                // a listed code; later, a non-numeric value is treated as 0 and an unlisted number
                // leaves the columns unchanged.
                if (equipSettings["UnitCode" + i_unitCode.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;

                }
            }
            
            // The caller receives every flag set above, or Ok when the version matched and all
            // twelve medium settings exist.
            return result;
        }

        /// <summary>
        /// Maps a version string to a group number: 0 when it contains "MICOS", otherwise -1.
        /// OnCheckEquipSettings treats -1 as an unknown version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace-only versions return -1 before Contains is reached, so
            // Contains never receives null.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            
            // string.Contains compares ordinally and is case-sensitive, so "micos" in lower case
            // falls through to -1. The text may appear anywhere in the version string.
            if (version.Contains("MICOS"))
            {
                return 0;
            }

            return -1;
        }
        
        /// <summary>
        /// Handles each response on its own. The two IDs handled match the Version and SerialNumber
        /// settings defined in the constructor.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef responseDef in responses)
            {
                // Parsing runs for every response before its ID is checked, so responses with IDs
                // not handled below are still parsed and then ignored.
                var responseData = ResponseData.Parse(responseDef);
                switch (responseDef.ParamId)
                {
                    case 235000:
                        // Only the first parsed value is used. It becomes the Version setting that
                        // OnCheckEquipSettings later tests through OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 235001:
                        // The serial number is put into TempData, not into the settings indexer
                        // used for Version.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                }
            }
        }

        #endregion Equip

        #region Data

        /// <summary>
        /// Adds columns only for the archive table 235170; any other table gets nothing from this
        /// method. Every MeasureParams lookup here rebuilds a name defined in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 235170)
            {
                // The time key column has no measure parameter behind it.
                args.Fields.Add(new TableFieldInfo("Time", TableFieldDataType.DateTime));                

                // SMOD and FCfg are stored as UInt32 with no unit and no RealDeviceDataType.
                args.Fields.Add(new TableFieldInfo(MeasureParams["SMOD"], "SMOD", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(MeasureParams["FCfg"], "FCfg", TableFieldDataType.UInt32));
                // Hours, volumes, masses and energies are registered through DefineMakeDelta.
                // Temperatures, pressures, flows, powers and densities go through Fields.Add, and
                // TmWh follows the DefineMakeDelta pattern.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TmWh"], "TmWh", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                // The five status words that have event groups use DefineEventPair. The three
                // without groups are added below as plain UInt32 columns.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["FV_w"], "FV_w", TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["FV_d"], "FV_d", TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["FV_z"], "FV_z", TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["FV_a"], "FV_a", TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["FV_s"], "FV_s", TableFieldDataType.UInt32));
                                
                args.Fields.Add(new TableFieldInfo(MeasureParams["FV_i"], "FV_i", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(MeasureParams["FT_p"], "FT_p", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(MeasureParams["FV_e"], "FV_e", TableFieldDataType.UInt32));

                // Both barometric pressures are stored as Double in megapascals, with a float
                // RealDeviceDataType.
                args.Fields.Add(new TableFieldInfo(MeasureParams["p_at"], "p_at", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["phat"], "phat", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                #region Measure Params for System

                // For each system, column names equal the parameter names from the constructor,
                // which is what lets the MeasureParams lookups succeed.
                for (int systemNumber = 1; systemNumber <= 4; systemNumber++)
                {
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vna" + systemNumber.ToString()], "Vna" + systemNumber.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gna" + systemNumber.ToString()], "Gna" + systemNumber.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    // The plain "QnaN" column has no measure parameter but does carry the float
                    // device type. It holds the value that OnMakePresentRowBegin copies into
                    // QnaN_heat or QnaN_volume.
                    args.Fields.Add(new TableFieldInfo("Qna" + systemNumber.ToString(), TableFieldDataType.Double, 
                                                                                        TableFieldDataType.None, new RealDeviceDataType(typeof(float)))); //see OnMakePresentRowBegin
                    // The _heat and _volume columns pass TableFieldDataType.None and Double and no
                    // RealDeviceDataType. The present-row filter requires DataTypeRealDevice to be
                    // null, which these meet and the plain QnaN column does not.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qna" + systemNumber.ToString() + "_heat"], "Qna" + systemNumber.ToString() + "_heat", MeasureUnitTypeEnum.GigaCalorie, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qna" + systemNumber.ToString() + "_volume"], "Qna" + systemNumber.ToString() + "_volume", MeasureUnitTypeEnum.MeterCubic, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin

                    // The b, c, d and f totals are read directly in their own units and are not
                    // split by medium.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vnb" + systemNumber.ToString()], "Vnb" + systemNumber.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gnb" + systemNumber.ToString()], "Gnb" + systemNumber.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qnb" + systemNumber.ToString()], "Qnb" + systemNumber.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vnc" + systemNumber.ToString()], "Vnc" + systemNumber.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gnc" + systemNumber.ToString()], "Gnc" + systemNumber.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qnc" + systemNumber.ToString()], "Qnc" + systemNumber.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vnd" + systemNumber.ToString()], "Vnd" + systemNumber.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gnd" + systemNumber.ToString()], "Gnd" + systemNumber.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qnd" + systemNumber.ToString()], "Qnd" + systemNumber.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qnf" + systemNumber.ToString()], "Qnf" + systemNumber.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                }
                #endregion Measure Params for System
                #region Measure Params for Channel
                // The eight channel loops mirror the constructor's channel numbering, so "ti_" +
                // channelNumber names the same parameter defined there.
                for (int channelNumber = 1; channelNumber <= 8; channelNumber++)
                {
                    args.Fields.Add(new TableFieldInfo(MeasureParams["ti_" + channelNumber.ToString()], "ti_" + channelNumber.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["pi_" + channelNumber.ToString()], "pi_" + channelNumber.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["vi_" + channelNumber.ToString()], "vi_" + channelNumber.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    // This is the gi_ triple: a plain gi_N column carrying the device type,
                    // followed by the massflow (t/h) and flowrate (m³/h) columns that the
                    // present-row pass fills.
                    args.Fields.Add(new TableFieldInfo("gi_" + channelNumber.ToString(), TableFieldDataType.Double, 
                                                                                      TableFieldDataType.None, new RealDeviceDataType(typeof(float)))); //see OnMakePresentRowBegin
                    args.Fields.Add(new TableFieldInfo(MeasureParams["gi_" + channelNumber.ToString() + "_massflow"], "gi_" + channelNumber.ToString() + "_massflow", MeasureUnitTypeEnum.TonPerHour, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    args.Fields.Add(new TableFieldInfo(MeasureParams["gi_" + channelNumber.ToString() + "_flowrate"], "gi_" + channelNumber.ToString() + "_flowrate", MeasureUnitTypeEnum.MeterCubicHour, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin

                    // This is the qi_ triple: both of its split columns go through Fields.Add.
                    // Compressibility uses the EmptyDash unit.
                    args.Fields.Add(new TableFieldInfo("qi_" + channelNumber.ToString(), TableFieldDataType.Double, 
                                                                                      TableFieldDataType.None, new RealDeviceDataType(typeof(float)))); //see OnMakePresentRowBegin
                    args.Fields.Add(new TableFieldInfo(MeasureParams["qi_" + channelNumber.ToString() + "_thermalpower"], "qi_" + channelNumber.ToString() + "_thermalpower", MeasureUnitTypeEnum.GigaCaloriePerHour, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    args.Fields.Add(new TableFieldInfo(MeasureParams["qi_" + channelNumber.ToString() + "_compressibility"], "qi_" + channelNumber.ToString() + "_compressibility", MeasureUnitTypeEnum.EmptyDash, 
                                                                                                       TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin

                    // The reverse-side temperature, pressure and flow use the same units as the
                    // supply side.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["th_" + channelNumber.ToString()], "th_" + channelNumber.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["ph_" + channelNumber.ToString()], "ph_" + channelNumber.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["vh_" + channelNumber.ToString()], "vh_" + channelNumber.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    // Vn_N is a single total with a float device type, so the present-row filter
                    // never selects it.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vn_" + channelNumber.ToString()], "Vn_" + channelNumber.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));

                    // This is the Gn_ triple: the weight (tons) and volume (m³) split columns both
                    // use DefineMakeDelta.
                    args.Fields.Add(new TableFieldInfo("Gn_" + channelNumber.ToString(), TableFieldDataType.Double,
                                                                                         TableFieldDataType.None, new RealDeviceDataType(typeof(float)))); //see OnMakePresentRowBegin
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gn_" + channelNumber.ToString() + "_weight"], "Gn_" + channelNumber.ToString() + "_weight", MeasureUnitTypeEnum.Ton,
                                                                                                                        TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Gn_" + channelNumber.ToString() + "_volume"], "Gn_" + channelNumber.ToString() + "_volume", MeasureUnitTypeEnum.MeterCubic,
                                                                                                                        TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    // This is the Qn_ triple: heat (Gcal) uses DefineMakeDelta, while density
                    // (kg/m³) uses Fields.Add.
                    args.Fields.Add(new TableFieldInfo("Qn_" + channelNumber.ToString(), TableFieldDataType.Double,
                                                                                         TableFieldDataType.None, new RealDeviceDataType(typeof(float)))); //see OnMakePresentRowBegin
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qn_" + channelNumber.ToString() + "_heat"], "Qn_" + channelNumber.ToString() + "_heat", MeasureUnitTypeEnum.GigaCalorie,
                                                                                                                        TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qn_" + channelNumber.ToString() + "_density"], "Qn_" + channelNumber.ToString() + "_density", MeasureUnitTypeEnum.KilogramPerMeterCubic,
                                                                                                                        TableFieldDataType.None, TableFieldDataType.Double)); //see OnMakePresentRowBegin
                }
                #endregion Measure Params for Channel
                #region Measure Params for ColdWater
                // Cold-water temperature, pressure and hx come last; hx is stored in kJ/kg.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tx"], "tx", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["px"], "px", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["hx"], "hx", MeasureUnitTypeEnum.KiloJoulePerKilogram, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                #endregion Measure Params for ColdWater
            }
        }
                
        /// <summary>
        /// For each split column in a row, reads the medium code of its pipe or system and either
        /// copies the plain column's value into it or sets it to null. One device value per channel
        /// or system thus ends up in only one of two alternative columns.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A row with no table is left untouched.
            if (args.Table != null)
            {
                // Selects only columns with no device data type, no StoreNatural setting and no
                // TotalFieldPostfix suffix. Among the columns defined in OnDefineTable, the split
                // columns are the ones created without a RealDeviceDataType argument, while the
                // plain QnaN, gi_N, qi_N, Gn_N and Qn_N columns are created with one.
                foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null &&
                                                        f.Value.Field.StoreNatural == null &&
                                                        !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
                {
                    #region Heat
                    // In the heat case, a system-level Qna column is split into energy or standard
                    // volume.
                    if (field.Field.Name.StartsWith("Qna"))
                    {
                        // The first run of digits in the name is the system number; for example,
                        // "Qna3_heat" gives "3". int.Parse below relies on every Qna column name
                        // containing a digit.
                        var systemPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                        int unitType = 0;
                        // System N reads UnitCode(N+8), so system 3 reads UnitCode11. int.TryParse
                        // leaves unitType at 0 when the setting is missing or not a number, and
                        // code 0 nulls the column below.
                        int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(systemPostfix) + 8)], out unitType);
                        // Finds the plain column of the same system: it starts with "Qna", has
                        // neither suffix, and ends with the system digit. With systems 1 to 4,
                        // each digit matches exactly one such column.
                        var SystemPresentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Qna") && 
                                                                            !c.Field.Name.EndsWith("_heat") &&
                                                                            !c.Field.Name.EndsWith("_volume")).FirstOrDefault(c => c.Field.Name.EndsWith(systemPostfix.ToString()));
                        
                        // When the plain column is absent or its value is null, the split columns
                        // are not touched and keep whatever value they already had.
                        if (SystemPresentField != null && SystemPresentField.Value != null)
                        {
                            // The column's own unit group decides its role. The Gcal column from
                            // OnDefineTable acts as the energy side, and the m³ column acts as the
                            // volume side.
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                            {
                                // Codes 1 to 4 copy the plain value into the energy column, while
                                // 5 and 0 set it to null. Any other code, such as 7, leaves the
                                // column unchanged.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = SystemPresentField.Value;
                                        break;
                                    case 5:
                                        field.Value = null;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                            {
                                // This mirrors the energy switch: only code 5 copies into the
                                // volume column. For codes 1 to 5, exactly one of the pair
                                // receives the value. For example, UnitCode11 = "5" makes
                                // Qna3_volume equal Qna3 and Qna3_heat null.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = null;
                                        break;
                                    case 5:
                                        field.Value = SystemPresentField.Value;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion Heat
                    #region Flow
                    // The flow case follows the same scheme per channel, but channel N reads
                    // UnitCodeN with no +8 offset; for example, "gi_4_massflow" reads UnitCode4.
                    if (field.Field.Name.StartsWith("gi_"))
                    {
                        var channelPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                        int unitType = 0;
                        int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(channelPostfix))], out unitType);
                        // The plain gi_N column is the only gi_ name for channel N that ends in
                        // its digit, because the split names end in "_massflow" or "_flowrate".
                        var ChannelPresentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("gi_") && 
                                                                             !c.Field.Name.EndsWith("_massflow") &&
                                                                             !c.Field.Name.EndsWith("_flowrate")).FirstOrDefault(c => c.Field.Name.EndsWith(channelPostfix.ToString()));
                        if (ChannelPresentField != null && ChannelPresentField.Value != null)
                        {
                            // WeightExpense is the t/h massflow column and receives the value for
                            // codes 1 to 4. VolumeExpense is the m³/h flowrate column and receives
                            // it for code 5.
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.WeightExpense)
                            {
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = ChannelPresentField.Value;
                                        break;
                                    case 5:
                                        field.Value = null;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                            {
                                // Volume-flow side: only gas (code 5) copies the value; codes 1 to
                                // 4 and 0 null it.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = null;
                                        break;
                                    case 5:
                                        field.Value = ChannelPresentField.Value;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion Flow
                    #region Thermal power
                    // In the thermal power case, qi_N is split between thermal power and
                    // compressibility, again by UnitCodeN.
                    if (field.Field.Name.StartsWith("qi_"))
                    {
                        var channelPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                        int unitType = 0;
                        int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(channelPostfix))], out unitType);
                        // The plain qi_N column is the one without the "_thermalpower" or
                        // "_compressibility" suffix that ends with the channel digit.
                        var ChannelPresentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("qi_") &&
                                                                             !c.Field.Name.EndsWith("_thermalpower") &&
                                                                             !c.Field.Name.EndsWith("_compressibility")).FirstOrDefault(c => c.Field.Name.EndsWith(channelPostfix.ToString()));
                        
                        if (ChannelPresentField != null && ChannelPresentField.Value != null)
                        {
                            // The ThermalPower unit group (Gcal/h) receives the value for codes 1
                            // to 4.
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalPower)
                            {
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = ChannelPresentField.Value;
                                        break;
                                    case 5:
                                        field.Value = null;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // This branch is a plain else, so any selected qi_ column that is
                                // not ThermalPower takes the code-5 role. Among the defined
                                // columns, that is the compressibility column.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = null;
                                        break;
                                    case 5:
                                        field.Value = ChannelPresentField.Value;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion Thermal power
                    #region Weight
                    // In the weight case, Gn_N is split into mass (Weight, tons) and standard
                    // volume (Volume, m³), chosen by UnitCodeN.
                    if (field.Field.Name.StartsWith("Gn_"))
                    {
                        var channelPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                        int unitType = 0;
                        int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(channelPostfix))], out unitType);
                        // The plain Gn_N column is the one without the "_weight" or "_volume"
                        // suffix that ends with the channel digit.
                        var ChannelPresentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Gn_") &&
                                                                            !c.Field.Name.EndsWith("_weight")&&
                                                                            !c.Field.Name.EndsWith("_volume")).FirstOrDefault(c => c.Field.Name.EndsWith(channelPostfix.ToString()));
                        if (ChannelPresentField != null && ChannelPresentField.Value != null)
                        {
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                            {
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = ChannelPresentField.Value;
                                        break;
                                    case 5:
                                        field.Value = null;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                            {
                                // Volume side of Gn_: filled only for code 5.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = null;
                                        break;
                                    case 5:
                                        field.Value = ChannelPresentField.Value;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion Weight
                    #region Density
                    // Despite the region name, Qn_N is split into heat (ThermalEnergy, Gcal) for
                    // codes 1 to 4 and density (Density, kg/m³) for code 5.
                    if (field.Field.Name.StartsWith("Qn_"))
                    {
                        var channelPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                        int unitType = 0;
                        int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(channelPostfix))], out unitType);
                        // The plain Qn_N column is the one without the "_heat" or "_density"
                        // suffix that ends with the channel digit.
                        var ChannelPresentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Qn_") &&
                                                                            !c.Field.Name.EndsWith("_heat") &&
                                                                            !c.Field.Name.EndsWith("_density")).FirstOrDefault(c => c.Field.Name.EndsWith(channelPostfix.ToString()));
                        if (ChannelPresentField != null && ChannelPresentField.Value != null)
                        {
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                            {
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = ChannelPresentField.Value;
                                        break;
                                    case 5:
                                        field.Value = null;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Density)
                            {
                                // Density side: only code 5 copies the value; codes 1 to 4 and 0
                                // leave density null.
                                switch (unitType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        field.Value = null;
                                        break;
                                    case 5:
                                        field.Value = ChannelPresentField.Value;
                                        break;

                                    case 0:
                                        field.Value = null;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion Density
                }
            }
        }

        /// <summary>
        /// Decodes event bits only for groups whose name starts with "FV_s". The value is unboxed
        /// as UInt32, so it must arrive as a boxed uint, or the cast throws.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (equipEventGroup.Name.StartsWith("FV_s"))
            {
                // The mask keeps bits 0 to 15, matching the sixteen FV_s events. For example,
                // 0x00030005 becomes 0x0005, which leaves bits 0 and 2 set, meaning events
                // "Внешнее событие 1" and "3".
                uint tmp = (UInt32)val & 0xFFFF;
                // BitConverter.GetBytes returns four bytes in machine byte order. On little-endian
                // machines, BitArray index i equals bit i of the value, and indexes 16 to 31 are
                // zero after the mask.
                return new EquipEventBitNumberGroup(equipEventGroup, (new BitNumberArray(new BitArray(BitConverter.GetBytes(tmp)))));
            }

            // Every other group, including FV_w, FV_d, FV_z and FV_a, gets null from this method.
            return null;
        }

        /// <summary>
        /// Supplies bit texts by exact group name, unlike the StartsWith test in
        /// OnGetEquipGroupValues. A bit not listed for a group gets no event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "FV_w")
            {
                // All 32 bits of FV_w share the same text, so only the bit number tells the events
                // apart.
                args.DefineEquipEvent(0, "Авария измерительного канала");
                args.DefineEquipEvent(1, "Авария измерительного канала");
                args.DefineEquipEvent(2, "Авария измерительного канала");
                args.DefineEquipEvent(3, "Авария измерительного канала");
                args.DefineEquipEvent(4, "Авария измерительного канала");
                args.DefineEquipEvent(5, "Авария измерительного канала");
                args.DefineEquipEvent(6, "Авария измерительного канала");
                args.DefineEquipEvent(7, "Авария измерительного канала");
                args.DefineEquipEvent(8, "Авария измерительного канала");
                args.DefineEquipEvent(9, "Авария измерительного канала");
                args.DefineEquipEvent(10, "Авария измерительного канала");
                args.DefineEquipEvent(11, "Авария измерительного канала");
                args.DefineEquipEvent(12, "Авария измерительного канала");
                args.DefineEquipEvent(13, "Авария измерительного канала");
                args.DefineEquipEvent(14, "Авария измерительного канала");
                args.DefineEquipEvent(15, "Авария измерительного канала");
                args.DefineEquipEvent(16, "Авария измерительного канала");
                args.DefineEquipEvent(17, "Авария измерительного канала");
                args.DefineEquipEvent(18, "Авария измерительного канала");
                args.DefineEquipEvent(19, "Авария измерительного канала");
                args.DefineEquipEvent(20, "Авария измерительного канала");
                args.DefineEquipEvent(21, "Авария измерительного канала");
                args.DefineEquipEvent(22, "Авария измерительного канала");
                args.DefineEquipEvent(23, "Авария измерительного канала");
                args.DefineEquipEvent(24, "Авария измерительного канала");
                args.DefineEquipEvent(25, "Авария измерительного канала");
                args.DefineEquipEvent(26, "Авария измерительного канала");
                args.DefineEquipEvent(27, "Авария измерительного канала");
                args.DefineEquipEvent(28, "Авария измерительного канала");
                args.DefineEquipEvent(29, "Авария измерительного канала");
                args.DefineEquipEvent(30, "Авария измерительного канала");
                args.DefineEquipEvent(31, "Авария измерительного канала");
            }
            else if (args.EquipEventGroup.Name == "FV_d")
            {
                // In FV_d, bit k stands for pipe k+1; for example, bit 3 is pipe 4. Bits 8 to 31
                // have no text.
                args.DefineEquipEvent(0, "Резкое изменение давления или расхода по трубе 1");
                args.DefineEquipEvent(1, "Резкое изменение давления или расхода по трубе 2");
                args.DefineEquipEvent(2, "Резкое изменение давления или расхода по трубе 3");
                args.DefineEquipEvent(3, "Резкое изменение давления или расхода по трубе 4");
                args.DefineEquipEvent(4, "Резкое изменение давления или расхода по трубе 5");
                args.DefineEquipEvent(5, "Резкое изменение давления или расхода по трубе 6");
                args.DefineEquipEvent(6, "Резкое изменение давления или расхода по трубе 7");
                args.DefineEquipEvent(7, "Резкое изменение давления или расхода по трубе 8");
            }
            else if (args.EquipEventGroup.Name == "FV_z")
            {
                // FV_z packs three flags per pipe p: bit 3*(p-1) is temperature, the next bit
                // pressure, and the one after volume flow. For example, bit 7 = 3*2+1 is pressure
                // on pipe 3.
                args.DefineEquipEvent(0, "Замена аварийного значения температуры на среднечасовое по трубе 1");
                args.DefineEquipEvent(1, "Замена аварийного значения давления на среднечасовое по трубе 1");
                args.DefineEquipEvent(2, "Замена аварийного значения объемного расхода на среднечасовое по трубе 1");
                args.DefineEquipEvent(3, "Замена аварийного значения температуры на среднечасовое по трубе 2");
                args.DefineEquipEvent(4, "Замена аварийного значения давления на среднечасовое по трубе 2");
                args.DefineEquipEvent(5, "Замена аварийного значения объемного расхода на среднечасовое по трубе 2");
                args.DefineEquipEvent(6, "Замена аварийного значения температуры на среднечасовое по трубе 3");
                args.DefineEquipEvent(7, "Замена аварийного значения давления на среднечасовое по трубе 3");
                args.DefineEquipEvent(8, "Замена аварийного значения объемного расхода на среднечасовое по трубе 3");
                args.DefineEquipEvent(9, "Замена аварийного значения температуры на среднечасовое по трубе 4");
                args.DefineEquipEvent(10, "Замена аварийного значения давления на среднечасовое по трубе 4");
                args.DefineEquipEvent(11, "Замена аварийного значения объемного расхода на среднечасовое по трубе 4");
                args.DefineEquipEvent(12, "Замена аварийного значения температуры на среднечасовое по трубе 5");
                args.DefineEquipEvent(13, "Замена аварийного значения давления на среднечасовое по трубе 5");
                args.DefineEquipEvent(14, "Замена аварийного значения объемного расхода на среднечасовое по трубе 5");
                args.DefineEquipEvent(15, "Замена аварийного значения температуры на среднечасовое по трубе 6");
                args.DefineEquipEvent(16, "Замена аварийного значения давления на среднечасовое по трубе 6");
                args.DefineEquipEvent(17, "Замена аварийного значения объемного расхода на среднечасовое по трубе 6");
                args.DefineEquipEvent(18, "Замена аварийного значения температуры на среднечасовое по трубе 7");
                args.DefineEquipEvent(19, "Замена аварийного значения давления на среднечасовое по трубе 7");
                args.DefineEquipEvent(20, "Замена аварийного значения объемного расхода на среднечасовое по трубе 7");
                args.DefineEquipEvent(21, "Замена аварийного значения температуры на среднечасовое по трубе 8");
                args.DefineEquipEvent(22, "Замена аварийного значения давления на среднечасовое по трубе 8");
                args.DefineEquipEvent(23, "Замена аварийного значения объемного расхода на среднечасовое по трубе 8");
            }
            else if (args.EquipEventGroup.Name == "FV_a")
            {
                // FV_a uses the same layout as FV_z; for example, bit 21 = 3*7 is temperature on
                // pipe 8, and bits 24 to 31 have no text.
                args.DefineEquipEvent(0, "Выход за заданные пределы температуры по трубе 1");
                args.DefineEquipEvent(1, "Выход за заданные пределы давления по трубе 1");
                args.DefineEquipEvent(2, "Выход за заданные пределы объемного расхода по трубе 1");
                args.DefineEquipEvent(3, "Выход за заданные пределы температуры по трубе 2");
                args.DefineEquipEvent(4, "Выход за заданные пределы давления по трубе 2");
                args.DefineEquipEvent(5, "Выход за заданные пределы объемного расхода по трубе 2");
                args.DefineEquipEvent(6, "Выход за заданные пределы температуры по трубе 3");
                args.DefineEquipEvent(7, "Выход за заданные пределы давления по трубе 3");
                args.DefineEquipEvent(8, "Выход за заданные пределы объемного расхода по трубе 3");
                args.DefineEquipEvent(9, "Выход за заданные пределы температуры по трубе 4");
                args.DefineEquipEvent(10, "Выход за заданные пределы давления по трубе 4");
                args.DefineEquipEvent(11, "Выход за заданные пределы объемного расхода по трубе 4");
                args.DefineEquipEvent(12, "Выход за заданные пределы температуры по трубе 5");
                args.DefineEquipEvent(13, "Выход за заданные пределы давления по трубе 5");
                args.DefineEquipEvent(14, "Выход за заданные пределы объемного расхода по трубе 5");
                args.DefineEquipEvent(15, "Выход за заданные пределы температуры по трубе 6");
                args.DefineEquipEvent(16, "Выход за заданные пределы давления по трубе 6");
                args.DefineEquipEvent(17, "Выход за заданные пределы объемного расхода по трубе 6");
                args.DefineEquipEvent(18, "Выход за заданные пределы температуры по трубе 7");
                args.DefineEquipEvent(19, "Выход за заданные пределы давления по трубе 7");
                args.DefineEquipEvent(20, "Выход за заданные пределы объемного расхода по трубе 7");
                args.DefineEquipEvent(21, "Выход за заданные пределы температуры по трубе 8");
                args.DefineEquipEvent(22, "Выход за заданные пределы давления по трубе 8");
                args.DefineEquipEvent(23, "Выход за заданные пределы объемного расхода по трубе 8");
            }
            else if (args.EquipEventGroup.Name == "FV_s")
            {
                // The sixteen FV_s bits map bit k to external event k+1, matching the 16-bit mask
                // in OnGetEquipGroupValues.
                args.DefineEquipEvent(0, "Внешнее событие 1");
                args.DefineEquipEvent(1, "Внешнее событие 2");
                args.DefineEquipEvent(2, "Внешнее событие 3");
                args.DefineEquipEvent(3, "Внешнее событие 4");
                args.DefineEquipEvent(4, "Внешнее событие 5");
                args.DefineEquipEvent(5, "Внешнее событие 6");
                args.DefineEquipEvent(6, "Внешнее событие 7");
                args.DefineEquipEvent(7, "Внешнее событие 8");
                args.DefineEquipEvent(8, "Внешнее событие 9");
                args.DefineEquipEvent(9, "Внешнее событие 10");
                args.DefineEquipEvent(10, "Внешнее событие 11");
                args.DefineEquipEvent(11, "Внешнее событие 12");
                args.DefineEquipEvent(12, "Внешнее событие 13");
                args.DefineEquipEvent(13, "Внешнее событие 14");
                args.DefineEquipEvent(14, "Внешнее событие 15");
                args.DefineEquipEvent(15, "Внешнее событие 16");
            }
        }

        #endregion Data

        #region Bus

        /// <summary>
        /// Accepts 1 to 255 inclusive, so 0 and 256 are rejected and the default address 1 passes.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return (1 <= busAddress && busAddress <= 255);
        }
        /// <summary>
        /// The string form must parse as an int and then pass the numeric range. With default
        /// styles, int.TryParse accepts surrounding whitespace and a sign, so " 17 " passes, "-1"
        /// parses but fails the range, and "abc" fails to parse.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            Int32 val;

            return (int.TryParse(busAddress, out val) && this.ValidateBusAddress(val));
        }

        #endregion Bus

        #region Archive

        /// <summary>
        /// Returns the same row time type for every table, whatever tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        #endregion Archive

        #endregion // Methods Overridden
    }
}
