using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using ObvaTo.Data;


namespace ObvaTo.Drivers
{
    /// <summary>
    /// Структура записи в журнале ПО (8 байт)
    /// </summary>
    public class SpdSwLogRow
    {
        /// <summary>
        /// Дата и время записи (6 байт)
        /// </summary>
        public DateTime SysDateTime { get; set; }

        /// <summary>
        /// Инкремент для выборки без пропусков (1 байт)
        /// </summary>
        public byte Counter { get; set; }

        /// <summary>
        /// Состояния сигналов (1 байт)
        /// </summary>
        public byte[] CurrentFlags { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SpdSwLogRow()
        {
        }

        /// <summary>
        /// Unlike the other log format, seconds (the counter) come first, followed by minute, hour,
        /// day, month, year-2000, and two flag bytes.
        /// </summary>
        internal static SpdSwLogRow Parse(byte[] data)
        {
            SpdSwLogRow retVal = new SpdSwLogRow();
            int i = 0;
            int secondsPart = retVal.Counter = data[i++];
            // A counter above 59 is treated as second 0, so the time can still be built.
            if (secondsPart < 0 || secondsPart > 59)
            {
                secondsPart = 0;
            }
            int minutes = data[i++];
            int hours = data[i++];
            int days = data[i++];
            int months = data[i++];
            int years = data[i++] + 2000;
            // Invalid calendar values throw here; TryParse reports that as ErrUnexpected.
            retVal.SysDateTime = new DateTime(years, months, days, hours, minutes, secondsPart);
            retVal.CurrentFlags = new byte[2];
            Array.Copy(data, i, retVal.CurrentFlags, 0, 2);

            return retVal;
        }

        /// <summary>
        /// Получить бинарное представление записи журнала
        /// </summary>
        /// <returns>Бинарное представление записи журнала</returns>
        public byte[] ToData()
        {
            int i = 0;
            //6 без битовых полей, 2 для битовых полей, итого 8 байт
            byte[] retVal = new byte[8];

            // The seconds go where the counter was read, so a counter above 59 comes back as 0.
            retVal[i++] = (byte)SysDateTime.Second;
            retVal[i++] = (byte)SysDateTime.Minute;
            retVal[i++] = (byte)SysDateTime.Hour;
            retVal[i++] = (byte)SysDateTime.Day;
            retVal[i++] = (byte)SysDateTime.Month;
            retVal[i++] = (byte)(SysDateTime.Year - 2000);

            // CurrentFlags needs at least two bytes, or the copy throws.
            Array.Copy(CurrentFlags, 0, retVal, i, 2);
            i += 2;

            return retVal;
        }
    }

    /// <summary>
    /// Журнал событий ПО прибора АИИС
    /// </summary>
    public class SpdSwLogInfo
    {
        /// <summary>
        /// Список записей в журнале
        /// </summary>
        public List<SpdSwLogRow> Rows { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SpdSwLogInfo()
        {
        }

        /// <summary>
        /// Преобразовать буфер в журнал событий ПО
        /// </summary>
        /// <param name="data">Буфер чтения из порта асуэ</param>
        /// <returns>Если null то возникла ошибка при преобразовании</returns>
        public static SpdSwLogInfo Parse(byte[] data)
        {
            if (SpdSwLogInfo.TryParse(data, out SpdSwLogInfo retVal) == ErrorEnum.Ok && retVal != null)
            {
                return retVal;
            }

            return null;
        }

        /// <summary>
        /// Преобразовать буфер в журнал событий ПО
        /// </summary>
        /// <param name="data">Буфер чтения из порта асуэ</param>
        /// <param name="result">Информация о журнале ПО асуэ</param>
        /// <returns>Код ошибки</returns>
        public static ErrorEnum TryParse(byte[] data, out SpdSwLogInfo result)
        {
            result = null;
            try
            {
                List<SpdSwLogRow> list = new List<SpdSwLogRow>();
                // Fewer than 8 bytes gives ErrProto; an empty log is never accepted.
                if (data.Length >= 8)
                {
                    int rowLen = 8;
                    SpdSwLogRow row;
                    byte[] buf = new byte[rowLen];
                    // A length that is not a multiple of 8 makes the final copy overrun and return
                    // ErrUnexpected.
                    for (int i = 0; i < data.Length; i += rowLen)
                    {
                        // These rows carry no checksum, so Parse only validates the date.
                        Array.Copy(data, i, buf, 0, rowLen);
                        if ((row = SpdSwLogRow.Parse(buf)) == null)
                        {
                            return ErrorEnum.ErrProto;
                        }
                        list.Add(row);
                    }
                }
                else
                {
                    return ErrorEnum.ErrProto;
                }
                result = new SpdSwLogInfo();

                result.Rows = list;

                return ErrorEnum.Ok;
            }
            catch
            {
                return ErrorEnum.ErrUnexpected;
            }
        }

        /// <summary>
        /// Получить бинарное представление журнала
        /// </summary>
        /// <returns>Бинарное представление журнала</returns>
        public byte[] ToData()
        {
            int index = 0;

            int rowLen = 8;

            // The output is rows times 8 bytes, with no header or checksum.
            byte[] retVal = new byte[Rows.Count * rowLen];
            foreach (var row in Rows)
            {
                Array.Copy(row.ToData(), 0, retVal, index, rowLen);
                index += rowLen;
            }

            return retVal;
        }
    }

