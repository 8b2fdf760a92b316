/*
 * Builds the library of built-in functions and the argument reader their bodies use. Each
 * ExpressionFunction pairs a group, a name and parameter names with a body delegate, and the
 * library constructor registers every function in a list whose order lookups and name lists
 * follow. When a call runs, its body gets an ExpressionArguments that evaluates each argument
 * through a callback only when first read and caches it. The typed readers check the argument's
 * type and throw an ExpressionException naming the function, the parameter and the call position,
 * while number promotion and comparison are left to ExpressionValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// A function of the library. ToString gives its signature, e.g. "Left(text, length)", which
    /// the editor shows and inserts.
    /// </summary>
    public class ExpressionFunction
    {
        private readonly Func<ExpressionArguments, object> m_body;

        internal ExpressionFunction(string group, string name, string[] parameters, Func<ExpressionArguments, object> body)
        {
            this.Group = group;
            this.Name = name;
            this.Parameters = parameters;
            m_body = body;
        }

        internal string Group { get; }

        internal string Name { get; }

        /// <summary>
        /// The array length is the exact number of arguments a call must pass, and the names are
        /// indexed by argument position in error messages.
        /// </summary>
        internal string[] Parameters { get; }

        internal object Invoke(ExpressionArguments arguments)
        {
            return m_body(arguments);
        }

        public override string ToString()
        {
            // A function with no parameters shows empty parentheses, e.g. "Now()".
            return this.Name + "(" + string.Join(", ", this.Parameters) + ")";
        }
    }

    /// <summary>
    /// The built-in functions by group. Names ignore case; groups and functions keep the order in
    /// which they were added.
    /// </summary>
    public class ExpressionFunctionLibrary
    {
        /// <summary>
        /// Lookups scan this list in order, so the first function registered under a name wins.
        /// </summary>
        private readonly List<ExpressionFunction> m_functions = new List<ExpressionFunction>();

        internal ExpressionFunctionLibrary()
        {
            // The trailing strings are the parameter names, and their count fixes how many
            // arguments each function takes.
            this.Add("Math", "Abs", a => Abs(a.Number(0), a.Position), "value");
            this.Add("Math", "Round", a => Round(a.Number(0), a.Int(1)), "value", "digits");
            this.Add("Math", "Min", a => MinMax(a, -1), "value1", "value2");
            this.Add("Math", "Max", a => MinMax(a, 1), "value1", "value2");
            // Len of null is 0, while Upper, Lower, Left, Right and Trim of null give null.
            this.Add("Text", "Len", a => a.Text(0)?.Length ?? 0, "text");
            this.Add("Text", "Upper", a => a.Text(0)?.ToUpperInvariant(), "text");
            this.Add("Text", "Lower", a => a.Text(0)?.ToLowerInvariant(), "text");
            // The null-conditional skips the whole Substring call, arguments included, so the
            // length is not read when the text is null; the length is clamped, so Left("abc", 5)
            // gives "abc".
            this.Add("Text", "Left", a => a.Text(0)?.Substring(0, Math.Min(a.Int(1), a.Text(0).Length)), "text", "length");
            // The start is the length minus the clamped count: Right("abcd", 2) starts at 4 - 2 =
            // 2 and gives "cd", and Right("ab", 5) starts at 0 and gives "ab".
            this.Add("Text", "Right", a => a.Text(0)?.Substring(a.Text(0).Length - Math.Min(a.Int(1), a.Text(0).Length)), "text", "length");
            this.Add("Text", "Trim", a => a.Text(0)?.Trim(), "text");
            this.Add("Date", "Now", a => DateTime.Now);
            this.Add("Date", "Today", a => DateTime.Today);
            this.Add("Date", "Year", a => a.Date(0).Year, "date");
            // Days may be any number kind and are converted to double, so AddDays(d, 1.5) adds 36
            // hours.
            this.Add("Date", "AddDays", a => a.Date(0).AddDays(Convert.ToDouble(a.Number(1))), "date", "days");
            // The condition must be a bool, and because arguments are read lazily only the chosen
            // branch is evaluated.
            this.Add("Logical", "If", a => a.Bool(0) ? a.Value(1) : a.Value(2), "condition", "whenTrue", "whenFalse");
            // The replacement is evaluated only when the first value is null.
            this.Add("Logical", "IsNull", a => a.Value(0) ?? a.Value(1), "value", "replacement");
        }

        /// <summary>
        /// The function with this name, or null when the library has none.
        /// </summary>
        public ExpressionFunction this[string name]
        {
            get { return m_functions.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public string[] GetGroupNames()
        {
            // Distinct uses the default case-sensitive comparer, while GetFunctionNames matches
            // groups ignoring case.
            return m_functions.Select(f => f.Group).Distinct().ToArray();
        }

        public string[] GetFunctionNames(string group)
        {
            // A group with no functions gives an empty array.
            return m_functions.Where(f => string.Equals(f.Group, group, StringComparison.OrdinalIgnoreCase)).Select(f => f.Name).ToArray();
        }

        private void Add(string group, string name, Func<ExpressionArguments, object> body, params string[] parameters)
        {
            m_functions.Add(new ExpressionFunction(group, name, parameters, body));
        }

        private static object Abs(object value, int position)
        {
            // Comparing against the int 0 lets Compare promote both sides, so any number kind
            // works; for 0 or more the value is converted to its promoted kind, e.g. a byte 5
            // becomes Int32 5 and a float becomes a double.
            if (ExpressionValues.Compare("<", value, 0, position) < 0)
            {
                return ExpressionValues.Negate(value, position);
            }
            return ExpressionValues.ToKind(value, ExpressionValues.NumericKind(value, 0));
        }

        /// <summary>
        /// Rounds half away from zero; whole numbers come back unchanged.
        /// </summary>
        private static object Round(object value, int digits)
        {
            // Digits are capped at the limits Math.Round accepts, 15 for double and 28 for
            // decimal; half rounds away from zero, so 2.5 gives 3 and -2.5 gives -3.
            if (value is double || value is float)
            {
                return Math.Round(Convert.ToDouble(value), Math.Min(digits, 15), MidpointRounding.AwayFromZero);
            }
            if (value is decimal m)
            {
                return Math.Round(m, Math.Min(digits, 28), MidpointRounding.AwayFromZero);
            }
            // Integers have no fraction to round, so they are only promoted.
            return ExpressionValues.ToKind(value, ExpressionValues.NumericKind(value, 0));
        }

        /// <summary>
        /// The smaller (sign -1) or larger (sign 1) of two numbers, in their common kind.
        /// </summary>
        private static object MinMax(ExpressionArguments a, int sign)
        {
            // Both values take their common kind first, so Min(1, 2.5) returns the double 1.0
            // rather than the int.
            TypeCode kind = ExpressionValues.NumericKind(a.Number(0), a.Number(1));
            object x = ExpressionValues.ToKind(a.Number(0), kind);
            object y = ExpressionValues.ToKind(a.Number(1), kind);
            // Compare is negative when x < y. For Max, -sign is -1, so Max(3, 7) returns y = 7;
            // for Min, y is returned only when x > y. Equal values return x.
            return Math.Sign(ExpressionValues.Compare("<", x, y, a.Position)) == -sign ? y : x;
        }
    }

    /// <summary>
    /// The arguments of one call. Each is evaluated when first read, so If only evaluates the
    /// branch it returns. The typed readers throw when an argument has the wrong type.
    /// </summary>
    internal class ExpressionArguments
    {
        private readonly ExpressionFunction m_function;
        /// <summary>
        /// Evaluates the operand at the given index on demand.
        /// </summary>
        private readonly Func<int, object> m_evaluate;
        /// <summary>
        /// Caches each argument, so a body that reads an argument twice, as Left and Right do with
        /// the text, evaluates it only once.
        /// </summary>
        private readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

        public ExpressionArguments(ExpressionFunction function, Func<int, object> evaluate, int position)
        {
            m_function = function;
            m_evaluate = evaluate;
            this.Position = position;
        }

        /// <summary>
        /// The position of the call, used in error messages.
        /// </summary>
        public int Position { get; }

        public object Value(int index)
        {
            if (!m_values.TryGetValue(index, out object value))
            {
                value = m_evaluate(index);
                m_values.Add(index, value);
            }
            return value;
        }

        /// <summary>
        /// A string, or null.
        /// </summary>
        public string Text(int index)
        {
            return this.Read<string>(index, "text", true);
        }

        public object Number(int index)
        {
            object value = this.Value(index);
            // Returns the number unchanged; callers promote it themselves.
            return ExpressionValues.IsNumber(value) ? value : throw this.Wrong(index, "a number", value);
        }

        /// <summary>
        /// A whole number that is not negative.
        /// </summary>
        public int Int(int index)
        {
            object value = this.Value(index);
            TypeCode kind = ExpressionValues.NumericKind(value, 0);
            // Any integer type whose promoted kind is Int32 or Int64 passes, if it lies in 0 to
            // int.MaxValue; a double such as 2.0 is rejected, so Round(x, -1) throws.
            if ((kind != TypeCode.Int32 && kind != TypeCode.Int64) || Convert.ToInt64(value) < 0 || Convert.ToInt64(value) > int.MaxValue)
            {
                throw this.Wrong(index, "a whole number of 0 or more", value);
            }
            return Convert.ToInt32(value);
        }

        public DateTime Date(int index)
        {
            return this.Read<DateTime>(index, "a date", false);
        }

        public bool Bool(int index)
        {
            return this.Read<bool>(index, "true or false", false);
        }

        /// <summary>
        /// Needs an exact type match; only Text passes allowNull, so Date and Bool throw on null.
        /// </summary>
        private T Read<T>(int index, string expected, bool allowNull)
        {
            object value = this.Value(index);
            if (value is T typed)
            {
                return typed;
            }
            if (value == null && allowNull)
            {
                return default(T);
            }
            throw this.Wrong(index, expected, value);
        }

        private ExpressionException Wrong(int index, string expected, object value)
        {
            // For example: "Function Left expects text for 'text' but got Int32 at position 1".
            return new ExpressionException(string.Format("Function {0} expects {1} for '{2}' but got {3} at position {4}", m_function.Name, expected, m_function.Parameters[index], ExpressionValues.TypeName(value), this.Position));
        }
    }
}
