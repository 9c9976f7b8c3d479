/*
 * A Device fixed to DeviceType.Clock that uses DAL.Clock and DAL.Clocks for data access. The
 * serial-number and GUID constructors load at once through Device, so a missing record throws
 * RecordNotFound.
 */
using System;

using Common = garsaTra.Common;
using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;
using Log = garsaTra.Logging.Log;

namespace garsaTra
{
	public class Clock : Device
	{
		#region "Constructors/Destructors"
		public Clock() : base(Common.DeviceType.Clock, new DAL.Clock(), new DAL.Clocks())
		{
		}
		public Clock(String SerialNumber) : base(Common.DeviceType.Clock, SerialNumber, new DAL.Clock(), new DAL.Clocks())
		{
		}
		public Clock(Guid ClockGUID) : base(Common.DeviceType.Clock, ClockGUID, new DAL.Clock(), new DAL.Clocks())
		{
		}
		#endregion

		#region "Member Properties"
		/// <summary>
		/// Reads the base short TypeID as a ClockType and writes it back through Convert.ToInt16.
		/// </summary>
		public Common.ClockType TypeID
		{
			get { return (Common.ClockType)base.TypeID; }
			set { base.TypeID = Convert.ToInt16(value); }
		}
		#endregion
	}
}
