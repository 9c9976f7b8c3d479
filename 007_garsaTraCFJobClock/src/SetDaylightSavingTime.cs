/*
 * Holds two daylight saving transitions, each a time with a delta, and serializes them for the
 * command. A time is either a DateTime truncated to the minute or the disabled marker, POSIX
 * DisabledTime. The enabled flags test for that marker, and the time setters keep it unchanged.
 * Instances are built from POSIX seconds, from DateTimes or from disable flags, or implicitly from
 * a GetDaylightSavingTime, and then sent with Send.
 */
using System;
using garsaTra.CF.Communication.JobClock;
using garsaTra.Common;

namespace garsaTra.CF.JobClock
{
	public class SetDaylightSavingTime : Command
	{
		private DateTime _forwardTime = new DateTime(0);
		private ushort _forwardDelta;
		private DateTime _backwardTime = new DateTime(0);
		private ushort _backwardDelta;

		public SetDaylightSavingTime() : base (0, "Setting Daylight Saving Time")
		{}

		public SetDaylightSavingTime(
			uint forwardTime, ushort forwardDelta,
			uint backwardTime, ushort backwardDelta) : this()
		{
			// These go through the property setters, so each time is truncated to the minute
			// unless it equals DisabledTime.
			ForwardDateTime = POSIX.FromPOSIX(forwardTime);
			_forwardDelta = forwardDelta;
			BackwardDateTime = POSIX.FromPOSIX(backwardTime);
			_backwardDelta = backwardDelta;
		}

		public SetDaylightSavingTime(
			DateTime forwardTime, ushort forwardDelta,
			DateTime backwardTime, ushort backwardDelta) : this()
		{
			ForwardDateTime = forwardTime;
			_forwardDelta = forwardDelta;
			BackwardDateTime = backwardTime;
			_backwardDelta = backwardDelta;
		}

		public SetDaylightSavingTime(bool disableForward, bool disableBackward) : this()
		{
			// The fields are assigned directly, so a time that is not disabled stays at
			// DateTime(0).
			if (disableForward)
				_forwardTime = POSIX.FromPOSIX(DisabledTime);

			if (disableBackward)
				_backwardTime = POSIX.FromPOSIX(DisabledTime);
		}

		public SetDaylightSavingTime(bool disableDST) : 
			this(disableDST, disableDST)
		{ }

		public static uint DisabledTime
		{
			get { return UInt32.MaxValue; }
		}

		/// <summary>
		/// The copy goes through the DateTime constructor, so the copied times are also truncated
		/// to the minute.
		/// </summary>
		public static implicit operator SetDaylightSavingTime(GetDaylightSavingTime dst)
		{
			return new SetDaylightSavingTime(
				dst.ForwardDateTime, dst.ForwardDelta,
				dst.BackwardDateTime, dst.BackwardDelta);
		}

		public DateTime ForwardDateTime
		{
			get { return _forwardTime; }
			// Seconds and sub-second ticks are dropped, so times are kept at minute resolution; the disabled time
			// (POSIX DisabledTime, 2106-02-07 06:28:15) is kept whole, so that it stays disabled and is sent as such.
			set { _forwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new DateTime(
					value.Year, value.Month, value.Day,
					value.Hour, value.Minute, 0); }
		}

		public bool ForwardTimeEnabled
		{
			get {return _forwardTime != POSIX.FromPOSIX(DisabledTime); }
			// Assigning true does nothing; a time is enabled again only by assigning a new
			// DateTime.
			set { if (!value) _forwardTime = POSIX.FromPOSIX(DisabledTime); }
		}


		public ushort ForwardDelta
		{
			get { return _forwardDelta; }
			set { _forwardDelta = value; }
		}

		public DateTime BackwardDateTime
		{
			get { return _backwardTime; }
			// This uses the same truncation as ForwardDateTime, so 02:30:45 becomes 02:30:00.
			set { _backwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new DateTime(
					value.Year, value.Month, value.Day,
					value.Hour, value.Minute, 0); }
		}

		public bool BackwardTimeEnabled
		{
			get { return _backwardTime != POSIX.FromPOSIX(DisabledTime); }
			set { if (!value) _backwardTime = POSIX.FromPOSIX(DisabledTime); }
		}

		public ushort BackwardDelta
		{
			get { return _backwardDelta; }
			set { _backwardDelta = value; }
		}

		public override byte[] Send()
		{
			// Byte 0 is command 0x0F. Bytes 1-4 hold the forward POSIX time and bytes 5-6 the
			// forward delta. Bytes 7-10 hold the backward time and bytes 11-12 the backward delta,
			// all in BitConverter's platform byte order.
			byte[] send = new byte[13];
			send[0] = 0x0F;
			BitConverter.GetBytes(POSIX.ToPOSIX(_forwardTime)).CopyTo(send, 1);
			BitConverter.GetBytes(_forwardDelta).CopyTo(send, 5);
			BitConverter.GetBytes(POSIX.ToPOSIX(_backwardTime)).CopyTo(send, 7);
			BitConverter.GetBytes(_backwardDelta).CopyTo(send, 11);
			return send;
		}

		public void Clear()
		{
			// The times reset to DateTime(0), not to the disabled marker, so both enabled
			// properties read true afterwards.
			_forwardTime = new DateTime(0);
			_forwardDelta = 0;
			_backwardTime = new DateTime(0);
			_backwardDelta = 0;
		}

	}
}
