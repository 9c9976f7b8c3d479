/*
 * Base for device commands: each subclass builds its request bytes in Send, and Receive checks the
 * reply's acknowledgement. The model number and a display message set at construction travel with
 * the command.
 */
using garsaTra.Common;
namespace garsaTra.VKD
{
    public abstract class Command
    {
        ModelNumber             _modelNumber        = ModelNumber.FastTrakker;
        public Command( ModelNumber model, string sendingMessage )
        {
            _modelNumber            = model;
            _sendingMessage         = sendingMessage;
            _receivingMessage       = sendingMessage;
        }

        string _sendingMessage      = string.Empty;
        string _receivingMessage    = string.Empty;

        public virtual ModelNumber ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }
        /// <summary>
        /// Throws ACKNotReceivedException unless the first byte is 8, and returns 1, the index
        /// after the ack, where an override can start reading its own fields.
        /// </summary>
        public virtual int Receive(byte[] buffer)
        {
            int pos                     = 0;
            if (buffer[pos++] != (byte)8)
                throw new ACKNotReceivedException();
            return pos;
        }
        public virtual string SendingMessage
        {
            get { return _sendingMessage; }
        }
        public virtual string ReceivingMessage
        {
            get { return _receivingMessage; }
        }

        #region Abstract Methods

        public abstract byte[] Send();
      

        #endregion
    }
}
