/*
 * Describes one meter type to the surrounding framework. The constructor registers its connection
 * groups, device settings, live parameters, status-word event groups, metering channels and two
 * time-keyed archive tables, and the overrides then fill and use that description at run time.
 * Settings responses are stored under "UnitCodeN" keys, and both the settings check and the
 * archive conversion rebuild those keys by string concatenation, so the names must agree in all
 * three places. OnDefineTable gives each scaled archive field a channel index.
 * OnMakePresentRowBegin uses that index to find the power-of-ten divisor and, for flows, the water
 * unit that routes the value into V or M.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Describes this heat meter model: its connections, its settings, its live parameters, and how
    /// its archive values are converted.
    /// </summary>
    public class EquipTypeInfo_TST_1M : EquipTypeInfo
    {
        /// <summary>
        /// Order matters inside the constructor. Each MeasureParams[...] lookup needs its parameter
        /// to be defined earlier, and each MeasureChannels.First(...) call needs the channel loop
        /// to have run. The settings ids are irregular: they step by 5 up to 210081, by 10 from
        /// 210086 to 210136, and then 210141 follows. Each id-to-key pair here must therefore be
        /// copied exactly into the switch in OnProcessEquipSettingResponses. Index 15 has no
        /// setting at all. The water-unit lists offer only "0", "5" and "13", the same codes the
        /// present-row step tests.
        /// </summary>
        internal EquipTypeInfo_TST_1M(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.TST_1M)
        {
            // This is a plain assignment, not an OR, so Capability ends up holding exactly these
            // two flags: live parameters and archives. Whatever it held before is replaced.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Each of these nineteen calls enables one connection group with
            // ConnectionTypeCaseEnum.All. Supporting another link type, or dropping one, means
            // adding or removing a single line in this block.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            // This is the last connection group. The settings definitions that follow do not
            // depend on the order of these calls.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            #region Приборные настройки

            //Версия
            DefineSettings(new EquipSettingParam(210000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            //Заводской номер
            DefineSettings(new EquipSettingParam(210001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            //Версия ПЗУ
            DefineSettings(new EquipSettingParam(210002, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия ПЗУ", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            //Формат подсчета на канал 0 
            //SETTINGS.item[0].unitcode
            DefineSettings(new EquipSettingParam(210011, EquipSettingParamPurposeEnum.All, null, "UnitCode0", "Множитель. Канал 0", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 1  
            //SETTINGS.item[1].unitcode
            DefineSettings(new EquipSettingParam(210016, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Множитель. Канал 1", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 2 
            //SETTINGS.item[2].unitcode
            DefineSettings(new EquipSettingParam(210021, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Множитель. Канал 2", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 3  
            //SETTINGS.item[3].unitcode
            DefineSettings(new EquipSettingParam(210026, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Множитель. Канал 3", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 4  
            //SETTINGS.item[4].unitcode
            DefineSettings(new EquipSettingParam(210031, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Множитель. Канал 4", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 5 
            //SETTINGS.item[5].unitcode
            DefineSettings(new EquipSettingParam(210036, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Множитель. Канал 5", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 6 
            //SETTINGS.item[6].unitcode
            DefineSettings(new EquipSettingParam(210041, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Множитель. Канал 6", EquipSettingParamValueTypeEnum.String));

            //Формат подсчета на канал 7 
            //SETTINGS.item[7].unitcode
            DefineSettings(new EquipSettingParam(210046, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Множитель. Канал 7", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 8
            //SETTINGS.item[8].unitcode
            DefineSettings(new EquipSettingParam(210051, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Множитель. Канал 8", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 9
            //SETTINGS.item[9].unitcode
            DefineSettings(new EquipSettingParam(210056, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Множитель. Канал 9", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 10
            //SETTINGS.item[10].unitcode
            DefineSettings(new EquipSettingParam(210061, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Множитель. Канал 10", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 11
            //SETTINGS.item[11].unitcode
            DefineSettings(new EquipSettingParam(210066, EquipSettingParamPurposeEnum.All, null, "UnitCode11", "Множитель. Канал 11", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 12
            //SETTINGS.item[12].unitcode
            DefineSettings(new EquipSettingParam(210071, EquipSettingParamPurposeEnum.All, null, "UnitCode12", "Множитель. Канал 12", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 13
            //SETTINGS.item[13].unitcode
            DefineSettings(new EquipSettingParam(210076, EquipSettingParamPurposeEnum.All, null, "UnitCode13", "Множитель. Канал 13", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 14
            //SETTINGS.item[14].unitcode
            DefineSettings(new EquipSettingParam(210081, EquipSettingParamPurposeEnum.All, null, "UnitCode14", "Множитель. Канал 14", EquipSettingParamValueTypeEnum.String));

            //SETTINGS.item[15].unitcode пропущен

            //Множитель. Канал 16
            //SETTINGS.item[16].unitcode
            DefineSettings(new EquipSettingParam(210086, EquipSettingParamPurposeEnum.All, null, "UnitCode16", "Множитель. Канал 16", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 17
            //SETTINGS.item[17].unitcode
            DefineSettings(new EquipSettingParam(210096, EquipSettingParamPurposeEnum.All, null, "UnitCode17", "Множитель. Канал 17", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 18
            //SETTINGS.item[18].unitcode
            DefineSettings(new EquipSettingParam(210106, EquipSettingParamPurposeEnum.All, null, "UnitCode18", "Множитель. Канал 18", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 19
            //SETTINGS.item[19].unitcode
            DefineSettings(new EquipSettingParam(210116, EquipSettingParamPurposeEnum.All, null, "UnitCode19", "Множитель. Канал 19", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 20
            //SETTINGS.item[20].unitcode
            DefineSettings(new EquipSettingParam(210126, EquipSettingParamPurposeEnum.All, null, "UnitCode20", "Множитель. Канал 20", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 21
            //SETTINGS.item[21].unitcode
            DefineSettings(new EquipSettingParam(210136, EquipSettingParamPurposeEnum.All, null, "UnitCode21", "Множитель. Канал 21", EquipSettingParamValueTypeEnum.String));

            //Множитель. Канал 22
            //SETTINGS.item[22].unitcode
            DefineSettings(new EquipSettingParam(210141, EquipSettingParamPurposeEnum.All, null, "UnitCode22", "Множитель. Канал 22", EquipSettingParamValueTypeEnum.String));

            // Единицы измерения количества воды G1  
            EquipSettingParam pSetting_210251_TST_1M = DefineSettings(new EquipSettingParam(210251, EquipSettingParamPurposeEnum.All, null, "UnitCode23", "Единицы измерения количества воды G1", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210251_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210251_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210251_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G2  
            EquipSettingParam pSetting_210252_TST_1M = DefineSettings(new EquipSettingParam(210252, EquipSettingParamPurposeEnum.All, null, "UnitCode26", "Единицы измерения количества воды G2", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210252_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210252_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210252_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G3  
            EquipSettingParam pSetting_210253_TST_1M = DefineSettings(new EquipSettingParam(210253, EquipSettingParamPurposeEnum.All, null, "UnitCode29", "Единицы измерения количества воды G3", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210253_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210253_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210253_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G4  
            EquipSettingParam pSetting_210254_TST_1M = DefineSettings(new EquipSettingParam(210254, EquipSettingParamPurposeEnum.All, null, "UnitCode32", "Единицы измерения количества воды G4", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210254_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210254_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210254_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G5  
            EquipSettingParam pSetting_210255_TST_1M = DefineSettings(new EquipSettingParam(210255, EquipSettingParamPurposeEnum.All, null, "UnitCode35", "Единицы измерения количества воды G5", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210255_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210255_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210255_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G6
            EquipSettingParam pSetting_210256_TST_1M = DefineSettings(new EquipSettingParam(210256, EquipSettingParamPurposeEnum.All, null, "UnitCode44", "Единицы измерения количества воды G6", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210256_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210256_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210256_TST_1M.values.Add("13", "т");

            // Единицы измерения количества воды G7
            EquipSettingParam pSetting_210257_TST_1M = DefineSettings(new EquipSettingParam(210257, EquipSettingParamPurposeEnum.All, null, "UnitCode45", "Единицы измерения количества воды G7", EquipSettingParamValueTypeEnum.List));
            // 0 - нет
            pSetting_210257_TST_1M.values.Add("0", "нет");
            // 5 - м3 
            pSetting_210257_TST_1M.values.Add("5", "м3");
            // 13 - т
            pSetting_210257_TST_1M.values.Add("13", "т");

            #endregion

            #region Параметры прибора

            //Время прибора
            DefineMeasureParam(new MeasureParam("Time", 210003, CommonParamEnum.DateTime));

            //Наработка
            DefineMeasureParam(new MeasureParam("Tраб", 210146, CommonParamGroupEnum.TimeWork));
            //Время без нагрузки
            DefineMeasureParam(new MeasureParam("Tнс", 210147, CommonParamGroupEnum.TimeIdle));

            //Слово состояния регистр ошибки
            DefineMeasureParam(new MeasureParam("Err", CommonParamEnum.StatusWord));
            // The Err group numbers its bits starting from one, while all the other status words
            // here number them from zero.
            DefineEquipEventGroup(MeasureParams["Err"], new EquipEventGroup("Err", BitNumberStyleEnum.BitNumberPlusOne));

            //слово состояния
            DefineMeasureParam(new MeasureParam("НС_ВУ", 210148, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // НС_ВУ is a binary status word read through parameter 210148. Its group numbers bits
            // from zero, so raw bit 0 matches the first entry in the НС_ВУ block of
            // OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС_ВУ"], new EquipEventGroup("НС_ВУ", BitNumberStyleEnum.BitNumber));

            // Расчетные теплопотребления по системам:
            DefineMeasureParam(new MeasureParam("Q1", 210238, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyAtLeak));
            // Q1..Q5 each have one id, stepping by 2 from 210238 to 210246, and share the same
            // four thermal-energy roles. In the archive layout they are scaled by
            // UnitCode16..UnitCode20.
            DefineMeasureParam(new MeasureParam("Q2", 210240, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyAtLeak));
            DefineMeasureParam(new MeasureParam("Q3", 210242, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyAtLeak));
            DefineMeasureParam(new MeasureParam("Q4", 210244, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyAtLeak));
            // Q5 is the last heat value. OnDefineTable places Q1..Q5 after channel 5 and before
            // the flow-only channels 6 and 7.
            DefineMeasureParam(new MeasureParam("Q5", 210246, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyAtLeak));

            // Приоритетные ошибки для арифметики:
            DefineMeasureParam(new MeasureParam("НСтепла_16", 210196, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The five НСтепла_N words all get the same bit texts in OnGetEquipEvents through the
            // "НСтепла_" prefix. A new word with that prefix therefore picks up those texts
            // without any change to that method. Their ids step by 3 from 210196 to 210208.
            DefineEquipEventGroup(MeasureParams["НСтепла_16"], new EquipEventGroup("НСтепла_16", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam("НСтепла_17", 210199, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The group name repeats the parameter key. OnGetEquipEvents matches on the group name
            // alone, so the two must stay identical for the bit texts to appear.
            DefineEquipEventGroup(MeasureParams["НСтепла_17"], new EquipEventGroup("НСтепла_17", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam("НСтепла_18", 210202, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // MeasureParams["НСтепла_18"] only resolves because the line above has just defined
            // that key. Swapping these two lines would break the lookup.
            DefineEquipEventGroup(MeasureParams["НСтепла_18"], new EquipEventGroup("НСтепла_18", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam("НСтепла_19", 210205, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // This word is attached to the device as a whole, not to a measure channel, unlike the
            // analog and pulse status words further down.
            DefineEquipEventGroup(MeasureParams["НСтепла_19"], new EquipEventGroup("НСтепла_19", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam("НСтепла_20", 210208, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // НСтепла_20 ends the sequence. The suffixes 16..20 match the indices
            // UnitCode16..UnitCode20 that scale Q1..Q5 in the archive layout.
            DefineEquipEventGroup(MeasureParams["НСтепла_20"], new EquipEventGroup("НСтепла_20", BitNumberStyleEnum.BitNumber));

            #endregion

            #region Для схемы учета

            // These systems and channels are for the metering scheme: three heat systems and seven
            // pipelines. Channels 1..5 carry flow, temperature and pressure. Channels 6 and 7
            // carry flow only.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // The systems are numbered 1..3 and labelled "ТC 1".."ТC 3" by string interpolation.
            for (int i = 1; i <= 3; i++)
            {
                var ms = new MeasureSystem(i, $"ТC {i}");
                DefineMeasureSystem(ms);
            }


            // All seven pipelines sit in one channel group, numbered 1. AllowDifferentChannels is
            // the only flag set on it.
            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcg);

            // Channels 1..7 are created in order inside group mcg. The parameter definitions below
            // look them up by Number, so this loop must cover every number they ask for. Otherwise
            // First throws an InvalidOperationException.
            for (int i = 1; i <= 7; i++)
            {
                // Each pipeline is offered the same seven scheme channel types. None is fixed here
                // to supply, return, hot, cold or refill water.
                var measureChannel = new MeasureChannel(mcg, i, $"Трубопровод {i}", null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);
            }

            // расход по каналам
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "V1", 210218, CommonParamEnum.Volume));  //Расход воды G1 (Q1))
            // V and M for a channel share one parameter id. Which of the two is filled depends on
            // the channel's water-unit setting.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "M1", 210218, CommonParamEnum.Weight));  //Расход воды G1 (Q1))

            // темп-ра по каналам и ДД
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "T1", 210219, CommonParamEnum.Temperature)); //Температура воды 1
            // Within one channel the flow, temperature and pressure ids run consecutively: 210218,
            // 210219 and 210220 for channel 1. The next channel starts 4 later, at 210222.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "P1", 210220, CommonParamEnum.Pressure));

            // расход по каналам
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "V2", 210222, CommonParamEnum.Volume));     //Расход воды G2 (Q2)
            // M2 repeats V2's id 210222 with the Weight role. Both names must exist, because
            // OnMakePresentRowBegin writes to args.Fields["V2"] and args.Fields["M2"] by name.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "M2", 210222, CommonParamEnum.Weight));     //Расход воды G2 (Q2)

            // темп-ра по каналам и ДД
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "T2", 210223, CommonParamEnum.Temperature));    //Температура воды 2
            // P2 is bound to channel 2 through First. If the number were changed to another
            // existing channel, the pressure would move to that pipeline without any error.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "P2", 210224, CommonParamEnum.Pressure));

            // расход по каналам
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "V3", 210226, CommonParamEnum.Volume));     //Расход воды G3 (Q3)
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "M3", 210226, CommonParamEnum.Weight));     //Расход воды G3 (Q3)
            // темп-ра по каналам и ДД
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "T3", 210227, CommonParamEnum.Temperature));    //Температура воды 3
            // Channel 3 follows the same pattern: V3/M3 at 210226, T3 at 210227, P3 at 210228.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "P3", 210228, CommonParamEnum.Pressure));

            // расход по каналам
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "V4", 210230, CommonParamEnum.Volume));     //Расход воды G4 (Q4)
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "M4", 210230, CommonParamEnum.Weight));     //Расход воды G4 (Q4)
            // темп-ра по каналам и ДД
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "T4", 210231, CommonParamEnum.Temperature));    //Температура воды 4
            // Channel 4 uses 210230..210232. In the archive it is scaled by UnitCode9..UnitCode11,
            // three indices per channel.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "P4", 210232, CommonParamEnum.Pressure));

            // расход по каналам
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "V5", 210234, CommonParamEnum.Volume));     //Расход воды G5 (Q5)
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "M5", 210234, CommonParamEnum.Weight));     //Расход воды G5 (Q5)
            // темп-ра по каналам и ДД
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "T5", 210235, CommonParamEnum.Temperature));    //Температура воды 5
            // Channel 5 is the last one with temperature and pressure. Channels 6 and 7 below
            // define flow only, which matches VM6 and VM7 in the archive layout, where they have
            // no T or P fields.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "P5", 210236, CommonParamEnum.Pressure));

            // расход по каналам(СПЕЦИАЛЬНЫЙ 6 канал !)
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 6), "V6", 210248, CommonParamEnum.Volume));     //Расход воды G6 (Q6)
            // V6 and M6 share id 210248. In the archive their raw value is read as VM6, scaled by
            // UnitCode21 and routed by UnitCode44.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 6), "M6", 210248, CommonParamEnum.Weight));     //Расход воды G6 (Q6)

            // расход по каналам(СПЕЦИАЛЬНЫЙ 7 канал !)
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 7), "V7", 210250, CommonParamEnum.Volume));     //Расход воды G7 (Q7)
            // V7 and M7 share id 210250. Their raw value is read as VM7, scaled by UnitCode22 and
            // routed by UnitCode45.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 7), "M7", 210250, CommonParamEnum.Weight));     //Расход воды G7 (Q7)

            #endregion

            // Аналоговые каналы 1..5, 3 слова состояния на канал
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "НСаналог_0", 210151, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Each of channels 1..5 gets three analog status words. Their ids step by 3 from
            // 210151 to 210193. The names run НСаналог_0..НСаналог_14 across all the channels
            // rather than restarting for each channel.
            DefineEquipEventGroup(MeasureParams["НСаналог_0"], new EquipEventGroup("НСаналог_0", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "НСаналог_1", 210154, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_1"], new EquipEventGroup("НСаналог_1", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 1), "НСаналог_2", 210157, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_2"], new EquipEventGroup("НСаналог_2", BitNumberStyleEnum.BitNumber));

            // From here the words attach to channel 2. The suffix number does not encode the
            // channel: НСаналог_3..НСаналог_5 belong to channel 2, suffixes 6..8 to channel 3, and
            // so on.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "НСаналог_3", 210160, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_3"], new EquipEventGroup("НСаналог_3", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "НСаналог_4", 210163, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_4"], new EquipEventGroup("НСаналог_4", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 2), "НСаналог_5", 210166, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_5"], new EquipEventGroup("НСаналог_5", BitNumberStyleEnum.BitNumber));

            // Channel 3 gets НСаналог_6..НСаналог_8. Each group definition directly follows its
            // parameter, so the lookup by key always succeeds.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "НСаналог_6", 210169, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_6"], new EquipEventGroup("НСаналог_6", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "НСаналог_7", 210172, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_7"], new EquipEventGroup("НСаналог_7", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 3), "НСаналог_8", 210175, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_8"], new EquipEventGroup("НСаналог_8", BitNumberStyleEnum.BitNumber));

            // Channel 4 gets НСаналог_9..НСаналог_11, with ids 210178, 210181 and 210184.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "НСаналог_9", 210178, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_9"], new EquipEventGroup("НСаналог_9", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "НСаналог_10", 210181, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_10"], new EquipEventGroup("НСаналог_10", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 4), "НСаналог_11", 210184, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_11"], new EquipEventGroup("НСаналог_11", BitNumberStyleEnum.BitNumber));

            // Channel 5 gets the last three analog words, НСаналог_12..НСаналог_14. This is the
            // highest channel that has analog inputs.
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "НСаналог_12", 210187, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_12"], new EquipEventGroup("НСаналог_12", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "НСаналог_13", 210190, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_13"], new EquipEventGroup("НСаналог_13", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 5), "НСаналог_14", 210193, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСаналог_14"], new EquipEventGroup("НСаналог_14", BitNumberStyleEnum.BitNumber));

            // Импульсные каналы 6..7, 1 импульсный на канал
            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 6), "НСимп_21", 210211, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСимп_21"], new EquipEventGroup("НСимп_21", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(MeasureChannels.First(c => c.Number == 7), "НСимп_22", 210214, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The two archive tables defined next, 210215 and 210216, are the ids that
            // OnDefineTable matches to build their field lists.
            DefineEquipEventGroup(MeasureParams["НСимп_22"], new EquipEventGroup("НСимп_22", BitNumberStyleEnum.BitNumber));

            //Часовой архив
            DefineTable(new TableInfo(210215, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2099, 0), null, null);

            //Суточный архив
            DefineTable(new TableInfo(210216, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 87, 0), null, null);
        }

        /// <summary>
        /// Maps each response's ParamId to its settings key. The archive conversion later looks
        /// these keys up by building "UnitCode" + index, so the keys must not be renamed. Any
        /// ParamId not listed here is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled one at a time in list order. An empty list changes no setting.
            foreach (RequestDef responseDef in responses)
            {
                // Every response is parsed before the switch, including those whose ParamId no
                // case handles. Each case stores only Values[0], so any further values in a
                // response are dropped.
                var ri = ResponseData.Parse(responseDef);

                // The cases mirror the ids given to DefineSettings in the constructor. Each target
                // key must equal the setting name registered there, or the value lands under a key
                // that nothing reads.
                switch (responseDef.ParamId)
                {
                    case 210000:
                        // The version string is stored as received. OnGetVersionGroup later
                        // accepts only the exact string "2".
                        esProcessInfo.EquipSettingsInfo["Version"] = ri.Values[0]; break;
                    case 210001:
                        // The serial number goes into TempData, unlike the other responses, which
                        // are stored directly in the settings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = ri.Values[0]; break;
                    // SoftwareVersion is what OnGetSoftwareVersion returns, and
                    // OnCheckEquipSettings requires it to be non-blank.
                    case 210002:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = ri.Values[0]; break;

                    //Формат подсчета на каждый канал

                    //SETTINGS.item[0].unitcode
                    case 210011: esProcessInfo.EquipSettingsInfo["UnitCode0"] = ri.Values[0]; break;

                    //	SETTINGS.item[1].unitcode
                    case 210016: esProcessInfo.EquipSettingsInfo["UnitCode1"] = ri.Values[0]; break;

                    //SETTINGS.item[2].unitcode
                    case 210021: esProcessInfo.EquipSettingsInfo["UnitCode2"] = ri.Values[0]; break;

                    //	SETTINGS.item[3].unitcode
                    case 210026: esProcessInfo.EquipSettingsInfo["UnitCode3"] = ri.Values[0]; break;

                    //	SETTINGS.item[4].unitcode
                    case 210031: esProcessInfo.EquipSettingsInfo["UnitCode4"] = ri.Values[0]; break;

                    //	SETTINGS.item[5].unitcode
                    case 210036: esProcessInfo.EquipSettingsInfo["UnitCode5"] = ri.Values[0]; break;

                    //	SETTINGS.item[6].unitcode
                    case 210041: esProcessInfo.EquipSettingsInfo["UnitCode6"] = ri.Values[0]; break;

                    //	SETTINGS.item[7].unitcode
                    case 210046: esProcessInfo.EquipSettingsInfo["UnitCode7"] = ri.Values[0]; break;

                    //	SETTINGS.item[8].unitcode
                    case 210051: esProcessInfo.EquipSettingsInfo["UnitCode8"] = ri.Values[0]; break;

                    //	SETTINGS.item[9].unitcode
                    case 210056: esProcessInfo.EquipSettingsInfo["UnitCode9"] = ri.Values[0]; break;

                    //	SETTINGS.item[10].unitcode
                    case 210061: esProcessInfo.EquipSettingsInfo["UnitCode10"] = ri.Values[0]; break;

                    //	SETTINGS.item[11].unitcode
                    case 210066: esProcessInfo.EquipSettingsInfo["UnitCode11"] = ri.Values[0]; break;

                    //	SETTINGS.item[12].unitcode
                    case 210071: esProcessInfo.EquipSettingsInfo["UnitCode12"] = ri.Values[0]; break;

                    //	SETTINGS.item[13].unitcode
                    case 210076: esProcessInfo.EquipSettingsInfo["UnitCode13"] = ri.Values[0]; break;

                    //	SETTINGS.item[14].unitcode
                    case 210081: esProcessInfo.EquipSettingsInfo["UnitCode14"] = ri.Values[0]; break;

                    //	SETTINGS.item[15].unitcode пропущен

                    //	SETTINGS.item[16].unitcode
                    case 210086: esProcessInfo.EquipSettingsInfo["UnitCode16"] = ri.Values[0]; break;

                    //	SETTINGS.item[17].unitcode
                    case 210096: esProcessInfo.EquipSettingsInfo["UnitCode17"] = ri.Values[0]; break;

                    //	SETTINGS.item[18].unitcode
                    case 210106: esProcessInfo.EquipSettingsInfo["UnitCode18"] = ri.Values[0]; break;

                    //	SETTINGS.item[19].unitcode
                    case 210116: esProcessInfo.EquipSettingsInfo["UnitCode19"] = ri.Values[0]; break;

                    //	SETTINGS.item[20].unitcode
                    case 210126: esProcessInfo.EquipSettingsInfo["UnitCode20"] = ri.Values[0]; break;

                    //	SETTINGS.item[21].unitcode
                    case 210136: esProcessInfo.EquipSettingsInfo["UnitCode21"] = ri.Values[0]; break;

                    //	SETTINGS.item[22].unitcode
                    case 210141: esProcessInfo.EquipSettingsInfo["UnitCode22"] = ri.Values[0]; break;

                    //параметры Единицы измерения воды

                    //	SETTINGS.water.unit[0].unitcode
                    case 210251: esProcessInfo.EquipSettingsInfo["UnitCode23"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[1].unitcode
                    case 210252: esProcessInfo.EquipSettingsInfo["UnitCode26"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[2].unitcode
                    case 210253: esProcessInfo.EquipSettingsInfo["UnitCode29"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[3].unitcode
                    case 210254: esProcessInfo.EquipSettingsInfo["UnitCode32"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[4].unitcode
                    case 210255: esProcessInfo.EquipSettingsInfo["UnitCode35"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[5].unitcode
                    case 210256: esProcessInfo.EquipSettingsInfo["UnitCode44"] = ri.Values[0]; break;

                    //	SETTINGS.water.unit[6].unitcode
                    case 210257: esProcessInfo.EquipSettingsInfo["UnitCode45"] = ri.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Returns the stored SoftwareVersion value unchanged, so it reflects the last 210002
        /// response that was processed.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["SoftwareVersion"];
        }

        /// <summary>
        /// Flags are combined with OR, so a single result can report both NoVersion and NoSettings
        /// at once.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and flags are only ever added. A clean result therefore
            // requires every test below to pass.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // OnGetVersionGroup returns -1 for a blank version or for any string other than "2",
            // and either case adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // A blank SoftwareVersion means the 210002 response has not been stored, so the
            // settings count as incomplete.
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["SoftwareVersion"]))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Index 15 is skipped because no UnitCode15 setting is defined or read.
            for (int i = 0; i <= 22; i++)
            {
                if (i != 15)
                {
                    // The key is built as "UnitCode" + i, so i = 7 gives "UnitCode7". This must
                    // match the key written in OnProcessEquipSettingResponses for id 210046.
                    if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode" + i.ToString()]))
                    {
                        // ORing the same flag again is harmless. One blank channel code is enough
                        // to report NoSettings.
                        result |= EquipSettingsCheckResultEnum.NoSettings;
                    }
                }
            }
            // The seven water-unit settings are stored under the non-consecutive keys 23, 26, 29,
            // 32, 35, 44 and 45, so they are checked one by one rather than in the loop.
            if (
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode23"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode26"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode29"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode32"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode35"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode44"]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode45"])
            )
            {
                // Any blank water-unit code counts as incomplete. Without these codes the
                // present-row step could not decide between V and M.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // For example, version "1" with a blank UnitCode3 returns NoVersion | NoSettings,
            // while version "2" with every code filled returns Ok.
            return result;
        }

        /// <summary>
        /// Maps a device version string to a version group. Only two results are possible here: 0
        /// or -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // IsNullOrWhiteSpace covers null, "" and strings of spaces, so all of them return -1
            // before the comparison.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // Only the device version string "2" is recognised, and it maps to group 0. Any other
            // string counts as an unknown version.
            if (version == "2")
            {
                // The comparison is exact and ordinal, so " 2", "2.0" and "02" are all treated as
                // unknown.
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Builds the field list for the hourly table 210215 and the daily table 210216, which get
        /// an identical layout. Any other table id falls through the switch, and this method adds
        /// no fields for it.
        /// </summary>
        internal override void OnDefineTable(ObvaTo.Data.DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;
            switch (paramId)
            {
                // Both archive ids share one case, so their record layouts cannot drift apart.
                // Giving them different layouts would mean splitting this case.
                case 210215:
                case 210216:

                    // Время
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 7, null)));

                    // Tраб
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 32, null)));

                    // Err is read as a single byte and registered through DefineEventPair, which
                    // ties it to the Err parameter and its event group defined in the constructor.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err"], "Err", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 36, null)));

                    // VM fields are stored nowhere. They carry the raw archive value, which the
                    // present-row step copies into V or M. The V and M fields have no device
                    // layout of their own.
                    args.DefineMakeTotal(new TableFieldInfo("VM1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 40, new TST_1MArchiveStructure(0))));
                    // V1 and M1 have no RealDeviceDataType, so they are never read from the device
                    // directly. Their values arrive only from the VM1 copy in
                    // OnMakePresentRowBegin.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    // The number passed to TST_1MArchiveStructure is the channel index whose
                    // UnitCode scales this field. The indices run 0..14 for channels 1..5, in the
                    // order flow, temperature, pressure.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 44, new TST_1MArchiveStructure(1))));
                    // For the int fields, the third RealDeviceDataType argument equals 40 + 4 ×
                    // the structure index. Index 2 gives 48 here, and index 14 gives 96 for P5.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 48, new TST_1MArchiveStructure(2))));

                    // VM2 carries index 3, so its scale comes from UnitCode3 and its water unit
                    // from UnitCode26 (3 + 23).
                    args.DefineMakeTotal(new TableFieldInfo("VM2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 52, new TST_1MArchiveStructure(3))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 56, new TST_1MArchiveStructure(4))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 60, new TST_1MArchiveStructure(5))));

                    // VM3 carries index 6, so it is scaled by UnitCode6 and routed by UnitCode29.
                    args.DefineMakeTotal(new TableFieldInfo("VM3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 64, new TST_1MArchiveStructure(6))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 68, new TST_1MArchiveStructure(7))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 72, new TST_1MArchiveStructure(8))));

                    // VM4 carries index 9, so it is scaled by UnitCode9 and routed by UnitCode32.
                    args.DefineMakeTotal(new TableFieldInfo("VM4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 76, new TST_1MArchiveStructure(9))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 80, new TST_1MArchiveStructure(10))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 84, new TST_1MArchiveStructure(11))));

                    // VM5 carries index 12, so it is scaled by UnitCode12 and routed by
                    // UnitCode35.
                    args.DefineMakeTotal(new TableFieldInfo("VM5", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 88, new TST_1MArchiveStructure(12))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M5"], "M5", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T5"], "T5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 92, new TST_1MArchiveStructure(13))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 96, new TST_1MArchiveStructure(14))));

                    // расчетные Тепло по системам
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 104, new TST_1MArchiveStructure(16))));
                    // The heat fields skip index 15 and position 100. Q1 uses index 16 at 104 (40
                    // + 4 × 16), which matches the absent UnitCode15 setting. Q2 uses index 17 at
                    // 108.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 108, new TST_1MArchiveStructure(17))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 112, new TST_1MArchiveStructure(18))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q4"], "Q4", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 116, new TST_1MArchiveStructure(19))));
                    // Q5 uses index 20 at 120. Its divisor is UnitCode20, read from setting
                    // 210126.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q5"], "Q5", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 120, new TST_1MArchiveStructure(20))));

                    // Канальный расход
                    args.DefineMakeTotal(new TableFieldInfo("VM6", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 124, new TST_1MArchiveStructure(21))));
                    // VM6 carries index 21, so it is scaled by UnitCode21 and routed by UnitCode44
                    // (21 + 23).
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V6"], "V6", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M6"], "M6", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                    // VM7 carries index 22, so it is scaled by UnitCode22 and routed by
                    // UnitCode45. At 128 it is the last int field of the layout.
                    args.DefineMakeTotal(new TableFieldInfo("VM7", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 128, new TST_1MArchiveStructure(22))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V7"], "V7", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M7"], "M7", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Runs for each archive row before it is presented. The first loop converts raw device
        /// values in place, and the second distributes each channel's flow to V or M. Both loops
        /// read the UnitCode settings stored by OnProcessEquipSettingResponses, and the second
        /// relies on names such as "V3" that OnDefineTable defined.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A row with no table is left untouched.
            if (args.Table != null)
            {

                // This pass covers only fields that have a device layout and a stored value.
                // Fields named VM also pass this filter and are scaled again in the loop below.
                foreach (var fv in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value))
                {
                    // Если есть регистровая структура и на поле задана единица измерения.
                    if (fv.Value != null && fv.Settings != null && fv.Settings.MeasureUnitGroup != null && fv.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                    {
                        // The time-span test comes first, so a time field is multiplied and never
                        // divided by a power of ten. The cast (double)fv.Value unboxes, so the
                        // value must already be held as a double.
                        if (fv.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan)
                        {
                            // The device counts working time in 30-second intervals, so a raw 120
                            // becomes 3600 seconds.
                            fv.Value = (double)fv.Value * 30;   // перевод количества 30-ти секундных интервалов в секунды
                        }
                        else if (fv.Field.DataTypeRealDevice.Bag != null)
                        {
                            // The channel number held in the field's structure doubles as the
                            // settings index, so ChannelNumber N reads the setting "UnitCode" + N.
                            int ci = ((TST_1MArchiveStructure)fv.Field.DataTypeRealDevice.Bag).ChannelNumber;

                            // Each archived value is stored as an integer scaled by a power of ten
                            // taken from the channel's UnitCode setting, so dividing by
                            // 10^unitCode gives the real value. For example, a raw 12345 with
                            // UnitCode "3" becomes 12.345. The setting must parse as a number,
                            // because .Value is read without a check.
                            double unitCode = StringHelper.StringToDouble(args.EquipSettings["UnitCode" + ci]).Value;

                            // Math.Pow with a negative code multiplies instead of dividing, so
                            // UnitCode "-1" turns 42 into 420. A code of "0" leaves the value
                            // unchanged.
                            fv.Value = (double)fv.Value / Math.Pow(10, unitCode);
                        }
                    }
                }

                // The raw flow for channels 1..7 is read into a field named VM. Depending on the
                // water unit, its scaled value is then copied into either V (volume) or M (mass)
                // for the same channel, and the other one is cleared.
                foreach (var fv in args.Fields.Where(c => c.Value.Field.Name.StartsWith("VM") && c.Value.Field.StoreNatural != null).Select(f => f.Value))
                {
                    // A null raw flow leaves V and M as they were for that channel.
                    if (fv.Value != null)
                    {
                        // The cast to TST_1MArchiveStructure expects each VM field to carry one,
                        // and every VM field defined in OnDefineTable does.
                        int ci = ((TST_1MArchiveStructure)fv.Field.DataTypeRealDevice.Bag).ChannelNumber;

                        double unitCode = StringHelper.StringToDouble(args.EquipSettings["UnitCode" + ci]).Value;
                        // The water-unit settings sit at index ci + 23: VM1 (ci 0) reads
                        // UnitCode23, VM2 (ci 3) reads UnitCode26, VM6 (ci 21) reads UnitCode44
                        // and VM7 (ci 22) reads UnitCode45. This matches the keys given to
                        // settings 210251..210257.
                        string UCR = args.EquipSettings["UnitCode" + (ci + 23)];

                        // This applies the same power-of-ten scaling as above, so a raw 5000 with
                        // UnitCode "2" becomes 50 before it is copied.
                        fv.Value = (double)fv.Value / Math.Pow(10, unitCode);

                        // The last character of the field name is the channel digit, so "VM3"
                        // gives "3" and selects V3 and M3. This only works while channel numbers
                        // stay single digits.
                        string ftNumber = fv.Field.Name.Substring(fv.Field.Name.Length - 1);

                        // Code "5" means cubic metres, so the value goes to V. Code "13" means
                        // tonnes, so it goes to M. Code "0" means no unit, so both are cleared.
                        // Any other code leaves V and M as they were.
                        if (UCR == "5")
                        {
                            // args.Fields is indexed by field name, so "V" + ftNumber must name a
                            // field that OnDefineTable defined.
                            args.Fields["V" + ftNumber].Value = fv.Value;
                            // Clearing M means that, for cubic metres, the row never carries both
                            // V and M for the same channel.
                            args.Fields["M" + ftNumber].Value = null;
                        }
                        else if (UCR == "13")
                        {
                            // For tonnes, for example, VM6 = 50 with UnitCode44 "13" gives M6 = 50
                            // and V6 = null.
                            args.Fields["M" + ftNumber].Value = fv.Value;
                            args.Fields["V" + ftNumber].Value = null;
                        }
                        else if (UCR == "0")
                        {
                            // With no unit, both totals for the channel are cleared, even though
                            // VM itself keeps its scaled value.
                            args.Fields["M" + ftNumber].Value = null;
                            args.Fields["V" + ftNumber].Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mass is always reported in tonnes and volume in cubic metres, whatever the device unit
        /// is. Other fields get no override.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields with no settings or no unit group fall through and get no override.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    // Weight is reported in tonnes whatever the device's own unit code is. Only
                    // the unit is set here, and no value is rescaled.
                    return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    // Volume is fixed to cubic metres in the same way.
                    return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                }
            }

            // A null return means this type gives no override for the field.
            return null;
        }

        /// <summary>
        /// Accepts an integer address only when it lies between 0 and 65535 inclusive. For example,
        /// 0 and 65535 pass, while -1 and 65536 fail.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Only addresses from 0 to 65535 inclusive are accepted.
            return 0 <= busAddress && busAddress <= 65535;
        }

        /// <summary>
        /// The string form reuses the integer check. "123" passes, "-1" and "70000" fail the range,
        /// and "abc" and null fail TryParse.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int value;
            // Non-numeric or overflowing strings fail TryParse and are rejected.
            return Int32.TryParse(busAddress, out value) && ValidateBusAddress(value);
        }

        /// <summary>
        /// Bits that are not defined here have no event text. The status words that share one
        /// prefix also share one bit map.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // These eight bit texts are read under the BitNumberPlusOne style that the constructor
            // gave the Err group.
            if (args.EquipEventGroup.Name == "Err")
            {
                args.DefineEquipEvent(0, "События, которые приводят к сбросу архивов");
                args.DefineEquipEvent(1, "Временные нарушения работы прибора, не приводящие к потере накопленных данных");
                args.DefineEquipEvent(2, "События, связанные со временем");
                args.DefineEquipEvent(3, "Неисправности, запрещающие регистрацию данных");
                args.DefineEquipEvent(4, "Ошибки расчета тепла");
                args.DefineEquipEvent(5, "Ошибки измерительных каналов");
                args.DefineEquipEvent(6, "Прочие события");
                args.DefineEquipEvent(7, "Резерв");
            }

            // НС_ВУ defines only bits 0..3, so bits 4 and above have no text.
            if (args.EquipEventGroup.Name == "НС_ВУ")
            {
                args.DefineEquipEvent(0, "Неисправность АЦП");
                args.DefineEquipEvent(1, "Ошибка дисплея");
                args.DefineEquipEvent(2, "Ошибка текущ. время");
                args.DefineEquipEvent(3, "Время арх. > текущ.");
            }

            // A prefix match gives all fifteen words, НСаналог_0 through НСаналог_14, these four
            // texts. Bits 2..5 are left without text.
            if (args.EquipEventGroup.Name.StartsWith("НСаналог_"))
            {
                args.DefineEquipEvent(0, "Отрицат. значение");
                args.DefineEquipEvent(1, "Перегрузка");
                args.DefineEquipEvent(6, "Переп. данных архива ");
                args.DefineEquipEvent(7, "Блокировка ошибок");
            }

            // НСтепла_16 through НСтепла_20 share these texts. Bits 4 and 5 are left undefined.
            if (args.EquipEventGroup.Name.StartsWith("НСтепла_"))
            {
                args.DefineEquipEvent(0, "Tвх < Tвых ");
                args.DefineEquipEvent(1, "Gвх < 0 ");
                args.DefineEquipEvent(2, "T < Tx ");
                args.DefineEquipEvent(3, "Водоразбор");
                args.DefineEquipEvent(6, "Переп. данных архива ");
                args.DefineEquipEvent(7, "Блокировка ошибок");
            }
            // Unlike the analog words, the pulse words have no bit 0 text and define only bits 1,
            // 6 and 7. These tests are separate ifs, but no group name matches more than one of
            // them.
            if (args.EquipEventGroup.Name.StartsWith("НСимп_"))
            {
                args.DefineEquipEvent(1, "Перегрузка ");
                args.DefineEquipEvent(6, "Переп. данных архива ");
                args.DefineEquipEvent(7, "Блокировка ошибок");
            }
        }
        /// <summary>
        /// tableInfo is ignored, so the hourly and daily tables both stamp rows at the end of their
        /// interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Row times mark the end of the interval each archive record covers.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
