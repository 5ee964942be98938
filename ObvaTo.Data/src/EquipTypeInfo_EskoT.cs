/*
 * This second part of the same device-type class declares the field layout of the three archive
 * tables, adjusts the cold-water temperature when a row is built, and names the events behind the
 * bits of the two error status words. Every field is looked up through MeasureParams by name, so
 * field names and event-group names here must match those registered by the constructor in the
 * other part. GetNumBit turns a byte number and a bit number into a single bit index for the
 * current-errors word.
 */
#nullable enable // Установка contextual для ключевых слов: https://docs.microsoft.com/ru-ru/dotnet/csharp/language-reference/configure-language-version#nullable

using System;
using System.Linq;

namespace ObvaTo.Data
{
    partial class EquipTypeInfo_EskoT
    {
        #region Methods

        // Описание полей таблицы БД (без мгновенных значений прибора - т.е. интеграторы + всевозможные счетчики + т.п.)
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The three case labels are the ids of the hour, day and month archives defined in the
            // constructor; any other table gets no fields added here.
            switch (args.Table.ParamId)
            {
                case 63488:
                case 63489:
                case 63490:
                    {
                        // Имя поля соответствует MeasureParam.Name
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                        // Accumulating values (Q, the masses and the hour counters) are registered
                        // through DefineMakeDelta with a ZeroValue constant, while temperatures
                        // and pressures are added as plain fields.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double),
                            ZeroValue_100_000);

                        // Masses are archived for all three channels, e.g. M1, M2 and M3 in tons.
                        for (int i = 1; i <= 3; i++)
                        {
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[string.Format("M{0}", i)], string.Format("M{0}", i), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double),
                                ZeroValue_100_000_000);
                        }

                        // Temperature and pressure are archived only for channels 1 and 2,
                        // although the constructor also defines t3 and P3.
                        for (int i = 1; i <= 2; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("t{0}", i)], string.Format("t{0}", i), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("P{0}", i)], string.Format("P{0}", i), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                        }

                        // tхв is declared as Double here, and OnMakePresentRowBegin relies on this
                        // when it casts the value.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tн"], "Tн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                            ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin"], "TGmin", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                            ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax"], "TGmax", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                            ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdtmin"], "Tdtmin", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                            ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double),
                            ZeroValue_1_000_000);

                        // Парный параметр для интерпретации события
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки"], "Ошибки", TableFieldDataType.Int32));
                    }
                    break;
            } // switch
        } // OnDefineTable

        /// <summary>
        /// A null value is left as it is. The cast requires the value to be a boxed double, and
        /// only exactly 151 is replaced, so 150.9 passes through unchanged.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Значение tхв, равное 151 г.С, заменяется нулем
            if (args.Fields["tхв"].Value != null &&
                (double)args.Fields["tхв"].Value == 151)
                args.Fields["tхв"].Value = 0D;
        }


        /// <summary>
        /// First throws if a channel number is missing; the constructor defines channels 1 to 3, so
        /// all three are found. The events are chosen by the event group's name, and a group with
        /// any other name gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            var mCh1 = MeasureChannels.First(it => it.Number == 1);
            var mCh2 = MeasureChannels.First(it => it.Number == 2);
            var mCh3 = MeasureChannels.First(it => it.Number == 3);
            // "Ошибки" uses the plain bit numbers 0 to 5 directly, with no byte offset.
            if(args.EquipEventGroup.Name == "Ошибки")
            {
                args.DefineEquipEvent(0, "Останов счета").DefineMeaning(
                    CommonEventTypeEnum.Stop_Equip);

                args.DefineEquipEvent(1, "Техническая неисправность (останов счета)").DefineMeaning(
                    CommonEventTypeEnum.Failure_Equip);

                // Temperature-difference events are tied to channels 1 and 2 together, while the
                // single-sensor events further down name one channel each.
                args.DefineEquipEvent(2, "dТ < dТmin (останов счета)").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, 
                    mCh1, mCh2);

                args.DefineEquipEvent(3, "G > Gmax (останов счета)").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);

                args.DefineEquipEvent(4, "G < Gmin (останов счета)").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);

                // Bit 5 gets only a text, with no DefineMeaning call.
                args.DefineEquipEvent(5, "Был реверс G2");
            }
            else if(args.EquipEventGroup.Name == "Ошибки_тек")
            {
                // В спецификации на прибор биты 0-4 относятся к текущему байту StatusWord
                args.DefineEquipEvent(/*bit=*/GetNumBit(0, 0), "Останов накопления интеграторов").DefineMeaning(
                    CommonEventTypeEnum.Stop_Equip);

                args.DefineEquipEvent(/*bit=*/GetNumBit(0, 1), "Техническая неисправность").DefineMeaning(
                    CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(/*bit=*/GetNumBit(0, 2), "dt < dt мин.").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, 
                    mCh1, mCh2);

                args.DefineEquipEvent(/*bit=*/GetNumBit(0, 3), "G > Gmax").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);

                args.DefineEquipEvent(/*bit=*/GetNumBit(0, 4), "G < Gmin").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);

                // Byte 1 starts at bit index 8, so GetNumBit(1, 1) gives 9 and GetNumBit(1, 6)
                // gives 14.
                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 1), "Ошибка при чтении из памяти").DefineMeaning(
                    CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 2), "t1 не в допуске").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature,
                    mCh1);

                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 3), "t2 не в допуске").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature,
                    mCh2);

                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 4), "dt1-2 не в допуске").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,
                    mCh1, mCh2);

                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 5), "G1 < G1min").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo,
                    mCh1);

                args.DefineEquipEvent(/*bit=*/GetNumBit(1, 6), "G1 > G1max").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi,
                    mCh1);

                // Byte 2 starts at bit index 16: GetNumBit(2, 0) gives 16 and GetNumBit(2, 5)
                // gives 21.
                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 0), "t3 не в допуске").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_Temperature, 
                    mCh3);

                // dt2-3 links channels 2 and 3 and uses the same Lo event type as dt1-2.
                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 1), "dt2-3 не в допуске").DefineMeaning(
                    CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, 
                    mCh2, mCh3);

                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 2), "G2 < G2min").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, 
                    mCh2);

                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 3), "G2 > G2max").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, 
                    mCh2);

                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 4), "G3 < G3min").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, 
                    mCh3);

                args.DefineEquipEvent(/*bit=*/GetNumBit(2, 5), "G3 > G3max").DefineMeaning(
                    CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, 
                    mCh3);
            }
        }

        // Номер бита в одиночном битовом слове
        private int GetNumBit(int numByte, int numBit)
        {
            // Counts eight bits per byte, with bit 0 first inside each byte; e.g. byte 1, bit 4
            // gives 1*8+4 = 12. There is no range check, so a numBit above 7 lands on an index
            // belonging to the next byte.
            return numByte * 8 + numBit;
        }
        
        #endregion
    }
}
