/*
 * Extends the Galleza Modbus RTU driver in two ways: version-gated handling of three journal
 * parameters, and a parser for archive records whose value type depends on a parameter identifier
 * stored in the record. ReadJournalRequest and OnProcessResponse run the same test on the device's
 * Version setting and the requested parameter number. When that test matches, the byte at index 1
 * of the request is rewritten, and the reply produces one placeholder row per index in the task's
 * range. GetParsedArchive turns a single archive record into strings, asking
 * GetTypeByParamIdentificator for the record's parameter name and value type. Every other case
 * goes to the base driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Only requests whose ArrayFormat is 64 take the special response and archive paths here.
    /// Other formats are handled entirely by the base class.
    /// </summary>
    public class GallezaERLiteMDriver : GallezaModBusRTUDriver
    {
        public GallezaERLiteMDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Returns true after patching the request for the matched version and parameter
        /// combinations, and otherwise lets the base class build it.
        /// </summary>
        protected override bool ReadJournalRequest(ProcessRequestData data, List<byte> request)
        {
            // The test below reads parts 0, 1 and 2 of the parsed Version setting, so a successful
            // parse is expected to yield at least three parts.
            List<int> versionParts = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings["Version"], 3, 4);
            // An unparsable Version returns false at once instead of falling back to the base
            // request builder.
            if (versionParts == null) return false;
            // Because && binds tighter than ||, three combinations match. The first is parts 41
            // and 77 with a third part of 20 or more, for parameter 1505. The second is 41 and 85
            // with a third part below 20, for 1505. The third is exactly 41, 85, 20, for 1503 or
            // 1504. For example, 41, 85, 19 with 1505 matches, while 41, 85, 20 with 1505 does
            // not. OnProcessResponse repeats this test, and the two copies must stay equal or a
            // request and its reply would take different paths.
            if (versionParts[0] == 41 &&
                versionParts[1] == 77 &&
                versionParts[2] >= 20 &&
                data.EquipTask.ReqParam.ParamNumber == 1505
                || versionParts[0] == 41 &&
                versionParts[1] == 85 &&
                versionParts[2] < 20 &&
                data.EquipTask.ReqParam.ParamNumber == 1505
                || versionParts[0] == 41 &&
                versionParts[1] == 85 &&
                versionParts[2] == 20 &&
                (data.EquipTask.ReqParam.ParamNumber == 1503 || data.EquipTask.ReqParam.ParamNumber == 1504))
            {
                // Only the byte at index 1 of the already built request is replaced with 0x11. All
                // other request bytes stay as built.
                request[1] = 0x11;
                return true;
            }

            return base.ReadJournalRequest(data, request);
        }

        /// <summary>
        /// For ArrayFormat 64 the reply is checked in a fixed order: error reply first, then the
        /// archive-structure query, then the version-matched journal case, and finally the base
        /// handler.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            List<int> versionParts;
            if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                // A set high bit in the second reply byte marks an error reply. The third byte is
                // then added to 270, so a third byte of 2 yields error value 272, and nothing
                // further is parsed.
                if ((data.ResponseData[1] & 0x80) > 0)
                {
                    data.Error = (ErrorEnum)270 + data.ResponseData[2];
                    return;
                }

                if (IsGetArchiveStructure(data))
                {
                    // The structure query is answered with the table's field names, joined by
                    // DriverHelper.SetFramesAndJoin. The result is stored under the task's current
                    // row key with a zero error.
                    data.Value = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
                    data.Error = 0;
                    data.TableKey = data.EquipTask.RowKey;
                }
                else if ((versionParts = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings["Version"], 3, 4)) != null &&
                         (versionParts[0] == 41 &&
                          versionParts[1] == 77 &&
                          versionParts[2] >= 20 &&
                          data.EquipTask.ReqParam.ParamNumber == 1505
                          || versionParts[0] == 41 &&
                          versionParts[1] == 85 &&
                          versionParts[2] < 20 &&
                          data.EquipTask.ReqParam.ParamNumber == 1505
                          || versionParts[0] == 41 &&
                          versionParts[1] == 85 &&
                          versionParts[2] == 20 &&
                          (data.EquipTask.ReqParam.ParamNumber == 1503 ||
                           data.EquipTask.ReqParam.ParamNumber == 1504)))
                {
                    // For the matched combinations the reply bytes are not read at all. One row is
                    // built per index from Range.Start to Range.End inclusive, filled from
                    // GetStringsNoData. For example, a range of 3 to 5 yields three rows keyed 3,
                    // 4 and 5, each with Result 0.
                    List<Row> rows = new();
                    List<string> values = new();
                    for (int i = data.EquipTask.Range.Start.GetIndex();
                        i <= data.EquipTask.Range.End.GetIndex();
                        i++)
                    {
                        values.AddRange(GetStringsNoData(i));
                        Row row = new(new TableKey(i)) { Result = 0 };
                        row.Value = DriverHelper.SetFramesAndJoin(values);
                        // Clearing the list after each row keeps one index's strings out of the
                        // next row's value.
                        values.Clear();
                        rows.Add(row);
                    }

                    // The new rows are appended to the task's existing rows, and the task is
                    // marked row-complete with a zero error.
                    data.EquipTask.Rows.AddRange(rows);
                    data.Error = 0;
                    data.EquipTask.RowComplete = true;
                }
                else
                {
                    base.OnProcessResponse(data);
                }
            }
            else
            {
                base.OnProcessResponse(data);
            }
        }

        /// <summary>
        /// Builds one archive record as a list of strings: the row key index comes first, then one
        /// value per qualifying table field in the table's field order. Records with any other
        /// ArrayFormat go to the base parser.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                // A field takes part only if it has both a device-side type, which supplies the
                // offset and size, and a stored type. Fields lacking either are skipped and
                // produce no string.
                List<TableFieldInfo> tableFieldInfos = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                    .Where(
                        field => field.DataTypeRealDevice != null &&
                                 field.StoreNatural != null).ToList();
                // Index 0 of the result is always the row key index, so field values start at
                // index 1.
                List<string> strings =
                    new()
                    {
                        data.EquipTask.RowKey.GetIndex().ToString()
                    };
                // The parameter name and value type are looked up once per record and shared by
                // every field of that record.
                Tuple<string, Type> splittedParam = GetTypeByParamIdentificator(data);
                for (int i = 0; i < tableFieldInfos.Count; i++)
                {
                    object value = null;
                    // The name field takes the looked-up parameter name rather than any bytes from
                    // the record.
                    if (tableFieldInfos[i].Name == "НазвПарам")
                    {
                        value = splittedParam.Item1;
                    }
                    else
                    {
                        // Each remaining field copies Size bytes starting at its Offset in the
                        // cleared reply. Offset plus Size must fit inside that array, or
                        // Array.Copy throws.
                        byte[] valueBytes = new byte[tableFieldInfos[i].DataTypeRealDevice!.Size];
                        Array.Copy(GetClearedData(data), tableFieldInfos[i].DataTypeRealDevice!.Offset, valueBytes, 0,
                            tableFieldInfos[i].DataTypeRealDevice!.Size);
                        // Reversing the bytes puts the device's first byte last, so BitConverter
                        // on a little-endian host reads it as the most significant byte.
                        Array.Reverse(valueBytes);
                        // This field is tested before the DateTime check and is read with its own
                        // device-side type rather than the parameter's type.
                        if (tableFieldInfos[i].Name == "Tнар")
                        {
                            TypeCode typeCode = Type.GetTypeCode(tableFieldInfos[i].DataTypeRealDevice!.Type);
                            value = VspCommonHelper.GetRawDataValue(valueBytes, 0, typeCode);
                        }
                        else if (tableFieldInfos[i].StoreNatural!.DataType!.Type == typeof(DateTime))
                        {
                            // Date fields read their first four bytes as an unsigned 32-bit Unix
                            // timestamp, so such a field needs a Size of at least four.
                            value = EquipTypeHelper.UnixTimeStampToDateTime(BitConverter.ToUInt32(valueBytes, 0));
                        }
                        else if (tableFieldInfos[i].Name == "ИдентПарам")
                        {
                            // The identifier field is read as an unsigned 16-bit number from its
                            // first two bytes.
                            value = BitConverter.ToUInt16(valueBytes, 0);
                        }
                        else if (splittedParam.Item2 == typeof(HexString))
                        {
                            // For unknown parameters a second reversal restores the device byte
                            // order, so the hex text shows the bytes as received, after a 0x
                            // prefix.
                            Array.Reverse(valueBytes);
                            IEnumerable<byte> hexBytes = valueBytes;
                            value = "0x" + HexString.FromBytes(ref hexBytes);
                        }
                        else
                        {
                            // In all other cases the value is decoded with the type chosen from
                            // the parameter identifier. The number of bytes still comes from the
                            // field's Size, not from that type.
                            TypeCode typeCode = Type.GetTypeCode(splittedParam.Item2);
                            value = VspCommonHelper.GetRawDataValue(valueBytes, 0, typeCode);
                        }
                    }

                    // Each decoded value is turned into its stored string form, in the same order
                    // as the filtered fields.
                    strings.Add(ConvertDataValueToStrValue(value));
                }

                return strings;
            }

            return base.GetParsedArchive(data);
        }

        /// <summary>
        /// Maps the record's parameter identifier to a display name and value type, using a
        /// separate table per parameter number. Parameter 1503 covers identifiers 0 to 22, 1504
        /// covers 30 to 62, and 1505 covers 0 to 26 plus 30 to 70.
        /// </summary>
        private Tuple<string, Type> GetTypeByParamIdentificator(ProcessResponseData data)
        {
            byte[] paramIdBytes = new byte[2];
            // The identifier is read from offsets 4 and 5 of the cleared reply, most significant
            // byte first. For example, bytes 0x00 and 0x21 give 33, which under 1504 maps to a
            // ushort entry.
            Array.Copy(GetClearedData(data), 4, paramIdBytes, 0, 2);
            Array.Reverse(paramIdBytes);
            uint paramId = BitConverter.ToUInt16(paramIdBytes, 0);
            if (data.EquipTask.ReqParam.ParamNumber == 1503)
            {
                switch (paramId)
                {
                    // Identifiers 0 to 22 here have the same names and types as the first entries
                    // of the 1505 table.
                    case 0: return new Tuple<string, Type>("Отсечка расхода по убыванию, 0.1% Qmax", typeof(byte));
                    case 1: return new Tuple<string, Type>("Отсечка расхода по нарастанию, 0.1% Qmax", typeof(byte));
                    case 2: return new Tuple<string, Type>("Тип и активный уровень УВ 1", typeof(byte));
                    case 3: return new Tuple<string, Type>("Связь УВ 1", typeof(byte));
                    case 4:
                        return new Tuple<string, Type>("Период импульсов УВ 1 в импульсном режиме, мс",
                            typeof(ushort));
                    case 5: return new Tuple<string, Type>("Коэффициент преобразования (КР) УВ 1, имп/л", typeof(float));
                    case 6: return new Tuple<string, Type>("Максимальная частота УВ 1, Гц", typeof(ushort));
                    case 7: return new Tuple<string, Type>("Тип и активный уровень УВ 2", typeof(byte));
                    case 8: return new Tuple<string, Type>("Связь УВ 2", typeof(byte));
                    case 9:
                        return new Tuple<string, Type>("Период импульсов УВ 2 в импульсном режиме, мс",
                            typeof(ushort));
                    case 10:
                        return new Tuple<string, Type>("Коэффициент преобразования (КР) УВ 2, имп/л", typeof(float));
                    case 11: return new Tuple<string, Type>("Максимальная частота УВ 2, Гц", typeof(ushort));
                    case 12:
                        return new Tuple<string, Type>("Включение алгоритма определения пустой трубы", typeof(byte));
                    case 13: return new Tuple<string, Type>("Команда сохранить значение ПТ", typeof(byte));
                    case 14: return new Tuple<string, Type>("Отсечка для определения ПТ", typeof(byte));
                    case 15: return new Tuple<string, Type>("Время инерции переключения направления потока для теплоучета", typeof(byte));
                    case 16: return new Tuple<string, Type>("Коэффициент фильтра расхода", typeof(byte));
                    case 17: return new Tuple<string, Type>("Вкл/выкл алгоритма быстрой установки", typeof(byte));
                    case 18:
                        return new Tuple<string, Type>("Порог срабатывания алгоритма быстрой установки, в 1% от Qmax",
                            typeof(byte));
                    case 19:
                        return new Tuple<string, Type>(
                            "Точка  включения алгоритма быстрой установки, в 0.1% от Qmax", typeof(byte));
                    case 20:
                        return new Tuple<string, Type>("Кол-во контрольных срабатываний алгоритма быстрой установки",
                            typeof(byte));
                    case 21: return new Tuple<string, Type>("Системные команды", typeof(byte));
                    case 22: return new Tuple<string, Type>("Тестовый режим частотных выходов", typeof(byte));
                }
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1504)
            {
                switch (paramId)
                {
                    // Identifiers 30 to 62 have the same names and types as the matching entries
                    // of the 1505 table.
                    case 30: return new Tuple<string, Type>("Серийный номер прибора", typeof(uint));
                    case 31: return new Tuple<string, Type>("Серийный номер платы", typeof(uint));
                    case 32: return new Tuple<string, Type>("Максимальная скорость потока в 0.1 м/с", typeof(byte));
                    case 33: return new Tuple<string, Type>("Диаметр датчика в мм", typeof(ushort));
                    case 34: return new Tuple<string, Type>("Нижняя точка малого диапазона, в 0.01 Qmax", typeof(ushort));
                    case 35: return new Tuple<string, Type>("Верхняя точка малого диапазона, в 0.01 Qmax", typeof(ushort));
                    case 36: return new Tuple<string, Type>("Нижняя точка среднего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 37: return new Tuple<string, Type>("Верхняя точка среднего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 38: return new Tuple<string, Type>("Нижняя точка верхнего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 39: return new Tuple<string, Type>("Верхняя точка верхнего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 40: return new Tuple<string, Type>("Коэффициент К0+, прямой расход, малый диапазон", typeof(float));
                    case 41: return new Tuple<string, Type>("Коэффициент Р0+, прямой расход, малый диапазон", typeof(float));
                    case 42: return new Tuple<string, Type>("Коэффициент К1+, прямой расход, средний диапазон", typeof(float));
                    case 43: return new Tuple<string, Type>("Коэффициент Р1+, прямой расход, средний диапазон", typeof(float));
                    case 44: return new Tuple<string, Type>("Коэффициент К2+, прямой расход, верхний диапазон", typeof(float));
                    case 45: return new Tuple<string, Type>("Коэффициент Р2+, прямой расход, верхний диапазон", typeof(float));
                    case 46: return new Tuple<string, Type>("Коэффициент К0-, обратный расход, малый диапазон", typeof(float));
                    case 47: return new Tuple<string, Type>("Коэффициент Р0-, обратный расход, малый диапазон", typeof(float));
                    case 48: return new Tuple<string, Type>("Коэффициент К1-, обратный расход, средний диапазон", typeof(float));
                    case 49: return new Tuple<string, Type>("Коэффициент Р1-, обратный расход, средний диапазон", typeof(float));
                    case 50: return new Tuple<string, Type>("Коэффициент К2-, обратный расход, верхний диапазон", typeof(float));
                    case 51: return new Tuple<string, Type>("Коэффициент Р2-, обратный расход, верхний диапазон", typeof(float));
                    case 52: return new Tuple<string, Type>("Коэффициент фильтра опоры", typeof(byte));
                    case 53: return new Tuple<string, Type>("Включение калибровки по току накачки", typeof(byte));
                    case 54: return new Tuple<string, Type>("Количество пропусков при включении", typeof(ushort));
                    case 55: return new Tuple<string, Type>("Код эталонного значения референции (тока)", typeof(float));
                    case 56: return new Tuple<string, Type>("Код смещения при промере референции (тока)", typeof(float));
                    case 57: return new Tuple<string, Type>("Включение системы подавления взаимовлияния", typeof(byte));
                    case 58: return new Tuple<string, Type>("Коэффициент К для температурной коррекции", typeof(float));
                    case 59: return new Tuple<string, Type>("Коэффициент Р для температурной коррекции", typeof(float));
                    case 60: return new Tuple<string, Type>("Эталонный код температуры", typeof(float));
                    case 61: return new Tuple<string, Type>("Запуск инициализации", typeof(byte));
                    case 62: return new Tuple<string, Type>("Системные команды", typeof(byte));
                }
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1505)
            {
                switch (paramId)
                {
                    case 0: return new Tuple<string, Type>("Отсечка расхода по убыванию, 0.1% Qmax", typeof(byte));
                    case 1: return new Tuple<string, Type>("Отсечка расхода по нарастанию, 0.1% Qmax", typeof(byte));
                    case 2: return new Tuple<string, Type>("Тип и активный уровень УВ 1", typeof(byte));
                    case 3: return new Tuple<string, Type>("Связь УВ 1", typeof(byte));
                    case 4:
                        return new Tuple<string, Type>("Период импульсов УВ 1 в импульсном режиме, мс",
                            typeof(ushort));
                    case 5: return new Tuple<string, Type>("Коэффициент преобразования (КР) УВ 1, имп/л", typeof(float));
                    case 6: return new Tuple<string, Type>("Максимальная частота УВ 1, Гц", typeof(ushort));
                    case 7: return new Tuple<string, Type>("Тип и активный уровень УВ 2", typeof(byte));
                    case 8: return new Tuple<string, Type>("Связь УВ 2", typeof(byte));
                    case 9:
                        return new Tuple<string, Type>("Период импульсов УВ 2 в импульсном режиме, мс",
                            typeof(ushort));
                    case 10:
                        return new Tuple<string, Type>("Коэффициент преобразования (КР) УВ 2, имп/л", typeof(float));
                    case 11: return new Tuple<string, Type>("Максимальная частота УВ 2, Гц", typeof(ushort));
                    case 12:
                        return new Tuple<string, Type>("Включение алгоритма определения пустой трубы", typeof(byte));
                    case 13: return new Tuple<string, Type>("Команда сохранить значение ПТ", typeof(byte));
                    case 14: return new Tuple<string, Type>("Отсечка для определения ПТ", typeof(byte));
                    case 15: return new Tuple<string, Type>("Время инерции переключения направления потока для теплоучета", typeof(byte));
                    case 16: return new Tuple<string, Type>("Коэффициент фильтра расхода", typeof(byte));
                    case 17: return new Tuple<string, Type>("Вкл/выкл алгоритма быстрой установки", typeof(byte));
                    case 18:
                        return new Tuple<string, Type>("Порог срабатывания алгоритма быстрой установки, в 1% от Qmax",
                            typeof(byte));
                    case 19:
                        return new Tuple<string, Type>(
                            "Точка  включения алгоритма быстрой установки, в 0.1% от Qmax", typeof(byte));
                    case 20:
                        return new Tuple<string, Type>("Кол-во контрольных срабатываний алгоритма быстрой установки",
                            typeof(byte));
                    case 21: return new Tuple<string, Type>("Системные команды", typeof(byte));
                    case 22: return new Tuple<string, Type>("Тестовый режим частотных выходов", typeof(byte));
                    // Identifiers 23 to 26 exist only under 1505. Identifiers 27 to 29 have no
                    // entry and fall through to the unknown result.
                    case 23: return new Tuple<string, Type>("Системное время", typeof(uint));
                    case 24: return new Tuple<string, Type>("Режим сезонного перевода времени", typeof(byte));
                    case 25: return new Tuple<string, Type>("Пользовательское время перевода часов - на зимнее", typeof(uint));
                    case 26: return new Tuple<string, Type>("Пользовательское время перевода часов - на летнее", typeof(uint));
                    case 30: return new Tuple<string, Type>("Серийный номер прибора", typeof(uint));
                    case 31: return new Tuple<string, Type>("Серийный номер платы", typeof(uint));
                    case 32: return new Tuple<string, Type>("Максимальная скорость потока в 0.1 м/с", typeof(byte));
                    case 33: return new Tuple<string, Type>("Диаметр датчика в мм", typeof(ushort));
                    case 34: return new Tuple<string, Type>("Нижняя точка малого диапазона, в 0.01 Qmax", typeof(ushort));
                    case 35: return new Tuple<string, Type>("Верхняя точка малого диапазона, в 0.01 Qmax", typeof(ushort));
                    case 36: return new Tuple<string, Type>("Нижняя точка среднего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 37: return new Tuple<string, Type>("Верхняя точка среднего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 38: return new Tuple<string, Type>("Нижняя точка верхнего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 39: return new Tuple<string, Type>("Верхняя точка верхнего диапазона, в 0.01 Qmax", typeof(ushort));
                    case 40: return new Tuple<string, Type>("Коэффициент К0+, прямой расход, малый диапазон", typeof(float));
                    case 41: return new Tuple<string, Type>("Коэффициент Р0+, прямой расход, малый диапазон", typeof(float));
                    case 42: return new Tuple<string, Type>("Коэффициент К1+, прямой расход, средний диапазон", typeof(float));
                    case 43: return new Tuple<string, Type>("Коэффициент Р1+, прямой расход, средний диапазон", typeof(float));
                    case 44: return new Tuple<string, Type>("Коэффициент К2+, прямой расход, верхний диапазон", typeof(float));
                    case 45: return new Tuple<string, Type>("Коэффициент Р2+, прямой расход, верхний диапазон", typeof(float));
                    case 46: return new Tuple<string, Type>("Коэффициент К0-, обратный расход, малый диапазон", typeof(float));
                    case 47: return new Tuple<string, Type>("Коэффициент Р0-, обратный расход, малый диапазон", typeof(float));
                    case 48: return new Tuple<string, Type>("Коэффициент К1-, обратный расход, средний диапазон", typeof(float));
                    case 49: return new Tuple<string, Type>("Коэффициент Р1-, обратный расход, средний диапазон", typeof(float));
                    case 50: return new Tuple<string, Type>("Коэффициент К2-, обратный расход, верхний диапазон", typeof(float));
                    case 51: return new Tuple<string, Type>("Коэффициент Р2-, обратный расход, верхний диапазон", typeof(float));
                    case 52: return new Tuple<string, Type>("Коэффициент фильтра опоры", typeof(byte));
                    case 53: return new Tuple<string, Type>("Включение калибровки по току накачки", typeof(byte));
                    case 54: return new Tuple<string, Type>("Количество пропусков при включении", typeof(ushort));
                    case 55: return new Tuple<string, Type>("Код эталонного значения референции (тока)", typeof(float));
                    case 56: return new Tuple<string, Type>("Код смещения при промере референции (тока)", typeof(float));
                    case 57: return new Tuple<string, Type>("Включение системы подавления взаимовлияния", typeof(byte));
                    case 58: return new Tuple<string, Type>("Коэффициент К для температурной коррекции", typeof(float));
                    case 59: return new Tuple<string, Type>("Коэффициент Р для температурной коррекции", typeof(float));
                    case 60: return new Tuple<string, Type>("Эталонный код температуры", typeof(float));
                    case 61: return new Tuple<string, Type>("Запуск инициализации", typeof(byte));
                    case 62: return new Tuple<string, Type>("Системные команды", typeof(byte));
                    // Identifiers 63 to 70 also exist only under 1505.
                    case 63: return new Tuple<string, Type>("Тип прибора", typeof(byte));
                    case 64: return new Tuple<string, Type>("Очистка архивов", typeof(byte));
                    case 65: return new Tuple<string, Type>("Сохранение магнитных параметров", typeof(byte));
                    case 66: return new Tuple<string, Type>("Реакция на обнаружение магнита", typeof(byte));
                    case 67: return new Tuple<string, Type>("Контроль загрязнения электродов", typeof(byte));
                    case 68: return new Tuple<string, Type>("Загрязнение - нижний порог, %", typeof(byte));
                    case 69: return new Tuple<string, Type>("Загрязнение - верхний порог, %", typeof(byte));
                    case 70: return new Tuple<string, Type>("Режим работы расходомера", typeof(byte));
                }
            }

            // Reached for an identifier missing from its table, or for any parameter number other
            // than the three above. HexString makes GetParsedArchive print the value bytes as hex
            // in device order.
            return new Tuple<string, Type>("Неизвестный параметр", typeof(HexString));
        }
    }
}
