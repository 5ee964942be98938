/*
 * Implements the Мирт protocol driver as overrides of the base Driver's hooks. OnProcessRequest
 * builds a request frame, and OnCompleteRequestData then writes the bus address and checksum into
 * it. OnProcessResponse decodes the reply into a text value and advances EquipTask.Stage. For
 * array parameters it keeps building the next request into the same container until a stage limit
 * is reached, so one task becomes a chain of request/response rounds. A static table of device
 * role codes is filled once on first construction and shared by all instances. The two version
 * fields are per-instance state set from stage-0 replies.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
    /// <summary>Реализует драйвер для связи по протоколу Мирт</summary>
    public class MirtDriver : Driver
    {
        #region SerializationCodes

        /// <summary>
        /// Shared across all instances. FillRoleDevice fills roleDevices only while this is false
        /// and sets it true after the last entry has been added.
        /// </summary>
        public static bool RoleDevicesLoaded;
        /// <summary>
        /// Maps the role code reported by the device to its description. OnProcessResponse looks it
        /// up with response byte 9 and, in the code shown, reads only the role text. Entries are
        /// added once and are never removed.
        /// </summary>
        private static Dictionary<int, RoleDevice> roleDevices;
        /// <summary>
        /// Set from response bytes 13 and 14 of a stage-0 reply when ReqParam.Format is 0, and
        /// passed to GetNameDevice. Each driver instance keeps its own copy.
        /// </summary>
        private byte version_protocol;
        private byte version_software;

        #endregion

        #region Constructor

        /// <summary>Создает объект драйвер протокола Мирт с указанным описанием оборудования</summary>
        /// <param name="equipTypeInfo">Объект описывает оборудование и протокол обмена</param>
        public MirtDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.Mirt)
        {
            // Runs on every construction but fills the static table only the first time, so later
            // drivers reuse the same dictionary.
            FillRoleDevice();
        }

        #endregion

        #region Private members

        /// <summary>Вызывается после за заполнения заголовка пакета данных, для определенного протокола реализуется
        /// заполнения полей пакета CRC и др.
        /// </summary>
        /// <param name="data">Контейнер с данными для обработки</param>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            //устанавливает адрес узла(модуля/устройства/счетчика)
            var aAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            // Writes the address from Protocol.GetAddress over the request starting at offset 4.
            // That is where OnProcessRequest put the low and high bytes of BusAddress, so this
            // step has the last word on those header bytes.
            Array.Copy(aAddress, 0, data.RequestData, 4, aAddress.Length);

            //расчитывает контрольную сумму и вставляет его в пакет
            var sumCrc = Protocol.GetSum(ref data.RequestData, 2, data.RequestData.Length - 4);
            // Places the sum so it ends one byte before the end of the frame. A one-byte sum lands
            // in the 0x00 trailer slot and leaves the final 0x55 untouched. A two-byte sum would
            // also overwrite the last header or payload byte.
            Array.Copy(sumCrc, 0, data.RequestData, data.RequestData.Length - sumCrc.Length - 1, sumCrc.Length);
        }

        /// <summary>Вызывается после за заполнения заголовка пакета запроса, для определенного протокола реализуется
        /// логику формирования пакетов запроса </summary>
        /// <param name="data">Пакет для формирования и заполнения запроса</param>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Short alias for the task. Only the write check below uses it; the rest of the method
            // reads data.EquipTask directly.
            var task = data.EquipTask;
            // Counts the payload bytes appended after the 13-byte header. It is ORed into the
            // control byte at the end, so it must stay below 32 (mask 0x1F).
            byte length = 0;
            // A write task without a value is rejected before any frame is built. RequestData is
            // left as it was and the error code is the only result.
            if (task.RequestType == RequestTypeEnum.Write && task.ValueWrite == null)
            {
                // Returning here with a non-Ok error skips the rest of the method, including
                // setting data.Error to Ok.
                data.Error = ErrorEnum.MirtWriteNoData;
                return;
            }

            //формируем пакет запроса
            var aBytes = new List<byte>();
            aBytes.Add(0x73); //Байт начала/окончания
            aBytes.Add(0x55); //Байт признака
            aBytes.Add(0x20); //Байт управления
            aBytes.Add(0x00); //Байт длины данных
            // The low byte of BusAddress goes here; the next line takes bits 8–15. For address
            // 0x1234, bytes 4 and 5 become 0x34 and 0x12. OnCompleteRequestData later overwrites
            // this spot.
            aBytes.Add((byte) (Equip.EquipDef.BusAddress & 255)); //Байт младшей части адреса RTU-325 (например 34)
            aBytes.Add((byte) (Equip.EquipDef.BusAddress >> 8 & 255)); //Байт старшей части адреса RTU-325 (например 35)
            aBytes.Add(0xFF); //Байт младшей части адреса ИС матрицы реле (адрес 255 – курировать все ИС)
            aBytes.Add(0xFF); //Байт старшей части адреса ИС матрицы реле (адрес 255 – курировать все ИС)
            // The parameter number is cast to byte, so values above 255 keep only their low 8
            // bits. For array requests at stage 0 the block below replaces it with 1.
            aBytes.Add((byte) data.EquipTask.ReqParam.ParamNumber); //Байт номера запрашиваемого параметра/события 1 или 5
            aBytes.Add(0x00); //Байт номера записи
            aBytes.Add(0x00); //Байт кол-ва записей
            aBytes.Add(0x00); //Байт порта связи с ИС
            aBytes.Add(0x00); //Байт номера выбранного представления информации

            #region Первый этап опроса

            // Stage 0 is the first round of every task. OnProcessResponse raises Stage, and later
            // rounds take the else branch.
            if (data.EquipTask.Stage == 0)
            {
                // Parameters 1 and 4, and any array parameter, send no payload in the first round.
                // Their length stays 0, so the control byte remains 0x20.
                if ((data.EquipTask.ReqParam.ParamNumber == 1 || data.EquipTask.ReqParam.ArrayCode > 0) ||
                    data.EquipTask.ReqParam.ParamNumber == 4)
                {
                    // For array parameters the first round asks for parameter 1 instead of the
                    // configured number. The actual array parameter is only sent in later stages.
                    if (data.EquipTask.ReqParam.ArrayCode > 0)
                        aBytes[8] = 0x01;
                }
                else
                {
                    // Parameter 10 is the only non-array case that carries a payload in stage 0:
                    // one byte holding the channel number, so the control byte becomes 0x21.
                    if (data.EquipTask.ReqParam.ParamNumber == 10)
                    {
                        aBytes.Add((byte) data.EquipTask.ReqParam.ChannelNumber);
                        length = 1;
                    }
                }
            }

            #endregion

            #region Второй этап опроса

            else
            {
                // In later stages only array parameters get a payload. A non-array task that
                // reaches this point sends the bare header with length 0.
                if (data.EquipTask.ReqParam.ArrayCode > 0)
                {
                    // AlgorithmCode 1 sends the channel number as the first payload byte. Any
                    // other code sends Stage - 1, so stage 1 asks for record 0 and stage 7 for
                    // record 6.
                    if (data.EquipTask.ReqParam.AlgorithmCode == 1)
                        aBytes.Add((byte) data.EquipTask.ReqParam.ChannelNumber);
                    else
                        aBytes.Add((byte) (data.EquipTask.Stage - 1));
                    // The timestamp for the payload comes from the task's row key. Each branch
                    // below encodes a different subset of its fields, with the year sent as year
                    // minus 2000.
                    DateTime time = data.EquipTask.RowKey.GetTime();
                    // Parameter 36 sends month and year, giving 1 + 2 = 3 payload bytes.
                    if (data.EquipTask.ReqParam.ParamNumber == 36)
                    {
                        aBytes.Add((byte) time.Month);
                        aBytes.Add((byte) (time.Year - 2000));
                        length = 3;
                    }
                    else
                    {
                        // Parameter 37 sends day, month and year, for 4 payload bytes in total.
                        if (data.EquipTask.ReqParam.ParamNumber == 37)
                        {
                            aBytes.Add((byte) time.Day);
                            aBytes.Add((byte) time.Month);
                            aBytes.Add((byte) (time.Year - 2000));
                            length = 4;
                        }
                        else
                        {
                            // Parameter 45 adds the hour after the date, for 5 payload bytes in
                            // total.
                            if (data.EquipTask.ReqParam.ParamNumber == 45)
                            {
                                aBytes.Add((byte) time.Day);
                                aBytes.Add((byte) time.Month);
                                aBytes.Add((byte) (time.Year - 2000));
                                aBytes.Add((byte) time.Hour);
                                length = 5;
                            }
                            else
                            {
                                // Parameter 38 sends the date, a constant byte and the four-hour
                                // period index from GetNumberPeriod, for 6 payload bytes. Any
                                // other array parameter number gets only the leading
                                // record/channel byte, and length stays 0.
                                if (data.EquipTask.ReqParam.ParamNumber == 38)
                                {
                                    aBytes.Add((byte) time.Day);
                                    aBytes.Add((byte) time.Month);
                                    aBytes.Add((byte) (time.Year - 2000));
                                    aBytes.Add(10);
                                    aBytes.Add((byte) GetNumberPeriod(time));
                                    length = 6;
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            // The trailer is a placeholder. OnCompleteRequestData writes the checksum over it
            // after this method has returned.
            aBytes.Add(0x00); //Байт младшей части CRC;
            aBytes.Add(0x55); //Байт старшей части CRC
            // Folds the payload length into the low five bits of the control byte 0x20. For
            // example, parameter 38 gives length 6 and control byte 0x26.
            aBytes[2] |= (byte) (length & 0x1F);
            data.RequestData = new byte[aBytes.Count];
            aBytes.CopyTo(data.RequestData);
            // The error is set to Ok only once the frame is fully built. The early return above
            // leaves the write error in place.
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Maps an hour to a four-hour slot numbered 1 to 6. For example, 03:xx gives 1, 09:xx
        /// gives 3 and 23:xx gives 6. Only parameter 38 requests use it.
        /// </summary>
        private int GetNumberPeriod(DateTime time)
        {
            if (time.Hour < 4) return 1;
            if (time.Hour < 8) return 2;
            if (time.Hour < 12) return 3;
            if (time.Hour < 16) return 4;
            if (time.Hour < 20) return 5;
            return 6;
        }

        /// <summary>Вызывается после за обработки пакета ответа, для определенного протокола реализуется алгоритм разбора
        /// пакетов ответа </summary>
        /// <param name="data">Контейнер с данными для обработки</param>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Strips byte stuffing from the raw reply. A null result means no usable frame
            // arrived, and the method stops with MirtNoAnswer.
            var responseData = MirtProtocol.StaffingExclude(data.ResponseData, data.ResponseData.Length);
            string result = "";
            if (responseData == null)
            {
                data.Error = ErrorEnum.MirtNoAnswer;
                return;
            }

            // Byte 12 of the reply is a status byte, and any non-zero value ends decoding. It maps
            // onto ErrorEnum by adding 230, so status 3 becomes error value 233.
            if (data.ResponseData[12] != 0)
            {
                data.Error = (ErrorEnum) (data.ResponseData[12] + 230);
                return;
            }

            // A stage-0 reply is decoded as a single snapshot. Stage is raised to 1 either way, so
            // a later call for the same task goes down the array branch.
            if (data.EquipTask.Stage == 0)
            {
                data.EquipTask.Stage++;
                // Format 0 asks for the device identity: a header row of field names, or the
                // device label with its versions.
                if (data.EquipTask.ReqParam.Format == 0)
                {
                    version_protocol = data.ResponseData[13];
                    version_software = data.ResponseData[14];

                    // ArrayFormat 0x3F produces the list of table field names instead of device
                    // data, built by GetFieldNameString.
                    if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
                    {
                        result = GetFieldNameString(data);
                    }
                    else
                    {
                        // The device label is produced only for channel 0. Any other channel with
                        // Format 0 and another ArrayFormat leaves result empty.
                        if (data.EquipTask.ReqParam.ChannelNumber == 0)
                        {
                            version_protocol = data.ResponseData[13];
                            version_software = data.ResponseData[14];

                            result += "\t";
                            // Joins the fixed device label with the protocol and software versions
                            // just read from bytes 13 and 14.
                            result += GetNameDevice(version_protocol, version_software);
                            result += "\u000C";
                        }
                    }
                }
                else
                {
                    // Parameter 1 replies carry status flags. Bit 0 of byte 10 and bits 0–6 of
                    // byte 11 are each turned into a Russian text. The channel number then selects
                    // which single flag text becomes the value.
                    if (data.EquipTask.ReqParam.ParamNumber == 1)
                    {
                        // Every flag text is computed up front even though only one is used. A
                        // reply shorter than 12 bytes therefore fails here whatever channel is
                        // requested.
                        var balance = (data.ResponseData[10] & 0x01) == 0 ? "нет" : "да";
                        var power1 = (data.ResponseData[11] & 0x01) == 0 ? "отсутствует" : "установлена";
                        var power2 = (data.ResponseData[11] & 0x02) == 0 ? "отсутствует" : "установлена";
                        var controlRelay = (data.ResponseData[11] & 0x04) == 0 ? "реле отключения" : "реле управления";
                        var relayOff = (data.ResponseData[11] & 0x08) == 0 ? "держит нагрузку" : "отключило нагрузку";
                        var maxMin = (data.ResponseData[11] & 0x10) == 0 ? "есть" : "нет";
                        var powerOff = (data.ResponseData[11] & 0x20) == 0 ? "нет" : "есть";
                        var controlOut = (data.ResponseData[11] & 0x040) == 0 ? "отключена" : "включена";
                        var topflow = (data.ResponseData[11] & 0x040) == 0 ? "нет небаланса" : "есть небаланс";

                        // Channel 1 reports the device role looked up by the code in byte 9. A
                        // code missing from roleDevices makes the Dictionary indexer throw
                        // KeyNotFoundException.
                        if (data.EquipTask.ReqParam.ChannelNumber == 1)
                        {
                            result += "\t";
                            // The role text is followed by a space before the closing form feed,
                            // unlike the other channels.
                            result += roleDevices[data.ResponseData[9]].role + " ";
                            result += "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 2)
                        {
                            // Channels 2 to 10 each output one flag text. Channels outside 1–10
                            // leave result empty while still reporting Ok.
                            result += "\t" + power1 + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 3)
                        {
                            result += "\t" + power2 + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 4)
                        {
                            result += "\t" + controlRelay + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 5)
                        {
                            result += "\t" + relayOff + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 6)
                        {
                            result += "\t" + maxMin + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 7)
                        {
                            result += "\t" + powerOff + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 8)
                        {
                            result += "\t" + controlOut + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 9)
                        {
                            result += "\t" + topflow + "\u000C";
                        }
                        else if (data.EquipTask.ReqParam.ChannelNumber == 10)
                        {
                            result += "\t" + balance + "\u000C";
                        }
                    }
                    else
                    {
                        // Parameter 10 returns 30 bytes of text starting at offset 14, decoded
                        // with the platform's default encoding. The reply must be at least 44
                        // bytes long.
                        if (data.EquipTask.ReqParam.ParamNumber == 10)
                        {
                            result += "\t" + Encoding.Default.GetString(data.ResponseData, 14, 30) + "\u000C";
                        }
                        else
                        {
                            // Parameter 16 packs several small fields into bytes 13 and 14. Each
                            // channel extracts one field by mask and shift.
                            if (data.EquipTask.ReqParam.ParamNumber == 16)
                            {
                                switch (data.EquipTask.ReqParam.ChannelNumber)
                                {
                                    case 0:
                                        break;
                                    case 1:
                                        // Channels 1 to 4 take the 2-bit fields of byte 13 from
                                        // low to high. For example, byte 13 = 0xB4 gives channel 1
                                        // → 0, channel 2 → 1, channel 3 → 3 and channel 4 → 2.
                                        result += "\t" + (data.ResponseData[13] & 0x03) + "\u000C";
                                        break;
                                    case 2:
                                        result += "\t" + ((data.ResponseData[13] & 0x0C) >> 2) + "\u000C";
                                        break;
                                    case 3:
                                        result += "\t" + ((data.ResponseData[13] & 0x30) >> 4) + "\u000C";
                                        break;
                                    case 4:
                                        result += "\t" + ((data.ResponseData[13] & 0xC0) >> 6) + "\u000C";
                                        break;
                                    case 5:
                                        // Channels 5 to 8 read byte 14: bit 0, bits 1–2, bit 5 and
                                        // bit 6 respectively.
                                        result += "\t" + (data.ResponseData[14] & 0x01) + "\u000C";
                                        break;
                                    case 6:
                                        result += "\t" + ((data.ResponseData[14] & 0x06) >> 1) + "\u000C";
                                        break;
                                    case 7:
                                        result += "\t" + ((data.ResponseData[14] & 0x20) >> 5) + "\u000C";
                                        break;
                                    case 8:
                                        result += "\t" + ((data.ResponseData[14] & 0x40) >> 6) + "\u000C";
                                        break;
                                    default:
                                        // Channel 9 and above read a whole byte starting at offset
                                        // 15. Channel 11, for example, reads byte 17. Negative
                                        // channels fall through with an empty result.
                                        if (data.EquipTask.ReqParam.ChannelNumber >= 9)
                                            result += "\t" + data.ResponseData[15 + data.EquipTask.ReqParam.ChannelNumber - 9] +
                                                      "\u000C";
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else if (data.EquipTask.ReqParam.ArrayCode > 0)
            {
                // Later-stage array replies are decoded by parameter number. For 36 and 37, stage
                // 1 also adds a leading timestamp column taken from the row key.
                DateTime time = data.EquipTask.RowKey.GetTime();
                if (data.EquipTask.ReqParam.ParamNumber == 36 || data.EquipTask.ReqParam.ParamNumber == 37)
                {
                    if (data.EquipTask.Stage == 1)
                    {
                        // Trims the row key time to midnight so the stamp shows the day only,
                        // formatted with the Russian culture object as dd.MM.yyyy HH:mm:ss.
                        time = new DateTime(time.Year, time.Month, time.Day);
                        result += "\t" + time.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\u000C";
                    }

                    // The record layout for 36 and 37 is: one byte at 17, two 16-bit values at 18
                    // and 20, one 32-bit value at 22, and four 32-bit values at 26, 30, 34 and 38.
                    // BitConverter reads them in the host's byte order.
                    result += "\t" + data.ResponseData[17] + "\u000C"; //version
                    result += "\t" + BitConverter.ToInt16(data.ResponseData, 18) + "\u000C"; //q1
                    result += "\t" + BitConverter.ToInt16(data.ResponseData, 20) + "\u000C"; //q2
                    result += "\t" + BitConverter.ToInt32(data.ResponseData, 22) + "\u000C"; //m1
                    // The four 32-bit values follow each other with no gap, so the reply must
                    // reach at least byte 41.
                    for (int k = 0; k < 4; k++)
                        result += "\t" + BitConverter.ToInt32(data.ResponseData, 26 + k * 4) + "\u000C"; //m_e
                }
                else
                {
                    // Parameter 45 uses the same fields shifted by one byte and without the single
                    // 32-bit value. Its timestamp keeps the hour. Parameter 38 and other numbers
                    // add no fields here.
                    if (data.EquipTask.ReqParam.ParamNumber == 45)
                    {
                        if (data.EquipTask.Stage == 1)
                        {
                            // Keeps the hour and zeroes the minutes and seconds, because parameter
                            // 45 records are addressed by date and hour.
                            time = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
                            result += "\t" + time.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\u000C";
                        }

                        result += "\t" + data.ResponseData[18] + "\u000C"; //version
                        result += "\t" + BitConverter.ToInt16(data.ResponseData, 19) + "\u000C"; //q1
                        result += "\t" + BitConverter.ToInt16(data.ResponseData, 21) + "\u000C"; //q2
                        for (int k = 0; k < 4; k++)
                            result += "\t" + BitConverter.ToInt32(data.ResponseData, 23 + k*4) + "\u000C"; //m_e
                    }
                }

                // Only AlgorithmCode 0 walks through records automatically. Any other code
                // finishes after this single reply and stores the value below.
                if (data.EquipTask.ReqParam.AlgorithmCode == 0)
                {
                    // Moves to the next record before building its request, so the request's
                    // record byte (Stage - 1) follows the reply just decoded.
                    data.EquipTask.Stage++;
                    // Parameters 36, 37 and 45 run stages 1 to 7, which is seven records, before
                    // stopping. Parameter 38 runs up to stage 9.
                    if ((data.EquipTask.ReqParam.ParamNumber == 36 || data.EquipTask.ReqParam.ParamNumber == 37 ||
                         data.EquipTask.ReqParam.ParamNumber == 45) && data.EquipTask.Stage < 8)
                    {
                        // Rebuilds RequestData in place for the next round and returns without
                        // setting Value, TableKey or Error. The base driver is left to send the
                        // new frame.
                        OnProcessRequest(data);
                        return;
                    }

                    else if (data.EquipTask.ReqParam.ParamNumber == 38 && data.EquipTask.Stage < 10)
                    {
                        // Same chaining for parameter 38. Its limit of 10 allows nine rounds,
                        // stages 1 to 9.
                        OnProcessRequest(data);
                        return;
                    }
                }
            }

            // The final value is stored under the task's row key. It is reached on the last stage,
            // by non-chaining algorithms and by every stage-0 reply.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Builds a fixed device label followed by the two versions, separated by commas. For
        /// example, versions 2 and 5 give label,2,5.
        /// </summary>
        private string GetNameDevice(int versionProtocol, int versionSoftware)
        {
            string ret = "";
            ret += "КАСКАД-1-РУ" + "," + versionProtocol + "," + versionSoftware;
            return ret;
        }

        /// <summary>
        /// Builds a header row from the table description keyed by the requested parameter's Id.
        /// Only fields with a non-null StoreNatural are included, in their declared order, each
        /// wrapped in tab and form feed.
        /// </summary>
        private string GetFieldNameString(ProcessResponseData data)
        {
            string ret = "";
            // Indexing Tables with an Id that has no entry fails here before any field is read.
            var info = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id];
            foreach (var field in info.Fields.Where(f => f.StoreNatural != null))
            {
                ret += "\t";
                ret += field.Name;
                ret += "\u000C";
            }

            return ret;
        }

        /// <summary>Вызывается перед записью настроек порта связи <see cref="TsSerialProperties" /> с устройства и может быть
        /// переопределен и реализован в классе драйвера до вызова метода WritePortProperies у соответствующего
        /// отрабатывающего порта чтобы перезагрузить или переопределить параметры связи. </summary>
        /// <param name="portProperties">Свойства порта</param>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            ConnectionTypeEnum connType = Equip.GroupConnectionDef.Type;
        }


        /// <summary>Вызывается после передачи буфера данных. </summary>
        /// <param name="portProperties">Свойства порта</param>
        protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
        {
            // After the whole buffer has been sent, the stream is flushed only for RS485 and RS232
            // connections. Other connection types are left alone.
            ConnectionTypeEnum connType = Equip.GroupConnectionDef.Type;
            if (connType == ConnectionTypeEnum.RS485 || connType == ConnectionTypeEnum.RS232)
            {
                portProperties.FlushStream();
            }
        }

        /// <summary>
        /// Returns the length unchanged, so the driver does not alter how many bytes are sent
        /// before each send.
        /// </summary>
        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
        {
            return len;
        }

        /// <summary>
        /// Also returns the length unchanged, so the driver does not adjust progress after a
        /// partial send.
        /// </summary>
        protected override int OnAfterSendingPartBuffer(TsSerialProperties portProperties, int len)
        {
            return len;
        }

        /// <summary>
        /// Builds the shared role table once per process. All entries are added before
        /// RoleDevicesLoaded is set, so a flag of true means the table is complete.
        /// </summary>
        private void FillRoleDevice()
        {
            if (!RoleDevicesLoaded)
            {
                roleDevices = new Dictionary<int, RoleDevice>();
                // Codes 0–8 describe external modules (active, reactive and pulse counting). They
                // repeat in three groups of three that differ only in limits and in the relay mode
                // None, Off or Control.
                roleDevices.Add(0,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика активной электроэнергии", accounting_entry = true,
                        limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(1,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика реактивной электроэнергии", accounting_entry = true,
                        limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_reactive
                    });
                roleDevices.Add(2,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика импульсов", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Impuls
                    });
                roleDevices.Add(3,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика активной электроэнергии", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(4,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика реактивной электроэнергии", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_reactive
                    });
                roleDevices.Add(5,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика импульсов", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Impuls
                    });
                roleDevices.Add(6,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика активной электроэнергии", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.Control, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(7,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика реактивной электроэнергии", accounting_entry = true,
                        limits = false,
                        control_relay = ControlRelay.Control, unit = MeasureUnitTypeEnum.Power_reactive
                    });
                roleDevices.Add(8,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика импульсов", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.Control, unit = MeasureUnitTypeEnum.Impuls
                    });
                // Codes 9 to 13 are water, gas and heat meters with no limits or relay. Water and
                // gas use counter_flow, and heat uses flow.
                roleDevices.Add(9,
                    new RoleDevice
                    {
                        role = "Счетчик холодной воды", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(10,
                    new RoleDevice
                    {
                        role = "Счетчик горячей воды", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(11,
                    new RoleDevice
                    {
                        role = "Счетчик газа", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(12,
                    new RoleDevice
                    {
                        role = "Счетчик тепла на входе", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.flow
                    });
                roleDevices.Add(13,
                    new RoleDevice
                    {
                        role = "Счетчик тепла на выходе", accounting_entry = true, limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.flow
                    });
                // From code 16 onward, the meter codes come in pairs. The even code has no limits
                // and no relay. The next odd code has the same role with limits true and relay
                // Off. All of them are registered as Power_active with accounting_entry false.
                roleDevices.Add(16,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный однонаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(17,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный однонаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(32,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный однонаправленный", accounting_entry = false,
                        limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(33,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный однонаправленный", accounting_entry = false,
                        limits = true,
                        control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(40,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный однонаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(41,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный однонаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(48,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный однонаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(49,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный однонаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(56,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный двунаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(57,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный двунаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(64,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный двунаправленный", accounting_entry = false,
                        limits = false,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(65,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный двунаправленный", accounting_entry = false,
                        limits = true,
                        control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(72,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный двунаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(73,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный двунаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(80,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный двунаправленный",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(81,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный двунаправленный",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(88,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(89,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(96,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(97,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(104,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(105,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(112,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(113,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный однонаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(120,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(121,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(128,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(129,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(136,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(137,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(144,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(145,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(152,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(153,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 2х элементный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(160,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(161,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(168,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(169,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 3ф трансформаторный активно-реактивный (двунаправленный с параметрами сети)",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(176,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = false, control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(177,
                    new RoleDevice
                    {
                        role = "Счетчик электроэнергии 1ф 1 элементный активный двунаправленный с параметрами сети",
                        accounting_entry = false,
                        limits = true, control_relay = ControlRelay.Off, unit = MeasureUnitTypeEnum.Power_active
                    });

                // Codes 224 and 225 are input devices with limits and relay Off and no measurement
                // unit.
                roleDevices.Add(224,
                    new RoleDevice
                    {
                        role = "12 Входовое устройство", accounting_entry = false, limits = true,
                        control_relay = ControlRelay.Off,
                        unit = MeasureUnitTypeEnum.no
                    });
                roleDevices.Add(225,
                    new RoleDevice
                    {
                        role = "4 Входовое устройство", accounting_entry = false, limits = true,
                        control_relay = ControlRelay.Off,
                        unit = MeasureUnitTypeEnum.no
                    });

                // Codes 232 to 239 repeat the roles of codes 0–2 and 9–13 with limits set to true
                // and no relay.
                roleDevices.Add(232,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика активной электроэнергии", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_active
                    });
                roleDevices.Add(233,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика реактивной электроэнергии", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Power_reactive
                    });
                roleDevices.Add(234,
                    new RoleDevice
                    {
                        role = "Внешний модуль счетчика импульсов", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.Impuls
                    });
                roleDevices.Add(235,
                    new RoleDevice
                    {
                        role = "Счетчик холодной воды", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(236,
                    new RoleDevice
                    {
                        role = "Счетчик горячей воды", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(237,
                    new RoleDevice
                    {
                        role = "Счетчик газа", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.counter_flow
                    });
                roleDevices.Add(238,
                    new RoleDevice
                    {
                        role = "Счетчик тепла на входе", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.flow
                    });
                roleDevices.Add(239,
                    new RoleDevice
                    {
                        role = "Счетчик тепла на выходе", accounting_entry = true, limits = true,
                        control_relay = ControlRelay.None, unit = MeasureUnitTypeEnum.flow
                    });
                // Setting the flag last means that if an Add throws on a duplicate key, the flag
                // stays false and a later construction builds a fresh dictionary.
                RoleDevicesLoaded = true;
            }
        }

        /// <summary>
        /// Relay mode stored with each role: none, an Off relay, or a Control relay. It is kept in
        /// the table but not read by the code shown.
        /// </summary>
        private enum ControlRelay
        {
            None,
            Off,
            Control
        }

        /// <summary>
        /// One row of the role table. Of its fields, OnProcessResponse reads only role;
        /// accounting_entry, limits, control_relay and unit are stored alongside it.
        /// </summary>
        private struct RoleDevice
        {
            public string role;
            public bool accounting_entry;
            public bool limits;
            public ControlRelay control_relay;
            public MeasureUnitTypeEnum unit;
        }

        #endregion
    }
}
