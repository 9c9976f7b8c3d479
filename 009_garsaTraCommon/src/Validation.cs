/*
 * Change-tracking helpers for property setters, plus a test for list navigation keys. A helper
 * compares a new value with the stored one and, when they differ, copies it in and sets a
 * caller-owned Changed flag. Changed is only ever set to true, so one flag can collect changes
 * across several property checks.
 */
using System;
using System.Windows.Forms;

namespace garsaTra.Common
{
    public class Validation
    {
        public static void CheckForPropertyChange<T>(T Value, ref T Current, ref bool Changed)
        {
            if (IsPropertyChanged<T>(Current, Value))
            {
                Changed = true;
                Current = Value;
            }
        }

        public static void CheckForPropertyChange(string Value, ref string Current, ref bool Changed)
        {
            CheckForPropertyCHange(Value, false, ref Current, ref Changed);
        }

        public static void CheckForPropertyCHange(string Value, bool Trim, ref string Current, ref bool Changed)
        {
            // With Trim set, only the incoming value is trimmed for the comparison, and Current
            // receives Value untrimmed. Current "abc" and Value " abc " count as unchanged.
            if (IsPropertyChanged(Current, Value, Trim))
            {
                Changed = true;
                Current = Value;
            }
        }

        public static bool IsPropertyChanged<T>(T current, T value)
        {
            bool changed = false;
            // If both are null, nothing changed. If only one is null, it changed. Otherwise Equals
            // decides.
            if ((object)current != null)
            {
                changed = !current.Equals(value);
            }
            else if ((object)value != null)
            {
                changed = true;
            }
            return changed;
        }

        public static bool IsPropertyChanged(string current, string value, bool trim = false)
        {
            if (trim && value != null)
            {
                value = value.Trim();
            }
            return IsPropertyChanged<string>(current, value);
        }

        public static bool IsNavigationKey(KeyEventArgs e)
        {
            // Prior and Next are Page Up and Page Down. Left and Right are not included.
            return e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Next || e.KeyCode == Keys.Home || e.KeyCode == Keys.End;
        }
    }
}
