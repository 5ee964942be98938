/*
 * Holds a server reply that lists stored data records and turns it into the result for one
 * EquipRequest. fromJSON builds it from text. decode then does one of three things: rebuilds a
 * payload from one or more records' hex data strings, answers from the fixed EquipTypesResponses
 * table, or writes values wrapped in tab and form feed into the request's tasks and completes the
 * request. A null return means the request was already completed, with an error or with Ok; a byte
 * array is decoded data left for the caller.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using ObvaTo.Data;

    public class ReturnSavedDataResp
    {
        public string cmd;
        public bool status;
        public string err_string;
        public string devEui;
        public string direction;
        public uint totalNum;
        /// <summary>
        /// Each record's data is a hex string converted with HexString.ToBytes; decode orders
        /// records only by ts.
        /// </summary>
        public List<DataList> data_list;

        private ReturnSavedDataResp() { }

        public static ReturnSavedDataResp fromJSON(string json)
        {
            var response = new ReturnSavedDataResp();
            try
            {
                response = JsonConvert.DeserializeObject<ReturnSavedDataResp>(json);
            }
            catch
            {
                // Any deserialization exception is swallowed and becomes null, so callers check
                // for null rather than catching.
                return null;
            }
            return response;
        }

        public byte[] decode(EquipRequest request)
        {
            byte[] bytes = null;
            List<DataList> local = new List<DataList>();

            // The ModBus path runs only when the task has a Range whose key type is ModBus; every
            // other case takes the latest-record path below.
            if ((request.Task.Range != null) && (request.Task.Range.KeyType == TableKeyTypeEnum.ModBus))
            {
                if (request.Task.RowKey == null)
                {
                    // Without a RowKey, the received records are not read at all: the hex text
                    // stored as Item2 for this equipment type and ReqParam.Id becomes the result.
                    // The equipment type must be a key of the table, or the indexer throws
                    // KeyNotFoundException.
                    if (EquipTypesResponses[request.Equip.EquipDef.EquipTypeCode].TryGetValue(request.Task.ReqParam.Id, out Tuple<string, string> response))
                    {
                        string value = response.Item2;
                        bytes = HexString.ToBytes(ref value);
                    }
                    else
                    {
                        // On failure the task gets the empty tab-and-form-feed value and is
                        // completed with InvalidModBusReqViaLoRa before null is returned.
                        request.Task.Value = "\t" + '\f';
                        request.Complete(ErrorEnum.InvalidModBusReqViaLoRa);
                        return null;
                    }
                }
                else
                {
                    // Candidates are records whose data decodes to at least 15 bytes (hasBytes
                    // guarantees index 14 exists) and whose byte 14 equals ReqParam.ReadCode. A
                    // null data_list counts as empty.
                    local = (this.data_list ?? new List<DataList>()).Where(c => hasBytes(c, 15) && (HexString.ToBytes(ref c.data)[14] == request.Task.ReqParam.ReadCode)).ToList();

                    // The first part is the oldest candidate whose byte 13 is 0; on a ts tie, the
                    // first in list order wins.
                    var response = local.Where(c => (HexString.ToBytes(ref c.data)[13] == 0) && ((c.ts <= (local.Min(_ => _.ts))))).FirstOrDefault();
                    if (response == null)
                    {
                        request.Task.Value = "\t" + '\f';
                        request.Complete(ErrorEnum.InvalidModBusReqViaLoRa);
                        return null;
                    }
                    bytes = HexString.ToBytes(ref response.data);
                    // Byte 12 of the first part gives the number of parts. For example, 3 means
                    // parts with byte 13 = 0, 1 and 2 must all be present.
                    int packetLen = bytes[12];
                    StringBuilder builder = new StringBuilder(String.Empty);

                    for (int i = 0; i < packetLen; i++)
                    {
                        // Each part is found by its byte 13 alone, taking the first match in list
                        // order rather than the oldest.
                        response = local.Where(c => HexString.ToBytes(ref c.data)[13] == i).FirstOrDefault();

                        if ((response == null) || (response.data.Length < 30))
                        {
                            request.Task.Value = "\t" + '\f';
                            request.Complete(ErrorEnum.InvalidModBusReqViaLoRa);
                            return null;
                        }

                        // Characters from index 30 onward of each part's hex string are appended
                        // in part order, leaving out the first 30 characters of every part.
                        builder.Append(response.data, 30, response.data.Length - 30);
                    }

                    string value = builder.ToString();
                    bytes = HexString.ToBytes(ref value);
                }
            }
            else
            {
                // Picks the record with the largest ts, taking the first in list order on a tie.
                // data_list must be non-null and hold at least one record, or this throws.
                var latest = this.data_list.Where(c => c.ts >= (this.data_list.Max(_ => _.ts))).FirstOrDefault();
                bytes = HexString.ToBytes(ref latest.data);

                if (request.Equip.EquipDef.EquipId.HasValue)
                {
                    byte[] value;
                    value = new byte[2];
                    Array.Copy(bytes, 2, value, 0, 2);
                    // Bytes 2 and 3 are reversed before BitConverter, so on a little-endian
                    // machine they are read most significant byte first; for example, 00 2A gives
                    // 42. Bytes 4 to 11 are read the same way as a 64-bit value.
                    int driverInfoCode = BitConverter.ToInt16(value.Reverse().ToArray(), 0);
                    value = new byte[8];
                    Array.Copy(bytes, 4, value, 0, 8);
                    decimal longValue = BitConverter.ToInt64(value.Reverse().ToArray(), 0);

                    if (EquipTypesResponses[request.Equip.EquipDef.EquipTypeCode].TryGetValue(request.Task.ReqParam.Id, out Tuple<string, string> response) == true)
                    {
                        string unit = response.Item1;

                        // Item1 of the table entry selects how the value is filled. Time sets
                        // nothing; Version compares driverInfoCode with the matching driver's
                        // iDriverID; SerialNumber writes longValue; anything else, including an
                        // empty Item1, writes Item2.
                        switch (unit)
                        {
                            case "Time":
                                break;
                            case "Version":
                                {
                                    // The driver is the first in AssvHelper.Drivers whose
                                    // AssvEquipTypeId equals the numeric equipment type code.
                                    var driver = AssvHelper.Drivers.Where(c => (c.Value.AssvEquipTypeId == (int)request.Equip.EquipDef.EquipTypeCode)).FirstOrDefault();
                                    int driverId = driver.Value.iDriverID;

                                    if (driverInfoCode == driverId)
                                        request.Task.Value = '\t' + $"{ response.Item2}" + '\f';
                                    else
                                    {
                                        request.Task.Value = "\t" + '\f';
                                        request.Complete(ErrorEnum.InvalidModBusReq_0x24);
                                        return null;
                                    }
                                } break;
                            case "SerialNumber":
                                {
                                    request.Task.Value = '\t' + $"{longValue}" + '\f';
                                } break;
                            default:
                                {

                                    request.Task.Value = '\t' + $"{response.Item2}" + '\f';
                                    // For merged requests, each task in EquipTasks that has its
                                    // own table entry gets that entry's Item2; tasks without an
                                    // entry are left unchanged.
                                    if (request.MergeType != RequestMergeTypeEnum.None)
                                        foreach (var task in request.EquipTasks)
                                        {
                                            if (EquipTypesResponses[request.Equip.EquipDef.EquipTypeCode].TryGetValue(task.ReqParam.Id, out response) == true)
                                            {
                                                task.Value = '\t' + $"{response.Item2}" + '\f';
                                            }
                                        } break;
                                }
                        }
                    }
                    else
                    {
                        // With no table entry, the main task and every merged task get the value
                        // 0.
                        if (request.MergeType != RequestMergeTypeEnum.None)
                            foreach (var task in request.EquipTasks)
                            {
                                task.Value = '\t' + "0" + '\f';
                            }
                        request.Task.Value = '\t' + "0" + '\f';
                    }
                    // Except for the Version mismatch above, this branch always completes the
                    // request itself and then sets bytes to null, so the caller receives null and
                    // the results live in the tasks.
                    request.Complete(ErrorEnum.Ok);
                    bytes = null;
                }
            }
            return bytes;
        }

        private static bool hasBytes(DataList item, int count)
        {
            // Decodes the hex string only to measure it; a null record or null data counts as too
            // short.
            return (item != null) && (item.data != null) && (HexString.ToBytes(ref item.data).Length >= count);
        }


        /// <summary>
        /// For each equipment type, maps a ReqParam.Id to a pair. Item1 tells decode how to use the
        /// entry; Item2 is either the value text or, on the ModBus path without a RowKey, hex text
        /// converted to bytes.
        /// </summary>
        public static Dictionary<EquipTypeCodeEnum, Dictionary<int, Tuple<string, string>>> EquipTypesResponses = new Dictionary<EquipTypeCodeEnum, Dictionary<int, Tuple<string, string>>>
        {
            [EquipTypeCodeEnum.WaterMeterPlunger] = new Dictionary<int, Tuple<string, string>> {
                [43633] = new Tuple<string, string>("Version", "GALLEZA 61.01.03.00"),
                [43547] = new Tuple<string, string>("UnitCode1", "1"),
                [43551] = new Tuple<string, string>("SerialNumber", string.Empty),
                [43755] = new Tuple<string, string>(string.Empty, "0"),

                [43696] = new Tuple<string, string>("FlowType1", "0"),
                [43697] = new Tuple<string, string>("FlowType2", "0"),
                [43698] = new Tuple<string, string>("FlowType3", "0"),
                [43534] = new Tuple<string, string>("Time", string.Empty),

                [43778] = new Tuple<string, string>(string.Empty, "011129565A4C4A4F542036332E30312E30332E353320000000000000180016006400600066001B001600807D3DD4"),
                [43727] = new Tuple<string, string>(string.Empty, "011129565A4C4A4F542036332E30312E30332E353320000000000000180016006400600066001B001600807D3DD4"),
                [43629] = new Tuple<string, string>(string.Empty, "011129565A4C4A4F542036332E30312E30332E353320000000000000180016006400600066001B001600807D3DD4"),
             },
            [EquipTypeCodeEnum.CAS108_T43_IP67_LoRaWAN_class_C_FP] = new Dictionary<int, Tuple<string, string>> {
                [59268] = new Tuple<string, string>("Version", "GALLEZA 65.00.01.00"),
                [59021] = new Tuple<string, string>("SerialNumber", string.Empty),
                [57968] = new Tuple<string, string>(string.Empty, "1,1,1,1,1,1,1,1,1,1"),
                [59170] = new Tuple<string, string>(string.Empty, "0"),
                [58344] = new Tuple<string, string>("UnitCode11", "0"),
                [58345] = new Tuple<string, string>("UnitCode12", "1"),
             },
        };
    }

    /// <summary>
    /// One stored data record as deserialized from the reply; decode uses only ts and the hex
    /// string data.
    /// </summary>
    public class DataList
    {
        public long ts;
        public string gatewayId;
        public bool ack;
        public int fcnt;
        public int port;
        public string data;
        public string macData;
        public int freq;
        public string dr;
        public int rssi;
        public float snr;
        public string type;
        public string packetStatus;

    }
}
