/*
 * Defines the message passed through the VSP service, with sender and recipient endpoints, a
 * callback flag and text content, plus an event args type carrying such a message. The text
 * travels only through the private Data member, as UTF-8 bytes or as ZipHelper output when
 * IsCompressed is set.
 */
namespace ObvaTo.Services
{
    public class ServiceResponseEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public VspMessage Message { get; private set; }
        public ServiceResponseEventArgs(VspMessage message)
        {
            this.Message = message;
        }
    }
}
namespace ObvaTo.Services
{
    /// <summary>
    /// Сообщения службы СП
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class VspMessage
    {
        private VspMessageEndPoint _Sender;
        [System.Runtime.Serialization.DataMember(Order = 0)]
        public VspMessageEndPoint Sender { get { return _Sender; } set { _Sender = value; } }

        private VspMessageEndPoint _Recipient;
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public VspMessageEndPoint Recipient { get { return _Recipient; } set { _Recipient = value; } }

        private bool _AllowCallback;
        [System.Runtime.Serialization.DataMember(Order = 2)]
        public bool AllowCallback { get { return _AllowCallback; } set { _AllowCallback = value; } }

        private bool _IsCompressed;
        [System.Runtime.Serialization.DataMember(Order = 3)]
        public bool IsCompressed { get { return _IsCompressed; } set { _IsCompressed = value; } }

        /// <summary>
        /// IsCompressed has Order 3 and Data Order 4, so when a message is read the flag is already
        /// set when the Data setter decides whether to unzip; reversing the order would decode with
        /// the flag's default value.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 4)]
        private byte[] Data 
        {
            get
            {
                // A null Content yields no bytes, and null bytes restore a null Content, so null
                // survives the round trip.
                if (this._Content == null)
                    return null;
                return this.IsCompressed ? ObvaTo.Data.ZipHelper.StringToZip(this._Content) : System.Text.Encoding.UTF8.GetBytes(this._Content); 
            }
            set
            {
                if (value == null)
                    this._Content = null;
                else
                    this._Content = this.IsCompressed ? ObvaTo.Data.ZipHelper.ZipToString(value) : System.Text.Encoding.UTF8.GetString(value);
            }
        }
        private string _Content;
        public string Content { get { return this._Content; } set { this._Content = value; } }
        /// <summary>
        /// Пустое сообщение
        /// </summary>
        public VspMessage()
        {
            // Starts with empty endpoint objects so Sender and Recipient are not null on a message
            // built this way.
            this.Sender = new VspMessageEndPoint();
            this.Recipient = new VspMessageEndPoint();
        }
        /// <summary>
        /// Простое сообщение
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="allowCallback">Есть ли обратный ответ</param>
        /// <param name="recipientSystemNodeId">Идентификатор получателя</param>
        /// <param name="recipientEndPointType">Тип получателя</param>
        /// <param name="content">Содержимое</param>
        public VspMessage(VspMessageEndPoint sender, bool allowCallback, int recipientSystemNodeId, VspMessageEndPointTypeEnum recipientEndPointType, string content)
        {
            this.Sender = sender;
            // Only the recipient is built here from a type and system node id; the sender endpoint
            // is stored exactly as passed.
            this.Recipient = new VspMessageEndPoint(recipientEndPointType, recipientSystemNodeId);
            this.AllowCallback = allowCallback;
            this.Content = content;
        }
    }
}
