/*
 * Drives the license lifecycle against the license server node and the external activation
 * service. Online activation goes GetLicenseSystemNode, then GetMachineId, then a
 * SpActivateRequestModel, then ActivateLicense, which calls SplHelper and then
 * ActivateLicenseOnServer. Activation by email is split in two. The Start methods build the same
 * model but return it serialized, passed through CryptStringToStringUTF8 and wrapped in marker
 * lines. FinishActivationByEmail later installs the license text the user brings back. Failures
 * surface as UserException with a user-facing message. GetLicense and GetLicenseFile return null
 * instead of throwing.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Services.WebService.Helpers
{
    public static class LicenseHelper
    {
        /// <summary>
        /// Reads the license server node and the stored token in one database session. It returns
        /// null if either is missing, and otherwise asks the node's transport service for the
        /// license.
        /// </summary>
        public static VspLicense GetLicense(CancellationToken cancellationToken)
        {
            SystemNodeDef licenseSystemNode = null;
            string token = null;
            ServiceHelper.DoInSession(
                (dbSession) =>
                {
                    // Определяем сервер лицензий...
                    licenseSystemNode = CommonProperties.GetLicenseSystemNode(dbSession);
                    // Загружаем строку запроса...
                    token = VspLicense.LoadToken(dbSession);

                    // The session delegate must return a value; the result is discarded because
                    // the outputs leave through the captured locals.
                    return (object)null;
                });

            if ((licenseSystemNode == null) || (token.IsNullOrWhiteSpace()))
                return null;

            // В клиенте запрашиваем информацию о лицензии...
            var license = ServiceHelper.DoInClient(
                licenseSystemNode,
                VspMessageEndPointTypeEnum.TransportService,
                cancellationToken,
                (client, endPointSender, endPointRecipient, c) => VspLicense.LoadFromService(client, endPointSender, endPointRecipient, token, c));

            return license;
        }

        /// <summary>
        /// Asks the license server for its machine identity. It throws when no answer comes back or
        /// when the answer carries an error message, so callers always receive a usable id.
        /// </summary>
        public static VspMachineId GetMachineId(SystemNodeDef licenseSystemNode, CancellationToken cancellationToken)
        {
            VspMachineId machineId = null;
            // В клиенте запрашиваем информацию о машине...
            machineId = ServiceHelper.DoInClient(
                licenseSystemNode,
                VspMessageEndPointTypeEnum.TransportService,
                cancellationToken,
                (client, endPointSender, endPointRecipient, c) => VspMachineId.LoadFromService(client, endPointSender, endPointRecipient, c));
            if (machineId == null)
                throw new UserException("Не удалось получить сведения об идентификаторе компьютера.");

            if (!machineId.ErrorMessage.IsNullOrWhiteSpace())
                throw new UserException(machineId.ErrorMessage);

            return machineId;
        }

        /// <summary>
        /// Returns the Value of the DbSystemProperty named "License.File", or null when no such row
        /// exists.
        /// </summary>
        public static string GetLicenseFile()
        {
            var licenseFileContents = ServiceHelper.DoInSession(session => 
                session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.File")?.Value);

            return licenseFileContents;
        }

        /// <summary>
        /// Unlike GetLicense, this throws rather than returning null when no license server is
        /// configured.
        /// </summary>
        public static SystemNodeDef GetLicenseSystemNode()
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = ServiceHelper.DoInSession(session => CommonProperties.GetLicenseSystemNode(session));

            if (licenseSystemNode == null)
                throw new UserException("Не удалось определить сервер лицензий.");

            return licenseSystemNode;
        }

        /// <summary>
        /// Checks the license text locally against the machine id before sending it. It must parse,
        /// be of File storage type and carry no state message. The raw text is then sent to the
        /// server in a TsLicenseActivateRequestContent, and any error code other than Ok is raised
        /// with the code in the message.
        /// </summary>
        public static void ActivateLicenseOnServer(
            string licenseFileContents,
            CancellationToken cancellationToken,
            SystemNodeDef licenseSystemNode,
            VspMachineId machineId)
        {
            var licenseFile = VspLicense.LoadFromStoreFile(licenseFileContents, machineId);
            if ((licenseFile == null) ||
                (licenseFile.StoreType != LicenseStorageTypeEnum.File) ||
                (!licenseFile.StateMessage.IsNullOrWhiteSpace()))
                throw new UserException("Не удалось прочитать сведения из файла лицензии.");

            // Активируем лицензию на сервере...
            var error = ServiceHelper.DoInClient(
               licenseSystemNode,
               VspMessageEndPointTypeEnum.TransportService,
               cancellationToken,
               (client, endPointSender, endPointRecipient, c) =>
               {
                   var serverRequestContent = new TsLicenseActivateRequestContent() { License = licenseFileContents };
                   var serverRequest = new VspGrpcRequest();
                   serverRequest.SetSender(endPointSender);
                   serverRequest.SetRecipient(endPointRecipient);
                   serverRequest.AllowCallback = false;
                   serverRequest.SetData(serverRequestContent);

                   // Only the Error field of the response is used; success means ErrorEnum.Ok.
                   var serverResponse = client.Request(serverRequest, c).GetData<VspContentResponse>();
                   return serverResponse.Error;
               });
            if (error != ErrorEnum.Ok)
                throw new UserException($"Не удалось активировать лицензию. Код ошибки {error}");
        }

        /// <summary>
        /// Sends the model to the online activation service and checks the reply in order. A null
        /// reply means the service was unreachable, a non-blank ErrorMessage means it refused, and
        /// a blank License means an empty answer. Only a non-blank license is passed on to be
        /// installed on the license server.
        /// </summary>
        public static void ActivateLicense(
            CancellationToken cancellationToken,
            SpActivateRequestModel model,
            SystemNodeDef licenseSystemNode,
            VspMachineId machineId)
        {
            var result = SplHelper.ActivateLicense(model, 60000, cancellationToken); ;

            if (result == null)
                throw new UserException("Не удалось получить ответ от службы активации. Проверьте подключение к сети Интернет и повторите попытку позднее.");

            if (!result.ErrorMessage.IsNullOrWhiteSpace())
                throw new UserException("Не удалось активировать лицензию:\r\n" + result.ErrorMessage);

            if (result.License.IsNullOrWhiteSpace())
                throw new UserException("Получен пустой ответ от службы активации. Обратитесь в службу технической поддержки Техносфера.");

            var license = result.License;

            ActivateLicenseOnServer(license, cancellationToken, licenseSystemNode, machineId);
        }

        /// <summary>
        /// Second half of activation by email. The text the user received back is installed
        /// directly, with no call to the online activation service.
        /// </summary>
        public static void FinishActivationByEmail(
            string licenseFileContents,
            CancellationToken cancellationToken)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Получаем информацию о машине на сервере лицензий...
            var machineId = GetMachineId(licenseSystemNode, cancellationToken);

            ActivateLicenseOnServer(
                licenseFileContents,
                cancellationToken,
                licenseSystemNode,
                machineId);
        }

        /// <summary>
        /// Sends a TsLicenseRemoveRequestContent to the license server in the same request envelope
        /// as activation. Any error code other than Ok becomes a UserException.
        /// </summary>
        public static void DeactivateLicense(CancellationToken cancellationToken)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Деактивируем лицензию на сервере...
            var error = ServiceHelper.DoInClient(
               licenseSystemNode,
               VspMessageEndPointTypeEnum.TransportService,
               cancellationToken,
               (client, endPointSender, endPointRecipient, c) =>
               {
                   var serverRequestContent = new TsLicenseRemoveRequestContent();
                   var serverRequest = new VspGrpcRequest();
                   serverRequest.SetSender(endPointSender);
                   serverRequest.SetRecipient(endPointRecipient);
                   serverRequest.AllowCallback = false;
                   serverRequest.SetData(serverRequestContent);

                   var serverResponse = client.Request(serverRequest, c).GetData<VspContentResponse>();
                   return serverResponse.Error;
               });
            if (error != ErrorEnum.Ok)
                throw new UserException($"Не удалось деактивировать лицензию. Код ошибки {error}");
        }

        /// <summary>
        /// Builds a Demo request from the licensee's details; a blank phone is sent as null.
        /// </summary>
        public static void ActivateDemoLicense(
            CancellationToken cancellationToken,
            string name,
            string email,
            string phone)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Получаем информацию о машине на сервере лицензий...
            var machineId = GetMachineId(licenseSystemNode, cancellationToken);

            // Получаем файл лицензии на сервере активации...
            var model = new SpActivateRequestModel
            {
                Type = ActivateRequestTypeEnum.Demo,
                MachineId = machineId.ToXml().ToString(),
                LicenseeName = name,
                LicenseeEmail = email,
                LicenseePhone = NormalizeString(phone),
            };
            ActivateLicense(
                cancellationToken,
                model,
                licenseSystemNode,
                machineId);
        }

        /// <summary>
        /// Builds a Commercial request that identifies the purchase only by the activation code.
        /// </summary>
        public static void ActivateCommercialLicense(
            CancellationToken cancellationToken,
            Guid activationCode)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Получаем информацию о машине на сервере лицензий...
            var machineId = GetMachineId(licenseSystemNode, cancellationToken);

            // Получаем файл лицензии на сервере активации...
            var model = new SpActivateRequestModel
            {
                Type = ActivateRequestTypeEnum.Commercial,
                MachineId = machineId.ToXml().ToString(),
                ActivateCode = activationCode
            };
            ActivateLicense(
                cancellationToken,
                model,
                licenseSystemNode,
                machineId);
        }

        /// <summary>
        /// Builds the same model as ActivateDemoLicense but sends nothing. The model is
        /// JSON-serialized, passed through CryptStringToStringUTF8 and returned wrapped. The token
        /// is used only for the machine-id query.
        /// </summary>
        public static string[] StartDemoActivationByEmail(
            CancellationToken cancellationToken,
            string name,
            string email,
            string phone)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Получаем информацию о машине на сервере лицензий...
            var machineId = GetMachineId(licenseSystemNode, cancellationToken);

            var model = new SpActivateRequestModel
            {
                Type = ActivateRequestTypeEnum.Demo,
                MachineId = machineId.ToXml().ToString(),
                LicenseeName = name,
                LicenseeEmail = email,
                LicenseePhone = NormalizeString(phone)
            };
            return WrapLicenseRequest(JsonConvert.SerializeObject(model).CryptStringToStringUTF8());
        }

        /// <summary>
        /// Commercial counterpart of StartDemoActivationByEmail with the same serialize-and-wrap
        /// output.
        /// </summary>
        public static string[] StartCommercialActivationByEmail(
            CancellationToken cancellationToken,
            Guid activationCode)
        {
            // Определяем сервер лицензий...
            var licenseSystemNode = GetLicenseSystemNode();

            // Получаем информацию о машине на сервере лицензий...
            var machineId = GetMachineId(licenseSystemNode, cancellationToken);

            var model = new SpActivateRequestModel
            {
                Type = ActivateRequestTypeEnum.Commercial,
                MachineId = machineId.ToXml().ToString(),
                ActivateCode = activationCode
            };
            return WrapLicenseRequest(JsonConvert.SerializeObject(model).CryptStringToStringUTF8());
        }

        /// <summary>
        /// Always returns three strings: the begin marker, the payload and the end marker.
        /// </summary>
        static string[] WrapLicenseRequest(string licenseRequest)
        {
            // Формируем результат...
            var strings = new System.Collections.Generic.List<string>();
            strings.Add("---=== BEGIN OF ACTIVATION REQUEST (OBVATO) ===---");
            strings.Add(licenseRequest);
            strings.Add("---=== END OF ACTIVATION REQUEST (OBVATO) ===---");
            return strings.ToArray();
        }

        /// <summary>
        /// Empty or whitespace-only input becomes null, and other input is returned untrimmed, so "
        /// " gives null and " 123 " stays " 123 ".
        /// </summary>
        static string NormalizeString(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                return value;
            return null;
        }
    }
}
