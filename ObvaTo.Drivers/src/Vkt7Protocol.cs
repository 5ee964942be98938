/*
 * VKT-7 answers in Modbus RTU framing, so address and checksum work is passed to
 * Protocols.ModBusRTU, while FindResponse sizes replies from the function code. Merge and Separate
 * let several tasks share one request. Merge gathers tasks for the same ColdBoilerWorkHour or
 * HotBoilerWorkHour parameter into one EquipRequest. Separate hands the single response back to
 * each of them. Separate reads ResponseData, so it is only useful after the response has been
 * stored on the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class Vkt7Protocol : Protocol, IProtocolMerge {
    public Vkt7Protocol() {
        StuffRequest.Before = 0x03;
        StuffRequest.After = 0x02;
        StuffResponse.Before = 0x01;
        StuffResponse.After = 0x02;
    }

    /// <summary>
    /// Проверка адреса в ответе на адрес запроса
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    public override bool CheckAddress(ref byte[] buffer, int address) => Protocols.ModBusRTU.CheckAddress(ref buffer, address);

    public override byte[] GetAddress(int address) => Protocols.ModBusRTU.GetAddress(address);

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) => Protocols.ModBusRTU.CheckSum(ref buffer);

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) => Protocols.ModBusRTU.GetSum(ref buffer, offset, count);

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length > 2) {
            var buffer = stream.GetBuffer();
            int count;
            if ((buffer[1] & 0x80) > 0) {
                // Ответ-исключение здесь ожидается длиной 5 байт, как в
                // UVR011ModbusProtocol.
                count = 5;
            } else {
                switch (buffer[1]) {
                    case ModBusRTUProtocol.ReadHoldingRegisters:
                    case ModBusRTUProtocol.ReadInputRegisters:
                        // The data length comes from byte 2, plus address, function, count and two
                        // CRC bytes.
                        count = buffer[2] + 5;
                        break;
                    case ModBusRTUProtocol.PresetHoldingRegister:
                    case ModBusRTUProtocol.PresetMultipleHoldingRegisters:
                        // Write replies are a fixed 8 bytes whatever byte 2 holds.
                        count = 8;
                        break;
                    default:
                        count = buffer[2] + 5;
                        break;
                }
            }

            // Once enough has arrived, the whole stream is taken, so any bytes past the frame end
            // go with it.
            if (stream.Length >= count) {
                rInfo.ReviewedBytes = (int)stream.Length;
                rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
        }

        return rInfo;
    }

    #region Merge&Separate

    public EquipRequest Merge(EquipTask baseEquipTask, List<EquipTask> allEquipTasks, EquipTypeInfo equipType) {
        // The request takes the base task's type and data unchanged, and MergeType is set to
        // Protocol whether or not any task is added.
        var equipRequest = new EquipRequest(baseEquipTask);
        equipRequest.RequestType = equipRequest.Task.RequestType;
        equipRequest.RequestData = equipRequest.Task.RequestData;
        equipRequest.MergeType = RequestMergeTypeEnum.Protocol;

        //Объединение результатов Наработок котлов и часов
        if (allEquipTasks.Count > 1) {
            if (baseEquipTask.ReqParam.Format == (int)ParamFormatEnum.Vkt7Uint32Integer) {
                if (baseEquipTask.ReqParam.ParamNumber == (int)AddressEnergoV1.ColdBoilerWorkHour ||
                    baseEquipTask.ReqParam.ParamNumber == (int)AddressEnergoV1.HotBoilerWorkHour) {
                    foreach (var equipTask in allEquipTasks) {
                        // The reference comparison keeps the base task from being added again, and
                        // a match needs both the same format and the same parameter number.
                        if (!ReferenceEquals(equipTask, baseEquipTask) &&
                            equipTask.ReqParam.Format == baseEquipTask.ReqParam.Format &&
                            equipTask.ReqParam.ParamNumber == baseEquipTask.ReqParam.ParamNumber) {
                            equipRequest.EquipTasks.Add(equipTask);
                        }
                    }
                }
            }
        }

        return equipRequest;
    }



    public List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, EquipTypeInfo equipType) {
        var results = new List<Tuple<EquipTask, byte[]>>();

        foreach (var equipTask in equipRequest.EquipTasks) {
            // Every task receives the same ResponseData array rather than a copy, so a change made
            // through one is seen by all.
            results.Add(new Tuple<EquipTask, byte[]>(equipTask, equipRequest.ResponseData));
        }

        return results;
    }
    #endregion
}
