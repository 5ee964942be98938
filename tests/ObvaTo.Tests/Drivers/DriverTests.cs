using System;
using System.Linq;
using GsmComm.PduConverter;
using GsmComm.PduConverter.SmartMessaging;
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
        /// A task reading one float (two holding registers from 0x0102) from bus address 17.
        /// </summary>
        private static (TestEquip equip, EquipTask task) ReadFloatTask(Driver driver)
        {
            var equip = new TestEquip(driver, new EquipDef { BusAddress = 17, EquipTypeCode = driver.EquipTypeInfo.Code });
            var task = new EquipTask(equip, new ParamDef
            {
                FunctionNumber = ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER,
                ReadCode = 0x0102,
                DataType = (int)TypeCode.Single,
                MeasureUnitCode = (int)MeasureUnitHelper.MeasureUnits.Keys.First(),
            });
            equip.EquipTasks.Add(task);
            return (equip, task);
        }

        [Fact]
        public void DriverHelperPicksTheDriverAndProtocolOfTheDeviceType()
        {
            var escoR = DriverHelper.GetDriver(EquipTypeCodeEnum.Esco_R, null, null);
            Assert.IsType<Esco_R_Driver>(escoR);
            Assert.Same(Protocols.ModBusRTU, escoR.Protocol);
        }

        [Fact]
        public void ModbusRtuDriverBuildsTheReadFrameAndParsesTheReply()
        {
            var driver = DriverHelper.GetDriver(EquipTypeCodeEnum.Galleza_ASVD_010, null, null);
            Assert.IsAssignableFrom<GallezaModBusRTUDriver>(driver);
            var (_, task) = ReadFloatTask(driver);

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
            var (_, task) = ReadFloatTask(driver);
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
        /// No registered device type reaches a Modbus TCP driver while the UVP-280 driver is out of the
        /// build (see ObvaTo.Drivers.csproj), so the generic one is built here as DriverHelper builds it.
        /// </summary>
        [Fact]
        public void ModbusTcpDriverWrapsTheFrameInAnMbapHeaderAndReadsTheReply()
        {
            var driver = new GallezaModBusTCPDriver(EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Galleza_ASVD_010), Protocols.ModBusTCP);
            var (_, task) = ReadFloatTask(driver);

            var request = driver.ProcessRequest(false);

            // transaction 0, protocol 0, length 6, unit 17, function 3, register, count; no CRC
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 6, 17, 3, 0x01, 0x02, 0x00, 0x02 }, request.RequestData);

            request.ResponseData = new byte[] { 0, 0, 0, 0, 0, 7, 17, 3, 4, 0x41, 0x48, 0x00, 0x00 };
            driver.ProcessResponse(request);

            Assert.Equal(ErrorEnum.Ok, task.Error);
            Assert.StartsWith("\t12.5\t", task.Value);
        }

        [Fact]
        public void ModemDriverDecodesTheSmsPdusItSends()
        {
            var text = "Показания: " + new string('7', 80);
            var parts = SmartMessageFactory.CreateConcatTextMessage(text, true, "+79001234567");
            var modem = new ModemDriver();

            var decoded = string.Concat(parts.Select(p =>
                modem.DecodeShortMessage(new ShortMessageFromPhone(1, (int)PhoneMessageStatus.StoredUnsent, "", p.ActualLength, p.ToString())).UserDataText));

            Assert.Equal(2, parts.Length);
            Assert.Equal(text, decoded);
        }

        [Fact]
        public void ModemDriverReadsAReceivedSevenBitSms()
        {
            var received = new SmsDeliverPdu("%21.5 [ok]", false, "+79005554433", new DateTime(2024, 3, 15, 12, 30, 45));
            var modem = new ModemDriver();

            var sms = modem.DecodeShortMessage(new ShortMessageFromPhone(3, (int)PhoneMessageStatus.ReceivedUnread, "", received.ActualLength, received.ToString()));

            Assert.Equal("%21.5 [ok]", sms.UserDataText);
        }
    }
}
