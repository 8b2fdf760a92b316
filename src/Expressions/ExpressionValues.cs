using System;
using System.Globalization;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// The error raised for syntax errors, unknown names and bad operands. The message names the
    /// problem and its 1-based position in the text.
    /// </summary>
    public class ExpressionException : Exception
    {
        public ExpressionException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Operator rules shared by the evaluator and the functions. Numbers are promoted to a common
    /// kind: Int32 (for Int32 and smaller), Int64, Decimal, or Double when either side is a Double
    /// or Single. Integer arithmetic is checked, so an overflow throws.
    /// </summary>
    internal static class ExpressionValues
    {
        private static readonly CultureInfo m_invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// True for the numeric primitives and decimal (TypeCode SByte to Decimal), not enums.
        /// </summary>
        public static bool IsNumber(object value)
        {
            TypeCode code = value == null || value is Enum ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        /// <summary>
        /// The kind both numbers are computed in, or TypeCode.Empty when either is not a number.
        /// </summary>
        public static TypeCode NumericKind(object left, object right)
        {
            if (!IsNumber(left) || !IsNumber(right))
            {
                return TypeCode.Empty;
            }
            TypeCode a = Type.GetTypeCode(left.GetType());
            TypeCode b = Type.GetTypeCode(right.GetType());
            TypeCode max = (TypeCode)Math.Max((int)a, (int)b);
            if (a == TypeCode.Single || a == TypeCode.Double || b == TypeCode.Single || b == TypeCode.Double)
            {
                return TypeCode.Double;
            }
            return max == TypeCode.Decimal ? TypeCode.Decimal : max >= TypeCode.UInt32 ? TypeCode.Int64 : TypeCode.Int32;
        }

        public static object ToKind(object value, TypeCode kind)
        {
            return Convert.ChangeType(value, kind, m_invariant);
        }

        public static string TypeName(object value)
        {
            return value == null ? "null" : value.GetType().Name;
        }

        public static ExpressionException BadOperand(string op, string operands, int position)
        {
            return new ExpressionException(string.Format("Operator '{0}' cannot be applied to {1} at position {2}", op, operands, position));
        }

        public static ExpressionException BadOperand(string op, object left, object right, int position)
        {
            return BadOperand(op, TypeName(left) + " and " + TypeName(right), position);
        }

        /// <summary>
        /// +, -, *, / and % on numbers. + joins text when either side is a string (null joins as
        /// empty text, numbers in invariant culture).
        /// </summary>
        public static object Arithmetic(string op, object left, object right, int position)
        {
            if (op == "+" && (left is string || right is string))
            {
                return Convert.ToString(left, m_invariant) + Convert.ToString(right, m_invariant);
            }
            TypeCode kind = NumericKind(left, right);
            switch (kind)
            {
                case TypeCode.Double:
                    double dx = Convert.ToDouble(left, m_invariant), dy = Convert.ToDouble(right, m_invariant);
                    return op == "+" ? dx + dy : op == "-" ? dx - dy : op == "*" ? dx * dy : op == "/" ? dx / dy : dx % dy;
                case TypeCode.Decimal:
                    decimal mx = Convert.ToDecimal(left, m_invariant), my = Convert.ToDecimal(right, m_invariant);
                    return op == "+" ? mx + my : op == "-" ? mx - my : op == "*" ? mx * my : op == "/" ? mx / my : mx % my;
                case TypeCode.Int32:
                case TypeCode.Int64:
                    long x = Convert.ToInt64(left, m_invariant), y = Convert.ToInt64(right, m_invariant);
                    long result = checked(op == "+" ? x + y : op == "-" ? x - y : op == "*" ? x * y : op == "/" ? x / y : x % y);
                    return kind == TypeCode.Int32 ? (object)checked((int)result) : result;
                default:
                    throw BadOperand(op, left, right, position);
            }
        }

        public static object Negate(object value, int position)
        {
            TypeCode kind = NumericKind(value, value);
            if (kind == TypeCode.Empty)
            {
                throw BadOperand("-", TypeName(value), position);
            }
            return Arithmetic("-", ToKind(0, kind), value, position);
        }

        /// <summary>
        /// Orders two values: numbers by value, strings ordinal, DateTimes and, for equality only,
        /// booleans and other values of the same type. Anything else, null included, is a bad
        /// operand.
        /// </summary>
        public static int Compare(string op, object left, object right, int position)
        {
            if (left is string sa && right is string sb)
            {
                return string.CompareOrdinal(sa, sb);
            }
            if (left is DateTime da && right is DateTime db)
            {
                return da.CompareTo(db);
            }
            TypeCode kind = NumericKind(left, right);
            if (kind != TypeCode.Empty)
            {
                return ((IComparable)ToKind(left, kind)).CompareTo(ToKind(right, kind));
            }
            if ((op == "=" || op == "!=") && left != null && right != null && left.GetType() == right.GetType())
            {
                return left.Equals(right) ? 0 : 1;
            }
            throw BadOperand(op, left, right, position);
        }

        /// <summary>
        /// Evaluates a comparison operator. Null equals only null.
        /// </summary>
        public static bool Comparison(string op, object left, object right, int position)
        {
            if ((op == "=" || op == "!=") && (left == null || right == null))
            {
                return (left == null && right == null) == (op == "=");
            }
            int order = Compare(op, left, right, position);
            return op == "=" ? order == 0 : op == "!=" ? order != 0 : op == "<" ? order < 0 : op == "<=" ? order <= 0 : op == ">" ? order > 0 : order >= 0;
        }
    }
}
