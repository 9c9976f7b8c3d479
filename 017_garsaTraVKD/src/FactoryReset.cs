/*
 * Command that sends the single byte 13 and relies on the base Command for any reply.
 */
namespace garsaTra.VKD
{
    public class FactoryReset : Command
    {
        public FactoryReset(Common.ModelNumber type) : base(type, "Factory Reset") { }

        public override byte[] Send()
        {
            return new byte[] {13};
        }
    }
}
