/*
 * Decides when the meter's reply has fully arrived in the receive stream and marks the bytes that
 * form it. The constructor sets all four stuffing counts to 0. The address, checksum and data
 * hooks perform no real checks. FindResponse skips an echo of the request when the stream starts
 * with the same bytes, then waits for at least 63 bytes after it. The expected size comes from the
 * driver's RequestInfo, and radio, M-Bus and virtual connections can also finish on a
 * per-parameter line count.
 */
using System;
using System.IO;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers.Drivers.Kamstrup;

namespace ObvaTo.Drivers
{
    public class Multical66CDEProtocol : Protocol
    {
        public Multical66CDEProtocol()
        {
#pragma warning disable CS0618 // Тип или член устарел
            StuffRequest.Before = 0;
            StuffRequest.After = 0;
            StuffResponse.Before = 0;
            StuffResponse.After = 0;
#pragma warning restore CS0618 // Тип или член устарел
        }
        
        public override byte[] GetAddress(int address)
        {
            // The cast keeps only the low byte, so address 258 is sent as 2.
            return new byte[1] { (byte)address };
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            // Returns a single byte of value 0 whatever the input is.
            return new byte[1];
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            return true;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var response = new ResponseStreamInfo();

            //Считаем длину запроса
            int RequestLength = equipRequest?.RequestData?.Length <= stream.Length
                && stream.GetBuffer().Take(equipRequest.RequestData.Length).SequenceEqual(equipRequest.RequestData)
                ?
                equipRequest.RequestData.Length : 0;

            // Suppose a 10-byte request is echoed and 70 bytes are buffered: 60 bytes remain,
            // which is below 63, so nothing is reported yet. If there is no echo, or it does not
            // match, RequestLength stays 0.
            if (stream.Length - RequestLength >= 63)
            {
                Drivers.Kamstrup.RequestInfo requestInfo;

                // An ExtReuqest2 task without a RowKey is sized as an ArchDateAndTime1 reply.
                // Every other task uses the layout selected by its ReqParam.Format.
                if (equipRequest.Task.ReqParam.Property == (int)KamstrupMultical66CDEDriver.Commands.ExtReuqest2 &&
                    equipRequest.Task.RowKey == null)
                {
                    requestInfo = KamstrupMultical66CDEDriver.GetRequestInfoById((int)KamstrupMultical66CDEDriver.Commands.ArchDateAndTime1);
                }
                else
                {
                    requestInfo = KamstrupMultical66CDEDriver.GetRequestInfoById(equipRequest.Task.ReqParam.Format);
                }

                ////Проверка необходимости получения определённого числа записей - будем считать через периоды
                if (equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio_MBusSlave ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio_Modem ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_MBus ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Virtual)
                {
                    // Parameters 1501, 1502 and 1503 complete after 17, 13 or 12 lines, each line
                    // being BytesInLine plus 2 bytes. With BytesInLine 8, parameter 1502 needs
                    // (8+2)*13 = 130 bytes after the echo. Any parameter also completes once
                    // ResponseStringLength bytes follow the echo.
                    if ((
                        (equipRequest.Task.ReqParam.ParamNumber == 1501 && (requestInfo.BytesInLine + 2) * 17 <= stream.Length - RequestLength) ||
                        (equipRequest.Task.ReqParam.ParamNumber == 1502 && (requestInfo.BytesInLine + 2) * 13 <= stream.Length - RequestLength) ||
                        (equipRequest.Task.ReqParam.ParamNumber == 1503 && (requestInfo.BytesInLine + 2) * 12 <= stream.Length - RequestLength) ||
                        requestInfo.ResponseStringLength <= stream.Length - RequestLength)
                        )
                    {
                        // The whole stream is marked as reviewed, while the response link starts
                        // after the echo and covers only the meter's bytes.
                        response.ReviewedBytes = (int)stream.Length;
                        response.ResponseLink = new ResponseLink(RequestLength, (int)stream.Length - RequestLength);
                    }
                }
                else
                {
                    // For other connection types the whole stream length is compared, and this
                    // length includes any echoed request.
                    if (requestInfo.ResponseStringLength <= stream.Length)
                    {
                        response.ReviewedBytes = (int)stream.Length;
                        response.ResponseLink = new ResponseLink(RequestLength, (int)stream.Length - RequestLength);
                    }
                }
            }
            // When no size condition is met, the ResponseStreamInfo keeps its default values.
            return response;
        }
    }
}
