using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using ObvaTo.Data;


namespace ObvaTo.Drivers
{
    /// <summary>
    /// Файл с журналом ПО прибора АИИС
    /// </summary>
    public class AssvSwLogFile
    {
        /// <summary>
        /// Информация об адаптере, где производился опрос
        /// </summary>
        public AssvSysInfo SysInfo { get; private set; }

        /// <summary>
        /// Журнал ПО прибора АИИС
        /// </summary>
        public AssvSwLogInfo LogInfo { get; private set; }

        /// <summary>
        /// Дата и время когда получен журнал ПО
        /// </summary>
        public DateTime TimeReceived { get; private set; }

        /// <summary>
        /// Дата и время в UTC когда получен журнал ПО
        /// </summary>
        public DateTime TimeReceivedUtc { get; private set; }

        /// <summary>
        /// Instances are not created directly; only the static SaveToFile is exposed.
        /// </summary>
        private AssvSwLogFile()
        {
        }

        /// <summary>
        /// Прочитать файл, записанный SaveToFile; null, если файл не прочитан или поврежден
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        /// <param name="lockError">Файл занят или отсутствует</param>
        public static AssvSwLogFile LoadFromFile(string filePath, out bool lockError)
        {
            var header = SwLogFileHeader.Read(filePath, out lockError);
            if (header == null)
                return null;
            try
            {
                return new AssvSwLogFile
                {
                    SysInfo = AssvSysInfo.FromXml(XElement.Parse(header["AdapterInfo"])),
                    LogInfo = AssvSwLogInfo.Parse(HexString.ToBytes(header["Data"])),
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
        /// <param name="assvSysInfo">Информация об адаптере</param>
        /// <param name="swLogResponse">Журнал ПО</param>
        /// <param name="pathInfo">Путь к каталогу</param>
        /// <returns></returns>
        public static bool SaveToFile(AssvSysInfo assvSysInfo, byte[] swLogResponse, VspPathInfo pathInfo)
        {
            try
            {
                // Both local and UTC times are taken here so the file name and header describe the
                // same moment.
                DateTime timeReceived = DateTime.Now;
                DateTime timeReceivedUtc = DateTime.UtcNow;

                // The file name is the receive time, then +A and the adapter Id, then +R and a
                // random number; for example, Id 15 with random 42 ends in "+A15+R42" plus the
                // extension.
                StringBuilder fileName = new StringBuilder(timeReceived.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                fileName.Append(string.Format("+A{0}", assvSysInfo.Id));

                string fileExtention = VspGlobal.FileExtentions.Asl;
                // A random suffix in 0..254 is chosen to avoid overwriting an existing file with
                // the same time and adapter.
                Random rnd = new Random();
                int randomValue;
                // The existence check looks in the target directory dirPath.
                string dirPath = VspGlobal.GetPath(pathInfo);
                do
                {
                    randomValue = rnd.Next(0, 255);
                } while (File.Exists(VspUtils.CombinePath(dirPath, string.Format("{0}+R{1}.{2}", fileName, randomValue, fileExtention))));

                fileName.Append(string.Format("+R{0}.{1}", randomValue, fileExtention));

                string filePath = VspUtils.CombinePath(dirPath, fileName.ToString());

                // The target directory is created on demand before the file is opened.
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // FileMode.Create overwrites any file already at filePath.
                using (var fileStream = new FileStream(filePath, FileMode.Create))
                {
                    using (var streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        streamWriter.WriteLine("[Header]");
                        streamWriter.WriteLine("ProductVersion={0}", ObvaTo.VspCommonHelper.GetVersionText(ObvaTo.VspGlobal.ProductVersion));
                        streamWriter.WriteLine("AdapterInfo={0}", assvSysInfo.ToXml().ToString(SaveOptions.DisableFormatting));
                        streamWriter.WriteLine("TimeReceived={0}", timeReceived.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                        streamWriter.WriteLine("TimeReceivedUtc={0}", timeReceivedUtc.ToString(VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture));
                        // The raw log bytes are stored as a hex string, so the file is plain text
                        // in UTF-8.
                        streamWriter.WriteLine("Data={0}", HexString.FromBytes(ref swLogResponse));
                        streamWriter.WriteLine();
                    }
                }

                return true;
            }
            catch
            {
                // Any failure, such as an I/O error or a null argument, is reported only as false.
                return false;
            }
        }
    }

    /// <summary>
    /// Структура записи в заголовке журнала ПО
    /// </summary>
    public class AssvSwLogHeader
    {
        /// <summary>
        /// Размер записи
        /// </summary>
        public const int Size = 19;

        /// <summary>
        /// Размерность журнала в пакетах
        /// </summary>
        public byte arcsize;
        /// <summary>
        /// Внеочередная запись журнала
        /// </summary>
        public byte newevent;
        /// <summary>
        /// Количество записей в архиве
        /// </summary>
        public byte arcnum;
        /// <summary>
        /// Размерность сигнала
        /// </summary>
        public byte arclen;
        /// <summary>
        /// Начальная временная отметка
        /// </summary>
        public AssvDateTime arcstart;
        /// <summary>
        /// Последняя временная отметка
        /// </summary>
        public AssvDateTime arcend;
        /// <summary>
        /// Инкремент
        /// </summary>
        public byte counter;
        /// <summary>
        /// Размерность сигнала в битах
        /// </summary>
        public byte bitlen;
        /// <summary>
        /// Резерв
        /// </summary>
        public byte rsv;

        private AssvSwLogHeader()
        {
        }

        /// <summary>
        /// Reads only the first 17 bytes; the caller has already verified the checksum. A buffer
        /// shorter than 17 bytes throws.
        /// </summary>
        internal static AssvSwLogHeader Parse(byte[] data)
        {
            AssvSwLogHeader retVal = new AssvSwLogHeader();
            int b = 0;

            retVal.arcsize = data[b++];
            retVal.newevent = data[b++];
            retVal.arcnum = data[b++];
            retVal.arclen = data[b++];
            retVal.arcstart.Minute = data[b++];
            retVal.arcstart.Hour = data[b++];
            retVal.arcstart.Day = data[b++];
            retVal.arcstart.Month = data[b++];
            // Years are stored as an offset from 2000, so byte 24 means 2024.
            retVal.arcstart.Year = data[b++] + 2000;
            retVal.arcend.Minute = data[b++];
            retVal.arcend.Hour = data[b++];
            retVal.arcend.Day = data[b++];
            retVal.arcend.Month = data[b++];
            retVal.arcend.Year = data[b++] + 2000;
            retVal.counter = data[b++];
            retVal.bitlen = data[b++];
            retVal.rsv = data[b++];

            return retVal;
        }

        /// <summary>
        /// Получить бинарное представление записи заголовка
        /// </summary>
        /// <returns>Бинарное представление записи заголовка</returns>
        public byte[] ToData()
        {
            int i = 0;
            // The buffer is 19 bytes: the fields fill bytes 0-16 and the checksum fills bytes
            // 17-18.
            byte[] retVal = new byte[AssvSwLogHeader.Size];

            retVal[i++] = arcsize;
            retVal[i++] = newevent;
            retVal[i++] = arcnum;
            retVal[i++] = arclen;
            retVal[i++] = (byte)arcstart.Minute;
            retVal[i++] = (byte)arcstart.Hour;
            retVal[i++] = (byte)arcstart.Day;
            retVal[i++] = (byte)arcstart.Month;
            retVal[i++] = (byte)(arcstart.Year - 2000);
            retVal[i++] = (byte)arcend.Minute;
            retVal[i++] = (byte)arcend.Hour;
            retVal[i++] = (byte)arcend.Day;
            retVal[i++] = (byte)arcend.Month;
            retVal[i++] = (byte)(arcend.Year - 2000);
            retVal[i++] = counter;
            retVal[i++] = bitlen;
            retVal[i++] = rsv;

            // The sum covers every byte except the last two; the sum is written only when exactly
            // two bytes come back.
            byte[] sum = Protocols.SpData.GetSum(ref retVal, 0, retVal.Length - 2);
            if (sum.Length == 2)
            {
                retVal[i++] = sum[0];
                retVal[i++] = sum[1];
            }

            return retVal;
        }

    }

    /// <summary>
    /// Журнал событий ПО прибора АИИС
    /// </summary>
    public class AssvSwLogInfo
    {
        /// <summary>
        /// Заголовок журнала
        /// </summary>
        public AssvSwLogHeader Header { get; set; }

        /// <summary>
        /// Список записей в журнале
        /// </summary>
        public List<AssvSwLogRow> Rows { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AssvSwLogInfo()
        {
        }

        /// <summary>
        /// Преобразовать буфер в журнал событий ПО
        /// </summary>
        /// <param name="data">Буфер чтения из порта асуэ</param>
        /// <returns>Если null то возникла ошибка при преобразовании</returns>
        public static AssvSwLogInfo Parse(byte[] data)
        {
            // Any error code, including ErrUnexpected from an exception, is turned into null.
            if (AssvSwLogInfo.TryParse(data, out AssvSwLogInfo retVal) == ErrorEnum.Ok && retVal != null)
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
        public static ErrorEnum TryParse(byte[] data, out AssvSwLogInfo result)
        {
            result = null;
            try
            {
                // A buffer shorter than the header is ErrUnexpected, while a bad checksum is
                // ErrProto.
                if (data.Length < AssvSwLogHeader.Size)
                {
                    return ErrorEnum.ErrUnexpected;
                }
                byte[] header = new byte[AssvSwLogHeader.Size];
                Array.Copy(data, 0, header, 0, AssvSwLogHeader.Size);
                AssvSwLogHeader assvSwLogHeader;
                if (!Protocols.SpData.CheckSum(header, 0, header.Length) || (assvSwLogHeader = AssvSwLogHeader.Parse(header)) == null)
                {
                    return ErrorEnum.ErrProto;
                }
                List<AssvSwLogRow> list = new List<AssvSwLogRow>();
                // A header with no following bytes is valid and gives an empty row list, even if
                // arcnum is nonzero.
                if (data.Length > AssvSwLogHeader.Size)
                {
                    //8 байт + размер*2 + 2 байта контрольная сумма
                    int rowLen = 8 + (2 * assvSwLogHeader.bitlen) + 2;
                    // The data must hold at least arcnum full rows; extra trailing bytes are
                    // ignored.
                    if ((data.Length - AssvSwLogHeader.Size) < (rowLen * assvSwLogHeader.arcnum))
                    {
                        return ErrorEnum.ErrProto;
                    }
                    AssvSwLogRow row;
                    byte[] buf = new byte[rowLen];
                    for (int i = 0; i < assvSwLogHeader.arcnum; i++)
                    {
                        // Rows are copied one at a time into a reused buffer, and each one is
                        // checked on its own checksum.
                        Array.Copy(data, AssvSwLogHeader.Size + (i * rowLen), buf, 0, rowLen);
                        if (!Protocols.SpData.CheckSum(buf, 0, buf.Length) || (row = AssvSwLogRow.Parse(buf, assvSwLogHeader)) == null)
                        {
                            // One bad row rejects the whole log, and result stays null.
                            return ErrorEnum.ErrProto;
                        }
                        list.Add(row);
                    }
                }
                result = new AssvSwLogInfo();

                result.Header = assvSwLogHeader;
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

            // The row length must match the formula TryParse uses, or the rows will not
            // round-trip.
            int rowLen = 8 + (2 * Header.bitlen) + 2;

            // Header.bitlen must match the flag arrays of every row, or Array.Copy throws.
            byte[] retVal = new byte[AssvSwLogHeader.Size + (rowLen * Rows.Count)];
            Array.Copy(Header.ToData(), 0, retVal, index, AssvSwLogHeader.Size);
            index += AssvSwLogHeader.Size;
            foreach (var row in Rows)
            {
                Array.Copy(row.ToData(Header), 0, retVal, index, rowLen);
                index += rowLen;
            }

            return retVal;
        }

    }

    /// <summary>
    /// Структура записи в журнале ПО
    /// </summary>
    public class AssvSwLogRow
    {
        /// <summary>
        /// Размер записи без учета битовых величин журналируемых сигналов (8 байт)
        /// </summary>
        public const int Size = 8;

        /// <summary>
        /// Дата и время записи (6 байт)
        /// </summary>
        public DateTime SysDateTime { get; set; }
        /// <summary>
        /// Инкремент для выборки без пропусков (1 байт)
        /// </summary>
        public byte Counter { get; set; }
        /// <summary>
        /// Номер сигнала изменившего свое состояние (1 байт)
        /// </summary>
        public byte ChangeSignals { get; set; }
        /// <summary>
        /// Номер текущего сигнала (1 байт)
        /// </summary>
        public byte CurrentSignals { get; set; }
        /// <summary>
        /// Состояния логических сигналов об изменениях (2 байт)
        /// </summary>
        public byte[] ChangeFlags { get; set; }
        /// <summary>
        /// Состояния логических предупредительных сигналов (2 байт)
        /// </summary>
        public byte[] CurrentFlags { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AssvSwLogRow()
        {
        }

        /// <summary>
        /// Byte layout: minute, hour, day, month, year-2000, counter, change signal, current
        /// signal, then two flag blocks of bitlen bytes.
        /// </summary>
        internal static AssvSwLogRow Parse(byte[] data, AssvSwLogHeader assvSwLogHeader)
        {
            AssvSwLogRow retVal = new AssvSwLogRow();
            int i = 0;
            int minutes = data[i++];
            int hours = data[i++];
            int days = data[i++];
            int months = data[i++];
            int years = data[i++] + 2000;
            // The counter byte also serves as seconds; values above 59 become second 0, so the
            // time is still built.
            int secondsPart = retVal.Counter = data[i++];
            if (secondsPart < 0 || secondsPart > 59)
            {
                secondsPart = 0;
            }
            // An out-of-range minute, hour, day or month throws here; TryParse turns that into
            // ErrUnexpected.
            retVal.SysDateTime = new DateTime(years, months, days, hours, minutes, secondsPart);
            retVal.ChangeSignals = data[i++];
            retVal.CurrentSignals = data[i++];
            retVal.ChangeFlags = new byte[assvSwLogHeader.bitlen];
            // The flag blocks begin at offset 8, right after the fixed part.
            Array.Copy(data, 8, retVal.ChangeFlags, 0, assvSwLogHeader.bitlen);
            retVal.CurrentFlags = new byte[assvSwLogHeader.bitlen];
            Array.Copy(data, 8 + assvSwLogHeader.bitlen, retVal.CurrentFlags, 0, assvSwLogHeader.bitlen);

            return retVal;
        }

        /// <summary>
        /// Получить бинарное представление записи журнала
        /// </summary>
        /// <param name="assvSwLogHeader">Заголовок журнала</param>
        /// <returns>Бинарное представление записи журнала</returns>
        public byte[] ToData(AssvSwLogHeader assvSwLogHeader)
        {
            int i = 0;
            //8 без битовых полей
            //8 + assvSwLogHeader.bitlen + assvSwLogHeader.bitlen - битовые поля
            //2 байта контрольная сумма
            byte[] retVal = new byte[8 + (2 * assvSwLogHeader.bitlen) + 2];

            retVal[i++] = (byte)SysDateTime.Minute;
            retVal[i++] = (byte)SysDateTime.Hour;
            retVal[i++] = (byte)SysDateTime.Day;
            retVal[i++] = (byte)SysDateTime.Month;
            retVal[i++] = (byte)(SysDateTime.Year - 2000);
            // Seconds are written in the counter's place, so a counter above 59 does not survive a
            // round trip.
            retVal[i++] = (byte)SysDateTime.Second;

            retVal[i++] = ChangeSignals;
            retVal[i++] = CurrentSignals;

            Array.Copy(ChangeFlags, 0, retVal, i, assvSwLogHeader.bitlen);
            i += assvSwLogHeader.bitlen;
            Array.Copy(CurrentFlags, 0, retVal, i, assvSwLogHeader.bitlen);
            i += assvSwLogHeader.bitlen;

            // Checksum covers all but the last two bytes, matching what TryParse verifies.
            byte[] sum = Protocols.SpData.GetSum(ref retVal, 0, retVal.Length - 2);
            if (sum.Length == 2)
            {
                retVal[i++] = sum[0];
                retVal[i++] = sum[1];
            }

            return retVal;
        }

    }
}
