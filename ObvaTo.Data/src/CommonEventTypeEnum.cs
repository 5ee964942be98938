/*
 * Catalogue of event kinds keyed by their integer values. On each attributed member, the
 * CommonEvent attribute supplies a Russian display Name and classifying data: Group, MeasureParam
 * or Sensor, and the Source level (Equip, System, SubSystem or Channel). Child kinds add a Parent
 * and an Out direction. The same quantity recurs across several blocks under different numbers:
 * measuring-range and setpoint parents with Hi/Lo children, InSetPoint kinds that mirror
 * OutOfSetPoint parents, and daily kinds that mirror instant ones. Members from 1000 upward carry
 * no attribute.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Each member's integer value is its identity outside this enum. Renumbering a member, or
    /// reusing a free number, makes any stored or compared integer point at a different kind. New
    /// kinds need a number no member uses yet. Values are not contiguous: 42-49, 58-59 and 73-75
    /// are unused, and 91-99 and 101-199 are free apart from 100 and 101.
    /// </summary>
    public enum CommonEventTypeEnum
    {
        /// <summary>
        /// Zero is the default of any unassigned CommonEventTypeEnum field, so it must stay a kind
        /// that carries no CommonEvent attribute.
        /// </summary>
        None = 0,

        /// <summary>
        /// Season carries no CommonEvent attribute, so it has no name, group, measure or source in
        /// this catalogue. Its value sits far above every attributed kind (the highest is 363).
        /// </summary>
        Season = 1000,

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Measure

        #region OutOfMeasuerRange

        [CommonEvent(Name = "Давление вне диапазона измерений", Group = CommonEventGroupTypeEnum.OutOfMeasuerRange, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfMeasuerRange_Pressure = 1,

        /// <summary>
        /// Child entries declare only Name, Parent and Out. Group, MeasureParam and Source are not
        /// set on them directly, so anything that needs those for a child has to read them from the
        /// Parent member. The parent must keep its Group, MeasureParam and Source for this to work.
        /// </summary>
        [CommonEvent(Name = "Давление выше верхнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_Pressure, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfMeasuerRange_Pressure_Hi = 2,

        /// <summary>
        /// In every pair that has both children, the Lo child comes right after the Hi child,
        /// except for the DifferenceOfTemperatures pair (35/63/36).
        /// </summary>
        [CommonEvent(Name = "Давление ниже нижнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_Pressure, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfMeasuerRange_Pressure_Lo = 3,

        /// <summary>
        /// ExpenseVolume here is the volume-flow measure. Mass flow is the separate ExpenseWeight
        /// (76-81, 349), which has its own range, setpoint and sensor kinds.
        /// </summary>
        [CommonEvent(Name = "Расход вне диапазона измерений", Group = CommonEventGroupTypeEnum.OutOfMeasuerRange, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseVolume, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfMeasuerRange_ExpenseVolume = 4,

        /// <summary>
        /// Hi child of 4 (volume flow). It follows the parent+1 pattern, and its mass-flow
        /// counterpart in the later range block is 77.
        /// </summary>
        [CommonEvent(Name = "Расход выше верхнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfMeasuerRange_ExpenseVolume_Hi = 5,

        /// <summary>
        /// Lo child of 4. With 5 it completes the triple 4-6, so the volume-flow measuring-range
        /// kinds occupy consecutive numbers.
        /// </summary>
        [CommonEvent(Name = "Расход ниже нижнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfMeasuerRange_ExpenseVolume_Lo = 6,

        /// <summary>
        /// Temperature measuring-range parent on Channel, with children 8 and 9. This is the last
        /// triple of the first OutOfMeasuerRange block, which resumes only at 76 for mass flow.
        /// </summary>
        [CommonEvent(Name = "Температура вне диапазона измерений", Group = CommonEventGroupTypeEnum.OutOfMeasuerRange, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfMeasuerRange_Temperature = 7,

        /// <summary>
        /// Hi child of 7, so a Group, MeasureParam or Source lookup for it has to go through
        /// OutOfMeasuerRange_Temperature.
        /// </summary>
        [CommonEvent(Name = "Температура выше верхнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_Temperature, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfMeasuerRange_Temperature_Hi = 8,

        /// <summary>
        /// Lo child of 7; 9 is the last measuring-range value before the setpoint kinds begin at
        /// 10.
        /// </summary>
        [CommonEvent(Name = "Температура ниже нижнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_Temperature, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfMeasuerRange_Temperature_Lo = 9,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint

        [CommonEvent(Name = "Давление вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Pressure = 10,

        /// <summary>
        /// Setpoint kinds mirror the measuring-range kinds above: a parent carries Group,
        /// MeasureParam and Source, and its Hi and Lo children point back to it through Parent.
        /// </summary>
        [CommonEvent(Name = "Давление выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Pressure, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Pressure_Hi = 11,

        /// <summary>
        /// Lo child of 10. The pressure setpoint kinds occupy 10-12, and the daily pressure triple
        /// mirrors them at 300-302.
        /// </summary>
        [CommonEvent(Name = "Давление ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Pressure, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Pressure_Lo = 12,

        /// <summary>
        /// Weight setpoint parent on Channel. Its consumed (SubSystem) counterpart is 67, its daily
        /// counterpart is 303, and the InSetPoint kind with the same MeasureParam and Source is
        /// 339.
        /// </summary>
        [CommonEvent(Name = "Масса вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Weight = 13,

        /// <summary>
        /// Hi child of 13. Its Name says "больше" rather than "выше", as other quantity totals do;
        /// only Out, not the wording, marks the direction.
        /// </summary>
        [CommonEvent(Name = "Масса больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Weight, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Weight_Hi = 14,

        /// <summary>
        /// Lo child of 13, which closes the weight setpoint triple 13-15.
        /// </summary>
        [CommonEvent(Name = "Масса меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Weight, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Weight_Lo = 15,

        /// <summary>
        /// Volume-flow setpoint parent on Channel. It shares MeasureParam ExpenseVolume with the
        /// measuring-range kind 4, and only Group tells them apart. The InSetPoint kind with the
        /// same MeasureParam and Source is 340.
        /// </summary>
        [CommonEvent(Name = "Расход вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseVolume, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_ExpenseVolume = 16,

        /// <summary>
        /// Hi child of 16. The daily setpoint block 300-332 has no ExpenseVolume kind, so this
        /// instant kind has no daily twin.
        /// </summary>
        [CommonEvent(Name = "Расход выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_ExpenseVolume_Hi = 17,

        /// <summary>
        /// Lo child of 16, which closes the triple 16-18.
        /// </summary>
        [CommonEvent(Name = "Расход ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_ExpenseVolume_Lo = 18,

        /// <summary>
        /// Temperature setpoint parent on Channel. Number 35 is the SubSystem kind with the same
        /// Group and MeasureParam, so a lookup by Group and MeasureParam alone finds both. Its
        /// daily twin is 306.
        /// </summary>
        [CommonEvent(Name = "Температура вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Temperature = 19,

        /// <summary>
        /// Hi child of 19; its daily counterpart is 307.
        /// </summary>
        [CommonEvent(Name = "Температура выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Temperature, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Temperature_Hi = 20,

        /// <summary>
        /// Lo child of 19; its daily counterpart is 308.
        /// </summary>
        [CommonEvent(Name = "Температура ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Temperature, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Temperature_Lo = 21,

        /// <summary>
        /// Thermal-energy setpoint parent on Channel. The SubSystem kind with the same Group and
        /// MeasureParam is 64, and Minus_ThermalEnergyConsumed (33) also uses ThermalEnergy under a
        /// different Group. Its daily twin is 309.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_ThermalEnergy = 22,

        /// <summary>
        /// Hi child of 22; its daily counterpart is 310.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_ThermalEnergy_Hi = 23,

        /// <summary>
        /// Lo child of 22. It closes the first contiguous OutOfSetPoint run, 10-24; later
        /// OutOfSetPoint entries are spread over several regions (35-36, 38-40, 60-72, 79-81,
        /// 83-88).
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_ThermalEnergy_Lo = 24,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Failure

        [CommonEvent(Name = "Выход из строя преобразователя давления", Group = CommonEventGroupTypeEnum.Failure, Sensor = SensorTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        Failure_PressureSensor = 25,

        /// <summary>
        /// Sensor failure kinds identify the quantity through Sensor (a SensorTypeEnum), not
        /// through MeasureParam. Filters on MeasureParam alone will not match them.
        /// </summary>
        [CommonEvent(Name = "Выход из строя преобразователя расхода", Group = CommonEventGroupTypeEnum.Failure, Sensor = SensorTypeEnum.ExpenseVolume, Source = CommonEventSourceTypeEnum.Channel)]
        Failure_ExpenseVolumeSensor = 26,

        /// <summary>
        /// Temperature sensor failure on Channel. The failure kinds 25-27 and 82 each set Sensor,
        /// while the generic failures 50-53 set neither Sensor nor MeasureParam.
        /// </summary>
        [CommonEvent(Name = "Выход из строя преобразователя температуры", Group = CommonEventGroupTypeEnum.Failure, Sensor = SensorTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        Failure_TemperatureSensor = 27,

        /// <summary>
        /// Power interruptions are grouped as Shutdown even though this entry sits in the Failure
        /// region. Regions here do not always match the Group value.
        /// </summary>
        [CommonEvent(Name = "Перерывы в электропитании прибора", Group = CommonEventGroupTypeEnum.Shutdown, Source = CommonEventSourceTypeEnum.Equip)]
        Shutdown_Equip = 28,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region ReverseMoreDirect

        [CommonEvent(Name = "Давление по обратному трубопроводу выше чем по подающему", Group = CommonEventGroupTypeEnum.ReverseMoreDirect, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.SubSystem)]
        ReverseMoreDirect_Pressure = 29,

        /// <summary>
        /// ReverseMoreDirect kinds compare two pipelines, so their source is SubSystem rather than
        /// Channel. They have no Hi/Lo children.
        /// </summary>
        [CommonEvent(Name = "Масса по обратному трубопроводу больше чем по подающему", Group = CommonEventGroupTypeEnum.ReverseMoreDirect, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        ReverseMoreDirect_Weight = 30,

        /// <summary>
        /// The only ReverseMoreDirect kind whose MeasureParam is ExpenseWeight; there is no
        /// volume-flow ReverseMoreDirect kind.
        /// </summary>
        [CommonEvent(Name = "Массовый расход по обратному трубопроводу выше чем по подающему", Group = CommonEventGroupTypeEnum.ReverseMoreDirect, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseWeight, Source = CommonEventSourceTypeEnum.SubSystem)]
        ReverseMoreDirect_ExpenseWeight= 31,

        /// <summary>
        /// Last ReverseMoreDirect kind. The group spans 29-32 and has no entry for thermal energy
        /// or volume.
        /// </summary>
        [CommonEvent(Name = "Температура по обратному трубопроводу выше чем по подающему", Group = CommonEventGroupTypeEnum.ReverseMoreDirect, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.SubSystem)]
        ReverseMoreDirect_Temperature = 32,


        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Minus

        [CommonEvent(Name = "Отрицательное значение потребленной тепловой энергии", Group = CommonEventGroupTypeEnum.Minus, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        Minus_ThermalEnergyConsumed = 33,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Stop

        [CommonEvent(Name = "Останов счета в канале прибора", Group = CommonEventGroupTypeEnum.Stop, Source = CommonEventSourceTypeEnum.Channel)]
        Stop_Channel = 34,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint

        [CommonEvent(Name = "Разность температур вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_DifferenceOfTemperatures = 35,

        /// <summary>
        /// This member is numbered 63, not 37, and it sits between 35 and 36. Number 37 was already
        /// taken by LowBattery_Equip, so it took a later free number. Code that derives Hi/Lo
        /// children from their parent's number by adding 1 or 2 does not hold for this pair. The Lo
        /// child here is 36, directly after its parent 35.
        /// </summary>
        [CommonEvent(Name = "Разность температур выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_DifferenceOfTemperatures_Hi = 63,

        /// <summary>
        /// Lo child of OutOfSetPoint_DifferenceOfTemperatures. Its number is lower than its Hi
        /// sibling's (36 vs 63), so sorting by value does not keep Hi before Lo for this pair.
        /// </summary>
        [CommonEvent(Name = "Разность температур ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_DifferenceOfTemperatures_Lo = 36,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region LowBattery

        [CommonEvent(Name = "Батарея разряжена", Group = CommonEventGroupTypeEnum.LowBattery, Source = CommonEventSourceTypeEnum.Equip)]
        LowBattery_Equip = 37,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint

        [CommonEvent(Name = "Объем вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Volume = 38,

        /// <summary>
        /// Hi child of 38, the Channel volume parent. The consumed-volume setpoint on SubSystem is
        /// 70, and this child's daily twin is 313.
        /// </summary>
        [CommonEvent(Name = "Объем больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Volume, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Volume_Hi = 39,

        /// <summary>
        /// Lo child of 38. Its daily twin is 314 and its SubSystem counterpart is 72.
        /// </summary>
        [CommonEvent(Name = "Объем меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Volume, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Volume_Lo = 40,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region ExternalPowerLack

        [CommonEvent(Name = "Отсутствие внешнего питания", Group = CommonEventGroupTypeEnum.ExternalPowerLack, Source = CommonEventSourceTypeEnum.Equip)]
        ExternalPowerLack_Equip = 41,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Failure

        [CommonEvent(Name = "Выход из строя прибора", Group = CommonEventGroupTypeEnum.Failure, Source = CommonEventSourceTypeEnum.Equip)]
        Failure_Equip = 50,

        /// <summary>
        /// The four generic failure kinds 50-53 differ only by Source, one per level: Equip,
        /// System, SubSystem, Channel.
        /// </summary>
        [CommonEvent(Name = "Выход из строя системы прибора", Group = CommonEventGroupTypeEnum.Failure, Source = CommonEventSourceTypeEnum.System)]
        Failure_System = 51,
        
        /// <summary>
        /// SubSystem-level generic failure. It shares Group Failure with the sensor kinds but sets
        /// no Sensor, so a filter on Sensor skips it.
        /// </summary>
        [CommonEvent(Name = "Выход из строя подсистемы прибора", Group = CommonEventGroupTypeEnum.Failure, Source = CommonEventSourceTypeEnum.SubSystem)]
        Failure_SubSystem = 52,

        /// <summary>
        /// Channel-level generic failure. The sensor failures 25-27 and 82 have the same Group and
        /// Source and add Sensor on top.
        /// </summary>
        [CommonEvent(Name = "Выход из строя канала прибора", Group = CommonEventGroupTypeEnum.Failure, Source = CommonEventSourceTypeEnum.Channel)]
        Failure_Channel = 53,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Stop

        [CommonEvent(Name = "Режим сервис", Group = CommonEventGroupTypeEnum.OutOfWorkMode, Source = CommonEventSourceTypeEnum.Equip)]
        OutOfWorkMode_Equip = 54,

        /// <summary>
        /// Stop kinds 55-57 together with Stop_Channel (34) cover all four source levels, with the
        /// Channel one numbered apart from the rest.
        /// </summary>
        [CommonEvent(Name = "Останов счета в приборе", Group = CommonEventGroupTypeEnum.Stop, Source = CommonEventSourceTypeEnum.Equip)]
        Stop_Equip = 55,

        /// <summary>
        /// System-level stop. OutOfWorkMode_Equip (54) sits in this Stop region, yet its Group is
        /// OutOfWorkMode, not Stop.
        /// </summary>
        [CommonEvent(Name = "Останов счета в системе прибора", Group = CommonEventGroupTypeEnum.Stop, Source = CommonEventSourceTypeEnum.System)]
        Stop_System = 56,

        /// <summary>
        /// SubSystem-level stop, the highest-numbered of the Stop kinds.
        /// </summary>
        [CommonEvent(Name = "Останов счета в подсистеме прибора", Group = CommonEventGroupTypeEnum.Stop, Source = CommonEventSourceTypeEnum.SubSystem)]
        Stop_SubSystem = 57,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint

        [CommonEvent(Name = "Уровень вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Level, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Level = 60,
        
        /// <summary>
        /// Level setpoint kinds use 60-62, while the Hi child of the temperature-difference kinds
        /// took 63 just after them.
        /// </summary>
        [CommonEvent(Name = "Уровень выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Level, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Level_Hi = 61,
        
        /// <summary>
        /// Lo child of 60. Level has no measuring-range kind and no daily setpoint kind; besides
        /// 60-62 it appears only in InSetPoint_Level (345).
        /// </summary>
        [CommonEvent(Name = "Уровень ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Level, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Level_Lo = 62,

        /// <summary>
        /// Consumed-quantity setpoint kinds share MeasureParam with their per-channel counterparts
        /// (for example ThermalEnergy with 22). The only difference is Source = SubSystem instead
        /// of Channel. Both Group and Source are needed to tell them apart.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_ThermalEnergyConsumed = 64,

        /// <summary>
        /// Hi child of 64; its daily counterpart is 316.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ThermalEnergyConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_ThermalEnergyConsumed_Hi = 65,

        /// <summary>
        /// Lo child of 64; its daily counterpart is 317.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ThermalEnergyConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_ThermalEnergyConsumed_Lo = 66,

        /// <summary>
        /// Consumed-mass setpoint parent on SubSystem, with the same Group and MeasureParam as 13
        /// and separated from it by Source. Its daily twin is 318 and its InSetPoint twin is 347.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_WeightConsumed = 67,

        /// <summary>
        /// Hi child of 67; its daily counterpart is 319.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_WeightConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_WeightConsumed_Hi = 68,

        /// <summary>
        /// Lo child of 67; its daily counterpart is 320.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_WeightConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_WeightConsumed_Lo = 69,

        /// <summary>
        /// Consumed-volume setpoint parent on SubSystem. Its Channel twin is 38, its daily twin 321
        /// and its InSetPoint twin 348.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_VolumeConsumed = 70,

        /// <summary>
        /// Hi child of 70. Its daily counterpart 322 uses "выше" in its Name where this one uses
        /// "больше".
        /// </summary>
        [CommonEvent(Name = "Потребленный объем больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_VolumeConsumed_Hi = 71,

        /// <summary>
        /// Lo child of 70. Its daily counterpart 323 uses "ниже" in its Name where this one uses
        /// "меньше".
        /// </summary>
        [CommonEvent(Name = "Потребленный объем меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_VolumeConsumed_Lo = 72,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfMeasuerRange_ExpenseWeight

        [CommonEvent(Name = "Массовый расход вне диапазона измерений", Group = CommonEventGroupTypeEnum.OutOfMeasuerRange, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseWeight, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfMeasuerRange_ExpenseWeight = 76,

        /// <summary>
        /// Hi child of 76, mirroring 5 for volume flow.
        /// </summary>
        [CommonEvent(Name = "Массовый расход выше верхнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_ExpenseWeight, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfMeasuerRange_ExpenseWeight_Hi = 77,

        /// <summary>
        /// Lo child of 76, mirroring 6 for volume flow.
        /// </summary>
        [CommonEvent(Name = "Массовый расход ниже нижнего предела диапазона измерений", Parent = CommonEventTypeEnum.OutOfMeasuerRange_ExpenseWeight, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfMeasuerRange_ExpenseWeight_Lo = 78,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint_ExpenseWeight

        [CommonEvent(Name = "Массовый расход вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseWeight, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_ExpenseWeight = 79,

        /// <summary>
        /// Hi child of 79. There is no daily mass-flow setpoint kind, so it has no daily twin.
        /// </summary>
        [CommonEvent(Name = "Массовый расход выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_ExpenseWeight_Hi = 80,

        /// <summary>
        /// Lo child of 79. The mass-flow setpoint triple is 79-81, and 82 follows for the mass-flow
        /// sensor failure.
        /// </summary>
        [CommonEvent(Name = "Массовый расход ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_ExpenseWeight_Lo = 81,

        #endregion
        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region Failure_ExpenseWeightSensor
        [CommonEvent(Name = "Выход из строя преобразователя массового расхода", Group = CommonEventGroupTypeEnum.Failure, Sensor = SensorTypeEnum.ExpenseWeight, Source = CommonEventSourceTypeEnum.Channel)]
        Failure_ExpenseWeightSensor = 82,
        #endregion
        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPoint_VolumeStandart

        [CommonEvent(Name = "Объем при стандартных условиях вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_VolumeStandart = 83,

        /// <summary>
        /// Hi child of 83; its daily counterpart is 328.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeStandart, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_VolumeStandart_Hi = 84,

        /// <summary>
        /// Lo child of 83; its daily counterpart is 329.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeStandart, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_VolumeStandart_Lo = 85,

        /// <summary>
        /// Despite the member name ending in Gas, this is the consumed standard-volume kind. It
        /// differs from OutOfSetPoint_VolumeStandart (83) only by Source = SubSystem.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_VolumeStandartGas = 86,

        /// <summary>
        /// Hi child of 86; its daily counterpart is 331.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeStandartGas, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_VolumeStandartGas_Hi = 87,

        /// <summary>
        /// Lo child of 86; its daily counterpart is 332, the last daily setpoint value.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_VolumeStandartGas, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_VolumeStandartGas_Lo = 88,
        #endregion
        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region NotBalance

        [CommonEvent(Name = "Небаланс масс", Group = CommonEventGroupTypeEnum.NotBalance, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.System)]
        NotBalance_Weight = 89,

        #endregion
        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region MinusAnyChannel

        [CommonEvent(Name = "Отрицательное значение массы в одном из каналов", Group = CommonEventGroupTypeEnum.MinusAnyChannel, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.System)]
        MinusAnyChannel_Weight = 90,

        #endregion


        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region diagnostic

        [CommonEvent(Name = "Недостоверные данные", Group = CommonEventGroupTypeEnum.BadData, Source = CommonEventSourceTypeEnum.System)]
        BadData = 100,

        /// <summary>
        /// Leak sets no Source and no MeasureParam, unlike most other kinds. Code that groups kinds
        /// by source level will find none for it.
        /// </summary>
        [CommonEvent(Name = "Утечка", Group = CommonEventGroupTypeEnum.Leak)]
        Leak = 101,

        /// <summary>
        /// This kind sets Out = Lo but has no Parent and no Hi sibling. Out is therefore not
        /// reserved for child entries.
        /// </summary>
        [CommonEvent(Name = "Неполное время работы за сутки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, Out = CommonEventOutOfRangeTypeEnum.Lo, MeasureParam = CommonEventMeasureParamTypeEnum.TimeWork, Source = CommonEventSourceTypeEnum.System)]
        TimeWork_Day_Lo = 200,

        /// <summary>
        /// Temperature-graph parent with System source. It is the only member whose own Group is
        /// OutOfTemperatureGraph; its children take theirs through Parent.
        /// </summary>
        [CommonEvent(Name = "Нарушение температурного графика", Group = CommonEventGroupTypeEnum.OutOfTemperatureGraph, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.System)]
        OutOfTemperatureGraph = 210,

        /// <summary>
        /// The temperature-graph children set Parent but no Out. Hi/Lo here is expressed only in
        /// the member name and in direct versus reverse pipeline. Code that splits children by Out
        /// will not separate these four.
        /// </summary>
        [CommonEvent(Name = "Перегрев в подающем трубопроводе", Parent = CommonEventTypeEnum.OutOfTemperatureGraph)]
        OutOfTemperatureGraph_Direct_Hi = 211,

        /// <summary>
        /// Lo on the direct pipeline. Children 211-212 are direct and 213-214 reverse, each pair in
        /// Hi, Lo order.
        /// </summary>
        [CommonEvent(Name = "Недогрев в подающем трубопроводе", Parent = CommonEventTypeEnum.OutOfTemperatureGraph)]
        OutOfTemperatureGraph_Direct_Lo = 212,

        /// <summary>
        /// Hi on the reverse pipeline; 213 starts the reverse pair.
        /// </summary>
        [CommonEvent(Name = "Перегрев в обратном трубопроводе", Parent = CommonEventTypeEnum.OutOfTemperatureGraph)]
        OutOfTemperatureGraph_Reverse_Hi = 213,

        /// <summary>
        /// Lo on the reverse pipeline and the last child of 210. The next number, 215, belongs to
        /// Discharge, outside this family.
        /// </summary>
        [CommonEvent(Name = "Недогрев в обратном трубопроводе", Parent = CommonEventTypeEnum.OutOfTemperatureGraph)]
        OutOfTemperatureGraph_Reverse_Lo = 214,

        /// <summary>
        /// Discharge, like Leak, sets neither Source nor MeasureParam.
        /// </summary>
        [CommonEvent(Name = "Прорыв", Group = CommonEventGroupTypeEnum.Discharge)]
        Discharge = 215,

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfSetPointDay

        [CommonEvent(Name = "Давление среднесуточное вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_Pressure = 300,

        /// <summary>
        /// Daily setpoint kinds (300-332) follow the same parent/Hi/Lo layout as the instant ones,
        /// but their numbers are consecutive in triples: parent, parent+1 = Hi, parent+2 = Lo.
        /// </summary>
        [CommonEvent(Name = "Давление среднесуточное выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Pressure, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_Pressure_Hi = 301,

        /// <summary>
        /// Lo child of 300; its instant twin is 12.
        /// </summary>
        [CommonEvent(Name = "Давление среднесуточное ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Pressure, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_Pressure_Lo = 302,

        /// <summary>
        /// Daily weight parent on Channel. Its instant twin is 13 and its InSetPointDay twin is
        /// 353.
        /// </summary>
        [CommonEvent(Name = "Масса за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_Weight = 303,

        /// <summary>
        /// Hi child of 303; its instant twin is 14.
        /// </summary>
        [CommonEvent(Name = "Масса за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Weight, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_Weight_Hi = 304,

        /// <summary>
        /// Lo child of 303; its instant twin is 15.
        /// </summary>
        [CommonEvent(Name = "Масса за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Weight, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_Weight_Lo = 305,

        /// <summary>
        /// Daily temperature parent on Channel. Its instant twin is 19 and its InSetPointDay twin
        /// is 354.
        /// </summary>
        [CommonEvent(Name = "Температура среднесуточная вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_Temperature = 306,

        /// <summary>
        /// Hi child of 306; its instant twin is 20.
        /// </summary>
        [CommonEvent(Name = "Температура среднесуточная выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Temperature, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_Temperature_Hi = 307,

        /// <summary>
        /// Lo child of 306; its instant twin is 21.
        /// </summary>
        [CommonEvent(Name = "Температура среднесуточная ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Temperature, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_Temperature_Lo = 308,

        /// <summary>
        /// Daily thermal-energy parent on Channel. Its instant twin is 22 and its InSetPointDay
        /// twin is 355.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_ThermalEnergy = 309,

        /// <summary>
        /// Hi child of 309; its instant twin is 23.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_ThermalEnergy, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_ThermalEnergy_Hi = 310,

        /// <summary>
        /// Lo child of 309; its instant twin is 24.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_ThermalEnergy, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_ThermalEnergy_Lo = 311,

        /// <summary>
        /// Daily volume parent on Channel. Its instant twin is 38 and its InSetPointDay twin is
        /// 356.
        /// </summary>
        [CommonEvent(Name = "Объем за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_Volume = 312,

        /// <summary>
        /// Hi child of 312; its instant twin is 39.
        /// </summary>
        [CommonEvent(Name = "Объем за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Volume, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_Volume_Hi = 313,

        /// <summary>
        /// Lo child of 312; its instant twin is 40.
        /// </summary>
        [CommonEvent(Name = "Объем за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_Volume, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_Volume_Lo = 314,

        /// <summary>
        /// Daily consumed thermal-energy parent on SubSystem. Its instant twin is 64 and its
        /// InSetPointDay twin is 357.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_Day_ThermalEnergyConsumed = 315,

        /// <summary>
        /// Hi child of 315; its instant twin is 65.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_ThermalEnergyConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_ThermalEnergyConsumed_Hi = 316,

        /// <summary>
        /// Lo child of 315; its instant twin is 66.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_ThermalEnergyConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_ThermalEnergyConsumed_Lo = 317,

        /// <summary>
        /// Daily consumed-mass parent on SubSystem. Its instant twin is 67 and its InSetPointDay
        /// twin is 358.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_Day_WeightConsumed = 318,

        /// <summary>
        /// Hi child of 318; its instant twin is 68.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_WeightConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_WeightConsumed_Hi = 319,

        /// <summary>
        /// Lo child of 318; its instant twin is 69.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_WeightConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_WeightConsumed_Lo = 320,

        /// <summary>
        /// Daily consumed-volume parent on SubSystem. Its instant twin is 70 and its InSetPointDay
        /// twin is 359.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_Day_VolumeConsumed = 321,

        /// <summary>
        /// Hi child of 321; its instant twin is 71.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем за сутки выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeConsumed, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_VolumeConsumed_Hi = 322,

        /// <summary>
        /// Lo child of 321; its instant twin is 72.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем за сутки ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeConsumed, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_VolumeConsumed_Lo = 323,

        /// <summary>
        /// The display names of the daily temperature-difference kinds contain a double space. The
        /// same spacing appears in the InSetPointDay counterpart (360).
        /// </summary>
        [CommonEvent(Name = "Разность температур среднесуточная  вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_Day_DifferenceOfTemperatures = 324,

        /// <summary>
        /// Hi child of 324. Unlike the instant pair, the daily pair keeps parent+1 and parent+2;
        /// its instant counterpart is 63.
        /// </summary>
        [CommonEvent(Name = "Разность температур среднесуточная  выше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_DifferenceOfTemperatures, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_DifferenceOfTemperatures_Hi = 325,

        /// <summary>
        /// Lo child of 324; its instant counterpart is 36.
        /// </summary>
        [CommonEvent(Name = "Разность температур среднесуточная  ниже нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_DifferenceOfTemperatures, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_DifferenceOfTemperatures_Lo = 326,

        /// <summary>
        /// Daily standard-volume parent on Channel. Its instant twin is 83 and its InSetPointDay
        /// twin is 361.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfSetPoint_Day_VolumeStandart = 327,

        /// <summary>
        /// Hi child of 327; its instant twin is 84.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeStandart, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_VolumeStandart_Hi = 328,

        /// <summary>
        /// Lo child of 327; its instant twin is 85.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeStandart, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_VolumeStandart_Lo = 329,

        /// <summary>
        /// Daily consumed standard-volume parent on SubSystem. Its instant twin is 86 and its
        /// InSetPointDay twin is 362.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях за сутки вне уставки", Group = CommonEventGroupTypeEnum.OutOfSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfSetPoint_Day_VolumeStandartGas = 330,

        /// <summary>
        /// Hi child of 330; its instant twin is 87.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях за сутки больше верхней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeStandartGas, Out = CommonEventOutOfRangeTypeEnum.Hi)]
        OutOfSetPoint_Day_VolumeStandartGas_Hi = 331,

        /// <summary>
        /// Lo child of 330 and the last of the daily setpoint triples; its instant twin is 88.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях за сутки меньше нижней уставки", Parent = CommonEventTypeEnum.OutOfSetPoint_Day_VolumeStandartGas, Out = CommonEventOutOfRangeTypeEnum.Lo)]
        OutOfSetPoint_Day_VolumeStandartGas_Lo = 332,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region OutOfAvgDay

        [CommonEvent(Name = "Отклонение массы от среднесутной", Group = CommonEventGroupTypeEnum.OutOfAvgDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfAvg_Day_Weight = 333,

        /// <summary>
        /// OutOfAvgDay kinds report a deviation from the daily average. They have no Hi/Lo children
        /// and no Out.
        /// </summary>
        [CommonEvent(Name = "Отклонение объема от среднесутного", Group = CommonEventGroupTypeEnum.OutOfAvgDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.Channel)]
        OutOfAvg_Day_Volume = 334,

        /// <summary>
        /// Consumed-mass deviation on SubSystem, the counterpart of the Channel kind 333.
        /// </summary>
        [CommonEvent(Name = "Отклонение потребленной массы от среднесутного потребления", Group = CommonEventGroupTypeEnum.OutOfAvgDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfAvg_Day_WeightConsumed = 335,

        /// <summary>
        /// Consumed-volume deviation on SubSystem, the counterpart of the Channel kind 334.
        /// </summary>
        [CommonEvent(Name = "Отклонение потребленного объема от среднесутного потребления", Group = CommonEventGroupTypeEnum.OutOfAvgDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfAvg_Day_VolumeConsumed = 336,

        /// <summary>
        /// Consumed-heat deviation on SubSystem. There is no Channel thermal-energy deviation kind,
        /// so 337 has no Channel twin.
        /// </summary>
        [CommonEvent(Name = "Отклонение потребленного тепла от среднесутного потребления", Group = CommonEventGroupTypeEnum.OutOfAvgDay, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        OutOfAvg_Day_ThermalEnergyConsumed = 337,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region InSetPoint

        [CommonEvent(Name = "Давление внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Pressure = 338,

        /// <summary>
        /// InSetPoint kinds (338-351) mark a return inside the setpoint and pair with the
        /// OutOfSetPoint parents by MeasureParam and Source. For example, 341 pairs with 19
        /// (Temperature, Channel), and 343 pairs with 35 (Temperature, SubSystem). They have no
        /// children.
        /// </summary>
        [CommonEvent(Name = "Масса внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Weight = 339,

        /// <summary>
        /// Same MeasureParam and Source as the volume-flow setpoint parent 16. There is no daily
        /// twin, matching the missing daily volume-flow setpoint.
        /// </summary>
        [CommonEvent(Name = "Расход внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseVolume, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_ExpenseVolume = 340,

        /// <summary>
        /// Channel temperature. Its daily counterpart is 354.
        /// </summary>
        [CommonEvent(Name = "Температура внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Temperature = 341,

        /// <summary>
        /// Same MeasureParam and Source as 22; its daily counterpart is 355.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_ThermalEnergy = 342,

        /// <summary>
        /// This kind shares MeasureParam = Temperature with InSetPoint_Temperature. Source
        /// (SubSystem vs Channel) is what separates the temperature difference from a single
        /// temperature.
        /// </summary>
        [CommonEvent(Name = "Разность температур внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_DifferenceOfTemperatures = 343,

        /// <summary>
        /// Same MeasureParam and Source as 38; its daily counterpart is 356.
        /// </summary>
        [CommonEvent(Name = "Объем внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Volume = 344,

        /// <summary>
        /// Same MeasureParam and Source as 60. No daily level kind exists, so this has no
        /// InSetPointDay twin.
        /// </summary>
        [CommonEvent(Name = "Уровень внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Level, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Level = 345,

        /// <summary>
        /// Same MeasureParam and Source as 64; its daily counterpart is 357.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_ThermalEnergyConsumed = 346,

        /// <summary>
        /// Same MeasureParam and Source as 67; its daily counterpart is 358.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_WeightConsumed = 347,

        /// <summary>
        /// Same MeasureParam and Source as 70; its daily counterpart is 359.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_VolumeConsumed = 348,

        /// <summary>
        /// Same MeasureParam and Source as 79. The InSetPoint numbers follow the order of their
        /// OutOfSetPoint parents (10, 13, 16, 19, 22, 35, 38, 60, 64, 67, 70, 79, 83, 86 give
        /// 338-351), but with no fixed offset between them.
        /// </summary>
        [CommonEvent(Name = "Массовый расход внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.ExpenseWeight, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_ExpenseWeight = 349,

        /// <summary>
        /// Same MeasureParam and Source as 83; its daily counterpart is 361.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_VolumeStandart = 350,

        /// <summary>
        /// This kind differs from InSetPoint_VolumeStandart (350) only by Source = SubSystem.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях внутри уставки", Group = CommonEventGroupTypeEnum.InSetPoint, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_VolumeStandartGas = 351,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////
        #region InSetPointDay

        [CommonEvent(Name = "Давление среднесуточное внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Pressure, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_Pressure = 352,

        /// <summary>
        /// InSetPointDay kinds (352-362) pair with the OutOfSetPointDay parents by MeasureParam and
        /// Source.
        /// </summary>
        [CommonEvent(Name = "Масса за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_Weight = 353,

        /// <summary>
        /// InSetPointDay numbers follow the daily parents at a fixed step: value = 352 + (parent -
        /// 300) / 3. For 306 that gives 352 + 2 = 354, this member.
        /// </summary>
        [CommonEvent(Name = "Температура среднесуточная внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_Temperature = 354,

        /// <summary>
        /// Pairs with 309: 352 + (309 - 300) / 3 = 355.
        /// </summary>
        [CommonEvent(Name = "Тепловая энергия за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_ThermalEnergy = 355,

        /// <summary>
        /// Pairs with 312: 352 + 4 = 356.
        /// </summary>
        [CommonEvent(Name = "Объем за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_Volume = 356,

        /// <summary>
        /// Pairs with 315: 352 + 5 = 357.
        /// </summary>
        [CommonEvent(Name = "Потребленная тепловая энергия за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.ThermalEnergy, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_Day_ThermalEnergyConsumed = 357,

        /// <summary>
        /// Pairs with 318: 352 + 6 = 358.
        /// </summary>
        [CommonEvent(Name = "Потребленная масса за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Weight, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_Day_WeightConsumed = 358,

        /// <summary>
        /// Pairs with 321: 352 + 7 = 359.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Volume, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_Day_VolumeConsumed = 359,

        /// <summary>
        /// Pairs with the daily temperature difference 324: 352 + 8 = 360.
        /// </summary>
        [CommonEvent(Name = "Разность температур среднесуточная  внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.Temperature, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_Day_DifferenceOfTemperatures = 360,

        /// <summary>
        /// The Channel and SubSystem standard-volume daily kinds again differ only by Source.
        /// </summary>
        [CommonEvent(Name = "Объем при стандартных условиях за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.Channel)]
        InSetPoint_Day_VolumeStandart = 361,

        /// <summary>
        /// Pairs with 330: 352 + 10 = 362, the last InSetPointDay value.
        /// </summary>
        [CommonEvent(Name = "Потребленный объем при стандартных условиях за сутки внутри уставки", Group = CommonEventGroupTypeEnum.InSetPointDay, MeasureParam = CommonEventMeasureParamTypeEnum.VolumeStandart, Source = CommonEventSourceTypeEnum.SubSystem)]
        InSetPoint_Day_VolumeStandartGas = 362,

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////

        [CommonEvent(Name = "Нулевая масса в канале", Group = CommonEventGroupTypeEnum.NullMass, Source = CommonEventSourceTypeEnum.Channel)]
        NullMassInChannel = 363,
        // Members used by other parts
        CalculatorMainFail = 1001, DeltaTemperatureLow, DiagMasterDeltaTemperatureHigh, DiagMasterDeltaTemperatureLow,
        /// <summary>
        /// The members from here on carry no CommonEvent attribute, and after 1001 none has an
        /// explicit number, so each takes the previous value plus one: DeltaTemperatureLow 1002,
        /// DiagMasterDeltaTemperatureHigh 1003, DiagMasterDeltaTemperatureLow 1004, GVS 1005, and
        /// so on up to PackedSteamAtAtDefaultEnthalpy 1010.
        /// </summary>
        GVS, LiquidAt, LiquidAtDensity12bit, OutOfMeasuringRangeSensor, PackedSteamAtAt, PackedSteamAtAtDefaultEnthalpy,
        /// <summary>
        /// The count goes on with PackedSteamAtAtMoscow 1011, PackedSteamDnow 1012,
        /// PackedSteamMoscow 1013, PowerOff 1014, ResetLowVoltage 1015 and ReverseConsumption 1016.
        /// Inserting a name earlier in this list shifts every later value by one.
        /// </summary>
        PackedSteamAtAtMoscow, PackedSteamDnow, PackedSteamMoscow, PowerOff, ResetLowVoltage, ReverseConsumption,
        /// <summary>
        /// ReverseVolume 1017, SaturatedSteamAt 1018, SaturatedSteamAtDefaultEnthalpy 1019,
        /// SaturatedSteamDnow 1020, Sensor1And3BothNotWorking 1021.
        /// </summary>
        ReverseVolume, SaturatedSteamAt, SaturatedSteamAtDefaultEnthalpy, SaturatedSteamDnow, Sensor1And3BothNotWorking,
        /// <summary>
        /// SensorT1OrT3NotWorking is 1022, the highest value. A member appended after it takes 1023
        /// and leaves every existing number unchanged.
        /// </summary>
        SensorT1OrT3NotWorking,

        #endregion
    }
}
