// Stand-in for the OPC UA SDK (not the vendor's code): application configuration (kept as an XML file), certificates and user tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Opc.Ua
{
    public enum ApplicationType { Server, Client, ClientAndServer, DiscoveryServer }

    public enum UserTokenType { Anonymous, UserName, Certificate, IssuedToken }

    public class UserTokenPolicy
    {
        public UserTokenType TokenType { get; set; }
    }

    public class ServerConfiguration
    {
        public List<string> BaseAddresses { get; set; } = new List<string>();
        public List<UserTokenPolicy> UserTokenPolicies { get; set; } = new List<UserTokenPolicy>();
    }

    public class CertificateStoreIdentifier
    {
        public string StorePath { get; set; }
    }

    public class CertificateTrustList : CertificateStoreIdentifier
    {
    }

    public class SecurityConfiguration
    {
        public bool AutoAcceptUntrustedCertificates { get; set; }
        public CertificateTrustList TrustedUserCertificates { get; set; }
        public CertificateTrustList UserIssuerCertificates { get; set; }
        public CertificateStoreIdentifier RejectedCertificateStore { get; set; }
    }

    public class TraceConfiguration
    {
        public string OutputFilePath { get; set; }
        public bool DeleteOnLoad { get; set; }

        /// <summary>Starts the trace file (removing the old one when DeleteOnLoad is set).</summary>
        public void ApplySettings()
        {
            // Only deletes the old file and creates the directory, so no trace output is set up or
            // written, unlike the SDK, which sends its trace messages to this file.
            if (string.IsNullOrEmpty(OutputFilePath))
                return;
            if (DeleteOnLoad && File.Exists(OutputFilePath))
                File.Delete(OutputFilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputFilePath)));
        }
    }

    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public ServerConfiguration ServerConfiguration { get; set; } = new ServerConfiguration();
        public SecurityConfiguration SecurityConfiguration { get; set; } = new SecurityConfiguration();
        public TraceConfiguration TraceConfiguration { get; set; } = new TraceConfiguration();

        [XmlIgnore]
        public CertificateValidator CertificateValidator { get; } = new CertificateValidator();

        /// <summary>
        /// Reads the file with XmlSerializer, whereas the SDK's configuration files use data
        /// contract serialization, so a file the SDK wrote may not load here.
        /// </summary>
        public static ApplicationConfiguration LoadFromFile(string filePath)
        {
            using var stream = File.OpenRead(filePath);
            return (ApplicationConfiguration)new XmlSerializer(typeof(ApplicationConfiguration)).Deserialize(stream);
        }

        public void SaveToFile(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            using var stream = File.Create(filePath);
            new XmlSerializer(typeof(ApplicationConfiguration)).Serialize(stream, this);
        }

        /// <summary>
        /// Checks only the name and, for a server, the base addresses, whereas the SDK's validation
        /// also covers the security and certificate settings.
        /// </summary>
        public void Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName))
                throw new ServiceResultException(new ServiceResult(StatusCodes.Bad, "ApplicationName", null, "ApplicationName must be specified."));
            if (applicationType == ApplicationType.Server && ServerConfiguration.BaseAddresses.Count == 0)
                throw new ServiceResultException(new ServiceResult(StatusCodes.Bad, "BaseAddresses", null, "A server needs at least one base address."));
        }
    }

    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(ServiceResult error, X509Certificate2 certificate)
        {
            Error = error;
            Certificate = certificate;
        }

        public ServiceResult Error { get; }
        public X509Certificate2 Certificate { get; }
        public bool Accept { get; set; }
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    public interface ICertificateValidator
    {
        void Validate(X509Certificate2 certificate);
    }

    /// <summary>Trusts a certificate that is valid now and either in the trusted list or accepted by a CertificateValidation handler.</summary>
    public class CertificateValidator : ICertificateValidator
    {
        private readonly List<X509Certificate2> trusted = new List<X509Certificate2>();

        public event CertificateValidationEventHandler CertificateValidation;

        public Task Update(SecurityConfiguration configuration)
        {
            Update(configuration.UserIssuerCertificates, configuration.TrustedUserCertificates, configuration.RejectedCertificateStore);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignores rejectedStore and reads only .der files directly under a directory path, unlike
        /// the SDK, which also keeps rejected certificates in that store.
        /// </summary>
        public void Update(CertificateTrustList issuers, CertificateTrustList trustedList, CertificateStoreIdentifier rejectedStore)
        {
            trusted.Clear();
            foreach (var list in new[] { issuers, trustedList })
                if (list?.StorePath != null && Directory.Exists(list.StorePath))
                    foreach (var file in Directory.GetFiles(list.StorePath, "*.der"))
                        trusted.Add(X509CertificateLoader.LoadCertificateFromFile(file));
        }

        public ICertificateValidator GetChannelValidator() => this;

        /// <summary>
        /// Builds no chain and checks no signature or revocation, unlike the SDK, so only the
        /// validity period, the thumbprint list and the event handler decide.
        /// </summary>
        public void Validate(X509Certificate2 certificate)
        {
            if (DateTime.Now < certificate.NotBefore || DateTime.Now > certificate.NotAfter)
                throw new ServiceResultException(new ServiceResult(StatusCodes.BadCertificateUseNotAllowed, "CertificateTime", null, "The certificate is not valid now."));
            if (trusted.Exists(it => it.Thumbprint == certificate.Thumbprint))
                return;
            var args = new CertificateValidationEventArgs(new ServiceResult(StatusCodes.BadCertificateUntrusted), certificate);
            CertificateValidation?.Invoke(this, args);
            if (!args.Accept)
                throw new ServiceResultException(args.Error);
        }
    }

    public abstract class UserIdentityToken
    {
    }

    public class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }
        public string DecryptedPassword { get; set; }
    }

    public class X509IdentityToken : UserIdentityToken
    {
        public X509Certificate2 Certificate { get; set; }
    }

    public interface IUserIdentity
    {
        string DisplayName { get; }
    }

    public class UserIdentity : IUserIdentity
    {
        public UserIdentity(UserNameIdentityToken token) => DisplayName = token.UserName;
        public UserIdentity(X509IdentityToken token) => DisplayName = token.Certificate?.Subject;

        public string DisplayName { get; }
    }
}

namespace Opc.Ua.Configuration
{
    /// <summary>Loads the configuration and starts or stops one server with it.</summary>
    public class ApplicationInstance
    {
        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string ConfigSectionName { get; set; }
        public ApplicationConfiguration ApplicationConfiguration { get; private set; }
        public Server.StandardServer Server { get; private set; }

        public Task<ApplicationConfiguration> LoadApplicationConfiguration(string filePath, bool silent)
        {
            ApplicationConfiguration = ApplicationConfiguration.LoadFromFile(filePath);
            return Task.FromResult(ApplicationConfiguration);
        }

        /// <summary>No secure channel is offered by this stand-in, so the application needs no certificate of its own.</summary>
        public Task<bool> CheckApplicationInstanceCertificate(bool silent, ushort minimumKeySize) => Task.FromResult(ApplicationConfiguration != null);

        public Task Start(Server.StandardServer server)
        {
            Server = server;
            server.Start(ApplicationConfiguration);
            return Task.CompletedTask;
        }

        public void Stop() => Server?.Stop();
    }
}