    /// <summary>
    /// Файл с журналом ПО прибора АИИС
    /// </summary>
    public class SpdSwLogFile
    {
        /// <summary>
        /// Информация об адаптере, где производился опрос
        /// </summary>
        public SpdSysInfo SysInfo { get; private set; }

        /// <summary>
        /// Журнал ПО прибора АИИС
        /// </summary>
        public SpdSwLogInfo LogInfo { get; private set; }

        /// <summary>
        /// Дата и время когда получен журнал ПО
        /// </summary>
        public DateTime TimeReceived { get; private set; }

        /// <summary>
        /// Дата и время в UTC когда получен журнал ПО
        /// </summary>
        public DateTime TimeReceivedUtc { get; private set; }

        private SpdSwLogFile()
        {
        }

        /// <summary>
        /// Прочитать файл, записанный SaveToFile; null, если файл не прочитан или поврежден
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        /// <param name="lockError">Файл занят или отсутствует</param>
        public static SpdSwLogFile LoadFromFile(string filePath, out bool lockError)
        {
            var header = SwLogFileHeader.Read(filePath, out lockError);
            if (header == null)
                return null;
            try
            {
                return new SpdSwLogFile
                {
                    SysInfo = SpdSysInfo.FromXml(XElement.Parse(header["AdapterInfo"])),
                    LogInfo = SpdSwLogInfo.Parse(HexString.ToBytes(header["Data"])),
                    TimeReceived = SwLogFileHeader.ParseTime(header["TimeReceived"]),
                    TimeReceivedUtc = SwLogFileHeader.ParseTime(header["TimeReceivedUtc"])
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Сохранить файл
        /// </summary>
        /// <param name="spdSysInfo">Информация об адаптере</param>
        /// <param name="swLogResponse">Журнал ПО</param>
        /// <param name="pathInfo">Путь к каталогу</param>
        /// <returns></returns>
        public static bool SaveToFile(SpdSysInfo spdSysInfo, byte[] swLogResponse, VspPathInfo pathInfo)
        {
            try
            {
                DateTime timeReceived = DateTime.Now;
                DateTime timeReceivedUtc = DateTime.UtcNow;

                // The file name is built like the other log file, but with +SPD and the adapter
                // Id; for example, "+SPD7+R42" followed by the extension.
                StringBuilder fileName = new StringBuilder(timeReceived.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                fileName.Append(string.Format("+SPD{0}", spdSysInfo.Id));

                string fileExtention = VspGlobal.FileExtentions.Aspdl;
                // A random suffix in 0..254 is tried until no file with that name exists in the
                // target directory dirPath.
                Random rnd = new Random();
                int randomValue;
                string dirPath = VspGlobal.GetPath(pathInfo);
                do
                {
                    randomValue = rnd.Next(0, 255);
                } while (File.Exists(VspUtils.CombinePath(dirPath, string.Format("{0}+R{1}.{2}", fileName, randomValue, fileExtention))));

                fileName.Append(string.Format("+R{0}.{1}", randomValue, fileExtention));

                string filePath = VspUtils.CombinePath(dirPath, fileName.ToString());

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // Any existing file at filePath is overwritten.
                using (var fileStream = new FileStream(filePath, FileMode.Create))
                {
                    using (var streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        streamWriter.WriteLine("[Header]");
                        streamWriter.WriteLine("ProductVersion={0}", ObvaTo.VspCommonHelper.GetVersionText(ObvaTo.VspGlobal.ProductVersion));
                        streamWriter.WriteLine("AdapterInfo={0}", spdSysInfo.ToXml().ToString(SaveOptions.DisableFormatting));
                        streamWriter.WriteLine("TimeReceived={0}", timeReceived.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                        streamWriter.WriteLine("TimeReceivedUtc={0}", timeReceivedUtc.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                        streamWriter.WriteLine("Data={0}", HexString.FromBytes(ref swLogResponse));
                        streamWriter.WriteLine();
                    }
                }

                return true;
            }
            catch
            {
                // Any exception, whether an I/O error or a null argument, is reported only as
                // false.
                return false;
            }
        }
    }
}
