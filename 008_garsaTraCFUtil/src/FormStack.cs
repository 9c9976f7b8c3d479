using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// Process-wide stack of open screens. The last element is the visible form, and only the top
    /// form is shown.
    /// </summary>
    public class FormStack
    {
        /// <summary>
        /// The nested static constructor creates the singleton on first access to Instance.
        /// </summary>
        private class Nested
        {
            internal static readonly FormStack instance;

            static Nested()
            {
                instance = new FormStack();
            }
        }

        public static FormStack Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        List<Form> _forms;

        public FormStack()
        {
            _forms = new List<Form>();
        }

        /// <summary>
        /// Returns null on an empty stack instead of throwing.
        /// </summary>
        private Form Pop()
        {
            if (_forms.Count - 1 < 0)
            {
                return null;
            }
            Form form = _forms[_forms.Count - 1];
            _forms.RemoveAt(_forms.Count - 1);
            return form;
        }

        public Form Peek()
        {
            if (_forms.Count - 1 < 0)
            {
                return null;
            }
            return _forms[_forms.Count - 1];
        }

        /// <summary>
        /// EKForm gets WillAppear before it joins the stack, so it is not yet the top when
        /// notified.
        /// </summary>
        private void Push(Form form)
        {
            if (form is EKForm)
            {
                ((EKForm)form).WillAppear();
            }
            _forms.Add(form);
        }

        public void ReloadTopForm()
        {
            if (_forms.Count > 0)
            {
                Form topForm = Peek();
                if (topForm is UpdateDelegate)
                {
                    ((UpdateDelegate)topForm).updateDelegateUpdate(this, null);
                }
            }
        }

        public bool TopFormIsThis(Form form)
        {
            if (_forms.Count > 0)
            {
                Form topForm = Peek();
                return (form == topForm);
            }
            return false;
        }

        /// <summary>
        /// Replaces the top form. It shows the new form before closing the old one so the screen is
        /// never blank. On an empty stack, Pop returns null and Close throws.
        /// </summary>
        public void SwitchForm(Form form)
        {
            form.Show();
            Form oldForm = Pop();
            oldForm.Close();

            Push(form);
        }

        /// <summary>
        /// Pushes and shows the new form before hiding the previous top, so no blank frame appears
        /// in between.
        /// </summary>
        public void ShowForm(Form form)
        {
            Form hiddenForm = null;
            if (_forms.Count > 0)
            {
                hiddenForm = Peek();
            }
            Push(form);
            // The handle is made before Show: Mono raises Load before it records the form's thread unless
            // the handle exists, so a loader thread started in OnLoad would see InvokeRequired false and
            // build controls off the UI thread.
            IntPtr handle = form.Handle;
            form.Show();
            if (hiddenForm != null)
            {
                hiddenForm.Hide();
            }
        }

        /// <summary>
        /// Only the top form can be closed this way; for any other form, nothing happens. The
        /// caller disposes of the form, since it is only popped here.
        /// </summary>
        public void CloseForm(Form formToClose)
        {
            try
            {
                // if topForm ISN'T the for we're trying to close, just return
                Form topForm = Peek();
                if (topForm != formToClose)
                {
                    return;
                }

                // we're going to close the top form, so remove it from our stack...
                Pop();

                // Show the next up form
                if (_forms.Count > 0)
                {
                    Form nextTopForm = Peek();

                    // prepare form for becoming visible
                    nextTopForm.Show();
                }
            }
            catch (Exception exception)
            {
                LogFile.Instance.AddError("Exception while closing form");
                LogFile.Instance.AddException(exception);
                try
                {
                    LogFile.Instance.AddError("Attempting recovery");

                    // Show the next up form
                    if (_forms.Count > 0)
                    {
                        Form lastTopForm = Peek();

                        // prepare form for becoming visible
                        lastTopForm.Show();
                    }
                }
                catch (Exception newException)
                {
                    LogFile.Instance.AddError("Exception during recovery");
                    LogFile.Instance.AddException(newException);
                }
            }
        }

        /// <summary>
        /// Returns the form just below the top, or null when fewer than two are stacked.
        /// </summary>
        public Form PeekDownOne()
        {
            if (_forms.Count - 2 < 0)
            {
                return null;
            }
            return _forms[_forms.Count - 2];
        }

        public bool Remove(Form form)
        {
            return _forms.Remove(form);
        }

        /// <summary>
        /// Inserting at underForm's index puts newForm directly beneath it. Nothing happens if
        /// underForm is not on the stack.
        /// </summary>
        public void InsertUnder(Form underForm, Form newForm)
        {
            int index = _forms.IndexOf(underForm);
            if (index < 0) return; // if we don't find the for we're supposed to insert under
            _forms.Insert(index, newForm);
        }
    }
}
