namespace garsaTra.CF.Util
{
    /// <summary>
    /// A form that reloads its data when a form it opened reports a change (or FormStack.ReloadTopForm asks).
    /// </summary>
    public interface UpdateDelegate
    {
        void updateDelegateUpdate(object sender, object obj);
    }
}
