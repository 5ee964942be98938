using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Npgsql;
using ObvaTo.Data;
using ObvaTo.Guardant;
using Xunit;

namespace ObvaTo.Tests.Licence
{
    public class LicenceTests
    {
        private static string PgConnectionString =>
            Environment.GetEnvironmentVariable("OBVATO_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres";

        [Fact]
        public void WithoutDongleAndLicenceFileOnlyFreeDeviceTypesAndNoSigning()
        {
            using var uow = new UnitOfWork(XpoDefault.GetDataLayer(new NpgsqlConnection(PgConnectionString), AutoCreateOption.DatabaseAndSchema));

            var license = VspLicense.LoadFromStore(uow, new VspLicenseUsing(), true, CancellationToken.None);

            Assert.Equal(VspLicenseStateEnum.None, license.State);
            Assert.False(license.ExistAnyDongle);
            // A free device type (V2 list) is allowed, a paid one is not.
            Assert.True(license.IsAllowedEquipType(EquipTypeCodeEnum.APS79, default(ConnectionTypeEnum)));
            Assert.False(license.IsAllowedEquipType(EquipTypeCodeEnum.SPT961, default(ConnectionTypeEnum)));
            Assert.False(license.IsAllowedCryptSign());
        }

        [Fact]
        public void LicenceFileSignedWithAForeignKeyIsRefused()
        {
            var payload = CryptHelper.CryptBytes(Encoding.UTF8.GetBytes("<Data Number=\"1000001\" UpdateNumber=\"0\" EquipCount=\"100000\" />"), false, false, "1+ANY");
            using var foreignKey = RSA.Create(2048);
            var signature = foreignKey.SignData(payload, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);
            var file = new XElement("ObvaTo.License.File",
                new XAttribute("Version", "1.0"), new XAttribute("LN", 1000001), new XAttribute("UN", 0), new XAttribute("HN", 0), new XAttribute("KN", 0),
                new XElement("D1", new XElement("D", Convert.ToBase64String(payload)), new XElement("S", Convert.ToBase64String(signature))));

            var license = VspLicense.LoadFromStoreFile(file.ToString(), VspMachineId.Collect());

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

        [Fact]
        public void LicenceFileOfAnotherFormatIsRefusedBeforeTheSignature()
        {
            var license = VspLicense.LoadFromStoreFile("<ObvaTo.License.File Version=\"2.0\" />", VspMachineId.Collect());

            Assert.Equal(VspLicense.FailReadLocal, license.StateMessage);
            Assert.Equal(LicenseStorageTypeEnum.Unknown, license.StoreType);
        }
    }
}
