// Stands in for OpenNETCF.dll's StreamOnFile, the COM IStream over a managed stream that the imaging factory reads.
using System.IO;

namespace OpenNETCF.Runtime.InteropServices.ComTypes
{
    /// <summary>The COM stream interface, as far as the imaging stand-in reads it.</summary>
    public interface IStream
    {
    }

    public class StreamOnFile : IStream
    {
        public StreamOnFile(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
