using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Tests.Data;
using Xunit;

namespace ObvaTo.Tests.Licence
{
    public class LicenceTests
    {
        /// <summary>
        /// The licence as a node reads it at start (dongle allowed): an empty database, so no licence file.
        /// </summary>
        private static VspLicense LoadLicenceOfEmptyInstallation()
        {
            using var database = new PgTestDatabase();
            using (var provider = database.CreateProvider())
                VspDataHelper.CreateSchema(provider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var session = db.CreateSession(false);
            return VspLicense.LoadFromStore(session, new VspLicenseUsing(), true, CancellationToken.None);
        }

        [Fact]
        public void WithoutDongleAndLicenceFileOnlyFreeDeviceTypesAndNoSigning()
        {
            var license = LoadLicenceOfEmptyInstallation();

            Assert.Equal(VspLicenseStateEnum.None, license.State);
            Assert.False(license.ExistAnyDongle);
            // A free device type is allowed, a paid one is not.
            Assert.True(license.IsAllowedEquipType(EquipTypeCodeEnum.APS79, default(ConnectionTypeEnum)));
            Assert.False(license.IsAllowedEquipType(EquipTypeCodeEnum.SPT961, default(ConnectionTypeEnum)));
            Assert.False(license.IsAllowedCryptSign());
        }

        [Fact]
        public void LicenceFileSignedWithAForeignKeyIsRefused()
        {
            var machineId = VspMachineId.Collect();
            var payload = CryptHelper.CryptBytes(Encoding.UTF8.GetBytes("<ObvaTo.License Number=\"1000001\" UpdateNumber=\"0\" EquipCount=\"100000\" />"), false, false, machineId.GetIdString());
            using var foreignKey = RSA.Create(2048);
            var signature = foreignKey.SignData(payload, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);
            var file = new XElement("ObvaTo.License.File",
                new XAttribute("Version", "1.0"), new XAttribute("LN", 1000001), new XAttribute("UN", 0), new XAttribute("HN", 0), new XAttribute("KN", 0),
                new XElement("D1", new XElement("D", Convert.ToBase64String(payload)), new XElement("S", Convert.ToBase64String(signature))));

            var license = VspLicense.LoadFromStoreFile(file.ToString(), machineId);

            Assert.NotEqual(LicenseStorageTypeEnum.File, license.StoreType);
            Assert.Equal(VspLicense.FailReadLocal, license.StateMessage);
            Assert.Equal(VspLicenseStateEnum.None, license.State);
        }

        [Fact]
        public void WithoutAnyLicenceObjectEvenFreeDeviceTypesAreRefused()
        {
            // Which free list applies depends on the licence; with no licence object neither does.
            Assert.False(VspLicenseHelper.IsAllowedEquipType(null, EquipTypeCodeEnum.APS79, default(ConnectionTypeEnum)));
        }

        /// <summary>
        /// An adapter file (.asdp: wM-Bus telegrams as hex) from a TSRK heat meter, which is not a free
        /// device type: the import records the device as not allowed and reads none of its data.
        /// </summary>
        [Fact]
        public void AdapterFileImportRefusesADeviceTypeTheLicenceExcludes()
        {
            var license = LoadLicenceOfEmptyInstallation();
            // Identification: manufacturer 52890 (bytes reversed), ident number, version 0x23, type TSRK (water)
            var ident = new byte[] { 0xCE, 0x9A, 0x78, 0x56, 0x34, 0x12, 0x23, (byte)Project_WMBus.wMBusModule.DeviceTypeCode.TSRK_Water };
            var xml = new XElement("Asdp", new XElement("Responses", new XElement("Response",
                new XElement("TimeReceived", "15.03.2024 12:30:45.0000000 UTC+03:00"),
                new XElement("Ident", HexString.FromBytes(ident)),
                new XElement("Data", ""))));
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString()));
            var file = AdapterHelper.GetAdapterFile("E1+A1.asdp");

            var error = file.Load(null, license, null, stream);

            Assert.Equal(ErrorEnum.Ok, error);
            var equip = Assert.Single(file.Equips);
            Assert.Equal(ErrorEnum.EquipTypeNotAvalable, Assert.Single(equip.ArchiveTables).Error);
        }
    }
}
