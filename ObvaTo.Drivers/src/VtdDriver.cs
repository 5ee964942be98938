/*
 * Builds read requests for the Vtd protocol on top of the Driver base class. OnProcessRequest
 * creates a fixed ten-byte frame, and OnCompleteRequestData then patches the bus address and a
 * trailing checksum into it, according to the protocol's stuffing sizes. Private helpers list the
 * field names of the requested table and trim received archive bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class VtdDriver : Driver
    {
        public VtdDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Vtd) {
        }

        protected override void OnCompleteRequestData(ProcessRequestData data) {
            if (Protocol.StuffRequest.Before > 0) {
                // The address bytes are copied into the request after the loader ID and command.
                var addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(addr,0, data.RequestData,2, addr.Length);
            }
            if (Protocol.StuffRequest.After > 0) {
                // The checksum covers every byte except the trailing After bytes, so it includes
                // the address copied just above; doing these steps in the other order would leave
                // the address outside the sum.
                var crc = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(crc, 0, data.RequestData, data.RequestData.Length - crc.Length, crc.Length);
            }
        }

        protected override void OnProcessRequest(ProcessRequestData data) {
            // Ten bytes: loader ID, read command, then eight zeroed placeholders that
            // OnCompleteRequestData fills in later.
            var srq = new List<byte>();
            srq.Add(0xFE); //Loader ID
            srq.Add(0x50); //req read
            srq.Add(0); //CRC32
            srq.Add(0);
            srq.Add(0);
            srq.Add(0);
            srq.Add(0); //address
            srq.Add(0);
            srq.Add(0);
            srq.Add(0);
            data.RequestData = srq.ToArray();
            data.Error = ErrorEnum.Ok;
        }

        internal static string GetNameDevice(byte ver) {
            return "";
        }

        protected override void OnProcessResponse(ProcessResponseData data) {
           
        }

        private string GetFieldNameString(ProcessResponseData data) {
            string str = "";
            // Keeps fields that have StoreNatural plus either a real-device data type or a stored
            // DateTime type.
            var v = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => (info.StoreNatural != null && info.DataTypeRealDevice!=null) || (info.StoreNatural != null && info.StoreNatural.DataType.Type == typeof(DateTime)));
            // Each name is prefixed by a tab and followed by a form feed, so fields A and B give
            // "\tA\f\tB\f", and no matching fields give an empty string.
            foreach (TableFieldInfo info in v) {
                str += "\t";
                str += info.Name;
                str += '\f';
            }
            return str;
        }

        private byte[] GetCleanedArchiveData(byte[] rawBytes) {
            // Inputs of four bytes or fewer return an empty array.
            if (rawBytes.Length <= 4)
                return Enumerable.Empty<byte>().ToArray();
            var size = 4;
            var cleanedData = new byte[rawBytes.Length - size];
            Array.Copy(rawBytes, 7,
                cleanedData, 0, rawBytes.Length - 9);
            return cleanedData;
        }
    }
}
