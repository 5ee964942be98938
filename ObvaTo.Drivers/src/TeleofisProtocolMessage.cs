/*
 * Holds one Teleofis message, decoded or about to be encoded: protocol version, action, command
 * and payload, exposed through get/set pairs read by TeleofisProtocolMessageCoder.
 */
using System;

namespace ObvaTo.Drivers
{
    public class TeleofisProtocolMessage
    {

        private byte protocolVersion;
        private byte action;
        /// <summary>
        /// Kept as an int because the coder writes one byte of it for WRX and two little-endian
        /// bytes for OFFICEGATE.
        /// </summary>
        private Int32 command;
        private byte[] data;

        public TeleofisProtocolMessage()
        {

        }

        public byte getProtocolVersion()
        {
            return protocolVersion;
        }

        public void setProtocolVersion(byte protocolVersion)
        {
            this.protocolVersion = protocolVersion;
        }

        public byte getAction()
        {
            return action;
        }

        public void setAction(byte action)
        {
            this.action = action;
        }

        public int getCommand()
        {
            return command;
        }

        public void setCommand(int command)
        {
            this.command = command;
        }

        public byte[] getData()
        {
            return data;
        }

        public void setData(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// A null payload gives 0; lengths over 255 are cut by the byte cast, e.g. 300 becomes 44.
        /// </summary>
        public byte getDataLength()
        {
            if (data != null)
            {
                return (byte)data.Length;
            }
            return 0;
        }
    }
}
