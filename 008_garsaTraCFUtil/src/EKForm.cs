namespace garsaTra.CF.Util
{
    /// <summary>
    /// A form that FormStack tells before it is shown.
    /// </summary>
    public interface EKForm
    {
        void WillAppear();
    }
}
