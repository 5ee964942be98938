using System;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using Xunit;

namespace ObvaTo.Tests.Drivers
{
    public class DriverTests
    {
        private sealed class TestEquip : EquipBase
        {
            public TestEquip(Driver driver, EquipDef equipDef) : base(driver, equipDef, null) { }
        }

        private static byte[] WithCrc(params byte[] frame)
        {
            var crc = Protocols.ModBusRTU.GetSum(ref frame, 0, frame.Length);
            return frame.Concat(crc).ToArray();
        }

        /// <summary>
        /// The task of one parameter of a device at bus address 17.
        /// </summary>
        private static EquipTask TaskOf(Driver driver, ParamDef param)
        {
            var equip = new TestEquip(driver, new EquipDef { BusAddress = 17, EquipTypeCode = driver.EquipTypeInfo.Code });
            var task = new EquipTask(equip, param);
            equip.EquipTasks.Add(task);
            return task;
        }

        /// <summary>
        /// A task reading two holding registers from 0x0102: a float, or the value of the given SP3 format.
        /// </summary>
        private static EquipTask ReadTwoRegistersTask(Driver driver, int format = 0) => TaskOf(driver, new ParamDef
        {
            Format = format,
            FunctionNumber = ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER,
            ReadCode = 0x0102,
            DataType = (int)TypeCode.Single,
            MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
        });

        [Fact]
        public void DriverHelperPicksTheDriverAndProtocolOfTheDeviceType()
        {
            var escoR = DriverHelper.GetDriver(EquipTypeCodeEnum.Esco_R, null, null);
            Assert.IsType<Esco_R_Driver>(escoR);
            Assert.Same(Protocols.ModBusRTU, escoR.Protocol);
        }

        /// <summary>
        /// Every free type (both licence lists) gets a driver; the Pulsar IoT receiver is left out
        /// because the Pulsar drivers are not in the build, and the BitBus types are asked for their
        /// 485 protocol because the 232 one is not built (README, "Left out of the build").
        /// </summary>
        [Fact]
        public void DriverHelperReturnsADriverForEveryFreeTypeWithADriverInTheBuild()
        {
            var free = EquipTypeHelper.FreeEquipTypesV1.Union(EquipTypeHelper.FreeEquipTypesV2)
                .Where(code => code != EquipTypeCodeEnum.PulsarIoTReceiver);

            Assert.All(free, code => Assert.NotNull(DriverHelper.GetDriver(code,
                EquipTypeHelper.FindEquipType(code).Category == EquipTypeCategoryEnum.BitBus ? 1 : null, null)));
        }

        [Fact]
        public void Aspd051aWritesADecimalValueAsBcdDigits()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_ASPD051A, null, null);
            // format 200: the BCD number the driver also reads
            var task = TaskOf(driver, new ParamDef { Format = 200, ReadCode = 0x0010, DataType = (int)TypeCode.UInt32 });
            task.RequestType = RequestTypeEnum.Write;
            task.ValueWrite = "123";

            var request = driver.ProcessRequest(false);

