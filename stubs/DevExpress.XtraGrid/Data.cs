// Stands in for DevExpress.Data: column enums, selection events, the Entity Framework server-mode and instant-feedback
// sources (DevExpress.Data.Linq), the row proxy of instant feedback (DevExpress.Data.Async.Helpers), and the criteria
// language of filters, format conditions and unbound expressions ("[Status] = 0", "[LastName] + ', ' + [FirstName]").
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int controllerRow) { ControllerRow = controllerRow; }
        public int ControllerRow { get; private set; }
    }

    /// <summary>Evaluates a criteria string against a row whose fields are read by name.</summary>
    internal class Criteria
    {
        private readonly string _text;
        private readonly Func<string, object> _field;
        private int _pos;

        private Criteria(string text, Func<string, object> field) { _text = text; _field = field; }

        public static object Evaluate(string text, Func<string, object> field)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var c = new Criteria(text, field);
            var value = c.Or();
            c.Skip();
            if (c._pos < c._text.Length) throw new FormatException("Unexpected text in criteria: " + text.Substring(c._pos));
            return value;
        }

        public static bool IsTrue(string text, Func<string, object> field)
        {
            var v = Evaluate(text, field);
            return v is bool && (bool)v;
        }

        private void Skip() { while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++; }

        private bool Take(string token)
        {
            Skip();
            if (string.Compare(_text, _pos, token, 0, token.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            var end = _pos + token.Length;
            if (char.IsLetter(token[0]) && end < _text.Length && char.IsLetterOrDigit(_text[end])) return false;
            _pos = end;
            return true;
        }

        private object Or()
        {
            var left = And();
            while (Take("or")) { var right = And(); left = Truth(left) || Truth(right); }
            return left;
        }

        private object And()
        {
            var left = Not();
            while (Take("and")) { var right = Not(); left = Truth(left) && Truth(right); }
            return left;
        }

        private object Not()
        {
            if (Take("not")) return !Truth(Not());
            return Comparison();
        }

        private object Comparison()
        {
            var left = Additive();
            foreach (var op in new[] { "<>", "!=", "<=", ">=", "==", "=", "<", ">" })
            {
                if (!Take(op)) continue;
                var c = Compare(left, Additive());
                switch (op)
                {
                    case "<>": case "!=": return c != 0;
                    case "<=": return c <= 0;
                    case ">=": return c >= 0;
                    case "<": return c < 0;
                    case ">": return c > 0;
                    default: return c == 0;
                }
            }
            return left;
        }

        private object Additive()
        {
            var left = Primary();
            while (true)
            {
                if (Take("+"))
                {
                    var right = Primary();
                    if (left is string || right is string || left == null || right == null)
                        left = Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
                    else left = Convert.ToDecimal(left) + Convert.ToDecimal(right);
                }
                else if (Take("-")) left = Convert.ToDecimal(left) - Convert.ToDecimal(Primary());
                else return left;
            }
        }

        private object Primary()
        {
            Skip();
            if (_pos >= _text.Length) throw new FormatException("Criteria ends early: " + _text);
            var ch = _text[_pos];
            if (ch == '(') { _pos++; var v = Or(); if (!Take(")")) throw new FormatException("Missing ) in " + _text); return v; }
            if (ch == '[')
            {
                var end = _text.IndexOf(']', _pos);
                var name = _text.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return Normalize(_field(name));
            }
            if (ch == '\'')
            {
                var sb = new StringBuilder();
                _pos++;
                while (_pos < _text.Length)
                {
                    if (_text[_pos] == '\'')
                    {
                        if (_pos + 1 < _text.Length && _text[_pos + 1] == '\'') { sb.Append('\''); _pos += 2; continue; }
                        break;
                    }
                    sb.Append(_text[_pos++]);
                }
                _pos++;
                return sb.ToString();
            }
            if (char.IsDigit(ch) || ch == '-' || ch == '.')
            {
                var start = _pos++;
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
                return decimal.Parse(_text.Substring(start, _pos - start), CultureInfo.InvariantCulture);
            }
            if (char.IsLetter(ch) || ch == '_')
            {
                var start = _pos;
                while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_' || _text[_pos] == '.')) _pos++;
                var word = _text.Substring(start, _pos - start);
                if (word.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                if (word.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                if (word.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
                return Normalize(_field(word));
            }
            // Only brackets, quoted strings, numbers, true, false, null and bare field names are
            // parsed. #date# literals reach this throw, and a function call such as Iif(...) or an
            // operator such as Is Null, Like, In or Between is left over and makes Evaluate throw
            // a FormatException. The DevExpress criteria language accepts all of these.
            throw new FormatException("Unexpected character '" + ch + "' in " + _text);
        }

        private static object Normalize(object v) { return v is DBNull ? null : v; }

        private static bool Truth(object v) { return v is bool && (bool)v; }

        /// <summary>Compares two values as numbers when both are numbers, else as they are, else as text.</summary>
        internal static int Compare(object a, object b)
        {
            a = Normalize(a); b = Normalize(b);
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            if (a is bool && IsNumber(b)) return (((bool)a) ? 1m : 0m).CompareTo(Convert.ToDecimal(b));
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool IsNumber(object v)
        {
            return v is byte || v is short || v is int || v is long || v is decimal || v is double || v is float
                || v is sbyte || v is ushort || v is uint || v is ulong;
        }
    }
}

namespace DevExpress.Data.Linq
{
    /// <summary>A data source over a LINQ query that the grid reads; it tells the grid when the query changes.</summary>
    public abstract class LinqSourceBase : Component, IListSource
    {
        private string _keyExpression;

        internal event EventHandler Changed;

        public string KeyExpression { get { return _keyExpression; } set { _keyExpression = value; } }

        bool IListSource.ContainsListCollection { get { return false; } }

        IList IListSource.GetList() { return GetList(); }

        internal abstract IList GetList();

        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>Runs the query again the next time the grid reads it.</summary>
        public void Reload() { OnChanged(); }
    }

    /// <summary>Reads the rows of QueryableSource (EF runs the query) each time the grid loads.</summary>
    public class EntityServerModeSource : LinqSourceBase
    {
        private IQueryable _queryableSource;

        public IQueryable QueryableSource { get { return _queryableSource; } set { _queryableSource = value; OnChanged(); } }

        /// <summary>
        /// Every row is read into memory on each load. DevExpress server mode instead lets the
        /// database sort, filter and page, and fetches only the rows it needs.
        /// </summary>
        internal override IList GetList()
        {
            var list = new ArrayList();
            if (_queryableSource != null) foreach (var item in _queryableSource) list.Add(item);
            return list;
        }
    }

    public delegate void GetQueryableEventHandler(object sender, GetQueryableEventArgs e);

    public class GetQueryableEventArgs : EventArgs
    {
        public IQueryable QueryableSource { get; set; }
        public string KeyExpression { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>Asks its owner for a query (GetQueryable), reads the rows on a worker thread, hands them to the grid as
    /// read-only proxies, and gives the query back (DismissQueryable) when done.</summary>
    public class EntityInstantFeedbackSource : LinqSourceBase
    {
        public event GetQueryableEventHandler GetQueryable;
        public event GetQueryableEventHandler DismissQueryable;

        internal override IList GetList()
        {
            var e = new GetQueryableEventArgs { KeyExpression = KeyExpression };
            GetQueryable?.Invoke(this, e);
            var list = new ArrayList();
            if (e.QueryableSource == null) return list;
            var reader = System.Threading.Tasks.Task.Run(() =>
            {
                var rows = new List<object>();
                foreach (var item in e.QueryableSource) rows.Add(item);
                return rows;
            });
            try
            {
                // Result blocks the calling thread until the worker has read every row, so the
                // grid waits as it would for a plain list. In DevExpress instant-feedback mode the
                // grid stays responsive and fills rows in as they arrive.
                foreach (var row in reader.Result) list.Add(new Async.Helpers.ReadonlyThreadSafeProxyForObjectFromAnotherThread(row));
            }
            finally
            {
                DismissQueryable?.Invoke(this, e);
            }
            return list;
        }
    }
}

namespace DevExpress.Data.Async.Helpers
{
    /// <summary>A row read on another thread, handed to the grid; OriginalRow is the entity itself.</summary>
    public class ReadonlyThreadSafeProxyForObjectFromAnotherThread
    {
        public ReadonlyThreadSafeProxyForObjectFromAnotherThread(object originalRow) { OriginalRow = originalRow; }

        public object OriginalRow { get; private set; }

        public override string ToString() { return Convert.ToString(OriginalRow); }
    }
}
