/*
 * Carries one message text with its code, fixed by the constructor and only read back afterwards,
 * as listed in ModuleCallback.ActionCompleted.
 */
namespace ModuleAddInViews
{
    public class ModuleMessage
    {
        private string _text = null;
        private string _code = null;

        /// <summary>
        /// Both arguments are stored unchecked, so null values pass straight through to the
        /// getters.
        /// </summary>
        public ModuleMessage(string text, string code)
        {
            this._text = text;
            this._code = code;
        }

        public string Text
        {
            get { return this._text; }
        }

        public string Code
        {
            get { return this._code; }
        }
    }
}
