/*
 * Produces and reads attached CMS signatures, and builds RSA-2048, SHA-256 certificates: a
 * self-signed CA kept in the machine Root store, and user signing certificates that are either
 * issued by a CA certificate or self-signed. User certificates are kept either in a named
 * current-user store or as .pfx files. Each file name holds four underscore-separated fields:
 * issuer CN, subject CN, thumbprint and expiry date. The listing and lookup methods read that same
 * pattern back, which is why names are cleaned of underscores before they are written. An issued
 * user certificate needs a CA certificate that carries its private key, because that key signs the
 * new certificate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Static helpers for CMS signing and for creating, storing and finding certificates, either in
    /// the "ObvaTo" store of the current user or as .pfx files in the PfxPath folder.
    /// </summary>
    public static class CryptSignHelper
    {
        /// <summary>
        /// Holds the characters a file name may not contain, plus the underscore, which the .pfx
        /// naming scheme uses as its field separator; built once and shared by every GetCorrectName
        /// call.
        /// </summary>
        private static readonly char[] invalidChars = Path.GetInvalidFileNameChars().Append('_').ToArray();

        /// <summary>
        /// Replaces each of those characters with a space so a common name fits into one field of a
        /// .pfx file name, e.g. "Ivanov_A/B" becomes "Ivanov A B"; null or whitespace-only input is
        /// returned unchanged.
        /// </summary>
        private static string GetCorrectName(string name)
        {
            if (!name.IsNullOrWhiteSpace())
            {
                // The lambda reassigns the captured parameter, so each replacement works on the
                // result of the previous one.
                invalidChars.ForEach(it => name = name.Replace(it, ' '));
            }

            return name;
        }

        /// <summary>
        /// Подписать массив байт с проверкой сертификата и цепочкой
        /// </summary>
        /// <param name="msg">Исходный массив байт</param>
        /// <param name="signerCert">Сертификат подписанта</param>
        /// <param name="chain">Цепочка</param>
        /// <returns>Подпись</returns>
        public static byte[] SignMsg(byte[] msg, X509Certificate2 signerCert, X509Certificate[] chain = null)
        {
            // A null message throws before any CMS object is built; the exception carries no
            // parameter name.
            if (msg == null)
            {
                throw new ArgumentNullException();
            }

            // Detached is false, so the content is embedded in the encoded message and the result
            // alone is enough for VerifyMsg, GetSourceFile and GetSignerName.
            var signedCms = new SignedCms(new ContentInfo(msg), false);
            // WholeChain puts the signer certificate's chain, as far as it can be built on this
            // machine, into the message.
            var signer = new CmsSigner(signerCert)
            {
                IncludeOption = X509IncludeOption.WholeChain
            };
            // Добавить промежуточный сертификат подписи.
            if (chain != null)
            {
                // The extra certificates are given both to the signer and to the message's own
                // certificate collection, so they travel inside the encoded result.
                signer.Certificates.AddRange(chain);

                // Добавить корневой и промежуточные сертификаты подписи
                // в подписанный пакет.
                signedCms.Certificates.AddRange(chain);
            }

            // signerCert must have a usable private key, otherwise ComputeSignature throws
            // CryptographicException.
            signedCms.ComputeSignature(signer);

            // Returns the DER-encoded SignedData holding the content, the certificates and the
            // signature.
            return signedCms.Encode();
        }

        /// <summary>
        /// Поиск сертификата по субъекту
        /// </summary>
        /// <param name="signerName">Часть или полное имя субъекта</param>
        /// <returns>Сертификат</returns>
        public static X509Certificate2 GetSignerCert(string signerName)
        {
            // Searches the current user's personal store, not the named store that the save
            // helpers write to.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // Applies three filters in turn: valid at the current local time, key usage
                // including DigitalSignature, and a subject name containing signerName. validOnly
                // is false, so chain trust is not checked.
                var certColl = store.Certificates
                                    .Find(X509FindType.FindByTimeValid, DateTime.Now, false)
                                    .Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.DigitalSignature, false)
                                    .Find(X509FindType.FindBySubjectName, signerName, false);

                // Returns the first remaining match in store enumeration order, or null when
                // nothing matches.
                return certColl.Count == 0 ? null : certColl[0];
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Проверка подписи для данных, включая подпись
        /// </summary>
        /// <param name="encodedSignature">Подпись</param>
        /// <returns>Результат проверки</returns>
        public static bool VerifyMsg(byte[] encodedSignature)
        {
            if (encodedSignature == null)
            {
                throw new ArgumentNullException();
            }

            // Decode replaces this placeholder content with whatever the encoded message holds.
            var signedCms = new SignedCms(new ContentInfo(encodedSignature), false);

            signedCms.Decode(encodedSignature);
            try
            {
                // With verifySignatureOnly true, only the cryptographic signatures are checked
                // against the embedded signer certificates; chain building and certificate
                // validity are skipped, so an expired or self-signed signer still passes.
                signedCms.CheckSignature(true);
            }
            catch (CryptographicException)
            {
                // Only a failed check lands here; input that is not a CMS message already makes
                // Decode throw above, outside the try, and that exception reaches the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extension method that decodes an attached signature and returns the embedded content,
        /// which is the byte array originally passed to SignMsg.
        /// </summary>
        public static byte[] GetSourceFile(this byte[] encodedSignature)
        {
            if (encodedSignature == null)
            {
                throw new ArgumentNullException();
            }

            var signedCms = new SignedCms(new ContentInfo(encodedSignature), false);

            signedCms.Decode(encodedSignature);
            // Removes the first signer before the content is read; a message without any signer
            // info makes this call throw.
            signedCms.RemoveSignature(0);

            return signedCms.ContentInfo.Content;
        }

        /// <summary>
        /// Splits a distinguished name on commas, takes the first part containing "CN=" and returns
        /// the text after that marker. For example, "O=Org, CN=Ivanov" gives the parts "O=Org" and
        /// " CN=Ivanov", and then "Ivanov". A null input throws NullReferenceException.
        /// </summary>
        public static string GetCommonName(string common)
        {
            var x = common.Split(new[] { ',' });
            foreach (var it in x)
            {
                if (it.Contains("CN="))
                {
                    // Reusing x means that x[1] below is the value after "CN=" when a CN part was
                    // found.
                    x = it.Split(new[] { "CN=" }, StringSplitOptions.None);
                    break;
                }
            }

            // When no part contains "CN=", x still holds the comma parts, so the second part is
            // returned as it is, e.g. "O=A, C=B" gives " C=B"; a single part without CN= throws
            // IndexOutOfRangeException.
            return x[1];
        }
        /// <summary>
        /// Получить имя подписавшего из подписи
        /// </summary>
        /// <param name="encodedSignature">Подпись</param>
        public static string GetSignerName(byte[] encodedSignature)
        {
            if (encodedSignature == null)
            {
                throw new ArgumentNullException();
            }

            var subject = string.Empty;
            var signedCms = new SignedCms(new ContentInfo(encodedSignature), false);
            try
            {
                signedCms.Decode(encodedSignature);
                // Reads the CN of the first signer's embedded certificate; a missing certificate
                // or a name with no second part throws, and the catch below handles it.
                subject = GetCommonName(signedCms.SignerInfos[0].Certificate.Subject);
            }
            catch
            {
                // Any decoding or parsing failure returns this fixed error text instead of
                // throwing; no signature check is done in this method.
                subject = "Ошибка проверки подписи";
            }

            return subject;
        }

        /// <summary>
        /// Returns the first signer's SignerInfo; throws on null input, on data that is not a CMS
        /// message, or on a message with no signers.
        /// </summary>
        public static SignerInfo GetSignerInfo(byte[] encodedSignature)
        {
            if (encodedSignature == null)
            {
                throw new ArgumentNullException();
            }

            var signedCms = new SignedCms(new ContentInfo(encodedSignature), false);
            signedCms.Decode(encodedSignature);
            var signature = signedCms.SignerInfos[0];

            signedCms.Decode(encodedSignature);

            return signature;
        }

        /// <summary>
        /// сохранение сертификата в хранилище /CurrentUser/ObvaTo
        /// </summary>
        private static X509Certificate2 SaveCertificateToStore(X509Certificate2 cert, RSA rsa = null)
        {
            // The cert is used as it is when it already has a private key or when no rsa is given;
            // otherwise it is paired with rsa into a new instance. In both cases the using
            // disposes c, which may be the caller's own cert.
            using (var c = cert.HasPrivateKey || rsa == null ? cert : cert.CopyWithPrivateKey(rsa))
            {
                // Round-trips through a PFX export with no password so that the key is re-imported
                // as persisted and exportable in the machine key set; without PersistKeySet the
                // stored entry would lose its private key once this object is gone.
                var certWithKey = new X509Certificate2(c.Export(X509ContentType.Pfx), (string)default,
                                                                X509KeyStorageFlags.MachineKeySet |
                                                                X509KeyStorageFlags.Exportable |
                                                                X509KeyStorageFlags.PersistKeySet);
                // The string constructor opens a current-user store of that name, and MaxAllowed
                // asks for read-write access.
                using (var store = new X509Store("ObvaTo"))
                {
                    store.Open(OpenFlags.MaxAllowed);
                    try
                    {
                        // Any existing certificate with the same subject distinguished name is
                        // removed first, so the store keeps one entry per name.
                        var stores = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName,
                                                             certWithKey.SubjectName.Name,
                                                             false);
                        store.RemoveRange(stores);

                        store.Add(certWithKey);
                    }
                    finally
                    {
                        store.Close();
                    }
                }

                // Returns the re-imported instance, not the argument; the caller owns it.
                return certWithKey;
            }
        }

        /// <summary>
        /// сохранение сертификата в файл pfx
        /// </summary>
        private static X509Certificate2 SaveCertificateToFile(X509Certificate2 cert, RSA rsa = null, string password = null, X509ContentType Store = X509ContentType.Pfx)
        {
            // Attaches the key in the same way as SaveCertificateToStore, and the using likewise
            // disposes c.
            using (var c = cert.HasPrivateKey || rsa == null ? cert : cert.CopyWithPrivateKey(rsa))
            {
                // The in-memory copy is made without a password; password only protects the bytes
                // written to the file below.
                var certWithKey = new X509Certificate2(c.Export(Store), (string)default,
                                                       X509KeyStorageFlags.MachineKeySet |
                                                       X509KeyStorageFlags.Exportable |
                                                       X509KeyStorageFlags.PersistKeySet);
                // If the configured path is empty or whitespace, no folder is created and the path
                // is used as it is.
                var folderName = VspGlobal.GetPath(VspPathEnum.PfxPath);

                if (!folderName.IsNullOrWhiteSpace() && !Directory.Exists(folderName))
                {
                    if (!DirectoryHelper.TryCreate(folderName))
                    {
                        return null;
                    }
                }

                // Both fields come from the CN, cleaned of underscores; e.g. issuer "CN=ObvaTo"
                // and subject "CN=Ivanov A" give the prefix "ObvaTo_Ivanov A_".
                var issuerName = GetCorrectName(GetCommonName(cert.IssuerName.Name));
                var subjectName = GetCorrectName(GetCommonName(cert.SubjectName.Name));

                // All files for the same issuer and subject pair are deleted first, whatever their
                // thumbprint or date, so the folder keeps one file per pair.
                var removeFiles = DirectoryHelper.GetFilesSafe(folderName,
                                                               issuerName + "_" + subjectName + "_*.pfx",
                                                               SearchOption.TopDirectoryOnly);
                foreach (var file in removeFiles)
                {
                    FileHelper.TryDelete(file);
                }

                // Builds the four fields issuer_subject_thumbprint_dd.MM.yyyy that
                // GetListOfLocalCertificates and GetCertificateByThumbprint match on; NotAfter is
                // in local time.
                var certName =
                    $"{folderName}{VspUtils.DirSeparator}{issuerName}_{subjectName}_{cert.Thumbprint}_{cert.NotAfter.ToString("dd.MM.yyyy")}.pfx";
                try
                {
                    // A write failure returns null, and by then the older files for this pair have
                    // already been deleted.
                    File.WriteAllBytes(certName, certWithKey.Export(Store, password));
                }
                catch
                {
                    return null;
                }

                return certWithKey;
            }
        }

        /// <summary>
        /// Re-imports the certificate with a persisted machine key and stores it in LocalMachine
        /// Root, replacing any entry with the same subject DN. Writing that store normally needs
        /// administrator rights; any failure, including a denied Open, returns null.
        /// </summary>
        public static X509Certificate2 SaveRootCertificateToStore(X509Certificate2 cert)
        {
            var certWithKey = new X509Certificate2(cert.Export(X509ContentType.Pfx), (string)default,
                                                   X509KeyStorageFlags.MachineKeySet |
                                                   X509KeyStorageFlags.Exportable |
                                                   X509KeyStorageFlags.PersistKeySet);
            using (var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
            {
                try
                {
                    store.Open(OpenFlags.MaxAllowed);
                    var stores = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName,
                                                         certWithKey.SubjectName.Name,
                                                         false);
                    store.RemoveRange(stores);

                    store.Add(certWithKey);

                    // The store is still closed by the finally block after this return.
                    return certWithKey;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Создание корневого сертификата и сохранение в хранилище /LocalMachine/Root
        /// </summary>
        /// <returns>Корневой сертификат</returns>
        public static X509Certificate2 CreateAndStoreRootCertificate()
        {
            // A self-signed CA named "ObvaTo", valid for 5 years from now. Basic constraints
            // allow no intermediate CAs below it (path length 0).
            var rsa = RSA.Create(2048);

            // "CN=ObvaTo" is the subject that LoadRootCertificateFromStore and GetRootCertificate
            // search for.
            var request = new CertificateRequest("CN=ObvaTo", rsa, HashAlgorithmName.SHA256,
                                                 RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(
                                              new X509BasicConstraintsExtension(true, false, 0, true));

            // The critical key usage allows certificate signing and non-repudiation but not
            // DigitalSignature, so GetSignerCert's key-usage filter would not pick this
            // certificate.
            request.CertificateExtensions.Add(
                                              new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign |
                                                                        X509KeyUsageFlags.NonRepudiation,
                                                                        true));

            request.CertificateExtensions.Add(
                                              new X509SubjectKeyIdentifierExtension(request.PublicKey, true));

            var endDate = DateTimeOffset.Now.AddYears(5);

            var crt = request.CreateSelfSigned(DateTimeOffset.Now, endDate);

            // crt already holds rsa, so SaveRootCertificateToStore exports it together with its
            // private key.
            return SaveRootCertificateToStore(crt);
        }

        /// <summary>
        /// Returns the first Root certificate whose subject contains "ObvaTo" and that is valid
        /// now, or null; a failure to open the store is not caught.
        /// </summary>
        public static X509Certificate2 LoadRootCertificateFromStore()
        {
            X509Certificate2 x509Cert = null;
            using (var myStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
            {
                try
                {
                    myStore.Open(OpenFlags.ReadOnly);
                    var collection = myStore.Certificates.Find(X509FindType.FindBySubjectName, "ObvaTo", false);
                    collection = collection.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                    x509Cert = collection.Count > 0 ? collection[0] : null;
                }
                finally
                {
                    myStore.Close();
                }
            }

            return x509Cert;
        }

        /// <summary>
        /// Issues an end-entity certificate for subjectName, signed by caCert and valid from now
        /// until expirate. caCert must hold its private key and its validity must cover that range,
        /// or Create throws. subjectName is placed after "CN=" without escaping, so DN special
        /// characters in it change or break the parsed name.
        /// </summary>
        public static X509Certificate2 CreateAndStoreUserCertificate(X509Certificate2 caCert, DateTimeOffset expirate, string subjectName, string password = null, CertificateStoreEnum store = CertificateStoreEnum.Store)
        {
            var rsa = RSA.Create(2048);

            var request = new CertificateRequest("CN=" + subjectName, rsa, HashAlgorithmName.SHA256,
                                                 RSASignaturePadding.Pkcs1);

            request.CertificateExtensions.Add(
                                              new X509BasicConstraintsExtension(false, false, 0, false));

            // NonRepudiation and DigitalSignature, the usage that GetSignerCert filters on.
            request.CertificateExtensions.Add(
                                              new X509KeyUsageExtension(
                                                                        X509KeyUsageFlags.NonRepudiation |
                                                                        X509KeyUsageFlags.DigitalSignature,
                                                                        false));

            request.CertificateExtensions.Add(
                                              new X509SubjectKeyIdentifierExtension(request.PublicKey, false));

            // Sign the certificate with the CA private key
            var crt = request.Create(caCert, DateTimeOffset.Now, expirate,
                                     BitConverter.GetBytes(DateTime.Now.ToBinary()));

            // A certificate from Create carries only the public key, so rsa is passed on and
            // paired with it in the save helper.
            return store == CertificateStoreEnum.Store
                       ? SaveCertificateToStore(crt, rsa)
                       : SaveCertificateToFile(crt, rsa, password);
        }

        /// <summary>
        /// Like CreateAndStoreUserCertificate but self-signed and marked as a critical CA. When
        /// expirate is not after now, CreateSelfSigned throws and null is returned.
        /// </summary>
        public static X509Certificate2 CreateAndStoreUserSelfSignedCertificate(DateTimeOffset expirate, string subjectName, string password = null, CertificateStoreEnum store = CertificateStoreEnum.Store)
        {
            var rsa = RSA.Create(2048);

            var request = new CertificateRequest("CN=" + subjectName, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

            //https://docs.microsoft.com/en-us/archive/blogs/dsnotes/certificates-which-are-not-v3
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));

            request.CertificateExtensions.Add(new X509KeyUsageExtension(
                                                                        X509KeyUsageFlags.NonRepudiation |
                                                                        X509KeyUsageFlags.DigitalSignature,
                                                                        false));

            request.CertificateExtensions.Add(
                                              new X509SubjectKeyIdentifierExtension(request.PublicKey, false));

            X509Certificate2 certificate;
            try
            {
                // The self-signed result already holds rsa, so the save helpers use it without
                // CopyWithPrivateKey.
                certificate = request.CreateSelfSigned(DateTimeOffset.Now, expirate);
            }
            catch
            {
                return null;
            }

            return store == CertificateStoreEnum.Store
                       ? SaveCertificateToStore(certificate, rsa)
                       : SaveCertificateToFile(certificate, rsa, password, X509ContentType.Pfx);
        }

        /// <summary>
        /// Lists summaries either from the named user store, or from .pfx file names in PfxPath
        /// without opening the files. SubjectName filters by subject substring in the store, or by
        /// the subject field of the file name.
        /// </summary>
        public static List<VspCryptCertificate> GetListOfLocalCertificates(string SubjectName = null, CertificateStoreEnum Store = CertificateStoreEnum.Store)
        {
            var certificates = new List<VspCryptCertificate>();
            if (Store == CertificateStoreEnum.Store)
            {
                using var store = new X509Store("ObvaTo");
                store.Open(OpenFlags.ReadOnly);
                // With no filter, the whole store collection is copied.
                var crt = SubjectName.IsNullOrWhiteSpace()
                              ? new X509Certificate2Collection(store.Certificates)
                              : store.Certificates.Find(X509FindType.FindBySubjectName, SubjectName, false);

                foreach (var it in crt)
                {
                    certificates.Add(new VspCryptCertificate
                    {
                        IssuerName = it.IssuerName.Name,
                        SubjectName = it.SubjectName.Name,
                        Thumbprint = it.Thumbprint,
                        NotAfter = it.NotAfter
                    });
                }

                store.Close();
            }
            else
            {
                var folderName = VspGlobal.GetPath(VspPathEnum.PfxPath);
                if (!folderName.IsNullOrWhiteSpace() && !Directory.Exists(folderName))
                {
                    if (!DirectoryHelper.TryCreate(folderName))
                    {
                        return certificates;
                    }
                }

                string[] files;

                if (SubjectName.IsNullOrWhiteSpace())
                {
                    files = DirectoryHelper.GetFilesSafe(folderName,
                                                         "*.pfx",
                                                         SearchOption.TopDirectoryOnly);
                }
                else
                {
                    // Cleaned in the same way as the writer, so "Ivanov_A" finds files written as
                    // "Ivanov A".
                    SubjectName = GetCorrectName(SubjectName);
                    files = DirectoryHelper.GetFilesSafe(folderName,
                                                         "*_" + SubjectName + "_*.pfx",
                                                         SearchOption.TopDirectoryOnly);
                }

                foreach (var file in files)
                {
                    var names = Path.GetFileNameWithoutExtension(file).Split('_');
                    // Exactly four fields pass even if some are blank: "_B_C_D" gives an empty
                    // issuer. More than four fields pass only when none is blank, and then
                    // names[3] must still parse as a date.
                    if (names.Length != 4)
                    {
                        if (names.Length < 4 || names.Any(it => it.IsNullOrWhiteSpace()))
                        {
                            continue;
                        }
                    }

                    // Restores the CN= prefix, but holds the cleaned name with spaces instead of
                    // the characters that were replaced.
                    var issuerName = "CN=" + names[0];
                    var subjectName = "CN=" + names[1];
                    var thumbPrint = names[2];
                    // The invariant culture matches the dd.MM.yyyy field written by
                    // SaveCertificateToFile; files whose fourth field does not parse are skipped.
                    if (DateTime.TryParseExact(names[3],
                                               "dd.MM.yyyy",
                                               CultureInfo.InvariantCulture,
                                               DateTimeStyles.None,
                                               out DateTime endTime))
                    {
                        certificates.Add(new VspCryptCertificate
                        {
                            IssuerName = issuerName,
                            SubjectName = subjectName,
                            Thumbprint = thumbPrint,
                            NotAfter = endTime
                        });
                    }
                }
            }

            return certificates;
        }

        /// <summary>
        /// Returns summaries of every currently valid Root certificate whose subject contains
        /// "ObvaTo"; a failure to open the store propagates.
        /// </summary>
        public static List<VspCryptCertificate> GetRootCertificate()
        {
            var certificates = new List<VspCryptCertificate>();
            using (var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);
                var crt = store.Certificates
                               .Find(X509FindType.FindBySubjectName, "ObvaTo", false)
                               .Find(X509FindType.FindByTimeValid, DateTime.Now, false);

                foreach (var it in crt)
                {
                    certificates.Add(new VspCryptCertificate
                    {
                        IssuerName = it.IssuerName.Name,
                        SubjectName = it.SubjectName.Name,
                        Thumbprint = it.Thumbprint,
                        NotAfter = it.NotAfter
                    });
                }

                store.Close();
            }

            return certificates;
        }

        /// <summary>
        /// In store mode, returns the first certificate in the named user store with that
        /// thumbprint, or null. Otherwise, loads the first .pfx file whose name has that thumbprint
        /// as an underscore-delimited field.
        /// </summary>
        public static X509Certificate2 GetCertificateByThumbprint(string Thumbprint,
                                                                  string password = null,
                                                                  CertificateStoreEnum Store = CertificateStoreEnum.Store)
        {
            if (Store == CertificateStoreEnum.Store)
            {
                X509Certificate2Collection crt;
                using (var store = new X509Store("ObvaTo"))
                {
                    store.Open(OpenFlags.ReadOnly);
                    crt = store.Certificates.Find(X509FindType.FindByThumbprint, Thumbprint, false);

                    store.Close();
                }

                return crt.Count > 0 ? crt[0] : null;
            }

            X509Certificate2 cert = null;
            var folderName = VspGlobal.GetPath(VspPathEnum.PfxPath);
            if (!folderName.IsNullOrWhiteSpace() && !Directory.Exists(folderName))
            {
                if (!DirectoryHelper.TryCreate(folderName))
                {
                    return null;
                }
            }

            // A null Thumbprint gives the pattern "*__*.pfx", which only matches file names that
            // contain an empty field.
            var removeFiles = DirectoryHelper.GetFilesSafe(folderName,
                                                           "*_" + (Thumbprint ?? string.Empty) + "_*.pfx",
                                                           SearchOption.TopDirectoryOnly);

            if (removeFiles.Length > 0)
            {
                try
                {
                    // password must be the one used when the file was written; a wrong password or
                    // a damaged file leaves cert null.
                    cert = new X509Certificate2(File.ReadAllBytes(removeFiles[0]), password,
                                                X509KeyStorageFlags.MachineKeySet |
                                                X509KeyStorageFlags.Exportable |
                                                X509KeyStorageFlags.PersistKeySet);
                }
                catch
                {
                    // ignored
                }
            }

            return cert;
        }
    }

    /// <summary>
    /// Carries the choice of a signing certificate: subject, thumbprint and a flag for the local
    /// store.
    /// </summary>
    public class CryptSignParameters
    {
        /// <summary>
        /// ф.и.о лица, на чье имя был выдан сертификат (Например: ФИО)
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// отпечаток сертификата
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// флаг использования локального хранилища
        /// </summary>
        public bool IsLocal { get; set; }
    }
}
