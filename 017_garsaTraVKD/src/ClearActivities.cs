/*
 * Sends the one-byte clear request 0x03 and leaves the acknowledgement check to Command.Receive.
 */
using garsaTra.Common;
namespace garsaTra.VKD
{
    public class ClearActivities : Command
    {
        public ClearActivities(ModelNumber type)
            : base(type, "Clear Activities")
        {            
        }

        #region Public Override Methods

        public override byte[] Send()
        {
            return new byte[1] { 0x03 };
        }
        #endregion
    }
}
