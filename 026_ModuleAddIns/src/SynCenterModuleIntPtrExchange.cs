namespace ModuleAddIns
{
    /// <summary>
    /// Result codes the add-in reports through SynchronizerCompleted, numbered as the other add-ins number theirs
    /// (028: error 0, done 1, reassign 2, cancel 3).
    /// </summary>
    public static class SynCenterModuleIntPtrExchange
    {
        public enum SynCenterResultState
        {
            SYNC_RESULT_FAILURE = 0,
            SYNC_RESULT_SUCCESS = 1,
            SYNC_RESULT_MORE_INFO = 2,
            SYNC_RESULT_CANCEL = 3
        }

        public enum LogoutLevel
        {
            LOGOUT_EVERYTHING
        }
    }

    /// <summary>
    /// The result code of a completed action, as HomeControl reads it.
    /// </summary>
    public enum ModuleActionResult
    {
        Completed = 1
    }
}
