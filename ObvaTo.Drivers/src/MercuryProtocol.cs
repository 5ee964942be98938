/*
 * Decides when a reply is complete by predicting its length from the request alone; the received
 * bytes are only counted, never inspected. Address encoding, address checks and checksums are
 * handed to Protocols.ModBusRTU, so these frames follow its address and checksum layout.
 * FindResponse reads the request's total length and its bytes 1 and 2 (and byte 3 in one case) to
 * set the expected reply length. Once that many bytes are buffered, the whole stream is reported
 * as the response; a request matching no rule never completes here.
 */
namespace ObvaTo.Drivers
{
    using Data;
    using System;
    using System.IO;

    ///<summary>
    ///Протокол счетчиков «Меркурий»
    ///</summary>
    public class MercuryProtocol : Protocol
    {
        public MercuryProtocol()
        {
            // Uses the same 0x01 / 0x02 Before and After values for StuffRequest and StuffResponse
            // as MayakProtocol's constructor.
            this.StuffRequest.Before = 0x01;
            this.StuffRequest.After = 0x02;

            this.StuffResponse.Before = 0x01;
            this.StuffResponse.After = 0x02;
        }

        #region Методы

        /// <summary>
        /// Проверка адреса устройства
        /// </summary>
        /// <param name="buffer">Буфер с адресом</param>
        /// <param name="address">Адрес устройства, которым отвечает устройство</param>
        /// <returns>Адрес в ответе удовлетворяет</returns>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // All four framing methods forward to Protocols.ModBusRTU unchanged, so a change there
            // changes this protocol too.
            return Protocols.ModBusRTU.CheckAddress(ref buffer, address);
        }

        /// <summary>
        /// Конвертирование адреса устройства в не параметрический вид.
        /// </summary>
        /// <param name="address">Адрес устройства</param>
        /// <returns>Не параметрический вид адреса устройства</returns>
        public override byte[] GetAddress(int address)
        {
            return Protocols.ModBusRTU.GetAddress(address);
        }

        /// <summary>
        /// Проверка контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер с контрольной суммой</param>
        /// <returns>Контрольная сумма в буфере удовлетворяет</returns>
        public override bool CheckSum(ref byte[] buffer)
        {
            return Protocols.ModBusRTU.CheckSum(ref buffer);
        }

        /// <summary>
        /// Подсчет контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер данных для подсчета контрольной суммы</param>
        /// <param name="offset">Смещение в буфере</param>
        /// <param name="count">Количество байт для подсчета от смещения</param>
        /// <returns>Контрольная сумма в буфере данных</returns>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            return Protocols.ModBusRTU.GetSum(ref buffer, offset, count);
        }

        /// <summary>
        /// Проверка данных
        /// </summary>
        /// <param name="buffer">Буфер с данными для проверки</param>
        /// <returns>Данные в буфере удовлетворяют</returns>
        public override bool CheckData(ref byte[] buffer)
        {
            // No reply content is rejected.
            return true;
        }

        /// <summary>
        /// Поиск ответа по данным количеству байт
        /// </summary>
        /// <param name="stream">Поток байт</param>
        /// <param name="equipRequest">Запрос к оборудованию</param>
        /// <returns>Описание ответа</returns>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            // Both request bytes and more than 3 received bytes are needed; while RequestData is
            // null, the empty info is returned on every call.
            if ((equipRequest.RequestData != null) && (stream.Length > 3))
            {
                byte[] buffer = stream.GetBuffer();

                int len = 0;
                // The case is chosen by the request's total length, and within it bytes 1 and 2
                // select the expected reply length. Example: a 5-byte request with byte 1 = 0x08
                // and byte 2 = 0x00 expects 10 bytes.
                switch (equipRequest.RequestData.Length)
                {
                    case 4:
                        {
                            if (equipRequest.RequestData[1] == 0x00) len = 1 + 1 + 1 + 1; // часы
                        } break;

                    case 5:
                        {
                            if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x00)) len = 10;// Информация о мощностях
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x02)) len = 7;//Фазные напряжения четырехбайтный ответ (220.00 V)
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x03)) len = 6;//Фазные напряжения трехбайтный ответ (220.0 V)
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x07)) len = 9; //Версия и контр. сумма 
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x09)) len = 5;
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x0A))
                            {
                                // For the two equipment types named here, the reply length depends
                                // on the version group that the driver's EquipTypeInfo returns for
                                // the configured version. Group 0 gives 7, group 1 gives 8, group
                                // 2 gives 9, and any other group leaves len at 0; every other
                                // equipment type expects 9.
                                if ((equipRequest.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Mercury203) || (equipRequest.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Mercury233))
                                {
                                    int group = equipRequest.Equip.Driver.EquipTypeInfo.GetVersionGroup(equipRequest.Equip.EquipDef.Settings.Version);
                                    if (group == 0) len = 7;
                                    else if (group == 1) len = 8;
                                    else if (group == 2) len = 9;
                                }
                                else len = 9;
                            }
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x12)) len = 9; //Указатели массивов первого дисплейного списка 
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x17)) len = 5;
                            else if ((equipRequest.RequestData[1] == 0x04) && (equipRequest.RequestData[2] == 0x00)) len = 11;//A0 в закрытом виде 0x01B7.7B80
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x13)) len = 12;
                        } break;

                    case 6:
                        {
                            if ((equipRequest.RequestData[1] == 0x04) && (equipRequest.RequestData[2] == 0x01)) len = 15;
                            else if ((equipRequest.RequestData[1] == 0x04) && (equipRequest.RequestData[2] == 0x02)) len = 15;//Энергия от сброса в закрытом виде формат xx.xxx Вт*ч
                            else if ((equipRequest.RequestData[1] == 0x04) && (equipRequest.RequestData[2] == 0x14)) len = 15;
                            else if ((equipRequest.RequestData[1] == 0x08) && (equipRequest.RequestData[2] == 0x11)) len = 6;
                            else if (equipRequest.RequestData[1] == 0x05) len = 19;//float
                            else if (equipRequest.RequestData[1] == 0x06) len = 18;//long
                            else if ((equipRequest.RequestData[1] == 0x04) && (equipRequest.RequestData[2] == 0x13))
                            {
                                // Byte 3 of the request picks the size: 0x00 to 0x09 expect 15
                                // bytes, 0xFE expects 18 + 105 = 123, and any other value leaves
                                // len at 0.
                                if ((equipRequest.RequestData[3] >= 0x00) && (equipRequest.RequestData[3] <= 0x09)) len = 15;
                                else if (equipRequest.RequestData[3] == 0xFE) len = 18 + 105;
                            }
                        } break;
                    case 8:
                        // For 8- and 9-byte requests only byte 1 is tested; lengths with no case,
                        // such as 7 or 10, keep len at 0.
                        if (equipRequest.RequestData[1] == 0x06) len = 18;//Энергия от сброса в закрытом виде формат xxxx.xx Вт*ч
                        break;
                    case 9:
                        if (equipRequest.RequestData[1] == 0x18) len = 19;//в закрытом виде
                        break;
                    case 11:
                        // The same 4-byte reply size as the 4-byte request in the first case.
                        if ((equipRequest.RequestData[1] == 0x01) && (equipRequest.RequestData[2] == 0x01)) len = 1 + 1 + 1 + 1;// Ответ на ввод пароля второго уровня
                        break;
                }

                // len 0 marks a request with no known reply size, and this method never completes
                // such a request. Otherwise, once at least len bytes are in, the whole stream,
                // including any extra bytes, is the response.
                if ((len > 0) && (stream.Length >= len))
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return info;
        }
        #endregion
    }
}
