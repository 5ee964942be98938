/*
 * Decides when this meter's reply is complete in the receive stream. It uses the same echo
 * skipping, 63-byte minimum and no-op address, checksum and data hooks as the 66CDE protocol, but
 * has its own archive sizing. Layouts are looked up through the 66CDE driver's GetRequestInfoById,
 * using this driver's command ids. Only parameter 1502 gets an early line-count rule.
 */
using System;
using System.IO;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers.Drivers.Kamstrup;

namespace ObvaTo.Drivers
{
    public class MulticalIIIProtocol : Protocol
    {
        public MulticalIIIProtocol()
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
            // Only the low byte of the address is used, so 258 becomes 2.
            return new byte[1] { (byte)address };
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            // Always returns one zero byte, whatever the buffer holds.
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

            // The 63-byte minimum is counted after any matched request echo, so with a 10-byte
            // echo the stream needs at least 73 bytes.
            if (stream.Length - RequestLength >= 63)
            {
                Drivers.Kamstrup.RequestInfo requestInfo;

                // An ArchiveExt task without a RowKey is sized as an ArchiveRecord2 reply.
                // Otherwise ReqParam.Format selects the layout.
                if (equipRequest.Task.ReqParam.Property == (int)MulticalIIIDriver.Commands.ArchiveExt &&
                    equipRequest.Task.RowKey == null)
                {
                    requestInfo = KamstrupMultical66CDEDriver.GetRequestInfoById((int)MulticalIIIDriver.Commands.ArchiveRecord2);
                }
                else
                {
                    requestInfo = KamstrupMultical66CDEDriver.GetRequestInfoById(equipRequest.Task.ReqParam.Format);
                }

                //Проверка необходимости получения определённого числа записей - будем считать через периоды
                if (equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio_MBusSlave ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Radio_Modem ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_MBus ||
                    equipRequest.Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Multical66CDE_Virtual)
                {
                    // Parameter 1502 completes after 19 lines of BytesInLine plus 2 bytes, plus
                    // AddictiveBytes. With BytesInLine 8 and AddictiveBytes 4, that is (8+2)*19+4
                    // = 194 bytes after the echo.
                    if ((equipRequest.Task.ReqParam.ParamNumber == 1502 && (requestInfo.BytesInLine + 2) * 19 + requestInfo.AddictiveBytes <= stream.Length - RequestLength) ||
                        requestInfo.ResponseStringLength <= stream.Length - RequestLength)
                    {
                        // The whole stream is consumed, and the linked response begins after the
                        // echo.
                        response.ReviewedBytes = (int)stream.Length;
                        response.ResponseLink = new ResponseLink(RequestLength, (int)stream.Length - RequestLength);
                    }
                }
                else
                {
                    // This branch compares the full stream length, echo included, against
                    // ResponseStringLength.
                    if (requestInfo.ResponseStringLength <= stream.Length)
                    {
                        response.ReviewedBytes = (int)stream.Length;
                        response.ResponseLink = new ResponseLink(RequestLength, (int)stream.Length - RequestLength);
                    }
                }
            }
            // An incomplete reply returns a ResponseStreamInfo with its default values.
            return response;
        }
    }
}
