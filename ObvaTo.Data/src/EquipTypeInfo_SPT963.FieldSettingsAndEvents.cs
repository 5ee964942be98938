/*
 * Adapts SPT963 data for presentation. It picks display units for thermal energy and pressure
 * table fields from the "UnitCode1" setting, and caps 24-hour delta integrators using the
 * multiplier codes "UnitCode2" and "UnitCode3". It also turns status strings made of '0', '1' and
 * '2' into event bit arrays and defines the events for those bits. OnGetEquipGroupValues sets bit
 * i and OnGetEquipEvents defines event i, so both methods must keep the same indexes for each
 * status group.
 */
using System;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Данные о типе прибора (для используемой версии основной прошивки прибора) - тепловычислителя СПТ963.
    /// </summary>
    public sealed partial class EquipTypeInfo_SPT963 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Возвращает параметры поля таблицы.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // представление тепловой энергии
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null &&
                tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // For thermal energy only the second character of the code matters: "x0" gives
                // gigajoules, "x1" gigacalories and "x2" megawatt-hours. Any other code leaves the
                // switch and the method returns null.
                switch (equipSettings["UnitCode1"])
                {
                    case "00":
                    case "10":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case "01":
                    case "11":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case "02":
                    case "12":
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                }
            }

            // представление давления
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null &&
                tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                // For pressure only the first character matters: "0x" gives metric units and "1x"
                // gives kgf units. Fields whose name starts with "dPт" get the smaller unit of
                // each pair, kilopascal or kgf per square metre.
                switch (equipSettings["UnitCode1"])
                {
                    case "00":
                    case "01":
                    case "02":
                        if (!tableField.Name.StartsWith("dPт"))
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        else
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                    case "10":
                    case "11":
                    case "12":
                        if (!tableField.Name.StartsWith("dPт"))
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        else
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                }
            }

            // Null is returned when the field has no unit group, when the group is neither energy
            // nor pressure, or when the code is not listed above.
            return null;
        }

        /// <summary>
        /// Sets the rollover maximum of each MakeDelta integrator whose total field is a weight or
        /// thermal-energy quantity, scaled by that quantity's multiplier code.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            double unitCode2 = 0.0; // код множителя (массы) -> 3 (8.3.3)
            double unitCode3 = 0.0; // код множителя (ТЭ) -> 4 (8.3.3)
            const double eps = 0.0000001;

            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
            {
                // Text that cannot be parsed becomes 0, and a zero multiplier leaves MaxValue
                // untouched below.
                unitCode2 = StringHelper.StringToFloat(args.EquipSettings["UnitCode2"]) ?? 0.0;
            }

            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode3"]))
            {
                unitCode3 = StringHelper.StringToFloat(args.EquipSettings["UnitCode3"]) ?? 0.0;
            }

            foreach (var integrator in args.Integrators)
            {
                // Integrators of other types, or those whose total field has null or default
                // settings, are skipped.
                if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && 
                    !VspCommonHelper.IsNullOrDefaultValue(integrator.TotalField.Field.Settings))
                {
                    // 8.3.3 Коды множителей для архивов за интервал 24ч
                    if (integrator.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight && unitCode2 != 0)
                    {
                        // The epsilon allows for rounding after the value is parsed. A multiplier
                        // of 1 gives a limit of 999999999. Any other multiplier uses the
                        // eight-digit base, so 0.01 gives 999999.99 and 10 gives 999999990.
                        if (Math.Abs(unitCode2 - 1.0) <= eps)
                            integrator.MaxValue = (TableIntegratorMaxValue)(999999999.0 * unitCode2);
                        else
                            integrator.MaxValue = (TableIntegratorMaxValue)(99999999.0 * unitCode2);
                    }

                    // 8.3.3 Коды множителей для архивов за интервал 24ч
                    if (integrator.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy && unitCode3 != 0)
                    {
                        // This is the same rule for thermal energy with unitCode3. A field belongs
                        // to only one unit group, so at most one of the two blocks applies to a
                        // given integrator.
                        if (Math.Abs(unitCode3 - 1.0) <= eps)
                            integrator.MaxValue = (TableIntegratorMaxValue)(999999999.0 * unitCode3);
                        else
                            integrator.MaxValue = (TableIntegratorMaxValue)(99999999.0 * unitCode3);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes only current values that arrive as strings. Each character '2' sets the bit at
        /// its position, while '0' and '1' leave the bit clear.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue)
            {
                var value = val as string;
                // A null, non-string or empty value, and any other group name, give null.
                if (value != null && value.Length > 0)
                {
                    if (equipEventGroup.Name == "СосТр")
                    {
                        // A single character other than '0', '1' or '2' rejects the whole string,
                        // including positions beyond the 16 that are read. For example, "0120"
                        // sets only bit 2.
                        if (value.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            var bits = new BitNumberArray();

                            for (var i = 0; i < 16 && i < value.Length; i++)
                            {
                                if (value[i] == '2')
                                    bits[i] = true;
                            }

                            return new EquipEventBitNumberGroup(equipEventGroup, bits);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт")
                    {
                        if (value.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            var bits = new BitNumberArray();

                            // Nine positions are read: eight consumers plus the system channel,
                            // matching events 0 to 8 defined for this group.
                            for (var i = 0; i < 9 && i < value.Length; i++)
                            {
                                if (value[i] == '2')
                                    bits[i] = true;
                            }

                            return new EquipEventBitNumberGroup(equipEventGroup, bits);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Here groups are matched by name prefix, while OnGetEquipGroupValues needs an exact name.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                for (var i = 0; i < 16; i++)
                {
                    // Event i is linked to the measuring channel numbered i + 1. First throws if
                    // no such channel exists.
                    args.DefineEquipEvent(i, string.Format("Нештатная ситуация(ии) в трубопроводе {0}", i + 1)).DefineMeaning(
                        CommonEventTypeEnum.Failure_Channel, 
                        MeasureChannels.First(c => c.Number == i + 1));
                }
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                for (var i = 0; i < 8; i++)
                {
                    // Event i is linked to the measuring system numbered i + 1.
                    args.DefineEquipEvent(i, string.Format("Нештатная ситуация(ии) по потребителю {0}", i + 1)).DefineMeaning(
                        CommonEventTypeEnum.Failure_System,
                        MeasureSystems.First(c => c.Number == i + 1));
                }

                // Bit 8, the system channel, gets a description but no failure meaning.
                args.DefineEquipEvent(8, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // Output and input groups define only bit 0.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }
    }
}
