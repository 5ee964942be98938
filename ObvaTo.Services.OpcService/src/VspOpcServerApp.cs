using Opc.Ua;
using Opc.Ua.Configuration;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// The application.
    /// </summary>
    internal class VspOpcServerApp : ApplicationInstance {

        #region Constructors

        internal VspOpcServerApp() {
            ApplicationName = "ObvaTo.Services.OpcService";
            ApplicationType = ApplicationType.Server;
            ConfigSectionName = "ObvaTo.Services.OpcService";
        }

        #endregion

        internal bool InitConfig() {
            // load the application configuration.
            try {
                string configPath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.App, VspPathStoreEnum.XmlConfig), "ObvaTo.Services.OpcService.Config.xml");

                ApplicationConfiguration config = LoadApplicationConfiguration(configPath, true).GetAwaiter().GetResult();

                // check the application certificate.
                bool haveAppCertificate = CheckApplicationInstanceCertificate(true, 0).GetAwaiter().GetResult();

                if(!haveAppCertificate)
                    throw new Exception("Application instance certificate invalid!");

                if(!config.SecurityConfiguration.AutoAcceptUntrustedCertificates) {
                    config.CertificateValidator.CertificateValidation += new CertificateValidationEventHandler(CertificateValidator_CertificateValidation);
                }

                config.TraceConfiguration.OutputFilePath = VspUtils.GetNormalisedFullPath(VspGlobal.GetPath(VspPathEnum.AppLogs, VspPathStoreEnum.LoggerData), true) + DateTime.Today.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture) + " ObvaTo.Services.OpcService.Internal.log";
                config.TraceConfiguration.DeleteOnLoad = false;
                config.TraceConfiguration.ApplySettings();

                // validate the configuration.
                config.Validate(ApplicationType);

                return true;
            }
            catch(Exception ex) {
                if(Program.Log != null)
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка при загрузке конфигурации службы", ex.StackTrace);
                return false;
            }
        }

        internal void StopServer() {
            if(Server != null) {
                Stop();
                Server.Dispose();
            }
        }

        private static void CertificateValidator_CertificateValidation(CertificateValidator validator, CertificateValidationEventArgs e) {
            if(e.Error.StatusCode == StatusCodes.BadCertificateUntrusted) {
                e.Accept = false;
            }
        }
    }
}