            // function 16, register 0x0010, 2 registers, 4 bytes: "123" right-aligned as BCD 00 00 01 23
            Assert.Equal(WithCrc(17, 16, 0x00, 0x10, 0x00, 0x02, 4, 0x00, 0x00, 0x01, 0x23), request.RequestData);
        }

        [Fact]
        public void Vkt9ReadsAnArchiveRecordByIndexAndItsHeaderWithDc1()
        {
            byte[] Request(TableKey rowKey)
            {
                var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.VKT_9, null, null);
                TaskOf(driver, new ParamDef { FunctionNumber = 65, Format = 165, ReadCode = 3 }).RowKey = rowKey;
                return driver.ProcessRequest(false).RequestData;
            }

            var record = Request(new TableKey(0x0102));
            var header = Request(null);

            // address, function, archive code, 0, index (low byte first), 1, checksum
            Assert.Equal(new byte[] { 17, 65, 3, 0, 0x02, 0x01, 1 }, record.Take(7));
            Assert.Equal(new byte[] { 17, 0x11 }, header.Take(2));
            Assert.Equal(4, header.Length);
        }

        /// <summary>
        /// A version reply whose payload is shorter than the name and both version pairs: the
        /// missing version bytes read as zero.
        /// </summary>
        [Fact]
        public void TmkN90ReadsAShortVersionReplyWithZeroVersionBytes()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TMK_N90, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                Format = 17,
                ReadCode = 0,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            var request = driver.ProcessRequest(false);

            // a 6-byte payload: the name only
            request.ResponseData = WithCrc(17, request.RequestData[1], 6, (byte)'T', (byte)'M', (byte)'K', (byte)'0', (byte)'9', (byte)'0');
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("	TMK090 0.0 Ver 0.0	", task.Value);
        }

        /// <summary>
        /// The MasterFlow and TVK-01 version replies with a payload shorter than the name and the
        /// version bytes: the missing version bytes read as zero.
        /// </summary>
        [Fact]
        public void MasterFlowAndTvk01ReadAShortVersionReplyWithZeroVersionBytes()
        {
            foreach (var code in new[] { EquipTypeCodeEnum.MasterFlow_MF_Ix, EquipTypeCodeEnum.TVK_01 })
            {
                var driver = DriverHelper.GetDriver(code, null, null);
                var task = TaskOf(driver, new ParamDef
                {
                    Format = 17,
                    ReadCode = 1,
                    MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
                });
                var request = driver.ProcessRequest(false);

                // a 4-byte payload: the name only
                request.ResponseData = WithCrc(17, request.RequestData[1], 4, (byte)'T', (byte)'E', (byte)'S', (byte)'T');
                driver.ProcessResponse(request);

                Assert.Equal(ErrorEnum.Ok, task.Error);
                Assert.StartsWith("	0.0	", task.Value);
            }
        }

        /// <summary>
        /// A parameter whose measure unit is unknown ends with the unit error, not an exception.
        /// </summary>
        [Fact]
        public void Ursv31xReportsAParameterWithAnUnknownMeasureUnit()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_MR_URSV_311, null, null);
            var task = TaskOf(driver, new ParamDef { ReadCode = 4, DataType = (int)TypeCode.UInt16, MeasureUnitCode = -12345 });
            var request = driver.ProcessRequest(false);

            var reply = new byte[48];
            reply[0] = 0x01;
            reply[4] = 0x05;
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.MeasureUnitDetectError, task.Error);
        }

        /// <summary>
        /// Selected readings of the configuration reply: format 0x1D1 is byte 11, and each later
        /// format the next byte.
        /// </summary>
        [Fact]
        public void Vkt4ReadsTheSelectedReadingOfItsFormat()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.VKT_4, null, null);
            var task = TaskOf(driver, new ParamDef { ReadCode = 0x46, Format = 0x1D2 });
            var request = driver.ProcessRequest(false);

            // 0x10, address, code, length (high byte first), bytes 5..15 hold their own index,
            // checksum (sum of bytes 1 to it is 0), 0x16
            var reply = new byte[18];
            reply[0] = 0x10;
            reply[1] = 17;
            reply[4] = 11;
            for (var i = 5; i <= 15; i++)
                reply[i] = (byte)i;
            reply[16] = (byte)(0 - reply.Skip(1).Take(15).Sum(b => b));
            reply[17] = 0x16;
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t12", task.Value);
        }

        [Fact]
        public void Tv7ReadsADoubleWordWithTheLowWordFirst()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TV7, null, null);
            var task = ReadTwoRegistersTask(driver, format: 1);

            var request = driver.ProcessRequest(false);
            Assert.Equal(WithCrc(17, 3, 0x01, 0x02, 0x00, 0x02), request.RequestData);

            request.ResponseData = WithCrc(17, 3, 4, 0x00, 0x01, 0x00, 0x02);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t131073\t", task.Value);
        }

        /// <summary>
        /// An archive record is read while the meter's version is not known: the version is asked
        /// first with 0x11, and its reply leads to the record request 0x41.
        /// </summary>
        [Theory]
        [InlineData(EquipTypeCodeEnum.Galleza_IVK_102P)]
        [InlineData(EquipTypeCodeEnum.GallezaTER)]
        public void GallezaArchiveReadAsksTheVersionFirstAndThenTheRecord(EquipTypeCodeEnum code)
        {
            var driver = DriverHelper.GetDriver(code, null, null);
            var task = TaskOf(driver, new ParamDef { Format = 15, ReadCode = 1 });
            task.RowKey = new TableKey(new DateTime(2024, 1, 10, 12, 0, 0));

            var request = driver.ProcessRequest(false);
            Assert.Equal(0x11, request.RequestData[1]);

            // function 0x11, length, the version text ending in two zero bytes
            var version = System.Text.Encoding.ASCII.GetBytes("45.10.02.03");
            request.ResponseData = WithCrc(new byte[] { 17, 0x11, (byte)(version.Length + 2) }.Concat(version).Concat(new byte[] { 0, 0 }).ToArray());
            driver.ProcessResponse(request);

            Assert.NotNull(task.RequestData);
            Assert.Equal(new byte[] { 17, 0x41, 0x00, 0x01 }, task.RequestData.Take(4));
        }

        /// <summary>
        /// Format 1 and 3 values are written low register first, each register high byte first,
        /// the order format 1 is read in; a float goes out as its IEEE bits.
        /// </summary>
        [Theory]
        [InlineData(1, "131073", new byte[] { 0x00, 0x01, 0x00, 0x02 })]
        [InlineData(3, "1.5", new byte[] { 0x00, 0x00, 0x3F, 0xC0 })]
        public void Tv7WritesADoubleWordWithTheLowWordFirst(int format, string value, byte[] data)
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TV7, null, null);
            var task = ReadTwoRegistersTask(driver, format);
            task.RequestType = RequestTypeEnum.Write;
            task.ValueWrite = value;

            var request = driver.ProcessRequest(false);

            // function 16, register 0x0102, 2 registers, 4 bytes
            Assert.Equal(WithCrc(new byte[] { 17, 16, 0x01, 0x02, 0x00, 0x02, 4 }.Concat(data).ToArray()), request.RequestData);
        }

        [Fact]
        public void ModbusRtuDriverBuildsTheReadFrameAndParsesTheReply()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_ASVD_010, null, null);
            Assert.IsAssignableFrom<GallezaModBusRTUDriver>(driver);
            var task = ReadTwoRegistersTask(driver);

            var request = driver.ProcessRequest(false);

            // address, function 3, register 0x0102, 2 registers, CRC16 (low byte first)
            Assert.Equal(WithCrc(17, 3, 0x01, 0x02, 0x00, 0x02), request.RequestData);

            // 12.5f = 0x41480000, sent high word first
            request.ResponseData = WithCrc(17, 3, 4, 0x41, 0x48, 0x00, 0x00);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t12.5\t", task.Value);
        }

        [Fact]
        public void ModbusRtuReplyWithABadChecksumIsNotTaken()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_ASVD_010, null, null);
            var task = ReadTwoRegistersTask(driver);
            var request = driver.ProcessRequest(false);

            var reply = WithCrc(17, 3, 4, 0x41, 0x48, 0x00, 0x00);
            reply[reply.Length - 1] ^= 0xFF;
            request.ResponseData = reply;
            var result = driver.ProcessResponse(request);

            // The request is sent again; the task gets no value.
            Assert.False(result.IsComplete);
            Assert.Same(request, result.EquipRequest);
            Assert.Null(task.Value);
        }

        /// <summary>
        /// An integer parameter with algorithm 20 is written: the text value is parsed as a float and
        /// the reverse algorithm turns it into the integer sent in the function 16 request.
        /// </summary>
        [Fact]
        public void EscoRWritesAnIntegerWithAlgorithm20()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Esco_R, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                FunctionNumber = 16,
                ReadCode = 0x0010,
                DataType = (int)TypeCode.UInt32,
                AlgorithmCode = 20,
            });
            task.RequestType = RequestTypeEnum.Write;
            task.ValueWrite = "5";

            var request = driver.ProcessRequest(false);

            Assert.NotNull(request);
            // address, function 16, register 0x0010, 2 registers, 4 bytes
            Assert.Equal(new byte[] { 17, 16, 0x00, 0x10, 0x00, 0x02, 4 }, request.RequestData.Take(7));
        }

        [Fact]
        public void ModbusTcpDriverWrapsTheFrameInAnMbapHeaderAndReadsTheReply()
        {
            // TSRV-024M New (a Galleza Modbus type) defines protocol 2 as Modbus TCP
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TSRV_024M_New, 2, null);
            Assert.IsType<GallezaModBusTCPDriver>(driver);
            var task = ReadTwoRegistersTask(driver);

            var request = driver.ProcessRequest(false);

            // transaction 0, protocol 0, length 6, unit 17, function 3, register, count; no CRC
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 6, 17, 3, 0x01, 0x02, 0x00, 0x02 }, request.RequestData);

            request.ResponseData = new byte[] { 0, 0, 0, 0, 0, 7, 17, 3, 4, 0x41, 0x48, 0x00, 0x00 };
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t12.5\t", task.Value);
        }

        /// <summary>
        /// Two register reads over Modbus PPP are merged into one request and the merged reply is
        /// split back: the request is a whole PPP frame, each task gets its own registers.
        /// </summary>
        [Fact]
        public void ModbusPppMergedReadIsFramedAndSplitBackPerTask()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_ASVD_010, null, null);
            var first = ReadTwoRegistersTask(driver);
            var second = ReadTwoRegistersTask(driver);
            first.RequestData = ModBusPPPProtocol.Staff(WithCrc(17, 3, 0x01, 0x02, 0x00, 0x02));
            second.RequestData = ModBusPPPProtocol.Staff(WithCrc(17, 3, 0x01, 0x04, 0x00, 0x02));

            var merged = Protocols.ModBusPPP.Merge(first, new[] { first, second }.ToList(), driver.EquipTypeInfo);

            // registers 0x0102..0x0105 in one frame
            Assert.Equal(ModBusPPPProtocol.Staff(WithCrc(17, 3, 0x01, 0x02, 0x00, 0x04)), merged.RequestData);

            merged.ResponseData = ModBusPPPProtocol.Staff(WithCrc(17, 3, 8, 0x41, 0x48, 0x00, 0x00, 0x42, 0x48, 0x00, 0x00));
            var split = Protocols.ModBusPPP.Separate(merged, driver.EquipTypeInfo);

            Assert.Equal(2, split.Count);
            Assert.Equal(WithCrc(17, 3, 4, 0x41, 0x48, 0x00, 0x00), split.Single(c => c.Item1 == first).Item2);
            Assert.Equal(WithCrc(17, 3, 4, 0x42, 0x48, 0x00, 0x00), split.Single(c => c.Item1 == second).Item2);
        }

        /// <summary>
        /// A MicontBus ASCII frame with an odd number of body characters is not a response; the
        /// search goes on without an exception.
        /// </summary>
        [Fact]
        public void MicontBusAsciiFrameWithAnOddBodyIsNotTaken()
        {
            // ':', five body characters, CR LF
            var stream = new System.IO.MemoryStream();
            stream.Write(new byte[] { 0x3a, 0x51, 0x41, 0x50, 0x43, 0x51, 0x0D, 0x0A });
            EquipRequest request = null;

            var info = new MicontBusASCIIProtocol().FindResponse(ref stream, ref request);

            Assert.Null(info.ResponseLink);
        }

        /// <summary>
        /// A Mirt reply followed by the first bytes of the next one is taken up to its own length.
        /// </summary>
        [Fact]
        public void MirtReplyEndsAtItsLength()
        {
            // 0x73 0x55, control byte with 2 data bytes: 15 + 2 = 17 bytes, then 3 more bytes
            var frame = new byte[] { 0x73, 0x55, 0x22, 0, 1, 0, 0xFF, 0xFF, 1, 0, 0, 0, 0, 5, 6, 0, 0x55 };
            var stream = new System.IO.MemoryStream();
            stream.Write(frame);
            stream.Write(new byte[] { 0x73, 0x55, 0x20 });
            EquipRequest request = null;

            var info = new MirtProtocol().FindResponse(ref stream, ref request);

            Assert.Equal(17, info.ReviewedBytes);
            Assert.Equal(17, info.ResponseLink.Count);
        }

        /// <summary>
        /// Read code 46 is a 32-bit status word; one with its highest bit set still gives its bits.
        /// </summary>
        [Fact]
        public void StreamluxSld850ReadsTheBitsOfAStatusWordWithTheHighestBitSet()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.STREAMLUX_SLD_850, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                FunctionNumber = ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER,
                ReadCode = 46,
                RawDataType = (int)TypeCode.UInt16,
                RawDataOffset = 0,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            var request = driver.ProcessRequest(false);

            // status word 0x80000005: bits 0..1 (mask 3 at offset 0) hold 1
            request.ResponseData = WithCrc(17, 3, 4, 0x80, 0x00, 0x00, 0x05);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t1\t", task.Value);
        }

        /// <summary>
        /// A register written with scaling algorithm 1 (x100) keeps the fraction of the entered
        /// value, and a value that does not parse is refused instead of being written as 0.
        /// </summary>
        [Fact]
        public void Vkt9WritesAScaledRegisterWithItsFractionAndRefusesABadValue()
        {
            EquipTask WriteTask(string value)
            {
                var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.VKT_9, null, null);
                var task = TaskOf(driver, new ParamDef
                {
                    Format = 3,
                    WriteCode = 0x0010,
                    DataType = (int)TypeCode.UInt16,
                    AlgorithmCode = 1,
                });
                task.RequestType = RequestTypeEnum.Write;
                task.ValueWrite = value;
                driver.ProcessRequest(false);
                return task;
            }

            var written = WriteTask("12.34");
            // function 6, register 0x0010, value 1234 = 0x04D2
            Assert.Equal(WithCrc(17, 6, 0x00, 0x10, 0x04, 0xD2), written.RequestData);

            var refused = WriteTask("abc");
            Assert.Equal(ErrorEnum.ErrorWrite_BadValue, refused.Error);
        }

        /// <summary>
        /// A TEM reply followed by further bytes in the stream is taken at its own length; the
        /// further bytes stay for the next reply.
        /// </summary>
        [Fact]
        public void TemProtocolsTakeAReplyAtItsLengthAndKeepTheBytesAfterIt()
        {
            foreach (Protocol protocol in new Protocol[] { Protocols.TemTesmart, Protocols.Tem104 })
            {
                // 0xAA, address 5 and its complement, two bytes, length 2, data 0x12 0x34, checksum
                var frame = new byte[] { 0xAA, 0x05, 0xFA, 0x0F, 0x01, 0x02, 0x12, 0x34, 0x00 };
                frame[8] = protocol.GetSum(ref frame, 0, 8)[0];
                var stream = new System.IO.MemoryStream();
                stream.Write(frame, 0, frame.Length);
                stream.Write(new byte[] { 0xAA, 0x05 }, 0, 2);
                EquipRequest request = null;

                var reply = protocol.GetResponse(ref stream, ref request);

                Assert.Equal(frame, reply);
                Assert.True(protocol.CheckData(ref reply));
                Assert.True(protocol.CheckSum(ref reply));
                Assert.Equal(new byte[] { 0xAA, 0x05 }, stream.ToArray());
            }
        }

        /// <summary>
        /// A current parameter read whose measure unit is unknown ends with the unit error, not as a
        /// success with no value.
        /// </summary>
        [Fact]
        public void M4ReportsACurrentParameterWithAnUnknownMeasureUnit()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.SPT941, null, null);
            // format 12: one byte from 0x0100; stage 1 is the read after the identity exchange
            var task = TaskOf(driver, new ParamDef { ParamNumber = 1001, Format = 12, ReadCode = 0x0100, AlgorithmCode = 1, MeasureUnitCode = -12345 });
            task.Stage = 1;
            var request = driver.ProcessRequest(false);

            // 0x10, address, echo of 0x52, the byte 5, checksum, 0x16
            var reply = new byte[] { 0x10, 17, 0x52, 5, 0, 0x16 };
            reply[4] = Protocols.M4Data.GetSum(ref reply, 1, 3)[0];
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Err105, task.Error);
        }

        /// <summary>
        /// A three-byte integer (format 12, width 3) is read little-endian and unsigned: 0x50, 0xC3, 0x00 is 50000.
        /// </summary>
        [Fact]
        public void M4ReadsAThreeByteIntegerWithTheHighBitOfItsLowWordSet()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.SPT941, null, null);
            var task = TaskOf(driver, new ParamDef { ParamNumber = 1001, Format = 12, ReadCode = 0x0100, AlgorithmCode = 3, MeasureUnitCode = (int)MeasureUnitTypeEnum.MeterCubic });
            task.Stage = 1;
            var request = driver.ProcessRequest(false);

            // 0x10, address, echo of 0x52, the three bytes, checksum, 0x16
            var reply = new byte[] { 0x10, 17, 0x52, 0x50, 0xC3, 0x00, 0, 0x16 };
            reply[6] = Protocols.M4Data.GetSum(ref reply, 1, 5)[0];
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t50000\t", task.Value);
        }

        /// <summary>
        /// A three-byte integer field of an archive record (SPT941.11's status НС) is read the same way:
        /// 0x00, 0x80, 0x01 is 0x018000 = 98304.
        /// </summary>
        [Fact]
        public void M4ReadsAThreeByteArchiveFieldWithTheHighBitOfItsLowWordSet()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.SPT941_11, null, null);
            // the hourly archive 39252; stage 1 is the record read after the identity exchange
            var task = TaskOf(driver, new ParamDef { Id = 39252, ParamNumber = 1500 });
            task.RowKey = new TableKey(new DateTime(2024, 3, 5, 14, 0, 0));
            task.Stage = 1;
            var request = driver.ProcessRequest(false);

            // 0x10, address, echo of the command, НС (3 bytes), СП, 10 floats, checksum, 0x16
            var reply = new byte[3 + 44 + 2];
            reply[0] = 0x10;
            reply[1] = 17;
            reply[2] = request.RequestData[2];
            reply[3] = 0x00;
            reply[4] = 0x80;
            reply[5] = 0x01;
            reply[^1] = 0x16;
            reply[^2] = Protocols.M4Data.GetSum(ref reply, 1, reply.Length - 3)[0];
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.Equal("98304", task.Value.Split('\f')[1].TrimStart('\t'));
        }

        /// <summary>
        /// A read code that format 4 does not know is refused; no request is sent for it.
        /// </summary>
        [Fact]
        public void Mercury2xxRefusesAnUnknownReadCode()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Mercury230, null, null);
            // stage 1 is the read after the login
            var task = TaskOf(driver, new ParamDef { Format = 4, ReadCode = 1 });
            task.Stage = 1;

            Assert.Null(driver.ProcessRequest(false));
            Assert.Equal(ErrorEnum.RequestCodeIsInvalid, task.Error);
        }

        /// <summary>
        /// A format 4 reading whose measure unit is unknown ends with the setup error, not as a
        /// success with no value.
        /// </summary>
        [Fact]
        public void Mercury2xxReportsAReadingWithAnUnknownMeasureUnit()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Mercury230, null, null);
            var task = TaskOf(driver, new ParamDef { Format = 4, ReadCode = 0xAB1A, MeasureUnitCode = -12345 });
            task.Stage = 1;
            var request = driver.ProcessRequest(false);

            request.ResponseData = WithCrc(17, 5);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Mercury2xx_SetupMismatch, task.Error);
        }

        /// <summary>
        /// The device time is asked for and read from bytes 6..9 of the reply (year - 1900, month,
        /// day, hour).
        /// </summary>
        [Fact]
        public void Sku01ReadsTheDeviceTime()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.SKU_01, null, null);
            var task = TaskOf(driver, new ParamDef { FunctionNumber = 0x21, Format = 100, ReadCode = 6, DataType = (int)TypeCode.DateTime });
            var request = driver.ProcessRequest(false);
            Assert.Equal(0x21, request.RequestData[29]);

            // header, time bytes, three checksum bytes, 0x16
            var reply = new byte[] { 0x68, 0, 14, 0x68, 0, 0, 124, 3, 15, 10, 0, 0, 0, 0x16 };
            Protocols.Sku01.GetSum(ref reply, 0, 13).CopyTo(reply, 10);
            request.ResponseData = reply;
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t15.03.2024 10:00:00", task.Value);
        }

        /// <summary>
        /// The first request of a daily archive read asks for the archive structure with function
        /// 0x28.
        /// </summary>
        [Fact]
        public void Sku01AsksForTheDailyArchiveStructureFirst()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.SKU_01, null, null);
            // table 118124 is the daily archive
            TaskOf(driver, new ParamDef { Id = 118124, Format = SKU01Driver.FORMAT_ARCHIVE, FunctionNumber = 0x21 });

            var request = driver.ProcessRequest(false);

            Assert.Equal(0x28, request.RequestData[29]);
        }

        /// <summary>
        /// A current parameter is asked for with command 0x0C 0x01 0x03, its address and its size.
        /// </summary>
        [Fact]
        public void Tem104MAsksForACurrentParameter()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TEM104M, null, null);
            TaskOf(driver, new ParamDef { Format = Tem104MDriver.FORMAT_CURRENTPARAMETERS, ReadCode = 0x0102, DataType = (int)TypeCode.Single });

            var request = driver.ProcessRequest(false);

            Assert.Equal(new byte[] { 0x55, 17, 0xFF - 17, 0x0C, 0x01, 0x03, 0x01, 0x02, 4 }, request.RequestData.Take(9));
        }

        /// <summary>
        /// A Piterflow reading of a holding register is taken from the reply (0x0102 = 258).
        /// </summary>
        [Fact]
        public void PiterflowReadsARegister()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Piterflow_RS, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                FunctionNumber = 3,
                ReadCode = 0x0102,
                DataType = (int)TypeCode.UInt16,
                RawDataType = (int)TypeCode.UInt16,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            var request = driver.ProcessRequest(false);

            request.ResponseData = WithCrc(17, 3, 2, 0x01, 0x02);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t258\t", task.Value);
        }

        /// <summary>
        /// The record read at the found address comes back erased (0xFF) for the first row: that row
        /// has no data, and the next row is searched anew and read.
        /// </summary>
        [Fact]
        public void Rt05ReadsTheNextArchiveRowAfterARecordWhoseTimeDoesNotMatch()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.RT_05, null, null);
            var task = TaskOf(driver, new ParamDef { Id = 231131, FunctionNumber = 0x41, ArrayFormat = 63, ArrayCode = 1, ParamNumber = 1500 });
            task.Range = new RangeDef(new DateTime(2024, 1, 10, 11, 0, 0), new DateTime(2024, 1, 10, 12, 0, 0));

            var request = driver.ProcessRequest(false);
            for (int i = 0; i < 20 && request != null; i++)
            {
                var data = request.RequestData;
                // slot 11 (address 352) holds 12:00 and slot 10 holds 11:00; the write pointer is slot 12
                byte[] payload = data[3] == 0x0F && data[4] == 0x01 ? new byte[] { 0, 0, 0x01, 0x80 }
                    : data[3] == 0x0F ? new byte[] { data[10] == 0x60 ? (byte)0x12 : (byte)0x11, 0x10, 0x01, 0x24 }
                    : data[3] == 12 ? (data[9] == 0x60 ? Enumerable.Repeat((byte)0xFF, 32) : new byte[] { 0x11, 0x10, 0x01, 0x24 }.Concat(new byte[28])).ToArray()
                    : new byte[0];
                var reply = new byte[] { 0xAA, 17, 238, data[3], data[4], (byte)payload.Length }.Concat(payload).Concat(new byte[1]).ToArray();
                reply[reply.Length - 1] = Protocols.TemTesmart.GetSum(ref reply, 0, reply.Length - 1)[0];
                request.ResponseData = reply;
                request = driver.ProcessResponse(request).EquipRequest;
            }

            Assert.Equal(2, task.Rows.Count);
            // the record's time alone, as the table has no other field
            Assert.Equal("\t10.01.2024 11:00:00\f", task.Rows[1].Value);
        }

        private static byte Bcd(int value) => (byte)(value / 10 * 16 + value % 10);

        /// <summary>
        /// A full hourly ring of 864 records, next write at slot 100, with three hours missing
        /// between the second and third youngest records and two between the tenth and eleventh:
        /// the gap-corrected first guess lands two records younger than the request, and the record
        /// between it and the requested one does not decode. The search steps over that record and
        /// finds the requested one.
        /// </summary>
        [Fact]
        public void ArchiveFinderStepsOverAnUnreadableRecordWhileSearchingOlderRecords()
        {
            var young = new DateTime(2024, 1, 10, 12, 0, 0);
            var task = TaskOf(DriverHelper.GetDriver(EquipTypeCodeEnum.RT_05, null, null), new ParamDef { ParamNumber = 1500 });
            task.RowKey = new TableKey(young.AddHours(-8));
            var finder = new TemTesmart_ADAF(task, 32);
            byte[] Record(int back)
            {
                var time = young.AddHours(-(back + (back >= 2 ? 3 : 0) + (back >= 10 ? 2 : 0)));
                return back == 4 ? new byte[] { 0x00, 0x32, 0x01, 0x24 } // day 32
                    : new[] { Bcd(time.Hour), Bcd(time.Day), Bcd(time.Month), Bcd(time.Year % 100) };
            }

            for (int i = 0; i < 20 && finder.HaveRequests(); i++)
            {
                var request = new System.Collections.Generic.List<byte>();
                Assert.True(finder.FillNextRequest(request));
                // the write pointer is slot 100 (0x0C80), most significant byte first; slot 99 is the youngest
                var payload = request[1] == 0x01 ? new byte[] { 0, 0, 0x0C, 0x80 }
                    : Record((99 - ((request[6] << 8) | request[7]) / 32 + 864) % 864);
                finder.ResponseAnswer(new ProcessResponseData(task, new byte[] { 0, 0, 0, 0, 0, 4 }.Concat(payload).ToArray()));
            }

            Assert.False(finder.IsEmptyAddress());
            Assert.Equal(94 * 32, finder.GetAddress());
        }

        /// <summary>
        /// A float write of a parameter 1016 to 1024 first writes zero to its write register, then
        /// the value to its read register; each echo is checked against the register of its stage.
        /// </summary>
        [Theory]
        [InlineData(EquipTypeCodeEnum.TSRV_024)]
        [InlineData(EquipTypeCodeEnum.TSRV_024M)]
        [InlineData(EquipTypeCodeEnum.TSRV_025)]
        public void TsrvCounterWriteZeroesTheWriteRegisterThenWritesTheValueAndTakesBothEchoes(EquipTypeCodeEnum code)
        {
            var driver = DriverHelper.GetDriver(code, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                Format = 3,
                ParamNumber = 1016,
                ReadCode = 0x0102,
                WriteCode = 0x0202,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            // a write: the SP3 manager hands the reply to the driver as a write reply and builds
            // the next stage as a write
            task.RequestType = RequestTypeEnum.Write;
            task.ValueWrite = "1.5";

            var request = driver.ProcessRequest(false);
            Assert.Equal(WithCrc(17, 16, 0x02, 0x02, 0x00, 0x02, 4, 0, 0, 0, 0), request.RequestData);
            // the echo: function 16, the register, 2 registers
            request.ResponseData = WithCrc(17, 16, 0x02, 0x02, 0x00, 0x02);
            var next = driver.ProcessResponse(request).EquipRequest;

            Assert.Equal(WithCrc(17, 16, 0x01, 0x02, 0x00, 0x02, 4, 0x3F, 0xC0, 0x00, 0x00), next.RequestData);
            next.ResponseData = WithCrc(17, 16, 0x01, 0x02, 0x00, 0x02);
            driver.ProcessResponse(next);
            Assert.Equal(ErrorEnum.Ok, task.Error);
        }

        /// <summary>
        /// A value of a unit-selectable parameter is written in the unit the driver reads it in:
        /// RBP flow (1021) in m3/s and volume (1006) in m3, TSRV-025 heat (1002) in Gcal, TSRV-024
        /// and TSRV-024M pressure (1001) in MPa and flow (1002) in m3/h, TSRV-024 power (1005) in
        /// Gcal/h, TER volume (1003) in m3, IVK-101 flow (1002) in m3/h.
        /// </summary>
        [Theory]
        [InlineData(EquipTypeCodeEnum.GallezaRbp, 1021, MeasureUnitTypeEnum.MeterCubicHour, "3600")]
        [InlineData(EquipTypeCodeEnum.GallezaRbp, 1006, MeasureUnitTypeEnum.Liter, "1000")]
        [InlineData(EquipTypeCodeEnum.TSRV_025, 1002, MeasureUnitTypeEnum.GigaJoule, "4.1868")]
        [InlineData(EquipTypeCodeEnum.TSRV_024, 1001, MeasureUnitTypeEnum.Bar, "10")]
        [InlineData(EquipTypeCodeEnum.TSRV_024, 1002, MeasureUnitTypeEnum.LiterHour, "1000")]
        [InlineData(EquipTypeCodeEnum.TSRV_024, 1005, MeasureUnitTypeEnum.MegaCaloriePerHour, "1000")]
        [InlineData(EquipTypeCodeEnum.TSRV_024M, 1001, MeasureUnitTypeEnum.Bar, "10")]
        [InlineData(EquipTypeCodeEnum.TSRV_024M, 1002, MeasureUnitTypeEnum.LiterHour, "1000")]
        [InlineData(EquipTypeCodeEnum.GallezaTER, 1003, MeasureUnitTypeEnum.Liter, "1000")]
        [InlineData(EquipTypeCodeEnum.Galleza_IVK_101, 1002, MeasureUnitTypeEnum.LiterHour, "1000")]
        public void SelectableUnitValuesAreWrittenInTheUnitTheyAreReadIn(EquipTypeCodeEnum code, int param, MeasureUnitTypeEnum unit, string value)
        {
            var driver = DriverHelper.GetDriver(code, null, null);
            var task = TaskOf(driver, new ParamDef { Format = 3, ParamNumber = param, ReadCode = 0x0102 });
            task.MeasureUnit = MeasureUnitHelper.MeasureUnits[unit];
            task.RequestType = RequestTypeEnum.Write;
            task.ValueWrite = value;

            var request = driver.ProcessRequest(false);

            // function 16, register 0x0102, 2 registers, 4 bytes: 1.0f
            Assert.Equal(WithCrc(17, 16, 0x01, 0x02, 0x00, 0x02, 4, 0x3F, 0x80, 0x00, 0x00), request.RequestData);
        }

        /// <summary>
        /// Galleza Control reads the device name (format 13, function 0x11) as the text after the
        /// byte count, up to the first zero byte.
        /// </summary>
        [Fact]
        public void GallezaControlReadsTheDeviceNameOfFormat13()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.GallezaControl, null, null);
            var task = TaskOf(driver, new ParamDef { Format = 13, MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First() });
            var request = driver.ProcessRequest(false);
            Assert.Equal(WithCrc(17, 0x11), request.RequestData);

            request.ResponseData = WithCrc(17, 0x11, 5, (byte)'G', (byte)'C', (byte)'1', 0, 0);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\tGC1\t", task.Value);
        }

        /// <summary>
        /// Heat (parameter 1002) comes from the device in Gcal; with MWh chosen as the node's
        /// energy unit it is shown times 1.163.
        /// </summary>
        [Fact]
        public void Tsrv025ShowsHeatInMegawattHours()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TSRV_025, null, null);
            // unit code 36: the unit chosen in the node's settings
            var task = TaskOf(driver, new ParamDef { Format = 3, ParamNumber = 1002, ReadCode = 0x0102, MeasureUnitCode = 36 });
            task.Equip.EquipDef.Settings.Units1 = 3;
            var request = driver.ProcessRequest(false);

            // 10.0f Gcal
            request.ResponseData = WithCrc(17, 3, 4, 0x41, 0x20, 0x00, 0x00);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t11.630\t", task.Value);
        }

        /// <summary>
        /// TST-1M flow (format 305) with the channel's unit setting 0 is read in m3/h, as settings
        /// 5 and 13 give l/h and t/h; the volume of setting 0 is in m3.
        /// </summary>
        [Theory]
        [InlineData(305, "м3/ч")]
        [InlineData(306, "м3")]
        public void Tst1mReadsUnitSetting0InCubicMeters(int format, string unit)
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.TST_1M, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                Format = format, FunctionNumber = 1, ChannelNumber = 1, RawDataOffset = 8,
                RawDataType = (int)TypeCode.Int32, MeasureUnitCode = 36,
            });
            // UnitCode1: the decimal exponent of channel 1; UnitCode24: its unit
            task.Equip.EquipDef.Settings["UnitCode1"] = "3";
            task.Equip.EquipDef.Settings["UnitCode24"] = "0";
            var request = driver.ProcessRequest(false);

            // 0xFF, 0, 0, address 17, 7 bytes follow: 0, function 1, 12345 low byte first, the sum
            var reply = new byte[] { 0xFF, 0, 0, 17, 0, 7, 0, 1, 0x39, 0x30, 0, 0 };
            request.ResponseData = reply.Append((byte)reply.Sum(b => b)).ToArray();
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.Equal("\t12.345\t" + unit + "\f", task.Value);
        }

        /// <summary>
        /// An adapter file (.asdp) whose first telegram is of an unknown device type (a version no
        /// TSRK type is known by): the type is recorded as unknown and the TSRK telegram after it
        /// is still read, here as far as the licence, which is missing.
        /// </summary>
        [Fact]
        public void AdapterFileReadsTheTelegramsAfterOneOfAnUnknownType()
        {
            // manufacturer 52890 (bytes reversed), ident number, version, type TSRK (water)
            System.Xml.Linq.XElement Response(byte version) => new("Response",
                new System.Xml.Linq.XElement("TimeReceived", "15.03.2024 12:30:45.0000000 UTC+03:00"),
                new System.Xml.Linq.XElement("Ident", HexString.FromBytes(new byte[] { 0xCE, 0x9A, 0x78, 0x56, 0x34, 0x12, version, (byte)Project_WMBus.wMBusModule.DeviceTypeCode.TSRK_Water })),
                new System.Xml.Linq.XElement("Data", ""));
            var xml = new System.Xml.Linq.XElement("Asdp", new System.Xml.Linq.XElement("Responses", Response(0x01), Response(0x23)));
            using var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml.ToString()));
            var file = AdapterHelper.GetAdapterFile("E1+A1.asdp");

            Assert.Equal(ErrorEnum.Ok, file.Load(null, null, null, stream));
            Assert.Equal(new[] { ErrorEnum.WirelessUnknownDriveType, ErrorEnum.EquipTypeNotAvalable },
                file.Equips.Select(equip => Assert.Single(equip.ArchiveTables).Error));
        }

        /// <summary>
        /// Format 102 joins the 32-bit field of bytes 0-3 with the one of bytes 8-11 times 10^9 in
        /// 64 bits: 5 and 3 give 3000000005.
        /// </summary>
        [Fact]
        public void BelugaJoinsTheFieldsOfFormat102WithoutOverflow()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Beluga_Segnetics, null, null);
            var task = TaskOf(driver, new ParamDef
            {
                Format = 102,
                FunctionNumber = ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER,
                ReadCode = 0x0102,
                DataType = (int)TypeCode.Int64,
                ChannelCode = 1,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            var request = driver.ProcessRequest(false);

            // 6 registers, each field high byte first
            request.ResponseData = WithCrc(17, 3, 12, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 3);
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t3000000005\t", task.Value);
        }

        /// <summary>
        /// A day archive row of one pipe (parameter 1501) is the record of the day before, dated a
        /// day later: the reply, which no step marks with an error, gives the row, and its key is
        /// that date (15 January 10:00), the time the row itself holds, not the start of the
        /// requested day.
        /// </summary>
        [Fact]
        public void IrvisKeysAnArchiveRowByTheDateItHolds()
        {
            var driver = new IrvisDriver(EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Irvis_RS_4));
            var task = TaskOf(driver, new ParamDef { Id = 157051, Format = IrvisDriver.FORMAT_ARCHIVE, ArrayCode = 1, ArrayFormat = 63, RawDataSize = 1, ChannelNumber = 1, ParamNumber = 1501 });
            task.Equip.EquipDef.Password = "0000";
            task.Equip.EquipDef.Settings.Units2 = 1;
            var day = ArchiveTimeSpan.FromDays(0, 0, 1);
            task.Span = day;
            task.RowKey = new TableKey(new DateTime(2024, 1, 15));
            task.TimeStampRow = new ArchiveTimeStamp(day, new DateTime(2024, 1, 15));
            task.IsParseOnly = true;
            // the record read before: minute, hour, day, month, year, then its values
            var tag = new IrvisTagInfo(0);
            var recorded = new DateTime(2024, 1, 14, 10, 0, 0);
            tag.ArchiveResponsesDictionary.Add(new ArchiveTimeStamp(day, recorded), Tuple.Create((DateTime?)recorded, new byte[] { 0, 10, 14, 1, 24 }.Concat(new byte[28]).ToArray()));
            task.Tag = new[] { tag };
            var request = driver.ProcessRequest(false);

            // function 0x46, no further records
            request.ResponseData = WithCrc(17, 0x46, 0, 0, 0, 0);
            driver.ProcessResponse(request);

            var row = Assert.Single(task.Rows);
            Assert.StartsWith("\t15.01.2024 10:00:00\f", row.Value);
            Assert.Equal(new TableKey(new DateTime(2024, 1, 15, 10, 0, 0)), row.Key);
        }
    }
}
