/*
 * Builds VspLicense objects from four sources: a hardware protection key, a signed license file,
 * the database, and a remote application service. The key path decodes raw byte layouts for two
 * product generations into the fields of a license it is given. The file path parses an XML
 * envelope, checks an RSA signature, decrypts the payload with the machine id, and cross-checks
 * numbers against the envelope. The database path reads the machine id and the stored file text,
 * then hands both to the file loader. The service path reads a token from the database and asks
 * the AppService node for the license XML. Cancellation exceptions are rethrown; every other
 * failure becomes a false result or an error license from MakeError.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Guardant
{
    public sealed partial class VspLicense : VspContent
    {
        /// <summary>
        /// Fills the given license from the key and returns true on success. The SP4 layout is
        /// tried first, and the SP3 layout is read only when the SP4 header or first data block is
        /// absent. If neither layout is present, it still returns true with only the storage and
        /// dongle fields set.
        /// </summary>
        private static bool LoadFromStoreKey(VspLicense license, CancellationToken cancellationToken)
        {
            try
            {
                var query = VspGuardantSign.ReadFromKey(cancellationToken);
                // On a read error, only the message and the presence flags are copied, so a caller
                // can tell whether a dongle, a login or either level was found.
                if (query.Error != global::Guardant.GrdE.OK)
                {
                    license.StateMessage = $"При чтении ключа защиты произошла ошибка {query.Error}";
                    license.ExistAnyDongle = query.ExistAnyDongle;
                    license.ExistLogin = query.ExistLogin;
                    license.ExistSp3Level = query.ExistSp3Level;
                    license.ExistSp4Level = query.ExistSp4Level;
                    return false;
                }

                var sp3DataSize = 20; //sizeof(T_GALLEZA_LC_DATA) -> Guardant.cpp
                var sp4Header = query.Sp4Header;
                var sp4Data1 = query.Sp4Data1;
                var sp4Data2 = query.Sp4Data2;
                var sp3Data = query.Sp3Data;
                if (sp4Header != null && sp4Data1 != null) //Попытка читать данные СП4
                {
                    // The format version is little-endian in header bytes 2 and 3, so bytes 01 00
                    // give 1. With version 0 no entries are parsed and ProductVersion stays unset.
                    license.Version = (ushort)(sp4Header[2] + (sp4Header[3] << 8));
                    byte[]? buffer = null;
                    if (license.Version >= (ushort)1)
                    {
                        using var ms = new MemoryStream(sp4Data1);
                        // Data1 is a sequence of entries: a 2-byte type, a 2-byte length and then
                        // the payload, both numbers little-endian. For example 02 00 04 00
                        // followed by four bytes is a Number entry. Parsing stops when fewer than
                        // 4 bytes remain or when a payload is longer than what is left.
                        while (ms.Length - ms.Position >= 4)
                        {
                            // ReadByte cannot hit the end here, because the loop condition
                            // guarantees four bytes.
                            var type = (LcDataTypeEnum)(ms.ReadByte() + (ms.ReadByte() << 8));
                            var length = (ushort)(ms.ReadByte() + (ms.ReadByte() << 8));
                            if (ms.Length - ms.Position < length)
                                break;
                            // One buffer is shared by all entries and only ever grows. Payload
                            // bytes are read into its start, and bytes past the current length can
                            // still hold data from an earlier entry.
                            if (buffer == null)
                                buffer = new byte[length];
                            else if (buffer.Length < length)
                                Array.Resize(ref buffer, length);
                            ms.Read(buffer, 0, length);
                            // An entry whose type has no case below has already been read past, so
                            // it is skipped.
                            switch (type)
                            {
                                case LcDataTypeEnum.Flags:
                                    // BitConverter reads in the machine byte order. Each flag bit
                                    // maps to one boolean property.
                                    var flags = (LcDataFlagsEnum)BitConverter.ToUInt16(buffer, 0);
                                    license.IsDemoMode = flags.HasFlag(LcDataFlagsEnum.DemoMode);
                                    license.IsInternalUse = flags.HasFlag(LcDataFlagsEnum.InternalUse);
                                    license.IsCalcGalleza = flags.HasFlag(LcDataFlagsEnum.CalcGalleza);
                                    break;
                                case LcDataTypeEnum.Number:
                                    license.Number = BitConverter.ToUInt32(buffer, 0);
                                    break;
                                case LcDataTypeEnum.UpdateNumber:
                                    license.UpdateNumber = BitConverter.ToUInt32(buffer, 0);
                                    break;
                                case LcDataTypeEnum.EquipCount:
                                    license.EquipCount = BitConverter.ToUInt32(buffer, 0);
                                    break;
                                case LcDataTypeEnum.SubscriptionEndTime:
                                    // The year comes from the first two bytes, the month from byte
                                    // 2 and the day from byte 3. The time is set to 23:59:59, so
                                    // the whole last day counts. An impossible month or day
                                    // throws, and the catch then returns false.
                                    license.SubscriptionEndTime = new DateTime(BitConverter.ToUInt16(buffer, 0), buffer[2], buffer[3], 23, 59, 59);
                                    break;
                            }
                        }

                        //Этими данными могут не воспользоваться, если уже есть лицензия со вторым уровнем (обратная совместимость)
                        if (license.Version >= (ushort)2 && sp4Data2 != null)
                        {
                            // The first four bytes of Data2 hold the subscription equipment count.
                            // A value of 0 is stored as null, meaning no count.
                            var value = BitConverter.ToUInt32(sp4Data2, 0);
                            license.SubscriptionEquipCount = value > (uint)0 ? (uint?)value : null;
                        }

                        // Sp4 is set only when the version is at least 1.
                        license.ProductVersion = LcProductVersionEnum.Sp4;
                    }
                }
                else if (sp3Data != null && sp3Data.Length == sp3DataSize) //Попытка читать данные СП3
                {
                    // SP3 uses a fixed 20-byte record. The number is in bytes 16–17, so it is
                    // limited to 16 bits, and the update number is always 0.
                    license.Number = (uint)(sp3Data[16] + (sp3Data[17] << 8));
                    license.UpdateNumber = 0;
                    license.IsCalcGalleza = true;
                    var uppsod = (uint)(sp3Data[2] + (sp3Data[3] << 8));
                    var ifpi = (uint)(sp3Data[4] + (sp3Data[5] << 8));
                    var em = (uint)(sp3Data[6] + (sp3Data[7] << 8));
                    // Three 16-bit counts from bytes 2–7 are summed, for example 10 + 5 + 2 gives
                    // an EquipCount of 17.
                    license.EquipCount = uppsod + ifpi + em; //SP.3.0.12. Числа складывалились
                    license.ProductVersion = LcProductVersionEnum.Sp3;
                }
                // These are set after either layout, and also when neither one matched.
                license.StoreType = LicenseStorageTypeEnum.Dongle;
                license.DongleType = query.DongleType;
                license.DongleSerialNumber = query.DongleSerialNumber;

                return true;
            }
            catch (Exception e)
            {
                // Malformed data, such as a bad date or a short buffer, ends here as false, and
                // StateMessage is left untouched.
                if (VspCommonHelper.IsCancelException(e))
                    throw;
                return false; //Признак того, что установить лицензию не удалось
            }
        }

        /// <summary>
        /// HN in the file selects the hash algorithm. Only 0 is known (SHA-512); any other value
        /// gives null, and the caller's catch then reports a local read error.
        /// </summary>
        private static HashAlgorithm? GetHashAlgorithm(int number) =>
            number switch
            {
                0 => new SHA512CryptoServiceProvider(),
                _ => null,
            };

        /// <summary>
        /// KN in the file selects one of ten RSA public keys in XML key format. An unknown number
        /// gives null, which also ends in the caller's catch.
        /// </summary>
        private static string? GetPublicKey(int number) =>
            number switch
            {
                0 =>
                    "<RSAKeyValue><Modulus>vdtDptmqnjZjJ1wdbjLy2GAnqK41b/ox1IQ4JJ3wdCXnv9Y518PXy1OTjTIZye3mTGHqb5KU7pmOZ8h8R78pHpmCeB1IB92RxVKiPkNvZjqjAZQ9gD1wQCNCaIDwATyBv+mvNHd4M1y4/yRsZRXtEoEFNvLhbO54yT8lDXM7CwKFfMlk955SDYZwH3nkPEaPRLq1Sf/BVQ05dCRmSjlWNmMHBk+P4eMyLSz/NGQJ3bX7cAXhxJfRXVXtaPo2WoCU9t/YS3z2ojG764W1UGz/ZNj3WfvucShj1GRWHOREao62UotKkK0yqgiP8ukQS5LJUMOV7tY0BtixKA2bizWE4Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                1 =>
                    "<RSAKeyValue><Modulus>oye2Fw3rB9ixaLZf2vCUXoR56hPr/ShFqd7ypJ8X1dL+KSDsYZ7OH6gk1YzJ2SKHNX+EtCjJ8ZsS2JtRjApzsjxqD5pb5XNCJBbFBdhEDEFVfd+yxhBLxgFp9mr3g+8e7ZQhD1idl06WkZ0gkj+QTg3gkZ72RSeEVVMf5HZL0+aRhmljQlsuV0LobWLiUVjBkp0edKdiIvDNWMGs6a0wgd5aRPADIwjydeT2BKyxhQltv1N+IdagoD9GIDSXoaWod2K1BRlqXnSzWjQ5AI5Jpq6DkcqBwcoKGlpJ+vDfxp3i5herIBb4gnKnAOLHyo9CzIiyInPNR5CBK0m8ECBF2Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                2 =>
                    "<RSAKeyValue><Modulus>3/OFd7PEuwQIOPsWy1ESULA6S/dLJB5smV5S04u3d9MGz/G8Za1fCP/W+i5sYYtP5PeJ8sxRg+6hFenoS4vjrBF2t/3/jAN7Xw+8nrpstKp1ac9feUcV9dErxptFMPXHwYooZuHyBdMpqvP/xwfyeCkQa3c0EL1rBidNrls5qG2BstFxaCQV/590LtbQ4SOKwaWOMtFO63JeYlHqJpYHBd39XNzrcxH7HzzHEoJvusYhd6c/pmkFRK4SNPnbcpdnOGVrgkebm5Ib0+keVRKOsIunEChVC3Eux+aY2pfOa76bxmi4n2jJWrkXAeThqOz5eznoZjVpxChfW+NO3UbMdQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                3 =>
                    "<RSAKeyValue><Modulus>0QeVyHoGqBiBLApkRx/HVWCorkLGOaq6ZCGVXk68qR90xnTLTdopm0QQhX924Ad6pbn29K9DGDgq7uGRP/2Q6/qyKcOV0fPsstcDStm+bV+rTDBFopJaMbYpYXDTEtJ8zGYzGJ05LK89lttse320cZWeTjlcTKXIsgfPyCTItvYl4fB6RrjBAE9bK3tX8XyMdBXB2Egv+vV+PeLdGejdwxQ6FUqTRDRkX94FkO9pJ80VX1IN9pAs8KHOXyICT79Z823ljEeY7K9c7t3kDQpH9vm/3TuwzHrZhYlsJ+RR96SPZOOeh3EF2JeF5A70jNepSqZglE7OnkTuCEupeKpo0Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                4 =>
                    "<RSAKeyValue><Modulus>otqFbGt+MewhcdQWrkMI/aWUlUGg9ssdq0JFcz9KCTp9XVmHAPdQNCiyZIs1TlYyXUC3OYyR2xpL+pl5WG28Wdpu78r/yqAUSQ0yg6ucvH6isqq3gjBCrU/TaBRTyZW5puGQuc/0Ud9gV3Ljj7Dl2xaBakNrcxm18YGTQXesCn2us3cKAJ9aSVq/3U3TiG3i1gp9NmpiOCs3t5DmHdeu5HczSn/R+0BAVB6Ie2P8kDvqAoMPe8ggjX7gO/bBEkHwCwPMxdEuU9PgUjTaPE8BzkWl13+f3c5CeOEvPJ9muBAqy5Nfz1JnujnUDj7rY26Prrmq6Elo+TkyRuox5jRWDQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                5 =>
                    "<RSAKeyValue><Modulus>1qmphp1ZToGVJtvV5oT392xuyz9LZQzGlz89VIfPgzFkh8zLr2JLpd+vELQ+Wxm2v40fYn0nTYi1+xeOQVRtFwuEmR310gZzhC6eJjHRbhZuhhHIvB4fdgGZZ4wR4Bo4dul/vqnjdXOxwVUGMSORmz2jC50Om4FyQbNFLld0fcIs7yilFlQmQ4ImThXTVIq5beXWi8WHwsmU0YXBvaAa1G5fAOeCvmqZyr7vyHmUu8xKaPaShMvi0lDgdawDyQGh/wbyFWKCMBgyJiMc1oHg0zqLH9SOeu8Sn/n0lF7e39ckrAlxLUBx+Xb8fXpgfd9de5tBD9Ouu+90i61KEVYCKQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                6 =>
                    "<RSAKeyValue><Modulus>uXLewAFIwX+2Wqv5nWBXc7uEiut4DJOVWNfiOY/mvHQVhSAvmXmELeOMdoK0BOlbZbmKQAdkO4kDE5/mjCwOWKQV8vfqg0J4rd81GIuhVT18HOc0RZ8Rub6WzUkw2TJ5LLPiQ/0z4Lh7z75ZNcpXslv0vzzjvE8zWfzpiyyyn0vJbqa8XJRk31/FVc6wHpnELUiI/Ul1ZrcowEt4vc/03IHlXDkj0lEZuCFeFyFO0LM/BBJG+GbIDH8jIWU3y8qc01LQdFW+qIdOAqKoHASsSjFy2MyCZu2CF7BYqXnoKYe7+wO8uUVn6T9VRwy48Jy7Q9UwFKI11j49N915ihBl4Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                7 =>
                    "<RSAKeyValue><Modulus>2jH7v0T3mqVuxCSyuKYHQG3v3hQ66tSCRau5mlsCw6tV+GiyL6gdjiX692VHu8ca2mxiLQEfoR2dDE25PErQ1xQe5YzSsoVNEA1VdkQ7/CIwaaKPWLGnAZntfNpt1L5HqIY3qzyR0C3vrYZtsWsqP53BvhXOJinSDuwM+Wm0BuD2N44o1/IS/zyXdPVAg3gMtXud91p3kM8M3i0cll1RaU5dsGUBl4HeK0xP61libSsnC1LnBuKUdC+Ajg2bmun0dvQvTYyu2819VSSfP8St+mDAFpcHsxoaaVDZLWwAKiK1v2rTdD07uxc18HhMeDNEH48id9+bRb2ZgezINxhKcQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                8 =>
                    "<RSAKeyValue><Modulus>xGs+NehbLJefDzvHIf+SdQt3igUhTvtwoOLybke2FilEPQqHt9ti5okk688E75NkeuPjTbmQYw2jTR0532sWHQzmFmSKhjc2XQVdxso7OVvQTnasYeN8JkvjRtbPBwQ+pJWjkR+snmUVsHTCMyoaFr1NUEwd147/huDSn8opQDyWv7THdHmAm131WOzvDBqnLFymHZioMcY7OD4wBmLud4NFSoFRFgbRwnXYGZdhGQfoM4WWZ8OWWQ23OQvjjkLWDh2li/G+wAEz44DfUlt3jBqG1OKRhM1wxRqh5dku5P1QA8y33pP80NMTOeAPT8lgrMIR/DiP8m47xQOOuCKzlQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                9 =>
                    "<RSAKeyValue><Modulus>weXhQbDtzS3bXEugCYsX8C4lipUAMw4iQF+870DO7+xAXl/gjDY+iAv3CqEVc5/3porQKIepggSlGsXdjkk6PUv94iPn/xEvS4IvHN4/WTLxJEhrvkqnWvHLlvV2LFrdLenZ4U4S0w/kDTsI9H9pY4IzFuNw9YcG5JyIPzU6SKdO4ran24jk26LlSPu42qQ7TNtSnvx2NKjZ1MJ23qMb10c4iV4123mvuRSRZX6v4W5TkxqTsc7oky/CtpBeWjDFPWRmdeT6GzGNHI155qkTaBvrZFxHkfo73kneqQWgAbEN6Ejxkrtw6eUpJ4kUO2yfb35uZL4DzgI7g/6O+yvLqQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
                _ => null,
            };

        /// <summary>
        /// Never throws: every failure, including malformed XML, missing attributes, bad base64 or
        /// a wrong key, returns a FailReadLocal error license.
        /// </summary>
        public static VspLicense LoadFromStoreFile(string licenseReponse, VspMachineId machineId)
        {
            try
            {
                //licenseReponse=
                //<ObvaTo.License.File Version="1.0" LN="1000001" UN="0" HN="0" KN="0">
                //  <D1><D>base64</D><S>base64</S></D1>
                //</ObvaTo.License.File>
                var root = XElement.Parse(licenseReponse);
                // Only an envelope with this root name and Version "1.0" is accepted.
                if (root.Name != "ObvaTo.License.File")
                    return MakeError(null, FailReadLocal);
                var va = root.Attribute("Version");
                if (va == null || va.Value != "1.0")
                    return MakeError(null, FailReadLocal);
                // int.Parse fails on a missing or non-numeric attribute, and the catch handles it.
                var ln = int.Parse(root.Attribute("LN")!.Value);
                var un = int.Parse(root.Attribute("UN")!.Value);
                var hn = int.Parse(root.Attribute("HN")!.Value);
                var kn = int.Parse(root.Attribute("KN")!.Value);
                var d1Node = root.Element("D1");
                var d = Convert.FromBase64String(d1Node!.Element("D")!.Value);
                var s = Convert.FromBase64String(d1Node.Element("S")!.Value);

                using var rsa = new RSACryptoServiceProvider();
                // The key must be loaded before VerifyData, which checks S as a signature over D.
                rsa.FromXmlString(GetPublicKey(kn)!);
                // The signature covers D as stored, so it is checked before D is decrypted with
                // the machine id string.
                if (!rsa.VerifyData(d, GetHashAlgorithm(hn)!, s))
                    return MakeError(null, FailReadLocal);

                //licenseString=
                //<ObvaTo.License>
                //  <Number>100001</Number>
                //  <UpdateNumber>0</UpdateNumber>
                //  <Version>1</Version>
                //  <Flags>0</Flags>
                //  <EquipCount>300</EquipCount>
                //</ObvaTo.License>
                var decodedData = CryptHelper.CryptBytes(d, true, false, machineId.GetIdString());
                // The decrypted bytes are read as UTF-8 XML with the fields shown in the sample
                // above.
                var licenseString = Encoding.UTF8.GetString(decodedData);

                var license = new VspLicense();
                license.FromXmlInternal(XElement.Parse(licenseString));
                // The LN and UN attributes of the envelope must equal the number and update number
                // inside the signed payload. For example, LN="1000001" with an inner Number of
                // 100001 is rejected.
                if ((long)license.Number != ln || (long)license.UpdateNumber != un)
                    return MakeError(null, FailReadLocal);
                // A file license always gets File storage and Sp4, whatever the payload contains.
                license.StateMessage = null;
                license.StoreType = LicenseStorageTypeEnum.File;
                license.ProductVersion = LcProductVersionEnum.Sp4;

                return license;
            }
            catch
            {
                return MakeError(null, FailReadLocal);
            }
        }

        /// <summary>
        /// Reads two system properties: "Machine.Id" (XML for VspMachineId) and the one named by
        /// DbNameOfFile (the license file text). If either is missing, it returns FailReadLocal.
        /// The variable is reused for the second lookup.
        /// </summary>
        private static VspLicense LoadFromStoreDb(Session dbSession, VspLicenseUsing licenseUsing)
        {
            try
            {
                var dbHardwareId = dbSession.Query<Data.SpDef.DbSystemProperty>().FirstOrDefault(c => c.Name == "Machine.Id");
                if (dbHardwareId == null)
                    return MakeError(null, FailReadLocal);
                var hardwareId = VspContent.FromXml<VspMachineId>(XElement.Parse(dbHardwareId.Value));
                dbHardwareId = dbSession.Query<Data.SpDef.DbSystemProperty>().FirstOrDefault(c => c.Name == DbNameOfFile);
                if (dbHardwareId == null)
                    return MakeError(null, FailReadLocal);
                // Errors in the file itself are handled inside LoadFromStoreFile, so this catch
                // sees only database and machine-id parsing failures.
                return LoadFromStoreFile(dbHardwareId.Value, hardwareId);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                return MakeError(null, FailReadLocal);
            }
        }

        /// <summary>
        /// Same as the overload below, with no way to cancel.
        /// </summary>
        public static VspLicense LoadFromAppService(VspClient vspClient) =>
            LoadFromAppService(vspClient, CancellationToken.None);

        /// <summary>
        /// Загрузка сведений о лицензии из хранилища лицензии источника данных
        /// </summary>
        /// <param name="vspClient">Клиент приложения</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену</param>
        public static VspLicense LoadFromAppService(VspClient vspClient, CancellationToken cancellationToken)
        {
            try
            {
                string token;
                // The unit of work only supplies the token and is disposed before the remote call.
                // A blank token returns FailReadRemote without sending anything.
                using (var dbSession = vspClient.CreateUnitOfWork(true))
                {
                    if (StringHelper.IsNullOrWhiteSpace(token = LoadToken(dbSession)))
                        return MakeError(null, FailReadRemote);
                }
                // Sender and recipient share the client's SystemNodeId and differ only in endpoint
                // type.
                var sender = new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, vspClient.SystemNodeId);
                var recipient = new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, vspClient.SystemNodeId);
                return LoadFromService(vspClient, sender, recipient, token, cancellationToken);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                return MakeError(null, FailReadRemote);
            }
        }

        /// <summary>
        /// Загрузка сведений о лицензии из хранилища лицензии источника данных
        /// </summary>
        /// <param name="client">Клиент служб приложения</param>
        /// <param name="sender">Адрес отправителя</param>
        /// <param name="recipient">Адрес получателя</param>
        /// <param name="token">Вепсь Запроса</param>
        /// <param name="cancellationToken">Объект для отслеживания запросов на отмену</param>
        public static VspLicense LoadFromService(IVspService client, VspMessageEndPoint sender, VspMessageEndPoint recipient,
            string token, CancellationToken cancellationToken)
        {
            try
            {
                var request = new TsLicenseRequestContent { Token = token };
                var requestMsg = new VspGrpcRequest();
                requestMsg.SetSender(sender);
                requestMsg.SetRecipient(recipient);
                // The request expects a single reply with no callback.
                requestMsg.AllowCallback = false;
                requestMsg.SetData(request);
                var requestResult = client.Request(requestMsg, cancellationToken).GetData<VspContentResponse>();
                // A service error is shown to the user as its numeric code.
                if (requestResult.Error != Data.ErrorEnum.Ok)
                    return MakeError(null, $"Не удалось получить сведения о лицензии из-за ошибки # {(int)requestResult.Error}");
                // A reply of any other content type is reported as error 91 before the cast below,
                // so that cast cannot fail on a foreign type.
                if (requestResult.Ident.Id != "Response:Ts\\License")
                    return MakeError(null, $"Не удалось получить сведения о лицензии из-за ошибки # {91}");
                var response = (TsLicenseResponseContent)requestResult;
                if (response.XLicense == null)
                    return MakeError(null, FailReadRemote);
                // The license fields come entirely from the returned XML. StateMessage, storage
                // type and product version are not changed here.
                return FromXml<VspLicense>(response.XLicense);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                return MakeError(null, FailReadRemote);
            }
        }

        /// <summary>
        /// Bit values of the 16-bit Flags entry; several can be set together.
        /// </summary>
        [Flags]
        private enum LcDataFlagsEnum
        {
            None = 0x00,
            DemoMode = 0x01,
            InternalUse = 0x02,
            CalcGalleza = 0x04,
        }

        /// <summary>
        /// Type codes found in the first two bytes of each Data1 entry.
        /// </summary>
        private enum LcDataTypeEnum
        {
            Flags = 0x01,
            Number = 0x02,
            UpdateNumber = 0x03,
            EquipCount = 0x04,
            SubscriptionEndTime = 0x05,
            SubscriptionEquipCount = 0x06,
        }

        /// <summary>
        /// Shows which key layout, or the file format, produced a license.
        /// </summary>
        internal enum LcProductVersionEnum
        {
            /// <summary>
            /// Версия не определена
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Версия 3
            /// </summary>
            Sp3 = 1,
            /// <summary>
            /// Версия 4
            /// </summary>
            Sp4 = 2,
        }

    }
}
