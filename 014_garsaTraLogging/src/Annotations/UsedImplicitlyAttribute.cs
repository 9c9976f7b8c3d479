using System;

namespace garsaTra.Logging.Annotations
{
    /// <summary>
    /// Marks a member that is used only through reflection or by a framework, so that it is not reported as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
