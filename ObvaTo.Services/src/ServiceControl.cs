/*
 * Describes the application's local Windows services and manages them, and it writes and reads
 * small XML application event files. ServiceControl keeps a fixed table of ServiceDescription
 * entries, built once in the static constructor. Each entry maps an executable file name to a
 * service name, a display name and optional self-registration arguments. ServiceReg, ServiceUnreg
 * and ServiceSelfReg look up an entry by file name, then either run that executable with its
 * arguments or run SC.exe. The status, stop and restart methods go through ServiceController,
 * except for the web service, whose state comes from an IisBase object. ServiceEventHelper writes
 * an AppEvent to a dated file in the logs folder, and LoadStartEvents reads those files back
 * through TryLoadFromFile and AppEvent.FromXml.
 */
using System;
using System.ServiceProcess;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Models;
namespace ObvaTo.Services
{
    [Obfuscation(Exclude = true, Feature = Globals.Obfuscation.SharpObfuscationFeatureExcludeFromObfuscation, ApplyToMembers = false)]
    public static class ServiceControl
    {
        public const string RegServiceStartModeArgument = "StartMode";
        /// <summary>
        /// Lookup table for registration, searched by FileName with a case-insensitive compare. It
        /// is assigned only in the static constructor, and the ReadOnlyCollection wrapper stops
        /// callers from adding or removing entries.
        /// </summary>
        public static ReadOnlyCollection<ServiceDescription> ServiceDescriptions { get; private set; }

        /// <summary>
        /// Runs once, before the first use of any ServiceControl member, so ServiceDescriptions is
        /// always filled when ServiceReg, ServiceUnreg or ServiceSelfReg search it.
        /// </summary>
        static ServiceControl()
        {
            // Seven entries. In each one, the executable file name is the service name plus
            // ".exe". Only the OpcServiceProxy entry has self-registration arguments, so
            // ServiceReg and ServiceUnreg run SC.exe for the other six.
            ServiceDescriptions = new ReadOnlyCollection<ServiceDescription>(new List<ServiceDescription>
            {
                new ServiceDescription(VspApplicationEnum.AppService,
                                       "ObvaTo.Services.AppService",
                                       "ObvaTo.Services.AppService.exe",
                                       VspProjectInfo.Constants.AppServiceFullName,
                                       null,
                                       null),
                new ServiceDescription(VspApplicationEnum.TransportService,
                                       "ObvaTo.Services.TransportService",
                                       "ObvaTo.Services.TransportService.exe",
                                       VspProjectInfo.Constants.TransportServiceFullName,
                                       null,
                                       null),
                new ServiceDescription(VspApplicationEnum.DataService,
                                       "ObvaTo.Services.DataService",
                                       "ObvaTo.Services.DataService.exe",
                                       VspProjectInfo.Constants.DataServiceFullName,
                                       null,
                                       null),
                new ServiceDescription(VspApplicationEnum.WebService,
                                       "ObvaTo.Services.WebService",
                                       "ObvaTo.Services.WebService.exe",
                                       VspProjectInfo.Constants.WebServiceFullName,
                                       null,
                                       null),
                new ServiceDescription(VspApplicationEnum.OpcService,
                                       "ObvaTo.Services.OpcService",
                                       "ObvaTo.Services.OpcService.exe",
                                       VspProjectInfo.Constants.OpcServiceNameFullName,
                                       null,
                                       null),
                new ServiceDescription(VspApplicationEnum.OpcServiceProxy,
                                       "ObvaTo.Services.OpcServiceProxy",
                                       "ObvaTo.Services.OpcServiceProxy.exe",
                                       VspProjectInfo.Constants.OpcServiceProxyNameFullName,
                                       "/service", // Запускать команду /service
                                       "/unregserver"),
                new ServiceDescription(VspApplicationEnum.ExtensionService,
                                       "ObvaTo.Services.ExtensionService",
                                       "ObvaTo.Services.ExtensionService.exe",
                                       VspProjectInfo.Constants.ExtensionServiceNameFullName,
                                       null,
                                       null),
            });
        }
        /// <summary>
        /// Получить состояния локальных установленных служб
        /// </summary>
        public static ServiceController[] GetServices()
        {
            // Службы Windows есть только в Windows (как ServiceReg/ServiceUnreg ниже).
            if (!OperatingSystem.IsWindows())
                return new ServiceController[0];
            // Returns a fresh set of controllers for the services installed on this machine on
            // each call. Callers that need several lookups should take one snapshot, as
            // RestartServices does.
            return ServiceController.GetServices();
        }

