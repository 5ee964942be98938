/*
 * Turns hex LoRa uplink payloads into LoRaMessage objects and turns settings payloads into setting
 * responses. The three small subclasses only pass their equipment type info to VegaLoRaDriver,
 * which holds all the logic. OnTryParsePayload decodes the payload and takes the content type from
 * byte 0. For TP11_TRM200 on ports other than 3 it takes the content type from byte 12 instead. It
 * then rejects content types above each equipment type's limit. TryParseEquipSettings runs a type
 * 0 payload through the equipment driver once per mapped setting parameter and passes the values
 * that parse on as setting responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using static ObvaTo.Data.PollDataProperties;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Драйвер для данных архивов ведения Вега от RX3xx прибора
    /// </summary>
    internal class SI11_VegaLoRaDriver : VegaLoRaDriver
    {
        public SI11_VegaLoRaDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }
    }

    /// <summary>
    /// Драйвер для данных архивов ведения Вега от Д200 прибора
    /// </summary>
    internal class SI12_VegaLoRaDriver : VegaLoRaDriver
    {
        public SI12_VegaLoRaDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

    }

    /// <summary>
    /// Драйвер для данных архивов ведения Вега от ТРМ200
    /// </summary>
    internal class TP11_VegaLoRaDriver : VegaLoRaDriver
    {
        public TP11_VegaLoRaDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }
    }

    /// <summary>
    /// Драйвер для данных архивов ведения Вега
    /// </summary>
    internal class VegaLoRaDriver : LoRaBaseDriver
    {
        private const int partCount = 250;

        public VegaLoRaDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        /// <summary>
        /// Returns Ok with result filled in; on every other path result is null and an error code
        /// is returned. Payloads that fail to decode or are shorter than 5 bytes are rejected
        /// before the equipment type is checked.
        /// </summary>
        internal override ErrorEnum OnTryParsePayload(long devEuiXml, DateTime dateTimeUtc, string payLoadString, EquipDef equip, int port, out LoRaMessage result)
        {
            var payLoadBytes = HexString.ToBytes(ref payLoadString);
            if(payLoadBytes is null || payLoadBytes.Length < 5)
            {
                result = null;
                return ErrorEnum.LoRaIncorrectRequest;
            }

            // Byte 0 read as an int, so it lies in the range 0 to 255.
            int contentType = payLoadBytes[0];

            // RX3xx and D200 accept content types 0 to 2, and type 1 passes only when the device's
            // poll settings include ServerData. For example, a payload starting with 03 gives
            // LoRaIncorrectRequest, and one starting with 01 for a device without ServerData gives
            // LoRaDataDebugDisabled.
            if (equip.EquipTypeCode == EquipTypeCodeEnum.SI11_RX3xx || 
                equip.EquipTypeCode == EquipTypeCodeEnum.SI12_D200)
            {
                if (contentType == 1)
                {
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties is null || !pollDataProperties.Data.HasFlag(PollDataTypeEnum.ServerData))
                    {
                        result = null;
                        return ErrorEnum.LoRaDataDebugDisabled;// Сбор данных по LoRa в ручной режим выключен
                    }
                }

                if (contentType <= 2)
                {
                    // The whole decoded payload, including the content type byte, is kept as
                    // ContentPayload.
                    result = new LoRaMessage();
                    result.DevEUI = devEuiXml;
                    result.TimeUtc = dateTimeUtc;
                    result.Equip = equip;
                    result.PartCount = 1;
                    result.Port = port;
                    result.ContentType = payLoadBytes[0];
                    result.ContentPayload = payLoadBytes;

                    return ErrorEnum.Ok;
                }
                else
                {
                    result = null;
                    return ErrorEnum.LoRaIncorrectRequest;
                }
            }
            // SI13_TRM200 accepts content types 0 to 4, and type 0 is gated on ServerData instead
            // of type 1.
            if (equip.EquipTypeCode == EquipTypeCodeEnum.SI13_TRM200)
            {
                if (contentType == 0)
                {
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties is null || !pollDataProperties.Data.HasFlag(PollDataTypeEnum.ServerData))
                    {
                        result = null;
                        return ErrorEnum.LoRaDataDebugDisabled;// Сбор данных по LoRa в ручной режим выключен
                    }
                }

                if (contentType <= 4)
                {
                    result = new LoRaMessage();
                    result.DevEUI = devEuiXml;
                    result.TimeUtc = dateTimeUtc;
                    result.Equip = equip;
                    result.PartCount = 1;
                    result.Port = port;
                    result.ContentType = payLoadBytes[0];
                    result.ContentPayload = payLoadBytes;

                    return ErrorEnum.Ok;
                }
                else
                {
                    result = null;
                    return ErrorEnum.LoRaIncorrectRequest;
                }
            }
            // On port 3 the content type is byte 0; on other ports it is byte 12, so the payload
            // needs at least 13 bytes. For example, a 10-byte payload on port 2 gives
            // LoRaIncorrectRequest.
            if(equip.EquipTypeCode == EquipTypeCodeEnum.TP11_TRM200)
            {
                int contentType2;
                if (port == 3)
                    contentType2 = payLoadBytes[0];
                else if (payLoadBytes.Length > 12)
                    contentType2 = payLoadBytes[12];
                else
                {
                    result = null;
                    return ErrorEnum.LoRaIncorrectRequest;
                }

                if (contentType2 == 0)
                {
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties is null || !pollDataProperties.Data.HasFlag(PollDataTypeEnum.ServerData))
                    {
                        result = null;
                        return ErrorEnum.LoRaDataDebugDisabled;// Сбор данных по LoRa в ручной режим выключен
                    }
                }

                // Types 0 to 5 are accepted, and ContentType stores the byte chosen above rather
                // than byte 0.
                if (contentType2 <= 5)
                {
                    result = new LoRaMessage();
                    result.DevEUI = devEuiXml;
                    result.TimeUtc = dateTimeUtc;
                    result.Equip = equip;
                    result.PartCount = 1;
                    result.Port = port;
                    result.ContentType = contentType2;
                    result.ContentPayload = payLoadBytes;

                    return ErrorEnum.Ok;
                }
                else
                {
                    result = null;
                    return ErrorEnum.LoRaIncorrectRequest;
                }
            }

            // Equipment types not matched above are rejected.
            result = null;
            return ErrorEnum.LoRaIncorrectRequest;
        }

        /// <summary>
        /// Returns false when data is null, shorter than 5 bytes or not content type 0, or when the
        /// settings map has no entry with a setting parameter. Otherwise it returns true, even if
        /// no value could be parsed.
        /// </summary>
        private bool TryParseEquipSettings(Session session, LoRaEquip equip, EquipSettingsInfo equipSettings, byte[] data)
        {
            if (data is null || data.Length < 5 || data[0] != 0) return false;
            
            var eqMap = LoRaHelper.GetEquipSettingsMap(equip.Driver.EquipTypeInfo, 0);
            if (eqMap is null || !eqMap.Items.Any(c => !(c.EquipSettingParam is null))) return false;

            // Loads the parameter definitions for all mapped setting parameters at once. Map
            // entries whose parameter is not found are skipped by the TryGetValue check in the
            // loop.
            var eqParams = session.GetObjectsByKeys<DbEquipTypeParam>
                (eqMap.Items.Where(c => !(c.EquipSettingParam is null)).Select(c => c.EquipSettingParam.ParamId).ToArray(), true, true)
                .Select(c => ParamDef.FromDb(c)).ToDictionary(c => c.Id, c => c);

            var requests = new List<RequestDef>();
            for (int i = 0; i < eqMap.Items.Count; i++)
            {
                if (!(eqMap.Items[i].EquipSettingParam is null) && eqParams.TryGetValue(eqMap.Items[i].EquipSettingParam.ParamId, out ParamDef eqParam))
                {
                    // Each parameter gets its own parse-only task and its own copy of the payload,
                    // so changes the driver makes to one request's ResponseData cannot reach the
                    // next parameter.
                    var task = new EquipTask(equip, eqParam) { IsParseOnly = true };
                    var request = new EquipRequest(task);

                    request.ResponseData = new byte[data.Length];
                    Array.Copy(data, 0, request.ResponseData, 0, data.Length);
                    var response = equip.Driver.ProcessResponse(request);
                    // Only complete responses with no task error and a non-null value become
                    // setting requests.
                    if (response.IsComplete && task.Error == ErrorEnum.Ok && !(task.Value is null))
                    {
                        var settingRequest = new RequestDef() { RequestType = RequestTypeEnum.Setting, EquipId = equip.EquipDef.Id, ParamId = eqParam.Id, Result = ErrorEnum.Ok, Value = task.Value };
                        requests.Add(settingRequest);
                    }
                }
            }

            // All parsed values are handed over in one call as a Get result for this device.
            if (requests.Count > 0) //зачесть все полученные параметры
            {
                var info = new EquipSettingProcessInfo(EquipSettingProcessReasonEnum.Get, equip.EquipDef.Id, equipSettings);
                equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(info, requests);
            }
            return true;
        }
    }
}
