namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// The base class for a legacy command.
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command"></see> class.
        /// </summary>
        /// <param name="receiveLength">The receive length of the command</param>
        /// <param name="sendingMessage">The message sent to display when written</param>
        public Command(int receiveLength, string sendingMessage)
        {
            _receiveLength = receiveLength;
            _sendingMessage = sendingMessage;
            // Unless given separately, the receiving message repeats the sending message.
            _receivingMessage = sendingMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"></see> class.
        /// </summary>
        /// <param name="receiveLength">The receive length of the command</param>
        /// <param name="sendingMessage">The message sent to display when written</param>
        /// <param name="receivingMessage">The message sent to display when received</param>
        public Command(int receiveLength, string sendingMessage, string receivingMessage)
            : this(receiveLength, sendingMessage)
        {
            _receivingMessage = receivingMessage;
        }

        private int _receiveLength = 0;
        /// <summary>
        /// Gets the number of bytes to be received. 
        /// Used to read from the Communication port.
        /// </summary>
        /// <value>
        /// The number of bytes
        /// </value>
        public virtual int ReceiveLength
        {
            get
            {
                // The device puts one ACK byte before every reply, e.g. a 3-byte reply is read as
                // 4 bytes.
                return _receiveLength + 1; //+1 is the ACK byte
            }
        }

        private int _recordSize;

        /// <summary>
        /// Gets the size of a time record.
        /// </summary>
        /// <value>The size of the record.</value>
        public virtual int RecordSize
        {
            get { return _recordSize; }
        }

        /// <summary>
        /// Receives the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>The index of where the calling method should start reading data from relative to the buffer (1 + _receiveLength)</returns>
        public virtual int Receive(byte[] buffer)
        {
            int index = 0;

            // The ACK has to be the first byte; anything else throws, and no payload is parsed.
            if (buffer[index++] != (byte)JobClockControlType.ACK)
            {
                throw new ACKNotReceivedException();
            }

            // Returns 1, the start of the payload for derived classes.
            return index;
        }

        private string _sendingMessage = string.Empty;
        /// <summary>
        /// Gets the message to display when writing the command
        /// </summary>
        /// <value>
        /// The message to display when writing the command
        /// </value>
        public virtual string SendingMessage
        {
            get { return _sendingMessage; }
        }

        private string _receivingMessage = string.Empty;
        /// <summary>
        /// Gets the message to display when reading the command result
        /// </summary>
        /// <value>
        /// The message to display when reading the command result
        /// </value>
        public virtual string ReceivingMessage
        {
            get { return _receivingMessage; }
        }

        /// <summary>
        /// Sends the specified command
        /// </summary>
        public abstract byte[] Send();



    }
}
