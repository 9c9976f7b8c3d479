namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// The base class of a command sent to a clock: Send builds the request, Receive reads the reply,
	/// which opens with the ACK byte.
	/// </summary>
	public abstract class Command
	{
		/// <summary>
		/// ASCII ACK, the first byte of every reply.
		/// </summary>
		public const byte ACK = 0x06;

		private int _receiveLength = 0;
		private string _sendingMessage = string.Empty;

		/// <param name="receiveLength">The length of the reply after the ACK byte</param>
		/// <param name="sendingMessage">The message to display when the command is written</param>
		public Command(int receiveLength, string sendingMessage)
		{
			_receiveLength = receiveLength;
			_sendingMessage = sendingMessage;
		}

		/// <summary>
		/// Gets the number of bytes to read for the reply, the ACK byte included.
		/// </summary>
		public virtual int ReceiveLength
		{
			get { return _receiveLength + 1; }
		}

		/// <summary>
		/// Gets the size of one time record of the reply; 0 for commands without records.
		/// </summary>
		public virtual int RecordSize
		{
			get { return 0; }
		}

		public virtual string SendingMessage
		{
			get { return _sendingMessage; }
		}

		/// <summary>
		/// Checks the ACK byte and returns the index where the reply's data starts.
		/// </summary>
		public virtual int Receive(byte[] buffer)
		{
			int index = 0;
			if (buffer[index++] != ACK)
			{
				throw new ACKNotReceivedException();
			}
			return index;
		}

		/// <summary>
		/// Builds the bytes of the command.
		/// </summary>
		public abstract byte[] Send();
	}
}
