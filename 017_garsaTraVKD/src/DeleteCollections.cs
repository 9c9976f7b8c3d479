/*
 * Command for the VKD model whose Send payload is the single byte 19, in a new array built on each
 * call.
 */
using garsaTra.Common;

namespace garsaTra.VKD
{
    public class DeleteCollections : Command
    {
        public DeleteCollections()
            : base(ModelNumber.VKD, "Deleteing Collections")
        {
        }

        public override byte[] Send()
        {
            byte[] collections = {
                                     19
                                 };
            return collections;
        }
    }
}
