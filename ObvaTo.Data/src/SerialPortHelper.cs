/*
 * Builds the lists of serial ports and USB devices that a form offers for selection, each with a
 * chosen entry, and parses two text formats. The port path runs from the device descriptions or
 * the names from GetExistSerialPorts into GetSerialPortsInternal. There, SerialPortViewOptions
 * decides whether a missing selected port or a fallback COM1 is added and whether the first entry
 * is picked when nothing is requested. Speed sets round-trip through PackSpeedsToString and
 * UnpackSpeedsFromString as semicolon-separated integers. ResponseData splits server messages
 * whose fields each start with a tab and end with character 12.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public static class SerialPortHelper
    {

        /// <summary>
        /// Получить/установить список скоростей, выводимых в выпадающий список для выбора скорости обмена по порту
        /// </summary>
        public static ReadOnlyCollection<ComPortSpeedEnum> ComPortSpeeds { get; private set; }


        /// <summary>
        /// Получить/установить список скоростей, выводимых в выпадающий список для выбора скорости обмена по порту ASDV
        /// </summary>
        public static ReadOnlyCollection<ComPortSpeedEnum> AsdvComPortSpeeds { get; private set; }


        private const string NotExistsPostfix = " (н/д)";

        
        /// <summary>
        /// Скорость порта ASDV по умолчанию
        /// </summary>
        public const ComPortSpeedEnum AsdvComPortSpeedDefault = ComPortSpeedEnum.s115200;


        static SerialPortHelper()
        {
            // OrderBy on the enum itself sorts by underlying integer value, so the list runs from
            // the lowest numeric speed up, whatever order GetEnumValues returns.
            ComPortSpeeds = new ReadOnlyCollection<ComPortSpeedEnum>(
                VspCommonHelper.GetEnumValues<ComPortSpeedEnum>().OrderBy(c => c).ToList());

            // Fixed three-entry subset in ascending order; it includes AsdvComPortSpeedDefault.
            AsdvComPortSpeeds = new ReadOnlyCollection<ComPortSpeedEnum>(
                new[] { ComPortSpeedEnum.s38400, ComPortSpeedEnum.s57600, ComPortSpeedEnum.s115200 });
        }


        public static string[] GetExistSerialPorts()
        {
            try
            {
                // The hash set collapses duplicate names reported by the system before the
                // environment list is merged in.
                var existPorts = SerialPort.GetPortNames().ToHashSet();

                // расширение списка портов для отладки
                if (VspGlobal.TryGetEnvironmentVariable(
                    "OBVATO_SERIALPORTS", out var strSerialPorts))
                {
                    // The variable holds names separated by ';', for example "COM20;COM21", and
                    // empty pieces from doubled or trailing separators are dropped.
                    existPorts.AddRange(strSerialPorts.Split(
                        new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }


                return existPorts
                    .OrderBy(c => c, SmartComparer.Value)
                    .ToArray();
            }
            catch
            {
                // Any exception yields null rather than an empty array, so callers have to check
                // for null.
                return null;
            }
        }

        public static SerialPortContext GetSerialPorts(
            IEnumerable<DeviceDescription> existDevices,
            string portToSelect,
            SerialPortViewOptions viewOptions)
        {
            if (existDevices != null)
            {
                // Only descriptions of type "SerialCom" with a non-blank DeviceName contribute,
                // and only their names go further.
                return GetSerialPortsInternal(existDevices
                        .Where(c => c.DeviceType == "SerialCom" && !c.DeviceName.IsNullOrWhiteSpace())
                        .Select(c => c.DeviceName),
                    portToSelect, viewOptions);
            }
            else
            {
                // A null device list still goes through the options logic, so the result can hold
                // the selected port or COM1 even with no devices.
                return GetSerialPortsInternal(null,
                    portToSelect, viewOptions);
            }
        }

        public static SerialPortContext GetSerialPorts(IEnumerable<string> existPorts,
            string portToSelect, SerialPortViewOptions viewOptions)
        {
            return GetSerialPortsInternal(existPorts, portToSelect, viewOptions);
        }

        private static SerialPortContext GetSerialPortsInternal(IEnumerable<string> existPorts,
            string portToSelect, SerialPortViewOptions viewOptions)
        {
            // Strips the " (н/д)" marker so a value taken back from the form, such as "COM3
            // (н/д)", compares equal to the plain name "COM3" in the list.
            portToSelect = GetSerialPortName(portToSelect);

            // Every supplied name is wrapped with true, while entries added below for the
            // requested port or COM1 are wrapped with false.
            var list = existPorts != null ?
                existPorts.Select(existPortName => new SerialPortInfo(existPortName, true)).ToList() :
                new List<SerialPortInfo>();

            if (viewOptions.AllowUseNotExistSelectedPort)
            {
                // The comparison is exact and case-sensitive, so "com3" does not match "COM3" and
                // would be added as a second entry.
                if (!portToSelect.IsNullOrWhiteSpace() &&
                    !list.Any(c => c.PortName == portToSelect))
                {
                    list.Add(new SerialPortInfo(portToSelect, false));
                }
            }
            if (viewOptions.AllowUseNotExistPort1)
            {
                // COM1 is added only when the list is still empty after the previous step, so a
                // requested missing port suppresses it.
                if (list.Count == 0)
                {
                    list.Add(new SerialPortInfo("COM1", false));
                }
            }

            // Sorting happens before selection, so the first port picked below is the first in
            // SerialPortInfo's own order, not in input order.
            list.Sort();


            SerialPortInfo selected = null;
            if (!portToSelect.IsNullOrWhiteSpace())
            {
                // When a port was requested but is not in the list, selection stays null and does
                // not fall back to the first port.
                selected = list.FirstOrDefault(c => c.PortName == portToSelect);
            }
            else
            {
                if (viewOptions.AllowSelectFirstPort && list.Count > 0)
                {
                    selected = list[0];
                }
            }

            return new SerialPortContext(list, selected);
        }


        /// <summary>
        /// Если на входе передается селектед порт со статусом "не существует" (подпись " (н/д)" в конце строки, метод возвращает селектед порт без суффиксы "(н/д)")
        /// </summary>
        public static string GetSerialPortName(string selectedPort)
        {
            // Null comes back as null, and every occurrence of the marker is removed, not only a
            // trailing one.
            return selectedPort?.Replace(NotExistsPostfix, "");
        }



        #region COMPORT UTIL

        /// <summary>
        /// Получить стрковое значение номера последовательного порта по номеру
        /// </summary>
        [System.Obsolete]
        public static string GetSerialPortName(int? serialPortNumber)
        {
            if (!serialPortNumber.HasValue)
            {
                return "";
            }

            // For example 3 gives "COM3".
            return string.Format("COM{0}", serialPortNumber.Value);
        }


        /// <summary>
        /// Получить номер последовательного порта из наименование порта на форме.
        /// Работает и с "не существует" (подпись " (н/д)" в конце строки)
        /// </summary>
        [System.Obsolete]
        public static bool TryGetSerialPortNumber(string selectedPort, out int? iVal)
        {
            iVal = GetSerialPortNumber(selectedPort);
            return iVal.HasValue;
        }


        /// <summary>
        /// Получить номер последовательного порта из наименование порта на форме.
        /// Работает и с "не существует" (подпись " (н/д)" в конце строки)
        /// </summary>
        [System.Obsolete]
        public static int? GetSerialPortNumber(string selectedPort)
        {
            // "COM5 (н/д)" loses the marker and every "COM", leaving "5", which parses to 5.
            // NumberStyles.Integer allows a sign and surrounding spaces, so "COM-1" gives -1.
            // Names without the "COM" prefix give null.
            if (!selectedPort.IsNullOrWhiteSpace() && selectedPort.StartsWith("COM") &&
                int.TryParse(selectedPort.Replace(NotExistsPostfix, "").Replace("COM", ""),
                    System.Globalization.NumberStyles.Integer, VspGlobal.CultureRu, out var iVal))
            {
                return iVal;
            }

            return null;
        }


        /// <summary>
        /// The match is on each member's underlying integer, so the argument must be the numeric
        /// value the enum stores, not a position in the list.
        /// </summary>
        public static ComPortSpeedEnum? FindSpeed(int? speed)
        {
            if (!speed.HasValue)
            {
                return null;
            }

            // The list is searched as nullable values, so null comes back when no member has this
            // numeric value, as well as for null input.
            return ComPortSpeeds.Cast<ComPortSpeedEnum?>().FirstOrDefault(c => (int)c.Value == speed.Value);
        }

        #endregion COMPORT UTIL


        #region COMPORT SPEEDS


        public static string PackSpeedsToString(IEnumerable<ComPortSpeedEnum> speeds)
        {
            var stringBuilder = new StringBuilder();
            // An empty sequence yields an empty string, and a null one throws here.
            if (speeds.Any())
            {
                // Sorting by integer value and then removing duplicates makes the result
                // independent of input order. Members with values 2, 1, 2 pack to "1;2".
                var mas = speeds
                    .OrderBy(c => (int)c)
                    .Distinct()
                    .ToArray();
                for (var i = 0; i < mas.Length; i++)
                {
                    stringBuilder.Append(((int)mas[i]).ToString());
                    if (i < mas.Length - 1)
                    {
                        stringBuilder.Append(";");
                    }
                }
            }


            return stringBuilder.ToString();
        }


        public static List<ComPortSpeedEnum> UnpackSpeedsFromString(string str)
        {
            var response = new List<ComPortSpeedEnum>();
            if (!str.IsNullOrWhiteSpace())
            {
                // Empty pieces are dropped, so ";;1;" yields the single token "1".
                var comPortSpeeds = str.Split(new[] { ';' },
                    StringSplitOptions.RemoveEmptyEntries);

                foreach (var comPortSpeed in comPortSpeeds)
                {
                    // ReSharper disable once InlineOutVariableDeclaration
                    int iVal;
                    // Tokens that are not integers are skipped silently. Any integer that parses
                    // is cast to the enum without checking that a member with that value exists.
                    if (int.TryParse(comPortSpeed, out iVal))
                    {
                        response.Upsert((ComPortSpeedEnum)iVal);
                    }
                }
            }

            return response;
        }

        #endregion COMPORT SPEEDS
    }


    /// <summary>
    /// Result of GetSerialPortsInternal. Selected is either null or one of the objects in
    /// SerialPorts, because it is always taken from that list.
    /// </summary>
    public class SerialPortContext
    {
        public List<SerialPortInfo> SerialPorts { get; private set; }

        public SerialPortInfo Selected { get; private set; }

        public SerialPortContext(List<SerialPortInfo> serialPorts, SerialPortInfo selected)
        {
            SerialPorts = serialPorts;
            Selected = selected;
        }
    }



    public class ResponseData
    {
        public string[] Values
        {
            get;
            private set;
        }

        public List<string[]> Rows
        {
            get;
            private set;
        }


        public ResponseData()
        {
            Rows = new List<string[]>();
        }


        /// <summary>
        /// Shared, static separator array used by GetSubValues so each call does not allocate a new
        /// one.
        /// </summary>
        private static char[] subValueSeparators = new[] { '\t' };

        public static string[] GetValues(string strValue)
        {
            // A message must be at least two characters, open with a tab and close with character
            // 12. Anything else is rejected before splitting.
            if (strValue.Length < 2 || strValue[0] != '\t' || strValue[strValue.Length - 1] != 12)
            {
                throw new ArgumentException("Нарушен формат сообщения от сервера. strValue = " + strValue);
            }

            var response = new List<string>();

            // iStart points at the tab that opens the current field. Each field's text lies
            // between that tab and the next character 12.
            int iStart = 0;
            for (int i = 0; i < strValue.Length; i++)
            {
                if (strValue[i] == 12)
                {
                    // For "\tA\f\tB\f" (with \f as character 12), i=2 gives Substring(1, 1) = "A".
                    // Then iStart moves to 3, and i=5 gives Substring(4, 1) = "B". Tabs inside a
                    // field are kept.
                    response.Add(strValue.Substring(iStart + 1, i - iStart - 1));

                    if (i != strValue.Length - 1)
                    {
                        // A character 12 that is not the last character must be followed by the
                        // tab that opens the next field. Otherwise the whole message is rejected.
                        if (strValue[i + 1] == '\t')
                        {
                            iStart = i + 1;
                        }
                        else
                        {
                            throw new ArgumentException("Нарушен формат сообщения от сервера. strValue = " + strValue);
                        }
                    }
                }
            }

            return response.ToArray();
        }

        public static string[] GetSubValues(string strValue)
        {
            // StringSplitOptions.None keeps empty pieces, so adjacent tabs produce empty strings
            // and the field count stays positional.
            return strValue.Split(subValueSeparators, StringSplitOptions.None);
        }

        public static ResponseData Parse(RequestDef response)
        {
            var data = new ResponseData();
            data.Values = GetValues(response.Value);
            // сервер ответил сообщением вида: "\t=51847\t=\t2014-06-08\t15:41:49"
            if (data.Values.Length == 1)
            {
                // A single field is split further on its inner tabs.
                // "=51847\t=\t2014-06-08\t15:41:49" becomes four values: "=51847", "=",
                // "2014-06-08" and "15:41:49".
                data.Values = GetSubValues(data.Values[0]);
            }

            foreach (var row in response.Rows)
            {
                // Row messages go through GetValues only and are never sub-split on tabs, even
                // when a row has one field.
                data.Rows.Add(GetValues(row.Value));
            }

            return data;
        }
    }


    /// <summary>
    /// Read by both GetSerialPortsInternal and VspUsbDeviceContext.GetContext.
    /// AllowUseNotExistPort1 affects only the serial list, where it adds COM1 to an otherwise empty
    /// list, and the USB path ignores it.
    /// </summary>
    public class SerialPortViewOptions
    {
        /// <summary>
        /// Разрешить выбор \ ввод с клавиатуры порта, номер которого не существует в комптьютере
        /// </summary>
        public bool AllowUseNotExistPort1 { get; set; }


        /// <summary>
        /// Разрешить выбор \ ввод с клавиатуры порта, номер которого не существует в комптьютере
        /// </summary>
        public bool AllowUseNotExistSelectedPort { get; set; }


        /// <summary>
        /// Разрешает форме выбрать первый из последовательных компортов (если заранее порт не выбран)
        /// </summary>
        public bool AllowSelectFirstPort { get; set; }
    }




    /// <summary>
    /// Holds the USB counterpart of SerialPortContext: the sorted device entries plus the chosen
    /// one, which is null or an element of the list.
    /// </summary>
    public class VspUsbDeviceContext
    {
        public List<VspUsbDeviceText> VspUsbDevices { get; private set; }

        public VspUsbDeviceText Selected { get; private set; }

        public VspUsbDeviceContext(List<VspUsbDeviceText> vspUsbDevices, VspUsbDeviceText selected)
        {
            VspUsbDevices = vspUsbDevices;
            Selected = selected;
        }


        public static VspUsbDeviceContext GetContext(IEnumerable<DeviceDescription> existDevices,
            VspUsbDeviceInfo toSelect, SerialPortViewOptions viewOptions)
        {
            IEnumerable<VspUsbDeviceInfo> existUsbDevices = null;
            if (existDevices != null)
            {
                // DeviceName carries a serialized VspUsbDeviceInfo. The Select is deferred, so
                // FromJson runs only when the list is built in the other overload.
                existUsbDevices = existDevices
                    .Where(it => it.DeviceType == "UsbDevice" && !it.DeviceName.IsNullOrWhiteSpace())
                    .Select(existDevice => VspUsbDeviceInfo.FromJson(existDevice.DeviceName));
            }

            return GetContext(existUsbDevices, toSelect, viewOptions);
        }


        public static VspUsbDeviceContext GetContext(IEnumerable<VspUsbDeviceInfo> existUsbDevices,
            VspUsbDeviceInfo toSelect, SerialPortViewOptions viewOptions)
        {
            List<VspUsbDeviceText> list = null;
            if (existUsbDevices == null)
            {
                list = new List<VspUsbDeviceText>();
            }
            else
            {
                // Enumerating here is where each device description is deserialized. Found devices
                // are wrapped with false, the opposite flag value to the serial-port list.
                list = existUsbDevices
                    .Select(it => new VspUsbDeviceText(it, false))
                    .ToList();
            }


            if (viewOptions.AllowUseNotExistSelectedPort)
            {
                // Presence is decided by VspUsbDeviceInfo.Equals, so the requested device is added
                // only when no found device equals it.
                if (toSelect != null && !list.Any(it => it.VspUsbDevice.Equals(toSelect)))
                {
                    list.Add(new VspUsbDeviceText(toSelect, true));
                }
            }

            // Entries are ordered by their display Text, and OrderBy keeps input order among equal
            // texts.
            list = list.OrderBy(it => it.Text).ToList();


            VspUsbDeviceText selected = null;
            if (toSelect != null)
            {
                selected = list.FirstOrDefault(it => it.VspUsbDevice.Equals(toSelect));
            }
            // Unlike the serial-port path, a requested device that is not in the list still falls
            // back to the first entry when AllowSelectFirstPort is set.
            if (selected == null && viewOptions.AllowSelectFirstPort)
            {
                selected = list.FirstOrDefault();
            }

            return new VspUsbDeviceContext(list, selected);
        }
    }
}
