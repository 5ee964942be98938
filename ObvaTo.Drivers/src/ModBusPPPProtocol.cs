/*
 * Carries Modbus RTU messages inside byte-stuffed frames that open with 0x7E and close with 0x7F.
 * It also combines several read tasks for one device into a single request and splits the reply
 * back per task. Received bytes go through FindResponse, which locates a delimited frame and
 * validates it with IsModBusPPP, while the address and checksum checks unstuff the frame first and
 * reuse the inherited GetSum. Merge and Separate work as a pair: Separate reads the start register
 * from the request Merge built and slices the reply by each task's own start and count. Staff and
 * Unstaff are the inverse encodings the rest of the class relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class ModBusPPPProtocol : ModBusRTUProtocol, IProtocolMerge
    {
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // Works on the unstuffed frame, so the address is the first byte after the opening
            // 0x7E once escapes are removed; an escaped address such as 0x7D 0x21 reads as 0x01.
            byte[] unstuffedBuffer = Unstaff(buffer);
            // A frame with nothing between its delimiters unstuffs to an empty array and is
            // rejected rather than indexed.
            if (unstuffedBuffer.Length == 0) return false;
            if (unstuffedBuffer[0] != address) return false;
            return true;
        }
        public override bool CheckSum(ref byte[] buffer)
        {
            // The sum is taken over the whole unstuffed frame including its trailing two sum
            // bytes; the frame passes only when that yields exactly two zero bytes.
            byte[] unstuffedBuffer = Unstaff(buffer);
            byte[] crc = GetSum(ref unstuffedBuffer, 0, unstuffedBuffer.Length);
            return crc.Length == 2 && crc[0] == 0 && crc[1] == 0;
        }
        /// <summary>
        /// Поиск кадра в потоке байт
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo responseStreamInfo = new ResponseStreamInfo();
            // Fewer than three bytes cannot hold a complete frame, so the empty info is returned.
            if (stream.Length > 2)
            {
                // GetBuffer exposes the stream's underlying array, of which only the first
                // stream.Length bytes are data, which is why the end position is checked against
                // Length below.
                byte[] streamBuffer = stream.GetBuffer();
                if (streamBuffer[0] == 0x7E)
                {
                    // The first 0x7F position reported by PatternAt marks the frame end; a null
                    // result means there is no terminator yet.
                    int? end = Protocol.PatternAt(streamBuffer, new byte[] { 0x7F }).FirstOrDefault();
                    if (!end.HasValue)
                        return responseStreamInfo;

                    if (stream.Length < end.Value + 1)
                        return responseStreamInfo;

                    // Only bytes 0..end are validated, so both delimiters and a passing checksum
                    // are required; e.g. a terminator at index 9 checks and claims 10 bytes.
                    if (!IsModBusPPP(streamBuffer, end.Value + 1))
                        return responseStreamInfo;

                    responseStreamInfo.ReviewedBytes = end.Value + 1;
                    responseStreamInfo.ResponseLink = new ResponseLink(0, end.Value + 1);
                }
            }
            return responseStreamInfo;
        }

        /// <summary>
        /// Объединение/слияние нескольких задач для оборудования в один запрос
        /// </summary>
        public EquipRequest Merge(EquipTask baseEquipTask,
            List<EquipTask> allEquipTasks, EquipTypeInfo equipType)
        {
            // The decision is made on unstuffed bytes, where index 1 is the function code and, for
            // 0x03/0x04, indices 2..5 hold the big-endian start register and register count.
            byte[] unstuffedBaseBuffer = Unstaff(baseEquipTask.RequestData);
            byte functionCode = unstuffedBaseBuffer[1];

            //Не можем объединять такие функции
            if (!mergeSupportFunctions.Contains(functionCode))
                return null;

            // startRegister and lastRegister hold the inclusive span of the growing merged read;
            // they begin as the base request's span and widen with each accepted task.
            int startRegister = 0, lastRegister = 0;
            int mergedCount = 0;

            //Группы регистров, которые объединяли
            List<EquipTask> mergedGroups = new List<EquipTask>();

            if (functionCode == 0x03 || functionCode == 0x04)
            {
                // E.g. bytes 0x00 0x64 0x00 0x0A give start 100 and count 10, so lastRegister is
                // 109.
                startRegister = (unstuffedBaseBuffer[2] << 8) + unstuffedBaseBuffer[3];
                mergedCount = (unstuffedBaseBuffer[4] << 8) + unstuffedBaseBuffer[5];

                lastRegister = startRegister + mergedCount - 1;
            }

            foreach (EquipTask task in allEquipTasks)
            {
                // The base task is compared by reference so it is not merged with itself.
                if (ReferenceEquals(task, baseEquipTask))
                    continue;

                byte[] unstuffedBuffer = Unstaff(task.RequestData);

                //Не найдено то же функции, пропускаем
                if (unstuffedBuffer[1] != functionCode)
                    continue;

                bool merge = false;
                //Квитирование реле
                int dataBufferSize = equipType.DataBufferSize != 0 ? Math.Min(equipType.DataBufferSize, maxDataBufferSize) : maxDataBufferSize;

                // Function 0x11 has no register range, so every other 0x11 task joins with no
                // range checks.
                if (functionCode == 0x11)
                {
                    merge = true;
                }
                else if (functionCode == 0x03 || functionCode == 0x04)
                {
                    // Tasks flagged as not mergeable, either on the task or in its request
                    // parameters, are left out.
                    if (task.IsNotForMerge || (task.ReqParam.Property & EquipRequestProperty.NotMerge) > 0)
                        continue;

                    int taskStartRegister = (unstuffedBuffer[2] << 8) + unstuffedBuffer[3];
                    int taskCountRegister = (unstuffedBuffer[4] << 8) + unstuffedBuffer[5];

                    int taskLastRegister = taskStartRegister + taskCountRegister - 1;
                    int minReg = Math.Min(taskStartRegister, startRegister);
                    int maxReg = Math.Max(taskLastRegister, lastRegister);

                    // The merged read covers the whole span between both ranges, gaps included, at
                    // two bytes per register; e.g. 100..109 with a task at 105..124 gives
                    // 100..124, 25 registers or 50 bytes, which must fit dataBufferSize.
                    int mergeResultSize = (maxReg - minReg + 1) * 2;
                    if (mergeResultSize > dataBufferSize)
                        continue;

                    merge = true;

                    //Проверка диапазонов регистров, которые запрещены к чтению (при указании в оборудовании)
                    if (equipType.NotExistRegisters != null &&
                        equipType.NotExistRegisters.TryGetValue(functionCode, out Range<int>[] notExistRegisters))
                    {
                        // Any configured forbidden range that overlaps the merged span even partly
                        // blocks this task; e.g. a range 110..112 blocks merging 100..109 with
                        // 115..120, because the gap would be read.
                        if (notExistRegisters.Any(c => minReg <= c.End && c.Start <= maxReg))
                            merge = false;
                    }

                    //8 Группа, каждый 4-й регистр(при указании в оборудовании)
                    if (merge && equipType.Group4Registers != null &&
                        equipType.Group4Registers.TryGetValue(functionCode, out int[] register4Step))
                    {
                        // When the current merged start is a listed register, every fourth
                        // register from minReg to maxReg must also be listed; otherwise no listed
                        // register may fall inside the span at all.
                        if (register4Step.Contains(startRegister))
                        {
                            for (int i = minReg; i <= maxReg; i += 4)
                                if (!register4Step.Contains(i))
                                {
                                    merge = false;
                                    break;
                                }
                        }
                        else if (register4Step.Any(c => minReg <= c && c <= maxReg))
                            merge = false;
                    }
                    if (merge)
                    {
                        // The span widens only after all checks pass, so later tasks are compared
                        // against the span accepted so far, and the order of allEquipTasks can
                        // change which tasks join.
                        startRegister = minReg;
                        lastRegister = maxReg;
                    }
                }
                if (merge)
                    mergedGroups.Add(task);
            }

            // With no task accepted, null signals that no merged request was built.
            if (mergedGroups.Count == 0)
                return null;

            byte[] data = null;
            if (functionCode == 0x03 || functionCode == 0x04)
            {
                // The new request is sized like the unstuffed base request, then gets its checksum
                // and frame delimiters.
                data = new byte[unstuffedBaseBuffer.Length];
                data[0] = unstuffedBaseBuffer[0];
                data[1] = functionCode;
                data[2] = (byte)(startRegister >> 8);
                data[3] = (byte)(startRegister);
                // The count field is the span length; e.g. 100..124 gives 25, written as 0x00
                // 0x19.
                data[4] = (byte)((lastRegister - startRegister + 1) >> 8);
                data[5] = (byte)(lastRegister - startRegister + 1);
                // The sum covers all but the last two bytes and is written into them before the
                // frame is stuffed.
                byte[] requestCrc = GetSum(ref data, 0, data.Length - 2);
                Array.Copy(requestCrc, 0, data, data.Length - requestCrc.Length, requestCrc.Length);
                data = Staff(data);
            }
            else if (functionCode == 0x11)
            {
                data = unstuffedBaseBuffer;
            }

            if (data == null)
                return null;

            // The new request takes the base task's request type and is marked as a protocol
            // merge; the accepted tasks are added to its task list for Separate to slice by.
            EquipRequest equipRequest = new EquipRequest(baseEquipTask)
            {
                RequestType = baseEquipTask.RequestType,
                MergeType=RequestMergeTypeEnum.Protocol,
                RequestData = data
            };
            equipRequest.EquipTasks.AddRange(mergedGroups);
            return equipRequest;
        }

        /// <summary>
        /// Разделения объединенного запроса
        /// </summary>
        public List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, EquipTypeInfo equipType)
        {
            // A reply shorter than two bytes has no function code, so nothing can be split.
            if (equipRequest.ResponseData == null || equipRequest.ResponseData.Length < 2)
                return null;

            byte[] unstuffedResponse = Unstaff(equipRequest.ResponseData);
            if (unstuffedResponse.Length < 2)
                return null;
            // The high bit is masked off because an exception reply sets it on the function code;
            // e.g. 0x83 maps back to 0x03, so the supported-function check still applies.
            byte functionCode = (byte)(unstuffedResponse[1] & 0x7F);
            byte[] unstuffedBaseBuffer = Unstaff(equipRequest.RequestData);

            //Не можем объединять такие функции
            if (!mergeSupportFunctions.Contains(functionCode))
                return null;

            byte[] data;
            List<Tuple<EquipTask, byte[]>> result = null;

            //Ошибка
            if (unstuffedResponse[1] > 0x7F)
            {
                result = new List<Tuple<EquipTask, byte[]>>();

                foreach (EquipTask task in equipRequest.EquipTasks)
                {
                    result.Add(new Tuple<EquipTask, byte[]>(task, equipRequest.ResponseData));
                }
            }
            else if (functionCode == 0x03 || functionCode == 0x04)
            {
                // Offsets are measured from the merged request's start register, which Merge set
                // to the lowest start among the merged ranges.
                int startRegister = (unstuffedBaseBuffer[2] << 8) + unstuffedBaseBuffer[3];
                result = new List<Tuple<EquipTask, byte[]>>();

                foreach (EquipTask task in equipRequest.EquipTasks)
                {
                    byte[] unstuffedBuffer = Unstaff(task.RequestData);
                    int taskStartRegister = (unstuffedBuffer[2] << 8) + unstuffedBuffer[3];
                    int taskCountRegister = (unstuffedBuffer[4] << 8) + unstuffedBuffer[5];

                    // Register data begins after the address, function and byte-count bytes, hence
                    // the 3; e.g. merged start 100 and a task at 105 for 4 registers copies 8
                    // bytes from offset 13.
                    int responseOffset = 3 + (taskStartRegister - startRegister) * 2;
                    // A task outside the reply's range makes the whole split return null instead
                    // of partial results.
                    if (taskStartRegister < startRegister ||
                        responseOffset + taskCountRegister * 2 > unstuffedResponse.Length)
                        return null;

                    // Each per-task reply is rebuilt as address, function, byte count, data and a
                    // two-byte sum, 5 + 2n bytes; the byte-count field keeps only the low 8 bits
                    // of 2n.
                    data = new byte[5 + (taskCountRegister * 2)];

                    data[0] = unstuffedResponse[0];
                    data[1] = unstuffedResponse[1];
                    data[2] = (byte)(taskCountRegister * 2);

                    Array.Copy(unstuffedResponse,
                        responseOffset,
                        data, 3, taskCountRegister * 2);

                    // The sum covers everything before the final two bytes and is written into
                    // them, so each rebuilt reply carries its own sum.
                    byte[] crc = GetSum(ref data, 0, data.Length - 2);
                    Array.Copy(crc, 0, data, data.Length - crc.Length, crc.Length);

                    result.Add(new Tuple<EquipTask, byte[]>(task, data));
                }
            }
            else if (functionCode == 0x11)
            {
                // 0x11 replies are handed to every merged task unchanged.
                result = new List<Tuple<EquipTask, byte[]>>();
                foreach (EquipTask task in equipRequest.EquipTasks)
                {
                    result.Add(new Tuple<EquipTask, byte[]>(task, equipRequest.ResponseData));
                }
            }
            return result;
        }
        /// <summary>
        /// Одевание протокола на буффер
        /// </summary>
        /// <param name="buffer">Буффер</param>
        /// <returns></returns>
        public static byte[] Staff(byte[] buffer)
        {
            //Максимальный размер буфера увеличиваем в 2 раза и добавлем
            //начало и конец кадра
            byte[] resultBuffer = new byte[buffer.Length * 2 + 2];
            int j = 0;
            resultBuffer[j++] = 0x7E;

            // The delimiters 0x7E and 0x7F, the escape byte 0x7D and control bytes below 0x20
            // become 0x7D followed by the byte XOR 0x20; e.g. {0x01, 0x03} becomes 7E 7D 21 7D 23
            // 7F.
            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] == 0x7E)
                {
                    resultBuffer[j++] = 0x7D;
                    resultBuffer[j++] = 0x5E;
                }
                else if (buffer[i] == 0x7F)
                {
                    resultBuffer[j++] = 0x7D;
                    resultBuffer[j++] = 0x5F;
                }
                else if (buffer[i] == 0x7D)
                {
                    resultBuffer[j++] = 0x7D;
                    resultBuffer[j++] = 0x5D;
                }
                else if (buffer[i] < 0x20)
                {
                    resultBuffer[j++] = 0x7D;
                    resultBuffer[j++] = (byte)(buffer[i] ^ 0x20);
                }
                else
                {
                    resultBuffer[j++] = buffer[i];
                }
            }
            resultBuffer[j++] = 0x7F;
            // Trims the worst-case array to the bytes actually written.
            Array.Resize(ref resultBuffer, j);
            return resultBuffer;
        }
        /// <summary>
        /// Снятие одевание протоола с буффера
        /// </summary>
        /// <param name="frame">Буффер</param>
        /// <returns></returns>
        public static byte[] Unstaff(byte[] frame)
        {
            // Delegates to the overload with the frame's full length.
            return Unstaff(frame, frame.Length);
        }
        public static byte[] Unstaff(byte[] buffer, int lenght)
        {
            // Output can only shrink, so the input length bounds it; inputs shorter than three
            // bytes yield an empty array.
            byte[] resultBuffer = new byte[buffer.Length];
            int j = 0;
            //буфер начинается с 0x7E и заканчивается на 0x7F
            for (int i = 1; i < buffer.Length - 1; i++)
            {
                // The first and last bytes are skipped without being checked. After 0x7D, 0x5E,
                // 0x5F and 0x5D restore the delimiters and the escape, and other values up to 0x3F
                // are XORed with 0x20, reversing Staff; e.g. 7E 7D 21 7D 23 7F gives 01 03. A pair
                // with a larger value after 0x7D produces no output byte.
                if (buffer[i] == 0x7D)
                {
                    i++;
                    if (buffer[i] == 0x5E)
                    {
                        resultBuffer[j++] = 0x7E;
                    }
                    else if (buffer[i] == 0x5F)
                    {
                        resultBuffer[j++] = 0x7F;
                    }
                    else if (buffer[i] == 0x5D)
                    {
                        resultBuffer[j++] = 0x7D;
                    }
                    else if (buffer[i] <= 0x3F)
                    {
                        resultBuffer[j++] = (byte)(buffer[i] ^ 0x20);
                    }
                }
                else resultBuffer[j++] = buffer[i];
            }
            Array.Resize(ref resultBuffer, j);
            return resultBuffer;
        }
        public static bool IsModBusPPP(byte[] frame, int lenght)
        {
            // Only the first lenght bytes are checked, so a frame can be validated inside a larger
            // buffer; lenght must be at least 1 and at most frame.Length, or the copy and indexing
            // fail.
            byte[] frame2 = new byte[lenght];
            Array.Copy(frame, 0, frame2, 0, lenght);
            if (frame2[0] != 0x7E) return false;
            if (frame2[lenght - 1] != 0x7F) return false;
            // A fresh instance is created because CheckSum is an instance override.
            return new ModBusPPPProtocol().CheckSum(ref frame2);
        }
        public static bool IsModBusPPP(byte[] frame)
        {
            return IsModBusPPP(frame, frame.Length);
        }
    }
}