        /// <summary>
        /// Получить локальную установленную службу по имени
        /// </summary>
        public static ServiceController GetService(string serviceName)
        {
            // Compares names case-insensitively, so "obvato.services.appservice" still finds the
            // installed service. Returns null when no service matches, or when the platform check
            // above returned an empty array.
            return GetServices().FirstOrDefault(c => string.Compare(c.ServiceName, serviceName, true) == 0);
        }
        public static ServiceControllerStatus? GetServiceStatus(string serviceName)
        {
            // This name is compared exactly and case-sensitively, unlike the case-insensitive
            // lookups elsewhere. The web service's status comes from an IisBase object instead of
            // the service manager.
            if (serviceName == "ObvaTo.Services.WebService")
            {
                var state = IisStateEnum.Unknown;
                // The using block disposes the IisBase object before the state is mapped. A null
                // object leaves the state as Unknown, which falls through to the null result
                // below.
                using (var iis = IisBase.GetNewIis())
                {
                    if (iis != null)
                        state = iis.GetState();
                }
                // Maps the IisBase states onto ServiceControllerStatus, so callers handle the web
                // service like the other services. Unknown, and any state not listed, gives null,
                // which is the same result as an uninstalled service.
                switch (state)
                {
                    case IisStateEnum.Started:
                        return ServiceControllerStatus.Running;
                    case IisStateEnum.Stopped:
                        return ServiceControllerStatus.Stopped;
                    case IisStateEnum.Starting:
                        return ServiceControllerStatus.StartPending;
                    case IisStateEnum.Stoping:
                        return ServiceControllerStatus.StopPending;
                    default:
                        return null;
                }
            }
            else
            {
                // Same case-insensitive lookup as GetService. A null result means no service with
                // this name is installed.
                var service = GetServices().FirstOrDefault(c => string.Compare(c.ServiceName, serviceName, true) == 0);
                if (service != null)
                    return service.Status;
                else
                    return null;
            }

        }
        /// <summary>
        /// Остановить службу (таймаут на остановку 3 секунды)
        /// </summary>
        public static void StopService(string serviceName)
        {
            // A three-second default timeout, shared with the other overload that takes a
            // controller.
            StopService(serviceName, TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Остановить службу
        /// </summary>
        public static void StopService(string serviceName, TimeSpan stopTimeOut)
        {
            // GetService returns null for an unknown name, and the overload below then does
            // nothing.
            StopService(GetService(serviceName), stopTimeOut);
        }

        /// <summary>
        /// Остановить службу (таймаут на остановку 3 секунды)
        /// </summary>
        public static void StopService(ServiceController service)
        {
            StopService(service, TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Остановить службу
        /// </summary>
        public static void StopService(ServiceController service, TimeSpan stopTimeOut)
        {
            
            // A null controller is ignored, so stopping a service that isn't installed is a no-op.
            if (service != null)
            {
                try
                {
                    // An already stopped service is left alone, because calling Stop on it would
                    // throw.
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        service.Stop();
                        // If the service has not reached Stopped within the timeout, WaitForStatus
                        // throws, and the catch below falls back to stopping the process.
                        service.WaitForStatus(ServiceControllerStatus.Stopped, stopTimeOut);
                    }
                }
                catch
                {
                    // Builds the executable path from the services folder and the service name.
                    // This works because each entry in ServiceDescriptions names its file after
                    // the service, for example the AppService entry's name plus ".exe" equals its
                    // FileName.
                    string fileProcess = ObvaTo.VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Services), true) + service.ServiceName + ".exe";
                    VspProcessHelper.StopProcess(fileProcess);
                }
            }
        }
        /// <summary>
        /// Перезапустить службы - с отменой через CancellationToken
        /// </summary>
        public static void RestartServices(CancellationToken cancellationToken)
        {
            // Uses the same three-second stop timeout as StopService.
            RestartServices(TimeSpan.FromSeconds(3), cancellationToken);
        }
        /// <summary>
        /// Перезапустить службы - с отменой через CancellationToken
        /// </summary>
        public static void RestartServices(TimeSpan stopTimeOut, CancellationToken cancellationToken)
        {
            // Declared outside the try so that the finally block can dispose it, whichever branch
            // ran.
            IisBase iisUsing = null;
            try
            {
                // The web service is not in this list. It is restarted through the IisBase object
                // further down.
                var servicesToRestart = new List<string>();
                servicesToRestart.Add("ObvaTo.Services.AppService");
                servicesToRestart.Add("ObvaTo.Services.DataService");
                servicesToRestart.Add("ObvaTo.Services.TransportService");
                servicesToRestart.Add("ObvaTo.Services.OpcService");
                servicesToRestart.Add("ObvaTo.Services.OpcServiceProxy");
                servicesToRestart.Add("ObvaTo.Services.ExtensionService");

                var tasksToWaits = new List<Task>();

                // One snapshot of the installed services serves every name in the list, so the
                // service manager is queried only once.
                var services = GetServices();
                foreach (var serviceName in servicesToRestart)
                {
                    var service = services.FirstOrDefault(c => c.ServiceName != null && string.Compare(c.ServiceName, serviceName, true) == 0);

                    // Only services that are running at this moment are restarted. Stopped or
                    // paused services are left as they are. Each running service gets its own
                    // task, so the restarts run in parallel.
                    if (service != null && service.Status == ServiceControllerStatus.Running)
                    {
                        // Тут запускаем асинхронно, что бы останавливать (и запускать) процессы сразу
                        // Иначе они ждут, пока закроются другие процессы, хотя не зависят от них
                        tasksToWaits.Add(Task.Factory.StartNew(new Action<object>(s =>
                        {
                            // StopService swallows stop failures and kills the process by file
                            // name, so the service may still be stopping; wait for Stopped
                            // before Start.
                            StopService((ServiceController)s, stopTimeOut);
                            ((ServiceController)s).WaitForStatus(ServiceControllerStatus.Stopped, stopTimeOut);
                            ((ServiceController)s).Start();
                        }), service));
                    }
                }
                // The cancellation token is passed only to the IisBase Stop and Start calls. The
                // service tasks above and Task.WaitAll do not check it.
                iisUsing = IisBase.GetNewIis();
                if (iisUsing !=null)
                {
                    if (iisUsing.IsInstall)
                    {
                        // IisBase is restarted only when it is installed and already started. A
                        // stopped instance stays stopped, which matches the rule for the services
                        // above.
                        if (iisUsing.GetState() == IisStateEnum.Started)
                        {
                            // Тут запускаем асинхронно, что бы процессы сразу активировались
                            tasksToWaits.Add(Task.Factory.StartNew(new Action<object>(s =>
                            {
                                ((IisBase)s).Stop(cancellationToken);
                                ((IisBase)s).Start(cancellationToken);
                            }), iisUsing));
                        }
                    }
                }
                // Нужно тут дождаться срабатывания, так как ниже выполняется очистка ресурсов
                if (tasksToWaits.Count>0)
                    Task.WaitAll(tasksToWaits.ToArray());
            }
            finally
            {
                // This runs after Task.WaitAll has returned or thrown, so the IisBase task is no
                // longer using the object when it is disposed. If any task throws, Task.WaitAll
                // waits for all tasks and then throws an AggregateException, and the disposal
                // still happens.
                if (iisUsing != null)
                    iisUsing.Dispose();
            }
        }
        /// <summary>
        /// Регистрация службы. Эта функция вызывает аргументы самого процесса или консольную SC
        /// </summary>
        public static bool ServiceSelfReg(RegServiceActionEnum action)
        {
            // The running executable finds its own entry by file name. Its folder becomes the path
            // that is passed on to registration.
            string filePath = VspGlobal.GetCurrentProcessFullPath();
            string fileName = Path.GetFileName(filePath);
            var serviceDescription = ServiceDescriptions.FirstOrDefault(c => StringHelper.CompareIC(c.FileName, fileName) == 0);
            // An executable that has no entry in ServiceDescriptions cannot register itself, so
            // the method reports false.
            if (serviceDescription == null)
                return false;
            // Only Unreg removes the registration. Every other action value registers the service.
            switch (action)
            {
                case RegServiceActionEnum.Unreg:
                    {
                        return ServiceUnreg(serviceDescription, Path.GetDirectoryName(filePath));
                    }
                default:
                    {
                        return ServiceReg(serviceDescription, Path.GetDirectoryName(filePath));
                    }
            }
        }
        /// <summary>
        /// Регистрация службы. Эта функция вызывает аргументы самого процесса или консольную SC
        /// </summary>
        public static bool ServiceReg(string filePath)
        {
            // Only the file name part of the path selects the entry. The directory part is passed
            // on as the folder of the executable.
            string fileName = Path.GetFileName(filePath);
            var serviceDescription = ServiceDescriptions.FirstOrDefault(c => StringHelper.CompareIC(c.FileName, fileName) == 0);
            if (serviceDescription == null)
                return false;
            // Returns false for an unknown file name and otherwise passes on the result of
            // registration.
            return ServiceReg(serviceDescription, Path.GetDirectoryName(filePath));
        }
        /// <summary>
        /// Регистрация службы. Эта функция вызывает аргументы самого процесса или консольную SC
        /// </summary>
        public static bool ServiceReg(ServiceDescription serviceDescription, string path)
        {
            try
            {
                // A description with non-blank self-registration arguments runs its own executable
                // with those arguments. Null or blank arguments fall through to SC.exe.
                if (!StringHelper.IsNullOrWhiteSpace(serviceDescription.SelfArgumentsToReg))
                {
                    // Runs without a shell or window, and the output is not redirected.
                    var p = Process.Start(new ProcessStartInfo(Path.Combine(path, serviceDescription.FileName), serviceDescription.SelfArgumentsToReg)
                    {
                        RedirectStandardOutput = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                    // Blocks until the executable exits, so registration has finished when the
                    // method returns.
                    p.WaitForExit();
                }
                else if (OperatingSystem.IsWindows())
                {
                    // The service is created with automatic start and a quoted binary path. For
                    // example, path C:\App gives binpath=
                    // "C:\App\ObvaTo.Services.AppService.exe". SC.exe requires the space after
                    // each "option=".
                    var p = Process.Start(new ProcessStartInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "SC.exe"),
                        $"create \"{serviceDescription.Name}\" start= auto binpath= \"{Path.Combine(path, serviceDescription.FileName)}\" displayname= \"{serviceDescription.DisplayName}\"")
                    {
                        // Same hidden launch settings as the self-registration branch.
                        RedirectStandardOutput = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                    p.WaitForExit();
                    // SC.exe returns a non-zero exit code when creation fails, for example when
                    // the service already exists. That result is reported as false.
                    if (p.ExitCode != 0)
                        return false;
                }
                else
                {
                    // The catch below turns this exception into a false result, so callers never
                    // see it.
                    throw new PlatformNotSupportedException("ServiceReg");
                }
                // Reached when the launched process has exited, or, on the SC path, when it exited
                // with code 0.
                return true;
            }
            catch
            {
                // Any failure to start the process, as well as the unsupported-platform case,
                // becomes false.
                return false;
            }
        }

        /// <summary>
        /// Удаление регистрации службы. Эта функция вызывает аргументы самого процесса или консольную SC
        /// </summary>
        public static bool ServiceUnreg(string filePath)
        {
            // Mirrors ServiceReg(string): the entry is found by file name, and the directory of
            // the path is passed on.
            string fileName = Path.GetFileName(filePath);
            var serviceDescription = ServiceDescriptions.FirstOrDefault(c => StringHelper.CompareIC(c.FileName, fileName) == 0);
            if (serviceDescription == null)
                return false;
            return ServiceUnreg(serviceDescription, Path.GetDirectoryName(filePath));
        }
        /// <summary>
        /// Удаление регистрации службы. Эта функция вызывает аргументы самого процесса или консольную SC
        /// </summary>
        static bool ServiceUnreg(ServiceDescription serviceDescription, string path)
        {
            try
            {
                // Uses the same rule as registration. Non-blank arguments run the executable
                // itself, and for OpcServiceProxy that means "/unregserver".
                if (!StringHelper.IsNullOrWhiteSpace(serviceDescription.SelfArgumentsToUnreg))
                {
                    var p = Process.Start(new ProcessStartInfo(Path.Combine(path, serviceDescription.FileName), serviceDescription.SelfArgumentsToUnreg)
                    {
                        RedirectStandardOutput = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                    p.WaitForExit();
                }
                else if (OperatingSystem.IsWindows())
                {
                    // Runs SC.exe with "delete" and the service name in quotes. The exit code is
                    // not read here.
                    var p = Process.Start(new ProcessStartInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "SC.exe"),
                        $"delete \"{serviceDescription.Name}\"")
                    {
                        RedirectStandardOutput = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                    // Waits for SC.exe to finish, so the service has been deleted or has failed by
                    // the time the method returns.
                    p.WaitForExit();
                }
                else
                {
                    // Caught below, so a caller on a platform other than Windows gets false.
                    throw new PlatformNotSupportedException("ServiceUnreg");
                }
                // Any process that starts and exits counts as success on both branches.
                return true;

            }
            catch
            {
                return false;
            }
        }
    }
    /// <summary>
    /// A plain holder for one service's registration data. ServiceControl searches its FileName,
    /// passes Name and DisplayName to SC.exe, and picks the self-registration route when
    /// SelfArgumentsToReg or SelfArgumentsToUnreg is non-blank.
    /// </summary>
    public class ServiceDescription
    {
        /// <summary>
        /// Тип
        /// </summary>
        public VspApplicationEnum Type { get; set; }
        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Аргументы для самостоятельной регистрации - это команда из процесса приложения для Windows. 
        /// Если пустые - тогда регистрация через SC.
        /// </summary>
        public string SelfArgumentsToReg { get; set; }
        /// <summary>
        /// Аргументы для самостоятельной деинсталяции - это команда из процесса приложения для Windows. 
        /// Если пустые - тогда удаление через SC.
        /// </summary>
        public string SelfArgumentsToUnreg { get; set; }

        /// <param name="selfArgumentsToReg">Аргументы для самостоятельной регистрации - это команда из процесса приложения для Windows. Если пустые - тогда регистрация через SC.</param>
        /// <param name="selfArgumentsToUnreg">Аргументы для самостоятельной деинсталяции - это команда из процесса приложения для Windows. Если пустые - тогда удаление через SC.</param>
        public ServiceDescription(VspApplicationEnum type, string name, string fileName, string displayName, string selfArgumentsToReg, string selfArgumentsToUnreg)
        {
            Type = type;
            Name = name;
            FileName = fileName;
            DisplayName = displayName;
            SelfArgumentsToReg = selfArgumentsToReg;
            SelfArgumentsToUnreg = selfArgumentsToUnreg;
        }

        /// <summary>
        /// Returns the service name, so a description shows up as its service name wherever it is
        /// turned into a string.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// One application event, which is turned into an XML element and back. ToXml writes no
    /// attribute for a property that still holds its default value, and FromXml leaves missing
    /// attributes at those same defaults.
    /// </summary>
    public class AppEvent
    {
        /// <summary>
        /// Element name used by ToXml and required by FromXml. TryLoadFromFile also uses it to find
        /// the event under the log root.
        /// </summary>
        public const string XName = "Event";

        /// <summary>
        /// Тип
        /// </summary>
        public VspApplicationEnum AppType { get; set; } = (VspApplicationEnum)(-1);
        /// <summary>
        /// Код
        /// </summary>
        public ErrorEnum Code { get; set; } = ErrorEnum.Unknown;
        /// <summary>
        /// Время
        /// </summary>
        public DateTime Time { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Сообщение
        /// </summary>
        public string Message { get; set; } = null;
        /// <summary>
        /// Сообщение подробное
        /// </summary>
        public string MessageDetail { get; set; } = null;
        /// <summary>
        /// Конвертировать в Xml Document
        /// </summary>
        public System.Xml.Linq.XElement ToXml()
        {
            System.Xml.Linq.XElement xObject = new System.Xml.Linq.XElement(XName);
            // -1 is the "not set" value that the AppType initializer assigns, so an event with no
            // application type has no AppType attribute.
            if (AppType != (VspApplicationEnum)(-1))
                xObject.Add(new System.Xml.Linq.XAttribute("AppType", (int)AppType));
            // Unknown is also the code that WriteAppEventError writes, so error events have no
            // Code attribute and read back as Unknown.
            if (Code != ErrorEnum.Unknown)
                xObject.Add(new System.Xml.Linq.XAttribute("Code", (int)Code));
            // Stored to the second in day.month.year form with the invariant culture, so
            // milliseconds are lost when the event is written and read back.
            if (Time != DateTime.MinValue)
                xObject.Add(new System.Xml.Linq.XAttribute("Time", Time.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            // Null and empty messages are left out. FromXml then leaves Message as null, so an
            // empty string reads back as null.
            if (!StringHelper.IsNullOrEmpty(Message))
                xObject.Add(new System.Xml.Linq.XAttribute("Message", Message));
            if (!StringHelper.IsNullOrEmpty(MessageDetail))
                xObject.Add(new System.Xml.Linq.XAttribute("MessageDetail", MessageDetail));
            return xObject;
        }
        /// <summary>
        /// Получить из Xml
        /// </summary>
        public static AppEvent FromXml(System.Xml.Linq.XElement xObject)
        {
            // Any other element name is rejected with InvalidCastException. TryLoadFromFile turns
            // that exception into a null result.
            if (xObject.Name != XName)
                throw new InvalidCastException();
            AppEvent data = new AppEvent();
            System.Xml.Linq.XAttribute attr;
            if ((attr = xObject.Attribute("AppType")) != null)
                data.AppType = (VspApplicationEnum)int.Parse(attr.Value);
            if ((attr = xObject.Attribute("Code")) != null)
                data.Code = (ErrorEnum)int.Parse(attr.Value);
            if ((attr = xObject.Attribute("Time")) != null)
                data.Time = DateTime.ParseExact(attr.Value, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if ((attr = xObject.Attribute("Message")) != null)
                data.Message = attr.Value;
            if ((attr = xObject.Attribute("MessageDetail")) != null)
                data.MessageDetail = attr.Value;
            return data;
        }
    }
    /// <summary>
    /// Writes application events to dated files in the logs folder and reads them back. Both
    /// directions first make sure the install path is known from the registry settings.
    /// </summary>
    public static class ServiceEventHelper
    {
        /// <summary>
        /// Root element of each event file. The AppEvent element is written as its only child.
        /// </summary>
        public const string XName = "ObvaToEventLog";
        public static void WriteAppEventSuccess()
        {
            // A success event is stored with code Ok and with no message.
            WriteAppEvent(ErrorEnum.Ok, null, null);
        }
        public static void WriteAppEventError(string message = null, Exception error = null)
        {
            // Uses ErrorEnum.Unknown, so the saved event has no Code attribute.
            WriteAppEvent(ErrorEnum.Unknown, message, error);
        }
        public static void WriteAppEvent(ErrorEnum code, string message = null, Exception error = null)
        {
            try
            {
                // Loads the registry settings only when the install path is still empty. If
                // loading fails or the path is still empty, the event is dropped without an error.
                if (StringHelper.IsNullOrEmpty(VspGlobal.RegistrySettings.InstallPath))
                {
                    if (!VspGlobal.RegistrySettings.Load())
                        return;
                    if (StringHelper.IsNullOrEmpty(VspGlobal.RegistrySettings.InstallPath))
                        return;
                }
                // One timestamp serves both the file name and the event, so the two always agree
                // on the day.
                DateTime timeForEvent = DateTime.Now;
                var pathForEvent = VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs()));
                // The file name is the day in year.month.day form, then the process name for the
                // log, then "_AppEvent" and the event extension. This gives one file per process
                // per day, and the LoadStartEvents pattern matches it.
                var fileNameForEvent = $"{timeForEvent.Date.ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture)} {VspGlobal.GetProcessFileNameForLog()}_AppEvent.{VspGlobal.FileExtentions.Event}";

                AppEvent data = new AppEvent();
                data.AppType = VspGlobal.ApplicationType;
                data.Code = code;
                data.Time = timeForEvent;
                data.Message = message;
                // The exception becomes the detailed message through GetDebugInformation. A null
                // error leaves MessageDetail null, so ToXml writes no attribute for it.
                if (error != null)
                    data.MessageDetail = error.GetDebugInformation();


                // Each call builds a new root element that holds this single event.
                XElement xObject = new XElement(XName);
                xObject.Add(data.ToXml());

                // XElement.Save replaces any existing file, so a day's file keeps only the last
                // event written by that process on that day.
                xObject.Save(Path.Combine(pathForEvent, fileNameForEvent));

            }
            catch (Exception exc)
            {
                // Every other exception is swallowed so that logging never breaks the caller.
                // Exceptions for which IsCancelException is true are rethrown.
                if (exc.IsCancelException())
                    throw;
            }
        }

        /// <summary>
        /// Загрузка из файлов всех записей о запуске
        /// </summary>
        public static AppEvent[] LoadStartEvents()
        {
            try
            {
                // Same install-path check as WriteAppEvent. Here a failed check returns an empty
                // array instead of null.
                if (StringHelper.IsNullOrEmpty(VspGlobal.RegistrySettings.InstallPath))
                {
                    if (!VspGlobal.RegistrySettings.Load())
                        return new AppEvent[0];
                    if (StringHelper.IsNullOrEmpty(VspGlobal.RegistrySettings.InstallPath))
                        return new AppEvent[0];
                }
                // Searches only the top level of the logs folder, with the wildcard pattern that
                // matches the file names WriteAppEvent creates.
                string[] files = DirectoryHelper.GetFilesSafe(VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs())), $"*_AppEvent*.{VspGlobal.FileExtentions.Event}", System.IO.SearchOption.TopDirectoryOnly);
                if (files.Length == 0)
                    return new AppEvent[0];
                var objects = new List<AppEvent>();
                // Files that cannot be read or parsed come back as null from TryLoadFromFile and
                // are skipped, so one broken file does not hide the others.
                foreach (var file in files)
                {
                    var data = TryLoadFromFile(file);
                    if (data != null)
                        objects.Add(data);
                }
                return objects.ToArray();
            }
            catch (Exception exc)
            {
                if (exc.IsCancelException())
                    throw;
                return new AppEvent[0];
            }
        }
        /// <summary>
        /// Загрузка из файла
        /// </summary>
        public static AppEvent TryLoadFromFile(string filePath)
        {
            try
            {
                // A missing file or malformed XML throws here and ends in the catch below, which
                // returns null.
                System.Xml.Linq.XElement xObjectF = System.Xml.Linq.XElement.Load(filePath);
                // Only the first Event element under the ObvaToEventLog root is read.
                if (xObjectF.Name == XName)
                {
                    // Takes only the first child element named Event. A root with no such child
                    // gives null.
                    System.Xml.Linq.XElement xData = xObjectF.Element(AppEvent.XName);
                    if (xData != null)
                        return AppEvent.FromXml(xData);
                }
                return null;
            }
            catch (Exception exc)
            {
                if (exc.IsCancelException())
                    throw;
                return null;
            }
        }
    }

}
