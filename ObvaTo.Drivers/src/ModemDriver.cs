/*
 * Drives a GSM modem over AT commands in PDU mode, either to send a text as one or more
 * concatenated SMS PDUs or to read, decode and then delete the messages held in modem storage.
 * Each task is a small state machine. OnProcessRequest builds the AT command for the task's
 * current Stage. OnProcessResponse checks the reply, advances or resets Stage and calls
 * OnProcessRequest again to build the next command. State that must survive between exchanges
 * lives in EquipTask.Tag, as SendSmsData for writes and ReadSmsData for reads, created on the
 * first stage-0 request; GetDelayBeforeRequest supplies the pause before each stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using GsmComm.PduConverter;
using GsmComm.PduConverter.SmartMessaging;

using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Holds one decoded message: the modem storage index, the PDU decoded by GsmComm (null if
    /// decoding failed), the parsed status and the storage name it was read from. It is set once in
    /// the constructor and read-only afterwards.
    /// </summary>
    public class DecodedShortMessage
    {
        private int index;
        private SmsPdu data;
        private PhoneMessageStatus status;
        private string storage;
        public SmsPdu Data => data;
        public int Index => index;
        public PhoneMessageStatus Status => status;
        public string Storage => storage;

        public DecodedShortMessage(int index, SmsPdu data, PhoneMessageStatus status, string storage)
        {
            this.index = index;
            this.data = data;
            this.status = status;
            this.storage = storage;
        }
    }

    /// <summary>
    /// Raw message fields parsed from one +CMGL header and its following line: Alpha is the
    /// optional quoted name, Length is the header's length value and Data is the PDU as hex text.
    /// The parameterless constructor starts the strings empty rather than null.
    /// </summary>
    public class ShortMessage
    {
        private string alpha;
        private int length;
        private string data;

        public string Alpha { get => alpha; set => alpha = value; }
        public string Data { get => data; set => data = value; }
        public int Length { get => length; set => length = value; }

        public ShortMessage()
        {
            this.alpha = string.Empty;
            this.length = 0;
            this.data = string.Empty;
        }

        public ShortMessage(string alpha, int length, string data)
        {
            this.Alpha = alpha;
            this.Length = length;
            this.Data = data;
        }
    }

    /// <summary>
    /// Adds the storage index and numeric status from +CMGL. Index is what AT+CMGD later deletes,
    /// and Status selects the decoder in DecodeShortMessage.
    /// </summary>
    public class ShortMessageFromPhone : ShortMessage
    {
        private int index;
        private int status;

        public int Index { get => index; set => index = value; }
        public int Status { get => status; set => status = value; }

        public ShortMessageFromPhone() : base()
        {
            this.index = 0;
            this.status = 0;
        }

        public ShortMessageFromPhone(int index, int status, string alpha, int length, string data) : base(alpha, length, data)
        {
            this.Index = index;
            this.Status = status;
        }

    }

    public class ModemDriver : Driver
    {
        /// <summary>
        /// Storage selected with AT+CPMS before listing, and recorded on each DecodedShortMessage.
        /// It is static, so all instances share it.
        /// </summary>
        private static string StorageName = "MT"; //ME or MT8 or SM

        public ModemDriver() : base(null, Protocols.Modem) { }
        public ModemDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Modem) { }

        /// <summary>
        /// Builds the AT command bytes for the current Stage of an SMS write or read task. For
        /// other request types or unhandled stages it leaves RequestData and Error untouched.
        /// </summary>
        protected override void OnProcessRequest(ObvaTo.Drivers.ProcessRequestData data)
        {
            var reqData = new List<byte>();

            // A write without a destination phone number stops here with an empty request and
            // ModemEquipPhoneNumberEmpty, before any Tag state is created.
            if (data.EquipTask.RequestType == RequestTypeEnum.SmsWrite && StringHelper.IsNullOrWhiteSpace(data.EquipTask.Equip.GroupConnectionDef.PhoneNumber))
            {
                data.RequestData = reqData.ToArray();
                data.Error = ErrorEnum.ModemEquipPhoneNumberEmpty;
                return;
            }

            switch (data.EquipTask.RequestType)
            {
                case RequestTypeEnum.SmsWrite:

                    if (data.EquipTask.Stage == 0)
                    {
                        // The Tag is created only on the first pass. Later returns to stage 0 for
                        // the next part keep the same PDU array and currentPdu counter.
                        if (data.EquipTask.Tag == null)
                        {
                            data.EquipTask.Tag = new SendSmsData();
                            // The text is cut to 67 characters per unit of ReadCode before
                            // splitting. For example, ReadCode 3 allows 201 characters, so a
                            // 250-character text loses its last 49.
                            var maxLength = 67 * data.EquipTask.ReqParam.ReadCode;
                            var trueLength = data.EquipTask.ValueWrite;
                            if (trueLength.Length > maxLength)
                                trueLength = trueLength.Substring(0, maxLength);
                            (data.EquipTask.Tag as SendSmsData).pdu = SmartMessageFactory.CreateConcatTextMessage(trueLength, true, data.EquipTask.Equip.GroupConnectionDef.PhoneNumber);
                            (data.EquipTask.Tag as SendSmsData).currentPdu = 0;
                        }
                        //отправляем команду перехода в PDU-mode
                        reqData = Encoding.ASCII.GetBytes("AT+CMGF=0\r\n").ToList();
                    }
                    else if (data.EquipTask.Stage == 1)
                    {
                        //отправляем команду начала посылки сообщения	
                        var s = "AT+CMGS=" + ((data.EquipTask.Tag as SendSmsData).pdu[(data.EquipTask.Tag as SendSmsData).currentPdu].ActualLength.ToString()) + "\r\n";
                        // AT+CMGS is given the ActualLength of the part being sent, not the length
                        // of its hex text.
                        reqData = Encoding.ASCII.GetBytes(s).ToList();
                    }
                    else if (data.EquipTask.Stage == 2)
                    {
                        //отправляем сообщение, завершив его символом Ctrl-Z	
                        var c = (data.EquipTask.Tag as SendSmsData).pdu;
                        // The current part is sent as the text from the PDU's ToString, followed
                        // by character 26 (Ctrl-Z), which ends the PDU input the modem prompts for
                        // after AT+CMGS.
                        var d = c[(data.EquipTask.Tag as SendSmsData).currentPdu].ToString();
                        reqData = Encoding.ASCII.GetBytes(d + (char)26).ToList();
                    }
                    break;

                case RequestTypeEnum.SMS_READ:

                    if (data.EquipTask.Stage == 0)
                    {
                        if (data.EquipTask.Tag == null)
                        {
                            data.EquipTask.Tag = new ReadSmsData();
                        }
                        reqData = Encoding.ASCII.GetBytes("AT+CMGF=0\r\n").ToList(); //устанавливаем PDU-mode
                    }
                    else if (data.EquipTask.Stage == 1)
                    {
                        // Selects the StorageName storage so the following list and delete
                        // commands act on it.
                        reqData = Encoding.ASCII.GetBytes("AT+CPMS=\"" + StorageName + "\"\r\n").ToList();//выбор доступа в память
                    }
                    else if (data.EquipTask.Stage == 2)
                    {
                        // In PDU mode, status 4 lists all messages whatever their status.
                        reqData = Encoding.ASCII.GetBytes("AT+CMGL=4\r\n").ToList();//читаем все сообщения в памяти							
                    }
                    else if (data.EquipTask.Stage == 3)
                    {
                        // Deletes one raw message by its modem index and moves
                        // indexMessageToDelete on. OnProcessResponse compares that counter with
                        // the raw message count to know when to stop.
                        var cnt = (data.EquipTask.Tag as ReadSmsData).indexMessageToDelete;
                        reqData = Encoding.ASCII.GetBytes(string.Format("AT+CMGD={0}\r\n", (data.EquipTask.Tag as ReadSmsData).rawShortMessages[cnt].Index)).ToList();//удаляем сообщения
                        (data.EquipTask.Tag as ReadSmsData).indexMessageToDelete++;
                    }
                    break;
                default: break;
            }

            // An empty buffer means no command was built, so the previous RequestData and Error
            // are kept.
            if (reqData.Count > 0)
            {
                data.RequestData = reqData.ToArray();
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Consumes the reply for the current Stage. It either finishes the task by setting Value
        /// and Error, or moves Stage and immediately builds the next command through
        /// OnProcessRequest. Replies to the mode and storage commands are not inspected.
        /// </summary>
        protected override void OnProcessResponse(ObvaTo.Drivers.ProcessResponseData data)
        {
            switch (data.EquipTask.RequestType)
            {
                case RequestTypeEnum.SmsWrite:

                    if ((data.EquipTask.Stage == 0) || (data.EquipTask.Stage == 1))
                    {
                        #region Stage 0, 1
                        // Advancing Stage first makes OnProcessRequest build the next step's
                        // command from the same Tag state.
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        #endregion
                    }
                    else if (data.EquipTask.Stage == 2)
                    {
                        #region Stage 2
                        // Any reply containing "ERROR" ends the whole send with
                        // ResponseErrorOnModem, and the remaining parts are not sent.
                        string s = Encoding.UTF8.GetString(data.ResponseData);
                        //Модем ответил ошибкой
                        if (s.Contains("ERROR"))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.ResponseErrorOnModem;
                            return;
                        }                      
                        //проверяем, есть ли еще сообщения для отправки
                        var currentPdu = (data.EquipTask.Tag as SendSmsData).currentPdu;
                        var messagesCount = (data.EquipTask.Tag as SendSmsData).pdu.Length;
                        // Finishes after the last part. With three parts, currentPdu 0 and 1 lead
                        // back to stage 0, and at currentPdu 2 the test 3 - 1 <= 2 holds.
                        if (messagesCount - 1 <= currentPdu)
                        {
                            //больше нет отправляемых сообщений, завершаем отправку сообщений
                            data.Value = "";
                            data.Error = ErrorEnum.Ok;
                        }
                        else
                        {
                            //есть еще сообщения для отправки
                            data.EquipTask.Stage = 0;
                            (data.EquipTask.Tag as SendSmsData).currentPdu++;
                            // Stage was reset to 0 and currentPdu moved on just above, so this
                            // rebuilds the mode command for the next part. Each part repeats the
                            // mode, CMGS and body commands.
                            OnProcessRequest(data);
                        }
                        #endregion
                    }
                    break;//case Write

                case RequestTypeEnum.SMS_READ:

                    if ((data.EquipTask.Stage == 0) || (data.EquipTask.Stage == 1))
                    {
                        #region Stage 0, 1
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        #endregion
                    }
                    else if (data.EquipTask.Stage == 2)
                    {
                        #region Stage 2
                        var s = Encoding.UTF8.GetString(data.ResponseData);
                        ArrayList rawShortMessagesParsed = new ArrayList();

                        // Each match is one +CMGL entry. Group 1 is the index, group 2 the numeric
                        // status, group 3 the optional quoted alpha (empty when absent), group 4
                        // the length, and group 5 the word characters of the next line, which is
                        // the PDU hex text.
                        Regex regEx = new Regex("\\+CMGL: (\\d+),(\\d+),(?:\"(\\w*)\")?,(\\d+)\\r\\n(\\w+)");
                        Match match = regEx.Match(s);

                        while (match.Success)
                        {
                            int index = int.Parse(match.Groups[1].Value);
                            int status = int.Parse(match.Groups[2].Value);
                            string alpha = match.Groups[3].Value;
                            int length = int.Parse(match.Groups[4].Value);
                            string message = match.Groups[5].Value;
                            ShortMessageFromPhone receivedMsg = new ShortMessageFromPhone(index, status, alpha, length, message);
                            rawShortMessagesParsed.Add(receivedMsg);
                            match = match.NextMatch();
                        }

                        // With no listed messages the task ends here with an empty Value, and no
                        // delete stage runs.
                        if (rawShortMessagesParsed.Count == 0)
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Ok;
                            return;
                        }

                        // Every parsed entry is kept as a raw message, whatever its status,
                        // because stage 3 deletes each of them and not only the decoded ones.
                        ShortMessageFromPhone[] rawShortMessages = new ShortMessageFromPhone[rawShortMessagesParsed.Count];
                        rawShortMessagesParsed.CopyTo(rawShortMessages); //to full array
                        (data.EquipTask.Tag as ReadSmsData).rawShortMessages = rawShortMessages;

                        // The list is reused to collect only the decoded messages.
                        rawShortMessagesParsed = new ArrayList();

                        foreach (ShortMessageFromPhone message in rawShortMessages)
                        {
                            try
                            {
                                // Status numbers outside PhoneMessageStatus are skipped. Only
                                // received messages, read or unread, are decoded, so stored
                                // outgoing entries are deleted without being returned.
                                if (!Enum.IsDefined(typeof(PhoneMessageStatus), message.Status))
                                {
                                    continue;
                                }

                                PhoneMessageStatus messageStatus = (PhoneMessageStatus)(Enum.Parse(typeof(PhoneMessageStatus), message.Status.ToString()));

                                if (messageStatus == PhoneMessageStatus.ReceivedRead
                                    || messageStatus == PhoneMessageStatus.ReceivedUnread)
                                {
                                    // The decoded PDU may be null. The final join filters such
                                    // entries out by checking Data.
                                    DecodedShortMessage msg = new DecodedShortMessage(message.Index, DecodeShortMessage(message), messageStatus, StorageName);
                                    rawShortMessagesParsed.Add(msg);
                                }
                            }
                            catch (Exception e) { }

                        }
                        DecodedShortMessage[] messages = new DecodedShortMessage[rawShortMessagesParsed.Count];
                        rawShortMessagesParsed.CopyTo(messages);
                        (data.EquipTask.Tag as ReadSmsData).ShortMessages = messages;
                        // Moves to stage 3 and builds the first delete, which targets raw message
                        // 0 and sets indexMessageToDelete to 1.
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        #endregion
                    }
                    else if (data.EquipTask.Stage == 3)
                    {
                        var rd = data.EquipTask.Tag as ReadSmsData;
                        // Issues deletes until each raw message has one. With two raw messages,
                        // the stage-2 response deletes entry 0 (counter 1) and the first stage-3
                        // response deletes entry 1 (counter 2). The next response sees 2 < 2 fail
                        // and builds the result.
                        if (rd.indexMessageToDelete < rd.rawShortMessages.Count()) OnProcessRequest(data);
                        else
                        {
                            //собираем полные сообщения из кусков
                            data.Value = DriverHelper.SetFramesAndJoin((data.EquipTask.Tag as ReadSmsData).ShortMessages.Where(n => n.Data != null && n.Data.UserDataLength > 0 && n.Data.UserDataText[0] == '%').Select(c => c.Data.UserDataText.Replace("%", "")).ToList());
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                    }
                    break;//case Read

                default: break;
            }
            // Reached after a stage transition that issued a new request, so Value stays empty and
            // Error Ok until a final stage sets them.
            data.Value = string.Empty;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Waits 2000 instead of 1000 before write stages from 2 on, which send the PDU body. Read
        /// stages 0 to 3 use 1000, and other request types or stages defer to the base driver.
        /// </summary>
        public override int GetDelayBeforeRequest(GroupConnectionDef groupConnection, EquipRequest equipRequest)
        {
            if (equipRequest.Task.RequestType == RequestTypeEnum.SmsWrite)
            {
                if (equipRequest.Task.Stage == 0) return 1000;
                if (equipRequest.Task.Stage == 1) return 1000;
                else return 2000;
            }
            else if (equipRequest.Task.RequestType == RequestTypeEnum.SMS_READ)
            {
                if (equipRequest.Task.Stage == 0 || equipRequest.Task.Stage == 1) return 1000;
                if (equipRequest.Task.Stage == 2) return 1000;
                if (equipRequest.Task.Stage == 3) return 1000;
            }
            return base.GetDelayBeforeRequest(groupConnection, equipRequest);
        }

        /// <summary>
        /// Chooses the decoder by status: received messages as incoming PDUs and stored ones as
        /// outgoing PDUs, each with the other decoder in its catch. Any other status returns null.
        /// </summary>
        public SmsPdu DecodeShortMessage(ShortMessageFromPhone message) //расшифровываем код PDU в текст смс сообщения
        {
            int stat = message.Status;
            SmsPdu data = null;
            PhoneMessageStatus msgStat = (PhoneMessageStatus)stat;

            if (msgStat == PhoneMessageStatus.ReceivedUnread || msgStat == PhoneMessageStatus.ReceivedRead)
            {
                //смс сообщения, полученные с телефона	
                try
                {
                    data = DecodeReceivedMessage(message);
                }
                catch
                {
                    data = DecodeStoredMessage(message);
                }
            }
            else if (msgStat == PhoneMessageStatus.StoredUnsent
                    || msgStat == PhoneMessageStatus.StoredSent)
            {
                //смс сообщения, сохраненные на телефоне			
                try
                {
                    data = DecodeStoredMessage(message);
                }
                catch
                {
                    data = DecodeReceivedMessage(message);
                }

            }
            return data;
        }
        /// <summary>
        /// Decodes the hex text using the length from the +CMGL header, and returns null instead of
        /// throwing when GsmComm cannot decode it.
        /// </summary>
        public SmsPdu DecodeReceivedMessage(ShortMessage message) //расшифровываем код PDU в текст смс сообщения
        {
            IncomingSmsPdu msg = null;
            try { msg = IncomingSmsPdu.Decode(message.Data, true, message.Length); }
            catch { }
            return msg;
        }
        /// <summary>
        /// Counterpart of DecodeReceivedMessage for outgoing PDUs, also returning null on failure.
        /// </summary>
        private SmsPdu DecodeStoredMessage(ShortMessage message) //расшифровываем код PDU в текст смс сообщения
        {
            OutgoingSmsPdu msg = null;
            try { msg = OutgoingSmsPdu.Decode(message.Data, true, message.Length); }
            catch { }
            return msg;
        }
    }

    /// <summary>
    /// Per-task write state kept in EquipTask.Tag: the concatenated PDUs and the index of the part
    /// being sent.
    /// </summary>
    class SendSmsData
    {
        public SmsSubmitPdu[] pdu;
        public int currentPdu;
    }
    /// <summary>
    /// Per-task read state kept in EquipTask.Tag: every listed message, the decoded received ones,
    /// and the count of delete commands already built.
    /// </summary>
    class ReadSmsData
    {
        public ShortMessageFromPhone[] rawShortMessages;
        public DecodedShortMessage[] ShortMessages;
        public int indexMessageToDelete;
    }
}
