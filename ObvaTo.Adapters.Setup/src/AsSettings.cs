/*
 * Holds the settings of one adapter: adapter identity, communication line, server connection, task
 * schedule and two tables of signal codes. It saves them to XML and loads them back. Save builds a
 * "VspAdapterSettings" tree, lets a subclass add its own content through OnToXml, and writes the
 * file. Load picks a reader by file extension: ".asv" and ".aev" files go to the subclass loaders,
 * and anything else goes to LoadFromXml. LoadFromXml reads the adapter type first so it can create
 * an AssvSettings or AsevSettings instance, fills in the common values, and then calls OnFromXml
 * so the subclass can read its extra data. Both directions either rethrow a failure or report it
 * through a false or null result, depending on throwOnException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Base of the AssvSettings and AsevSettings types that LoadFromXml creates. Any value the XML
    /// does not supply keeps the initializer shown here or the type default.
    /// </summary>
    internal class AsSettings
    {
        #region Параметры адаптера

        /// <summary>
        /// Default server port, written as Connection/ServerPort. A file whose Connection element
        /// lacks that attribute loads with 2060.
        /// </summary>
        internal int ServerPort { get; set; } = 2060;

        /// <summary>
        /// Тип адаптера.
        /// </summary>
        internal AssvDeviceTypeEnum AdapterType { get; set; }

        /// <summary>
        /// Версия ядра.
        /// </summary>
        internal string KernelVersion;

        /// <summary>
        /// Релиз ядра, тип сборки.
        /// </summary>
        internal int KernelRelease;

        /// <summary>
        /// Версия драйвера.
        /// </summary>
        internal int DriverVersion;

        /// <summary>
        /// Версия модуля.
        /// </summary>
        internal string ModuleVersion;

        /// <summary>
        /// Идентификация адаптера.
        /// </summary>
        internal string AdapterIdentification { get; set; }

        /// <summary>
        /// Пароль доступа к адаптеру.
        /// </summary>
        internal string AdapterPassword;

        #endregion

        #region Параметры линии связи

        /// <summary>
        /// Tип оборудования - AEI_EquipType.
        /// </summary>
        internal int iEquip { get; set; }

        /// <summary>
        /// Скорость обмена - AEI_Speed. Скорости по умолчанию код не задаёт.
        /// </summary>
        internal int iSpeed { get; set; }

        /// <summary>
        /// Количество повторных попыток соединения - AEI_RetryCount.
        /// </summary>
        internal int iRetry { get; set; } = 3;

        /// <summary>
        /// Протокол обмена - AEI_Protocol.
        /// </summary>
        internal int iProtocol { get; set; }

        /// <summary>
        /// Доп. опции обмена - AEI_PollPeriod.
        /// </summary>
        internal int iPollPeriod { get; set; }

        /// <summary>
        /// Дополнительные параметры контроллера.
        /// </summary>
        internal int iSysFail;

        /// <summary>
        /// Дополнительные параметры контроллера.
        /// </summary>
        internal int iSysFailExt;

        /// <summary>
        /// Адрес оборудования - последовательность байт AEI_Apn.
        /// </summary>
        internal string sDevAddress;

        /// <summary>
        /// Пароль доступа к контроллеру - последовательность байт AEI_Pas.
        /// </summary>
        internal string sDevPassword;

        #endregion

        #region Дополнительные параметры адаптера

        /// <summary>
        /// Управление по СПВ и по КД.
        /// </summary>
        internal ControlEnum Control { get; set; } = ControlEnum.Control | ControlEnum.Raspisanie;

        #endregion

        #region Параметры взаимодействия с сервером

        /// <summary>
        /// Адрес сервера опроса оборудования.
        /// </summary>
        internal string ServIP;

        /// <summary>
        /// Время абонента.
        /// </summary>
        internal int AbonentTime { get; set; } = 2;

        /// <summary>
        /// Таймаут ответа сервера при отправки сообщения.
        /// </summary>
        internal int RetryTimeout { get; set; } = 8;

        #endregion

        #region Параметры задания

        /// <summary>
        /// Дата суток, за которую производится опрос.
        /// </summary>
        internal int TaskDate;

        /// <summary>
        /// Время начала интервала активности задания.
        /// </summary>
        internal TimeSpan TaskAllowStart;

        /// <summary>
        /// Время окончания интервала активности задания.
        /// </summary>
        internal TimeSpan TaskAllowEnd;

        /// <summary>
        /// Время от начала интервала активности для однократного соединения.
        /// </summary>
        internal TimeSpan TaskConnectFirst;

        /// <summary>
        /// Периодичность соединений с контроллером.
        /// </summary>
        internal TimeSpan TaskConnectPeriod;

        /// <summary>
        /// Флаг остановки задания при первом успешном сеансе обмена.
        /// </summary>
        internal bool TaskStopOnSuccess;

        #endregion

        #region Макросигналы

        /// <summary>
        /// Дискретные сигналы СПИ.
        /// </summary>
        internal int[,] ExternSignals { get; private set; } = new int[8, 3];

        /// <summary>
        /// Макросигналы НС.
        /// </summary>
        internal int[,] AbnormalSignals { get; private set; } = new int[800, 3];

        /// <summary>
        /// Признак применения дополнительного сигнала БЛОК.
        /// </summary>
        internal bool DopBlock;

        #endregion

        #region Загрузка и сохранение настроек

        /// <summary>
        /// Writes every persisted value under one root element and saves it to filePath, returning
        /// true. Any exception, including one from OnToXml or the file write, gives false unless
        /// throwOnException is set. Null strings are written as empty attributes, and LoadFromXml
        /// skips blank attributes, so a null AdapterPassword is saved as Password="" and reloads as
        /// null.
        /// </summary>
        internal bool Save(string filePath, bool throwOnException)
        {
            try
            {
                var xElement = new XElement("VspAdapterSettings");
                // LoadFromXml in this class writes this version marker but never reads it.
                xElement.Add(new XAttribute("Version", "1.0"));

                // Настройки адаптера
                var xAdapter = new XElement("Adapter");
                // The type is stored as its integer value. LoadFromXml needs this attribute and
                // must be able to parse it as an int, because it chooses the settings subclass
                // from it.
                xAdapter.Add(new XAttribute("Type", (int)AdapterType));
                xAdapter.Add(new XAttribute("Identification", AdapterIdentification ?? string.Empty));
                xAdapter.Add(new XAttribute("Password", AdapterPassword ?? string.Empty));
                // The flags are stored as one integer, so the default Control | Raspisanie is
                // written as the bitwise OR of the two enum values.
                xAdapter.Add(new XAttribute("Control", (int)Control));
                // The attribute name "RetryTimeOut", with a capital O, must match the name
                // LoadFromXml reads. A renamed attribute would be ignored on load.
                xAdapter.Add(new XAttribute("RetryTimeOut", RetryTimeout));
                xElement.Add(xAdapter);

                // Настройки связи
                var xEquip = new XElement("Equip");
                xEquip.Add(new XAttribute("Type", iEquip));
                xEquip.Add(new XAttribute("Speed", iSpeed));
                xEquip.Add(new XAttribute("RetryCount", iRetry));
                xEquip.Add(new XAttribute("Protocol", iProtocol));
                xEquip.Add(new XAttribute("PollPeriod", iPollPeriod));
                xEquip.Add(new XAttribute("Address", sDevAddress ?? string.Empty));
                xEquip.Add(new XAttribute("Password", sDevPassword ?? string.Empty));
                xElement.Add(xEquip);

                // Настройки соединения с сервером
                var xConnection = new XElement("Connection");
                // ServIP is stored as "ServerUrl" and AbonentTime as "MaxClientConnectionTime".
                // Any rename here must be repeated in LoadFromXml.
                xConnection.Add(new XAttribute("ServerUrl", ServIP ?? string.Empty));
                xConnection.Add(new XAttribute("ServerPort", ServerPort));
                xConnection.Add(new XAttribute("MaxClientConnectionTime", AbonentTime));
                xElement.Add(xConnection);

                // Настройки задачи
                var xTask = new XElement("Task");
                xTask.Add(new XAttribute("Date", TaskDate));
                // The bool is written as "True" or "False", which bool.Parse reads back on load.
                xTask.Add(new XAttribute("StopOnSuccess", TaskStopOnSuccess));
                // The invariant "c" format gives, for example, "08:30:00" for eight and a half
                // hours and "1.02:00:00" for one day and two hours. LoadFromXml parses these with
                // ParseExact "c", so the two formats must stay the same.
                xTask.Add(new XAttribute("AllowStart", TaskAllowStart.ToString("c", CultureInfo.InvariantCulture)));
                xTask.Add(new XAttribute("AllowEnd", TaskAllowEnd.ToString("c", CultureInfo.InvariantCulture)));
                xTask.Add(new XAttribute("ConnectFirst", TaskConnectFirst.ToString("c", CultureInfo.InvariantCulture)));
                xTask.Add(new XAttribute("ConnectPeriod", TaskConnectPeriod.ToString("c", CultureInfo.InvariantCulture)));
                xElement.Add(xTask);

                // Дискретные сигналы СПИ
                var xExtern = new XElement("ExternSignals");
                // Rows whose three columns are all zero are left out, and inside a row only the
                // non-zero columns are written. Number keeps the row index, so for example row 3 =
                // {5, 0, 7} becomes Item Number="3" V="5" S="7". On load, the missing U stays 0
                // because a new instance starts with a zeroed array.
                for (int i = 0; i < ExternSignals.GetLength(0); i++)
                {
                    if (ExternSignals[i, 0] == 0 && ExternSignals[i, 1] == 0 && ExternSignals[i, 2] == 0) continue;
                    var xItem = new XElement("Item");
                    xItem.Add(new XAttribute("Number", i));
                    if (ExternSignals[i, 0] != 0) xItem.Add(new XAttribute("V", ExternSignals[i, 0]));
                    if (ExternSignals[i, 1] != 0) xItem.Add(new XAttribute("U", ExternSignals[i, 1]));
                    if (ExternSignals[i, 2] != 0) xItem.Add(new XAttribute("S", ExternSignals[i, 2]));
                    xExtern.Add(xItem);
                }
                // The container is added even when no row was written, so an all-zero table saves
                // as an empty ExternSignals element.
                xElement.Add(xExtern);

                // Макросигналы НС
                var xAbnormal = new XElement("AbnormalSignals");
                // DopBlock goes on the container itself rather than on an item, and it is written
                // even when the table is empty.
                xAbnormal.Add(new XAttribute("AdditionalBlockSignal", DopBlock));

                // Uses the same sparse V/U/S scheme as ExternSignals. Number here ranges over the
                // 800 rows.
                for (int i = 0; i < AbnormalSignals.GetLength(0); i++)
                {
                    if (AbnormalSignals[i, 0] == 0 && AbnormalSignals[i, 1] == 0 && AbnormalSignals[i, 2] == 0) continue;
                    var xItem = new XElement("Item");
                    xItem.Add(new XAttribute("Number", i));
                    if (AbnormalSignals[i, 0] != 0) xItem.Add(new XAttribute("V", AbnormalSignals[i, 0]));
                    if (AbnormalSignals[i, 1] != 0) xItem.Add(new XAttribute("U", AbnormalSignals[i, 1]));
                    if (AbnormalSignals[i, 2] != 0) xItem.Add(new XAttribute("S", AbnormalSignals[i, 2]));
                    xAbnormal.Add(xItem);
                }
                xElement.Add(xAbnormal);

                // The hook runs after all base elements exist and before the file is written. What
                // a subclass adds here goes into the same root and reaches disk.
                OnToXml(xElement);
                // The whole tree is written in one call, so the file is only touched after every
                // value has been built without error.
                xElement.Save(filePath);

                return true;
            }
            catch
            {
                // A bare throw passes the original exception on with its stack trace.
                if (throwOnException) throw;
                return false;
            }
        }

        /// <summary>
        /// Hook for subclasses to add their own XML to the root before saving. Here it does
        /// nothing.
        /// </summary>
        protected virtual void OnToXml(XElement xObject) { }

        /// <summary>
        /// Chooses the reader by file extension after ToLowerInvariant, so "CFG.ASV" goes to
        /// AssvSettings.LoadAssvSp3. A missing or any other extension falls through to XML parsing.
        /// Only the XML path reads the adapter type to choose the subclass; the other two loaders
        /// decide it themselves. throwOnException is passed on unchanged.
        /// </summary>
        internal static AsSettings Load(string filePath, bool throwOnException)
        {
            var ext = Path.GetExtension(filePath);
            if (!StringHelper.IsNullOrEmpty(ext) && ext.ToLowerInvariant() == ".asv")
            {
                return AssvSettings.LoadAssvSp3(filePath, throwOnException);
            }
            if (!StringHelper.IsNullOrEmpty(ext) && ext.ToLowerInvariant() == ".aev")
            {
                return AsevSettings.LoadAsevSp3(filePath, throwOnException);
            }

            return LoadFromXml(filePath, throwOnException);
        }

        /// <summary>
        /// Reads filePath as XML and requires four things: the root element named
        /// VspAdapterSettings, an Adapter element, a Type attribute on it, and an integer value for
        /// that attribute. Other sections and attributes are optional. Scalar values use int.Parse,
        /// bool.Parse or ParseExact, so one malformed value makes the whole load fail. Signal items
        /// use TryParse, so a bad item or value is skipped instead.
        /// </summary>
        internal static AsSettings LoadFromXml(string filePath, bool throwOnException)
        {
            try
            {
                var xDocument = XElement.Load(filePath);
                // The string converts to an XName with no namespace, so a root element inside any
                // XML namespace fails this check.
                if(xDocument.Name != "VspAdapterSettings") throw new Exception("Ошибка формата файла настроек.");

                var xAdapter = xDocument.Element("Adapter");
                if(xAdapter == null) throw new Exception("Ошибка формата файла настроек.");
                var xString = xAdapter.Attribute("Type");
                if(xString == null) throw new Exception("Ошибка формата файла настроек.");
                if(!int.TryParse(xString.Value, out int iType)) throw new Exception("Ошибка формата файла настроек.");
                // The cast accepts any integer. Whether the type is known is decided only by the
                // two helper checks below.
                var adapterType = (AssvDeviceTypeEnum)iType;

                AsSettings adapterSettings;

                // The Assv check comes first, so a type value that passed both checks would
                // produce AssvSettings.
                if (AssvHelper.HasAnyAssv(adapterType))
                {
                    adapterSettings = new AssvSettings();
                }
                else if (AssvHelper.HasAnyAsev(adapterType))
                {
                    adapterSettings = new AsevSettings();
                }
                else
                {
                    // The unknown type is shown in hexadecimal, for example 255 as "FF".
                    throw new Exception("Неизвестный тип адаптера - " + iType.ToString("X") + ".");
                }

                // Values from the file are set after the subclass constructor, so they replace its
                // initializer defaults.
                adapterSettings.AdapterType = adapterType;

                xString = xAdapter.Attribute("Identification");
                // The ?. treats a missing attribute and a blank value the same way: the field
                // keeps its default, which is null for strings.
                if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                {
                    adapterSettings.AdapterIdentification = xString.Value;
                }

                xString = xAdapter.Attribute("Password");
                if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                {
                    adapterSettings.AdapterPassword = xString.Value;
                }

                xString = xAdapter.Attribute("Control");
                if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                {
                    // The integer is cast without checking which flag bits it holds. A non-numeric
                    // value throws FormatException and the whole load fails.
                    adapterSettings.Control = (ControlEnum)int.Parse(xString.Value);
                }

                xString = xAdapter.Attribute("RetryTimeOut");
                if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                {
                    adapterSettings.RetryTimeout = int.Parse(xString.Value);
                }

                // The Equip section is optional. Without it, iRetry stays 3 and the other line
                // values stay 0 or null.
                var xEquip = xDocument.Element("Equip");
                if (xEquip != null)
                {
                    xString = xEquip.Attribute("Type");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.iEquip = int.Parse(xString.Value);
                    }

                    xString = xEquip.Attribute("Speed");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.iSpeed = int.Parse(xString.Value);
                    }

                    xString = xEquip.Attribute("RetryCount");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.iRetry = int.Parse(xString.Value);
                    }

                    xString = xEquip.Attribute("Protocol");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.iProtocol = int.Parse(xString.Value);
                    }

                    xString = xEquip.Attribute("PollPeriod");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.iPollPeriod = int.Parse(xString.Value);
                    }

                    xString = xEquip.Attribute("Address");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.sDevAddress = xString.Value;
                    }

                    xString = xEquip.Attribute("Password");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.sDevPassword = xString.Value;
                    }
                }


                var xConnection = xDocument.Element("Connection");
                if (xConnection != null)
                {
                    xString = xConnection.Attribute("ServerUrl");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.ServIP = xString.Value;
                    }

                    xString = xConnection.Attribute("ServerPort");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        // If the file gives no ServerPort, the value stays 2060.
                        adapterSettings.ServerPort = int.Parse(xString.Value);
                    }

                    xString = xConnection.Attribute("MaxClientConnectionTime");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.AbonentTime = int.Parse(xString.Value);
                    }
                }

                var xTask = xDocument.Element("Task");
                if (xTask != null)
                {
                    xString = xTask.Attribute("Date");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.TaskDate = int.Parse(xString.Value);
                    }

                    xString = xTask.Attribute("StopOnSuccess");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        // bool.Parse accepts "True" or "false" in any letter case, but a value
                        // such as "1" throws and the load fails.
                        adapterSettings.TaskStopOnSuccess = bool.Parse(xString.Value);
                    }

                    xString = xTask.Attribute("AllowStart");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        // The value must be in constant format, for example "1.02:00:00", which
                        // loads as one day and two hours.
                        adapterSettings.TaskAllowStart = TimeSpan.ParseExact(xString.Value, "c", CultureInfo.InvariantCulture);
                    }

                    xString = xTask.Attribute("AllowEnd");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.TaskAllowEnd = TimeSpan.ParseExact(xString.Value, "c", CultureInfo.InvariantCulture);
                    }

                    xString = xTask.Attribute("ConnectFirst");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.TaskConnectFirst = TimeSpan.ParseExact(xString.Value, "c", CultureInfo.InvariantCulture);
                    }

                    xString = xTask.Attribute("ConnectPeriod");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        adapterSettings.TaskConnectPeriod = TimeSpan.ParseExact(xString.Value, "c", CultureInfo.InvariantCulture);
                    }
                }

                // Дискретные сигналы
                var xExtern = xDocument.Element("ExternSignals");
                if (xExtern != null)
                {
                    // Items with no Number, a non-integer Number, or a Number outside 0–7 are
                    // skipped. Repeated Numbers merge: Number="2" V="5" followed by Number="2"
                    // S="7" leaves row 2 as {5, 0, 7}.
                    foreach (var xItem in xExtern.Elements("Item"))
                    {
                        xString = xItem.Attribute("Number");
                        if (xString == null || StringHelper.IsNullOrWhiteSpace(xString.Value)) continue;
                        if (!int.TryParse(xString.Value, out var number)) continue;
                        // The bound 8 matches the first dimension of ExternSignals, so an item's
                        // index can never go past the array.
                        if ((number < 0) || (number >= 8)) continue;

                        xString = xItem.Attribute("V");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            // A non-integer value is skipped and leaves that column unchanged,
                            // unlike the scalar attributes, where a bad value fails the load.
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.ExternSignals[number, 0] = iValue;
                            }
                        }

                        xString = xItem.Attribute("U");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.ExternSignals[number, 1] = iValue;
                            }
                        }

                        xString = xItem.Attribute("S");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.ExternSignals[number, 2] = iValue;
                            }
                        }
                    }
                }

                // Макросигналы
                var xAbnormal = xDocument.Element("AbnormalSignals");
                if (xAbnormal != null)
                {
                    xString = xAbnormal.Attribute("AdditionalBlockSignal");
                    if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                    {
                        // This container attribute uses bool.Parse, so a bad value here fails the
                        // whole load even though item values are only skipped.
                        adapterSettings.DopBlock = bool.Parse(xString.Value);
                    }

                    foreach (var xItem in xAbnormal.Elements("Item"))
                    {
                        xString = xItem.Attribute("Number");
                        if (xString == null || StringHelper.IsNullOrWhiteSpace(xString.Value)) continue;
                        if (!int.TryParse(xString.Value, out var number)) continue;
                        // The bound 800 matches the number of rows allocated for AbnormalSignals.
                        if ((number < 0) || (number >= 800)) continue;

                        xString = xItem.Attribute("V");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.AbnormalSignals[number, 0] = iValue;
                            }
                        }

                        xString = xItem.Attribute("U");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.AbnormalSignals[number, 1] = iValue;
                            }
                        }

                        xString = xItem.Attribute("S");
                        if (!StringHelper.IsNullOrWhiteSpace(xString?.Value))
                        {
                            if (int.TryParse(xString.Value, out var iValue))
                            {
                                adapterSettings.AbnormalSignals[number, 2] = iValue;
                            }
                        }
                    }
                }

                // Runs after every base value is filled and gets the root element, so a subclass
                // can read its own sections. An exception it throws is handled by the same catch.
                adapterSettings.OnFromXml(xDocument);

                return adapterSettings;
            }
            catch
            {
                if (throwOnException) throw;
                // When throwOnException is false, any failure, including a format error thrown
                // above, gives null, so callers must check the result.
                return null;
            }
        }

        /// <summary>
        /// Hook for subclasses to read their own XML after the base values are loaded. Here it does
        /// nothing.
        /// </summary>
        protected virtual void OnFromXml(XElement xObject) { }

        #endregion
    }
}
