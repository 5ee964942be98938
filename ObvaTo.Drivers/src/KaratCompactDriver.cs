/*
 * Builds read requests for a compact meter and turns its replies into tab-separated value strings
 * and archive rows. Requests and replies run as a stage machine on EquipTask.Stage: a parse method
 * that needs another exchange increments Stage and calls the request builder again, and the last
 * step resets Stage to 0. The archive field layout read on the first exchange is kept in the
 * task's KaratData tag. Later steps use that layout both to name fields and to decode their
 * values. The Version setting "213" or "223" changes reply offsets, requested reply lengths and
 * work-time scaling.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Services;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Overrides request building and reply parsing of KaratDriver. Archive reads are chosen by
    /// ArrayFormat: 63 locates a record by the row time, 64 by the row index.
    /// </summary>
    public class KaratCompactDriver : KaratDriver
    {
        public KaratCompactDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo) { }
        #region Реализация Processing

        /// <summary>
        /// Assembles one request in a list and copies it to data.RequestData. It holds the read
        /// command, then either the archive body or the answer command, a 2-byte code and a 2-byte
        /// length, each high byte first. Two zero bytes end every request. An early return on a
        /// type or length error leaves RequestData as it was.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // A tag of another type is replaced, so state from an earlier stage survives only
            // while the tag is already KaratData.
            if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(KaratData))
                data.EquipTask.Tag = new KaratData();
            List<byte> request = new List<byte>();
            //Добавляем команду чтения
            request.Add((byte)KaratCompactCommands.ReadParameter);
            // Format 65 marks an archive request. Its whole body comes from ProcessArchiveRequest,
            // and the type and length checks below are skipped.
            if (data.EquipTask.ReqParam.Format == 65)
            {
                //Запрос на архив
                ProcessArchiveRequest(data, request);
            }
            else
            {
                TypeCode tCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                // TypeCode.Empty is 0, i.e. an unset data type.
                if (tCode == TypeCode.Empty)
                {
                    //Если это 0-й тип - ошибка - возвращаем её
                    data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestTypeDataError;
                    return;
                }
                //Для всех запросов параметров добавляем ещё команду ответа в суммарный запрос
                request.Add((byte)KaratCompactCommands.ReadParameterAnswer);
                if (data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFPARAMS
                    || data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFINTEGRALS)
                {//делаем запрос на массивы и инициируем сначала запрос на первый параметр массива, а потом на его значение
                    // Array reads take two exchanges. Stage 0 asks for the layout at code 0x15
                    // 0x02; GetArrayParam then advances Stage and calls back here with the
                    // parameter's own ReadCode.
                    if (data.EquipTask.Stage == 0x0)
                    {
                        //читаем первый параметр массива
                        request.Add(0x15);//массив параметров из 15-го параметра
                        request.Add(0x2);
                    }
                    else
                    {
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                    }
                }
                else
                {
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                }

                int iDataLength = 0;
                // Strings, dates and integral arrays take their byte length from RawDataSize.
                // Other types use the size of their TypeCode, and a zero size stops with a length
                // error.
                if (tCode == TypeCode.String || tCode == TypeCode.DateTime || data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFINTEGRALS)
                {
                    iDataLength = data.EquipTask.ReqParam.RawDataSize;
                }
                else
                {
                    iDataLength = VspCommonHelper.GetDataSizeByTypeCode(tCode);
                }
                if (iDataLength == 0)
                {
                    data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestLengthDataError;
                    return;
                }
                // The length is sent as half the byte count rounded up: 5 bytes ask for 3, and 4
                // bytes ask for 2.
                iDataLength = iDataLength % 2 == 0 ? iDataLength >> 1 : (iDataLength + 1) >> 1;
                request.Add(((byte)(iDataLength >> 8)));
                request.Add((byte)(iDataLength & 0xFF));
            }
            // Both trailing zeros are appended after either branch, archive or not.
            request.Add((byte)0x00);
            request.Add((byte)0x00);
            //формируем массив для записи в порт
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = 0;
        }

        #region Формирование запроса

        /// <summary>
        /// Fills the archive part of a request. A structure request asks for one item of the 0x15
        /// layout. Format 63 first sends a find command carrying the row hour, day, month and year,
        /// then reads the found record by code. Format 64 first finds the journal record by row
        /// index, then reads it by ReadCode. Other ArrayFormat values add nothing here.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                request.Add((byte)KaratCompactCommands.ReadParameterAnswer);
                request.Add(0x15);//массив параметров из 15-го параметра
                request.Add(0x2);
                request.Add(0x0);
                request.Add(0x1);
            }
            else
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    //запрос 13 параметра - получение группы значений на дату
                    if (data.EquipTask.Stage == 0x0)
                    {
                        //зная время определяем группу параметров дату
                        //запрос второй стадии с нулевым 0 параметром выдает дату предидущего по отношению к запрошенному архива
                        //случай, когда требуется более раннее значение архива 

                        request.Add((byte)KaratCompactCommands.FindParameterWithValue);
                        request.Add(0x20);
                        request.Add((byte)KaratCompactParameters.ArchivedHourData);
                        request.Add(0);
                        request.Add(2);//сейчас
                        request.Add(4);//4 параметр

                        // Each part of the row time is one byte, and the year goes as its offset
                        // from 2000.
                        DateTime dtHour = data.EquipTask.RowKey.GetTime();
                        request.Add((byte)dtHour.Hour);
                        request.Add((byte)dtHour.Day);
                        request.Add((byte)dtHour.Month);
                        request.Add((byte)(dtHour.Year - 2000));
                    }
                    //запрос 4-го параметра по смещению, коде, получению даты и затем запрос архивной группы по коду
                    else
                    {
                        request.Add((byte)KaratCompactCommands.ReadParameterAnswer);
                        // Parameters 1506 and 1507 return two half-period records. Stage 1 reads
                        // the first by ReadCode and stage 2 the second by WriteCode, matching the
                        // staging in GetParsedArchive.
                        if (data.EquipTask.ReqParam.ParamNumber == 1506 || data.EquipTask.ReqParam.ParamNumber == 1507)
                        {
                            if (data.EquipTask.Stage == 1)
                            {//дополнительный запросы получения кода первого и второго полупериода
                                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                            }
                            else
                            {
                                request.Add((byte)(data.EquipTask.ReqParam.WriteCode >> 8));
                                request.Add((byte)(data.EquipTask.ReqParam.WriteCode & 0xFF));
                            }
                        }
                        else
                        {
                            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                            request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                        }

                        //просим вернуть 30 или 32 байты
                        if (data.EquipTask.Equip.EquipDef.Settings.Version == "213")
                        {
                            request.Add(0x0);
                            request.Add(30);
                        }
                        else if (data.EquipTask.Equip.EquipDef.Settings.Version == "223")
                        {
                            request.Add(0x0);
                            request.Add(32);
                        }
                    }

                    //Запрос архива по индексу
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 64)
                {
                    if (data.EquipTask.Stage == 0x0)
                    {
                        //[0x10] [0x20] [0x61] [MSB IDX] [0x1] [0x2] [LSB IDX, MSB IDX] [CS1] [CS2]
                        request.Add((byte)KaratCompactCommands.FindParameterWithValue);
                        request.Add(0x20);
                        request.Add((byte)KaratCompactParameters.ArchivedHourJournalString);
                        request.Add(0x0);
                        request.Add(1);//от начала
                        request.Add(2);
                        // Only the two lowest bytes of the row index are sent, in BitConverter's
                        // host byte order, which is low byte first on little-endian machines.
                        byte[] index = BitConverter.GetBytes(data.EquipTask.RowKey.GetIndex());
                        request.Add(index[0]);
                        request.Add(index[1]);
                    }
                    else
                    {
                        request.Add((byte)KaratCompactCommands.ReadParameterAnswer);
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                        //просим вернуть 30 или 32 байты
                        if (data.EquipTask.Equip.EquipDef.Settings.Version == "213")
                        {
                            request.Add(0x0);
                            request.Add(30);
                        }
                        else if (data.EquipTask.Equip.EquipDef.Settings.Version == "223")
                        {
                            request.Add(0x0);
                            request.Add(32);
                        }
                    }
                }
            }
        }

        #endregion

        #region Парсинг ответа

        /// <summary>
        /// Разбор строки, содержащей информацию о значении параметра
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            // Decodes one parameter and returns "value<TAB>unit". Strings come from
            // GetStringParam; other types copy their bytes from ResponseData starting at 3 +
            // RawDataOffset, so offset 4 with a 4-byte type uses bytes 7 to 10. An all-0xFF field
            // means the parameter is absent and yields an empty value. TypeCode.Empty leaves the
            // value null. In every case the unit is still looked up and appended.
            object oValue = null;
            int length = 0;
            TypeCode tCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (tCode == TypeCode.String)
            {
                oValue = GetStringParam(data);
            }
            else if (tCode != TypeCode.Empty)
            {
                //Определяем длину данных
                if (data.EquipTask.ReqParam.RawDataSize == 0)
                {
                    length = VspCommonHelper.GetDataSizeByTypeCode(tCode);
                }
                else
                {
                    length = data.EquipTask.ReqParam.RawDataSize;
                }
                byte[] arrayData = new byte[length];
                // Without an offset the field cannot be located, so a type error is reported with
                // an empty result.
                if (data.EquipTask.ReqParam.RawDataOffset == null)
                {
                    data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestTypeDataError;
                    return string.Empty;
                }
                // Array.Copy throws when the reply is shorter than the offset plus the length.
                Array.Copy(data.ResponseData, 3 + (int)data.EquipTask.ReqParam.RawDataOffset, arrayData, 0, length);
                if (arrayData.Any(b => b != 0xFF))
                {//параметр существует, можно его преобразовывать
                    oValue = VspCommonHelper.GetRawDataValue(arrayData, 0, tCode);
                }
                else
                {
                    oValue = string.Empty;
                }
            }
            // A missing unit fails the whole value with UnknownMeasureUnit and an empty string.
            MeasureUnitInfo muInfo = GetMeasureUnitInfo(data);
            if (muInfo == null)
            {
                data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestUnknownMeasureUnit;
                return string.Empty;
            }
            else
            {
                return string.Format("{0}\t{1}",
                    ConvertDataValueToStrValue(oValue, true),
                    MeasureUnitHelper.MeasureUnitToString(muInfo));
            }
        }

        /// <summary>
        /// Two exchanges per array value. On the stage 0 reply it advances Stage, keeps the layout
        /// bytes found at ResponseData[4], calls OnProcessRequest for the next request and returns
        /// an empty string. On the next reply it decodes the field through that layout and resets
        /// Stage to 0, so every array value re-reads the layout.
        /// </summary>
        protected override string GetArrayParam(ProcessResponseData data)
        {
            object oValue = null;
            if (data.EquipTask.Stage == 0x0)
            {
                data.EquipTask.Stage++;
                //обработка ответа на запрос первого параметра
                KaratData tag = (KaratData)data.EquipTask.Tag;
                tag.ArchiveConfigArray = new byte[12];
                Array.Copy(data.ResponseData, 4, tag.ArchiveConfigArray, 0, 12);
                // The layout is truncated at the first 0xFF: bytes 0x11, 0x21, 0xFF, 0x31 keep
                // only two entries.
                tag.ArchiveConfigArray = tag.ArchiveConfigArray.TakeWhile(val => val < 0xFF).ToArray();

                OnProcessRequest(data);
                return string.Empty;
            }
            int length = data.EquipTask.ReqParam.RawDataSize;
            byte[] arrayData = new byte[length];
            if (data.EquipTask.ReqParam.RawDataOffset == null)
            {
                data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestTypeDataError;
                return string.Empty;
            }
            Array.Copy(data.ResponseData, 3 + (int)data.EquipTask.ReqParam.RawDataOffset, arrayData, 0, length);
            if (arrayData.Any(b => b != 0xFF))
            {//параметр существует, можно его преобразовывать
                oValue = GetValueFromArray(data, arrayData);
            }
            else
            {
                oValue = string.Empty;
            }

            // Stage returns to 0 before the unit lookup, so even a unit error makes the next read
            // start from the layout again.
            data.EquipTask.Stage = 0;

            MeasureUnitTypeEnum muType = GetMeasureUnitArrayOfParams(data);
            // An unknown unit type is a lookup error; a key that maps to null is an unknown-unit
            // error.
            if (!MeasureUnitHelper.MeasureUnits.TryGetValue(muType, out MeasureUnitInfo muInfo))
            {
                data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestGetMeasureUnitDataError;
                return string.Empty;
            }
            if (muInfo == null)
            {
                data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestUnknownMeasureUnit;
                return string.Empty;
            }
            return string.Format("{0}\t{1}",
                ConvertDataValueToStrValue(oValue, true),
                MeasureUnitHelper.MeasureUnitToString(muInfo));
        }

        /// <summary>
        /// ChannelNumber counts from 1 into the layout, so channel 3 reads layout entry 2; missing
        /// entries and codes 0 or 0xFF give an empty value. Floating types are 4-byte singles and
        /// error flags are a raw uint. Work time is a uint scaled by Version and Format: raw 125
        /// becomes 12.5 for "213" or for integral arrays of "223", and about 41.67 for parameter
        /// arrays of "223". Other combinations leave the result null.
        /// </summary>
        protected override object GetValueFromArray(ProcessResponseData data, byte[] values)
        {
            object result = null;
            byte[] conf = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            int index = data.EquipTask.ReqParam.ChannelNumber - 1;
            if (index < conf.Length && conf[index] != 0xFF && conf[index] != 0)
            {
                switch (GetParamTypeByCode(conf[index]))
                {
                    case KaratParamType.Volume:
                    case KaratParamType.Weight:
                    case KaratParamType.Temperature:
                    case KaratParamType.Pressure:
                    case KaratParamType.ThermalEnergy:
                        result = BitConverter.ToSingle(values, 0);
                        break;
                    case KaratParamType.Worktime:
                        {
                            if (data.EquipTask.Equip.EquipDef.Settings.Version == "213")
                            {
                                result = BitConverter.ToUInt32(values, 0) / 10.0;
                            }
                            else if (data.EquipTask.Equip.EquipDef.Settings.Version == "223")
                            {
                                if (data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFINTEGRALS)
                                {
                                    result = BitConverter.ToUInt32(values, 0) / 10.0;
                                }
                                else if (data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFPARAMS)
                                {//целые части времени наработки делятся на 3
                                    result = BitConverter.ToUInt32(values, 0) / 3.0;
                                }
                            }
                            break;
                        }
                    case KaratParamType.ErrorFlags:
                        result = BitConverter.ToUInt32(values, 0);
                        break;
                    default:
                        result = string.Empty;
                        break;
                }
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        protected override MeasureUnitTypeEnum GetMeasureUnitArrayOfParams(ProcessResponseData data)
        {
            // Maps the layout code at ChannelNumber - 1 to a unit. Any index inside the layout is
            // mapped by its code's type. Pressure, ErrorFlags and unknown types fall back to
            // Relative, as does an index past the end.
            byte[] conf = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            int index = data.EquipTask.ReqParam.ChannelNumber - 1;
            if (index < conf.Length && ((conf[index] != 0xFF && conf[index] != 0) || index < conf.Length))
            {
                switch (GetParamTypeByCode(conf[index]))
                {
                    case KaratParamType.Volume:
                        return MeasureUnitTypeEnum.CubicMeter;
                    case KaratParamType.Weight:
                        return MeasureUnitTypeEnum.Ton;
                    case KaratParamType.Temperature:
                        return MeasureUnitTypeEnum.Celcium;
                    case KaratParamType.ThermalEnergy:
                        return MeasureUnitTypeEnum.GigaCalorie;
                    case KaratParamType.Worktime:
                        return MeasureUnitTypeEnum.Hour;
                    default:
                        return MeasureUnitTypeEnum.Relative;
                }
            }
            else
            {
                return MeasureUnitTypeEnum.Relative;
            }
        }

        #region КАРАТ-17хх

        /// <summary>
        /// Метод разбора архива
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            // Three paths. A structure request returns column names: format 63 stores the layout
            // and its names in the tag and returns "Time" plus those names, doubled with "_к"
            // suffixes for 1506 and 1507. Format 64 returns fixed index, time and event columns.
            // For data, both formats spend stage 0 on the find reply and issue the read at once;
            // the read reply is then dated, checked and turned into a row, and Stage returns to 0.
            List<string> result = new List<string>();

            if (IsGetArchiveStructure(data))
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {//Ответ на запрос 15 параметра - конфигурация архива - массива согласно ТС
                    KaratData tag = (KaratData)data.EquipTask.Tag;
                    tag.ArchiveConfigArray = new byte[12];
                    Array.Copy(data.ResponseData, 4, tag.ArchiveConfigArray, 0, 12);
                    tag.ArchiveConfigArray = tag.ArchiveConfigArray.TakeWhile(val => val < 0xFF).ToArray();
                    // Names are built only after ArchiveConfigArray is set, since
                    // GetFieldNameStrings reads the layout from the tag. ParseArchive later pairs
                    // each name with the layout entry at the same position.
                    tag.ArchiveConfiguration = GetFieldNameStrings(data, true);
                    result.Add("Time");
                    result.AddRange(tag.ArchiveConfiguration);
                    if (data.EquipTask.ReqParam.ParamNumber == 1506 || data.EquipTask.ReqParam.ParamNumber == 1507)
                    {
                        result.Add("Time_к");
                        result.AddRange(tag.ArchiveConfiguration.Select(f => f + "_к"));
                    }
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 64)
                {
                    result.Add("Index");
                    result.Add("Time");
                    result.Add("Событие");
                }
                data.Error = 0;
                return result;
            }
            else
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    // The stage 0 reply only answers the find command and its content is not
                    // parsed. Advancing Stage makes the request builder read the found record
                    // next.
                    if (data.EquipTask.Stage == 0x0)
                    {
                        data.EquipTask.Stage++;
                        OnProcessRequestReadInternal(data);
                        return result;
                    }

                    // An unreadable date ends the task with a no-data row at the task time and
                    // restarts at stage 0.
                    if (!FillDateTimeFromArchive(out DateTime dt, data))
                    {
                        data.EquipTask.Stage = 0;
                        return GetStringsNoData(data.EquipTask.RowKey.GetTime());
                    }

                    if (dt < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < dt)
                    {
                        data.Error = (ErrorEnum)Msgs.msgParsingTagParamRequestGetArchiveByDateError;
                    }

                    // Both the record time and the task time are moved to contract-period starts.
                    // Any difference means the record is not used, and a no-data row is returned
                    // for the end of the task's period.
                    var contractArchiveTimeStamp = data.EquipTask.TableContractTime.TimeToContractStart(dt);
                    var timeOfTask = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);

                    if (ArchiveTimeStamp.GetDifferenceAbs(timeOfTask, contractArchiveTimeStamp) != 0)
                    {
                        data.EquipTask.Stage = 0;
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(timeOfTask));
                    }

                    if (data.EquipTask.ReqParam.ParamNumber == 1506 || data.EquipTask.ReqParam.ParamNumber == 1507)
                    {
                        // Stage 1 stores the first half's date and values in the tag and requests
                        // the second half. Stage 2 then emits each half as its own end time
                        // followed by its values.
                        if (data.EquipTask.Stage == 1)
                        {
                            data.EquipTask.Stage++;

                            KaratData tag = (KaratData)data.EquipTask.Tag;
                            tag.FirstReceivedArchiveDate = dt;
                            tag.FirstHalfArchiveValues = ParseArchive(data);
                            data.EquipTask.Tag = tag;

                            OnProcessRequest(data);

                            return result;
                        }

                        KaratData dataArchive = (KaratData)data.EquipTask.Tag;
                        dataArchive.SecondReceivedArchiveDate = dt;
                        dataArchive.SecondHalfArchiveValues = ParseArchive(data);

                        // Each half's time column is its own record date taken to the contract
                        // start and then to the contract end, formatted day-first in the Russian
                        // culture.
                        ArchiveTimeStamp firstTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, dataArchive.FirstReceivedArchiveDate);
                        ArchiveTimeStamp secondTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, dataArchive.SecondReceivedArchiveDate);

                        var firstContractArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(firstTimeStamp);
                        var secondContractArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(secondTimeStamp);

                        result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(firstContractArchiveTimeStamp).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        result.AddRange(dataArchive.FirstHalfArchiveValues);
                        result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(secondContractArchiveTimeStamp).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        result.AddRange(dataArchive.SecondHalfArchiveValues);

                        data.EquipTask.Stage = 0;
                        data.EquipTask.Tag = dataArchive;
                    }
                    else
                    {
                        // Single-record parameters use the task's contract-period end as their
                        // time column.
                        result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(timeOfTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        result.AddRange(ParseArchive(data));
                        data.EquipTask.Stage = 0;
                    }

                    // The row key is the contract-period end of the task time, for both single and
                    // two-half rows.
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(timeOfTask));

                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 64)
                {
                    if (data.EquipTask.Stage == 0x0)
                    {
                        data.EquipTask.Stage++;
                        OnProcessRequestReadInternal(data);
                        return result;
                    }

                    // A journal read without a readable date returns the index with a no-data
                    // marker, clears the error and keeps the task's row key.
                    if (!FillDateTimeFromArchive(out DateTime dt, data))
                    {//сбой связи с прибором
                        data.TableKey = data.EquipTask.RowKey;
                        result.Add(data.EquipTask.RowKey.GetIndex().ToString());
                        result.Add("Нет данных");
                        data.EquipTask.Stage = 0;
                        data.Error = 0;
                        return result;
                    }

                    // A journal row holds the row index, the record time and one comma-joined
                    // event string.
                    result.Add(data.EquipTask.RowKey.GetIndex().ToString());
                    result.Add(dt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    result.AddRange(ParseJournalString(data));

                    data.EquipTask.Stage = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Список имен полей в заголовке архива
        /// </summary>
        /// <param name="data"></param>
        /// <param name="onlyWithDataTypeRealDevice"></param>
        /// <returns></returns>
        internal override IEnumerable<string> GetFieldNameStrings(ProcessResponseData data, bool onlyWithDataTypeRealDevice)
        {
            // Produces one name per layout entry, so the count matches ArchiveConfigArray. Volume,
            // weight and thermal energy append their index to the type description. Temperature
            // does the same except for index 3, which becomes "d" plus the description. Other
            // types use the description alone.
            byte[] conf = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            List<string> result = new List<string>();
            for (int i = 0; i < conf.Length; i++)
            {
                KaratParamType type = GetParamTypeByCode(conf[i]);
                int index = GetParamIndexByCode(conf[i]);
                string baseName = type.GetDescription();
                switch (type)
                {
                    case KaratParamType.Volume:
                    case KaratParamType.Weight:
                    case KaratParamType.ThermalEnergy:
                        result.Add(baseName + index.ToString());
                        break;
                    case KaratParamType.Temperature:
                        if (index == 3)
                        {
                            result.Add("d" + baseName);
                        }
                        else
                        {
                            result.Add(baseName + index.ToString());
                        }
                        break;
                    case KaratParamType.Worktime:
                    case KaratParamType.ErrorFlags:
                    default:
                        result.Add(baseName);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Reads one 4-byte field per configured name, starting at 0xD for "213" and 0x10
        /// otherwise. The offset advances by 4 even for empty entries, so positions stay aligned
        /// with the layout: the third field of a "223" record starts at 0x10 + 8 = 0x18. Singles
        /// cover the floating types and uint covers work time and error flags. Work time stays
        /// unscaled here, and codes 0 or 0xFF and unknown types give empty strings.
        /// </summary>
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            object val = null;
            byte[] conf = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            int offset = data.EquipTask.Equip.EquipDef.Settings.Version == "213" ? 0xD : 0x10;
            foreach ((string item, int index) in ((KaratData)data.EquipTask.Tag).ArchiveConfiguration.Select((item, index) => (item, index)))
            {
                if (conf[index] < 0xFF && conf[index] != 0)
                {
                    byte[] bytes = new byte[4];
                    Array.Copy(data.ResponseData, offset, bytes, 0, 4);
                    switch (GetParamTypeByCode(conf[index]))
                    {
                        case KaratParamType.Volume:
                        case KaratParamType.Weight:
                        case KaratParamType.Temperature:
                        case KaratParamType.Pressure:
                        case KaratParamType.ThermalEnergy:
                            val = BitConverter.ToSingle(bytes, 0);
                            break;
                        case KaratParamType.Worktime:
                        case KaratParamType.ErrorFlags:
                            val = BitConverter.ToUInt32(bytes, 0);
                            break;
                        default:
                            val = string.Empty;
                            break;
                    }
                }
                else
                {
                    val = string.Empty;
                }
                offset += 4;
                result.Add(ConvertDataValueToStrValue(val, true));
            }
            return result;
        }

        /// <summary>
        /// Строка по записи журнала
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            // Takes 48 bytes from the same offset as archive records and drops codes 0 and 255.
            // Each remaining code is named by its KaratCompactErrors description, and all names
            // are joined with commas into one string, which is empty when no code remains.
            List<string> result = new List<string>();
            byte[] flags = new byte[48];
            int offset = data.EquipTask.Equip.EquipDef.Settings.Version == "213" ? 0xD : 0x10;
            Array.Copy(data.ResponseData, offset, flags, 0, flags.Length);

            flags = flags.Where(val => val != 0 && val < 255).ToArray();
            List<string> states = new List<string>();
            for (int i = 0; i < flags.Length; i++)
            {
                KaratCompactErrors error = (KaratCompactErrors)flags[i];
                states.Add(error.GetDescription());
            }

            result.Add(string.Join(",", states));
            return result;
        }

        /// <summary>
        /// выдергивает из архива время
        /// написано для формата 17-го архива
        /// </summary>
        /// <param name="dateToBeFilled">получаемое время архива</param>
        /// <param name="data">данные из прибора</param>
        /// <returns>успех</returns>
        protected override bool FillDateTimeFromArchive(out DateTime dateToBeFilled, ProcessResponseData data)
        {
            // The record time is five single bytes in the order minute, hour, day, month and year
            // offset from 2000. They sit at 0x8 to 0xC for "213" and at 0xB to 0xF otherwise, and
            // seconds are set to zero. A reply that is too short, or that holds an impossible
            // date, makes indexing or the DateTime constructor throw. That exception is caught and
            // reported as false with DateTime.MinValue.
            bool result;
            if (data.EquipTask.Equip.EquipDef.Settings.Version == "213")
            {
                try
                {
                    byte min = data.ResponseData[0x8];
                    byte hour = data.ResponseData[0x9];
                    byte day = data.ResponseData[0xA];
                    byte month = data.ResponseData[0xB];
                    int year = data.ResponseData[0xC] + 2000;

                    dateToBeFilled = new DateTime(year, month, day, hour, min, 00);
                    result = true;
                }
                catch
                {
                    dateToBeFilled = DateTime.MinValue;
                    result = false;
                }
            }
            else
            {
                try
                {
                    int h1 = data.ResponseData[0xB];
                    int h2 = data.ResponseData[0xC];
                    int h3 = data.ResponseData[0xD];
                    int h4 = data.ResponseData[0xE];
                    int h5 = data.ResponseData[0xF] + 2000;
                    dateToBeFilled = new DateTime(h5, h4, h3, h2, h1, 0);
                    result = true;
                }
                catch
                {
                    dateToBeFilled = DateTime.MinValue;
                    result = false;
                }
            }
            return result;
        }
        #endregion
        #endregion
        #endregion
    }
}
