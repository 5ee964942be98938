/*
 * Implements ModBus RTU framing: a 1-byte address, the function, the data, and a CRC16 sent low
 * byte first. FindResponse works out where a reply ends from its function code alone. CheckSum
 * accepts a frame when the CRC run over all of it, checksum included, comes to zero. ModBusMerge
 * is shared with the ASCII protocol. It combines read requests for nearby register ranges into one
 * request, and later cuts the combined reply back into one reply per task. This protocol gives it
 * an identity decoder and AddSum, so every merged or split frame carries a freshly computed CRC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ModBus RTU: адрес (1 байт), функция, данные, CRC16 (младший байт первым)
    /// </summary>
    public class ModBusRTUProtocol : Protocol, IProtocolMerge
    {
        public const int MODBUS_FUNCTION_NUMBER_READ_COILS = 0x01;
        public const int MODBUS_FUNCTION_NUMBER_READ_DISCRETES = 0x02;
        public const int MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER = 0x03;
        public const int MODBUS_FUNCTION_NUMBER_READ_INPUT_REGISTER = 0x04;
        public const int MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_COIL = 0x05;
        public const int MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_REGISTER = 0x06;
        public const int MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS = 0x10;

        public const byte ReadHoldingRegisters = 0x03;
        public const byte ReadInputRegisters = 0x04;
        public const byte PresetHoldingRegister = 0x06;
        public const byte PresetMultipleHoldingRegisters = 0x10;

        /// <summary>
        /// Функции, запросы которых можно объединять
        /// </summary>
        protected static readonly byte[] mergeSupportFunctions = ModBusMerge.mergeSupportFunctions;

        /// <summary>
        /// Наибольший размер данных ответа (125 регистров)
        /// </summary>
        protected const int maxDataBufferSize = ModBusMerge.maxDataBufferSize;

        public ModBusRTUProtocol() : base()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 2;
            StuffResponse.Before = 1;
            StuffResponse.After = 2;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // Only the first byte is compared with the address; the CRC is not checked here.
            return buffer.Length > 0 && buffer[0] == address;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        /// <summary>
        /// CRC16 по всему кадру вместе с его контрольной суммой даёт ноль
        /// </summary>
        public override bool CheckSum(ref byte[] buffer)
        {
            // Three bytes is the least that can hold an address and a 2-byte CRC.
            if (buffer.Length < 3)
                return false;
            byte[] crc = GetSum(ref buffer, 0, buffer.Length);
            return crc[0] == 0 && crc[1] == 0;
        }

        /// <summary>
        /// CRC16 ModBus (полином 0xA001, начальное значение 0xFFFF), младший байт первым
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            // The CRC runs low bit first. Each byte is XOR-ed into the low half, then each of
            // eight right shifts that drops out a 1 is followed by an XOR with 0xA001. For
            // example, 01 03 00 00 00 01 gives 0x0A84, returned as 0x84, 0x0A.
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= buffer[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return buffer.Length > 0;
        }

        /// <summary>
        /// Проверка соответствия функции в запросе и в ответе
        /// </summary>
        protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            // The check needs the function byte of both frames; shorter frames go to the base
            // check instead. The exception bit is masked off the reply, so a 0x83 reply matches a
            // 0x03 request.
            if (equipRequest.RequestData?.Length >= 4 && equipRequest.ResponseData?.Length > 2)
            {
                return equipRequest.RequestData[1] == (byte)(equipRequest.ResponseData[1] & 0x7F)
                    ? ErrorEnum.Ok
                    : ErrorEnum.InvalidResponseFunctionCode;
            }
            return base.OnCheckResponse(ref equipRequest);
        }

        /// <summary>
        /// Поиск кадра ответа: исключение - 5 байт; запись (5, 6, 15, 16) - 8 байт; иначе байт 2 - число байт данных
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();
            if (stream.Length > 2)
            {
                byte[] buffer = stream.GetBuffer();
                int length;
                // A set high bit in the function byte marks an exception reply: address, function,
                // exception code and the 2-byte CRC, 5 bytes in all.
                if ((buffer[1] & 0x80) > 0)
                    length = 5;
                else
                {
                    switch (buffer[1])
                    {
                        // Write replies echo the address, the function, 2 register bytes and 2
                        // value or count bytes, then the CRC: 8 bytes.
                        case 0x05:
                        case 0x06:
                        case 0x0F:
                        case 0x10:
                            length = 8;
                            break;
                        default:
                            // Read replies hold the address, the function, a byte count, that many
                            // data bytes and the CRC. For example, a byte count of 4 gives 9
                            // bytes.
                            length = buffer[2] + 5;
                            break;
                    }
                }
                // The frame is always taken from offset 0; there is no search for its start. Until
                // enough bytes have arrived, info is returned as constructed, with no link.
                if (stream.Length >= length)
                {
                    info.ReviewedBytes = length;
                    info.ResponseLink = new ResponseLink(0, length);
                }
            }
            return info;
        }

        /// <summary>
        /// Перестановка байт на месте: 0 - байты в каждом слове (2 байта), 1 - все байты в обратном порядке
        /// </summary>
        public static byte[] SwapByte(byte[] buffer, int swapType = 0)
        {
            if (swapType == 0)
            {
                // Type 0 swaps each byte pair: 01 02 03 04 becomes 02 01 04 03, and a final odd
                // byte stays where it is. Types other than 0 and 1 leave the array unchanged. The
                // same array is returned in every case.
                for (int i = 0; i + 1 < buffer.Length; i += 2)
                    (buffer[i], buffer[i + 1]) = (buffer[i + 1], buffer[i]);
            }
            else if (swapType == 1)
                Array.Reverse(buffer);
            return buffer;
        }

        /// <summary>
        /// Объединение чтения соседних регистров нескольких задач в один запрос
        /// </summary>
        public EquipRequest Merge(EquipTask baseEquipTask, List<EquipTask> allEquipTasks, EquipTypeInfo equipType) =>
            ModBusMerge.Merge(baseEquipTask, allEquipTasks, equipType, frame => frame, raw => AddSum(raw));

        /// <summary>
        /// Разделение ответа на объединённый запрос на ответы каждой задачи
        /// </summary>
        public List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, EquipTypeInfo equipType) =>
            ModBusMerge.Separate(equipRequest, frame => frame, raw => AddSum(raw));

        /// <summary>
        /// Кадр без контрольной суммы + CRC16
        /// </summary>
        private byte[] AddSum(byte[] raw)
        {
            // The CRC covers only the copied raw bytes. The two spare bytes at the end receive it,
            // low byte first.
            var frame = new byte[raw.Length + 2];
            Array.Copy(raw, frame, raw.Length);
            Array.Copy(GetSum(ref frame, 0, raw.Length), 0, frame, raw.Length, 2);
            return frame;
        }
    }

    /// <summary>
    /// Объединение запросов чтения регистров (функции 3, 4) и запросов 0x11 для ModBus RTU и ASCII.
    /// toRaw - байты кадра (адрес, функция, данные, контрольная сумма), fromRaw - кадр из байт без контрольной суммы.
    /// </summary>
    internal static class ModBusMerge
    {
        internal static readonly byte[] mergeSupportFunctions = { 0x03, 0x04, 0x11 };
        internal const int maxDataBufferSize = 250;

        internal static EquipRequest Merge(EquipTask baseEquipTask, List<EquipTask> allEquipTasks, EquipTypeInfo equipType,
            Func<byte[], byte[]> toRaw, Func<byte[], byte[]> fromRaw)
        {
            // toRaw turns the stored request into address, function, data and checksum bytes. A
            // null result means the request could not be decoded, and no merge is made.
            byte[] baseBuffer = toRaw(baseEquipTask.RequestData);
            if (baseBuffer == null || baseBuffer.Length < 2)
                return null;
            byte functionCode = baseBuffer[1];
            if (!mergeSupportFunctions.Contains(functionCode))
                return null;

            // Register ranges are inclusive and are read big-endian from bytes 2–5. For example,
            // start 0x0010 with count 4 covers registers 16 to 19. Function 0x11 carries no range,
            // so both values stay 0.
            int startRegister = 0, lastRegister = 0;
            if (functionCode != 0x11)
            {
                startRegister = (baseBuffer[2] << 8) + baseBuffer[3];
                lastRegister = startRegister + (baseBuffer[4] << 8) + baseBuffer[5] - 1;
            }
            // A DataBufferSize of 0 means the device sets no limit. Otherwise the smaller of it
            // and 250 bytes applies.
            int dataBufferSize = equipType.DataBufferSize != 0 ? Math.Min(equipType.DataBufferSize, maxDataBufferSize) : maxDataBufferSize;

            var mergedGroups = new List<EquipTask>();
            foreach (EquipTask task in allEquipTasks)
            {
                // The base task is skipped by reference, so it is never added to the list of
                // joined tasks.
                byte[] buffer = ReferenceEquals(task, baseEquipTask) ? null : toRaw(task.RequestData);
                if (buffer == null || buffer.Length < 2 || buffer[1] != functionCode)
                    continue;
                if (functionCode != 0x11)
                {
                    if (task.IsNotForMerge || (task.ReqParam.Property & EquipRequestProperty.NotMerge) > 0)
                        continue;
                    int taskStart = (buffer[2] << 8) + buffer[3];
                    int taskLast = taskStart + (buffer[4] << 8) + buffer[5] - 1;
                    // The merged span is the hull of both ranges, gap included, and it grows with
                    // each task that joins. For example, 16–19 plus 22–23 gives 16–23: 8
                    // registers, 16 bytes. Registers 20 and 21 are then read too, which is why
                    // not-existing registers are checked against the whole hull.
                    int minReg = Math.Min(taskStart, startRegister), maxReg = Math.Max(taskLast, lastRegister);
                    // A task that would push the reply data past the buffer limit is skipped, but
                    // later tasks in the list may still fit.
                    if ((maxReg - minReg + 1) * 2 > dataBufferSize)
                        continue;
                    if (equipType.NotExistRegisters != null && equipType.NotExistRegisters.TryGetValue(functionCode, out Range<int>[] notExistRegisters) &&
                        notExistRegisters.Any(c => minReg <= c.End && c.Start <= maxReg))
                        continue;
                    startRegister = minReg;
                    lastRegister = maxReg;
                }
                // For function 0x11, every task with the same function joins, without the span or
                // not-merge checks.
                mergedGroups.Add(task);
            }
            // The result is null unless at least one other task joined the base task.
            if (mergedGroups.Count == 0)
                return null;

            byte[] data = baseEquipTask.RequestData;
            if (functionCode != 0x11)
            {
                int count = lastRegister - startRegister + 1;
                // The merged frame is built without a checksum and passed through fromRaw, which
                // adds one. For function 0x11 the base request is reused unchanged.
                data = fromRaw(new byte[] { baseBuffer[0], functionCode, (byte)(startRegister >> 8), (byte)startRegister, (byte)(count >> 8), (byte)count });
            }
            var equipRequest = new EquipRequest(baseEquipTask)
            {
                RequestType = baseEquipTask.RequestType,
                MergeType = RequestMergeTypeEnum.Protocol,
                RequestData = data
            };
            equipRequest.EquipTasks.AddRange(mergedGroups);
            return equipRequest;
        }

        internal static List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, Func<byte[], byte[]> toRaw, Func<byte[], byte[]> fromRaw)
        {
            byte[] response = equipRequest.ResponseData == null ? null : toRaw(equipRequest.ResponseData);
            if (response == null || response.Length < 2)
                return null;
            byte functionCode = (byte)(response[1] & 0x7F);
            if (!mergeSupportFunctions.Contains(functionCode))
                return null;

            var result = new List<Tuple<EquipTask, byte[]>>();
            // An exception reply, or any 0x11 reply, goes to every task whole, because there is no
            // per-task data to cut out of it.
            if (response[1] > 0x7F || functionCode == 0x11)
            {
                foreach (EquipTask task in equipRequest.EquipTasks)
                    result.Add(new Tuple<EquipTask, byte[]>(task, equipRequest.ResponseData));
                return result;
            }
            byte[] request = toRaw(equipRequest.RequestData);
            // The merged request's start register anchors the offsets. Data begins at reply byte
            // 3, two bytes per register.
            int startRegister = (request[2] << 8) + request[3];
            foreach (EquipTask task in equipRequest.EquipTasks)
            {
                byte[] taskRequest = toRaw(task.RequestData);
                int taskStart = (taskRequest[2] << 8) + taskRequest[3];
                int taskCount = (taskRequest[4] << 8) + taskRequest[5];
                // For example, with a merged start of 16 and a task at 22 with count 2, the offset
                // is 3 + 6 * 2 = 15 and 4 bytes are copied.
                int responseOffset = 3 + (taskStart - startRegister) * 2;
                // If any task falls outside the reply, the whole split fails with null rather than
                // returning a partial list.
                if (taskStart < startRegister || responseOffset + taskCount * 2 > response.Length)
                    return null;
                // Each task's reply is rebuilt as the address, the function, its own byte count
                // and its data, then gets a checksum through fromRaw.
                var raw = new byte[3 + taskCount * 2];
                raw[0] = response[0];
                raw[1] = response[1];
                raw[2] = (byte)(taskCount * 2);
                Array.Copy(response, responseOffset, raw, 3, taskCount * 2);
                result.Add(new Tuple<EquipTask, byte[]>(task, fromRaw(raw)));
            }
            return result;
        }
    }
}
