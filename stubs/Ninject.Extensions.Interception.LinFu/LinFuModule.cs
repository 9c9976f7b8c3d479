// Stand-in for Ninject.Extensions.Interception.LinFu's LinFuModule. The real module, loaded by the kernel, makes
// LinFu the proxy maker; here Ninject.Extensions.Interception makes its proxies itself, so the module holds nothing.
namespace Ninject.Extensions.Interception
{
    public class LinFuModule
    {
    }
}
