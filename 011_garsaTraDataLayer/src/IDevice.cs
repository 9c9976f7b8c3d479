/*
 * Contracts for device data access: IDevice works on one device at a time, mostly keyed by serial
 * number, and IDevices loads rows into the typed DeviceDataTable by GUID or by serial number.
 */
using System;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Single-device data access (Clock, Keytab) used by garsaTra.Device.
    /// </summary>
    public interface IDevice
    {
        void Add(garsaTraDataSet.DeviceRow drRow);
        void Update(garsaTraDataSet.DeviceRow drRow);
        void Delete(Guid Guid);
        bool Exists(string SerialNumber);
        bool IsAssigned(string SerialNumber);
        bool IsAssignedTo(string SerialNumber, Guid HolderGUID);
        short ValidIssuedDate(string SerialNumber, DateTime Issued);
        DateTime CurrentIssuedDate(string SerialNumber);
        /// <summary>
        /// Returns a Guid and passes the type, current activity and issued date back through out
        /// parameters in the same call.
        /// </summary>
        Guid GetCurrentAssignmentInformation(string serialNumber, out string type, out Guid currentActivity, out DateTime issuedDate);
        Guid GetCurrentHolder(string SerialNumber, out string HolderType);
        Guid GetCurrentActivity(string SerialNumber);
    }

    /// <summary>
    /// Multi-device data access (Clocks, Keytabs) used by garsaTra.Device.
    /// </summary>
    public interface IDevices
    {
        garsaTraDataSet.DeviceDataTable Load(Guid Guid);
        garsaTraDataSet.DeviceDataTable Load(string SerialNumber);
    }
}
