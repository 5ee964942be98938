/*
 * Base for drivers of older Kamstrup Multical meters that talk over a serial port. Derived drivers
 * send the request strings. The ASCII reply is cut into lines with SplitLines, and each line is
 * cut into fields with SplitResponseLine. FindRecordByTask then picks the parsed archive record
 * that matches a task, by time or by index. The two port hooks set the serial framing for each
 * protocol variant; for the J variant they also change the baud rate between sending the request
 * and the rest of the exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;
using ObvaTo.Services;

namespace ObvaTo.Drivers {
    #region Kamstrup 162, 172

    /// <summary>
    /// Драйвер 162, 172 Kamstrup, ЭмисЭлектро 
    /// </summary>
    public abstract class KamstrupMulticalOldBaseDriver : DriverStandartBaseValues {
        /// <summary>
        /// Request strings shared with derived drivers, which choose one to send for each kind of
        /// reading.
        /// </summary>
        protected const string REQ_1 = "/#1";
        protected const string REQ_2 = "/#2";
        protected const string REQ_3 = "/#3";
        protected const string REQ_4 = "/#4";
        protected const string REQ_5 = "/#5";
        protected const string REQ_6 = "/#6";
        protected const string REQ_7 = "/#7";
        protected const string REQ_8 = "/#8";
        protected const string REQ_9 = "/#9";
        protected const string REQ_J = "/#J";
        protected const string REQ_B = "/#B";
        protected const string REQ_C = "/#C";
        protected const string REQ_D = "/#D";
        protected const string REQ_OPT = "/?!";

        public KamstrupMulticalOldBaseDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) {
        }

        #region Методы



        /// <summary>
        /// Разбивает ответ на строки
        /// </summary>
        /// <param name="response">ответ счетчика</param>
        /// <returns>список строк ответа</returns>
        internal List<string> SplitLines(byte[] response) {
            // Spaces are never copied directly. A run of them only raises this flag, and the next
            // non-space byte decides what the run becomes.
            var lines = new List<string>();
            var multipleSpacesFound = false;
            var line = new List<byte>();

            foreach (var b in response) {
                if ((char)b == ' ') {
                    multipleSpacesFound = true;
                }
                else {
                    if (multipleSpacesFound) {
                        // A line ends only at a carriage return preceded by at least one space.
                        // Bytes after the last such pair are never returned, so "12  34 \r" yields
                        // just "12 34".
                        if ((char)b == '\r') {
                            lines.Add(Encoding.ASCII.GetString(line.ToArray()));
                            multipleSpacesFound = false;
                            line.Clear();
                            continue;
                        }
                        else
                            line.Add((byte)' ');
                    }
                    multipleSpacesFound = false;
                    line.Add(b);
                }
            }

            return lines;
        }

        /// <summary>
        /// Разбивает строку ответа
        /// </summary>
        /// <param name="line">строка</param>
        /// <returns>массив строкових значений</returns>
        internal string[] SplitResponseLine(string line) {
            // Trim removes a leading line feed left over from the previous line, and any
            // whitespace run separates fields. An empty line gives one empty field.
            return Regex.Split(line.Trim(), @"\s+");
        }

        internal KamstrupArchiveRecord FindRecordByTask(EquipTask equipTask, List<KamstrupArchiveRecord> records) {
            // Multiple1 matches by time: records with no timestamp are skipped, and both times are
            // compared at the task's span. The first record with zero difference wins.
            if (equipTask.ReqParam.ArrayFormat == (int)EquipTask.ArrayFormatEnum.Multiple1) {
                foreach (var rec in records) {
                    if (rec.TableKey.GetTime() == DateTime.MinValue)
                        continue;
                    var recTimeStamp = new ArchiveTimeStamp(equipTask.Span, rec.TableKey.GetTime());
                    var taskTimeStamp = new ArchiveTimeStamp(equipTask.Span, equipTask.RowKey.GetTime());

                    var diff = ArchiveTimeStamp.GetDifferenceAbs(recTimeStamp, taskTimeStamp);
                    if (diff == 0) {
                        return rec;
                    }
                }
            }
            else if (equipTask.ReqParam.ArrayFormat == (int)EquipTask.ArrayFormatEnum.Rgk) {
                foreach (var rec in records) {
                    // Rgk matches the first record whose index equals the task's index.
                    if (rec.TableKey.GetIndex() == equipTask.RowKey.GetIndex()) {
                        return rec;
                    }
                }
            }
            else {
                // Any other array format completes the task with an error. If no record matches,
                // the method returns null without completing the task.
                equipTask.Complete(ErrorEnum.INTERNAL_DRIVER_ERROR);
                return null;
            }

            return null;
        }

        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len) {
            // J uses 300 baud, 7 data bits, even parity and 2 stop bits. B and C use 8N1 at 9600
            // and 19200 baud. Other protocols leave the properties unchanged, and the buffer
            // length is returned as given.
            if (Equip.EquipDef.Protocol == (int)Protocol.KamstrupMulticalOldJ) {
                portProperties.DataBits = 7;
                portProperties.StopBits = System.IO.Ports.StopBits.Two;
                portProperties.BaudRate = 300;
                portProperties.Parity = System.IO.Ports.Parity.Even;
            }
            else if (Equip.EquipDef.Protocol == (int)Protocol.KamstrupMulticalOldB) {
                portProperties.DataBits = 8;
                portProperties.StopBits = System.IO.Ports.StopBits.One;
                portProperties.BaudRate = 9600;
                portProperties.Parity = System.IO.Ports.Parity.None;
            }
            else if (Equip.EquipDef.Protocol == (int)Protocol.KamstrupMulticalOldC) {
                portProperties.DataBits = 8;
                portProperties.StopBits = System.IO.Ports.StopBits.One;
                portProperties.BaudRate = 19200;
                portProperties.Parity = System.IO.Ports.Parity.None;
            }
            return len;
        }

        protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties) {
            if (Equip.EquipDef.Protocol == (int)Protocol.KamstrupMulticalOldJ) {
                // J only: a 200 ms pause that cannot be cancelled, then the port properties switch
                // from the 300 baud used for sending to 1200 baud.
                VspThread.Sleep(200, CancellationToken.None);
                portProperties.BaudRate = 1200;
            }
        }
        #endregion
    }
    #endregion
}
