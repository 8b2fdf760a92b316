/*
 * Parses expression text into a tree of Node objects and evaluates it. Parser first tokenizes the
 * whole text with one anchored regex into Node tokens. A recursive-descent pass then links those
 * same token nodes into a tree, one precedence level at a time. Eval walks the tree with a
 * variable dictionary, sending calls to the shared function library and operators to
 * ExpressionValues. CheckExpression walks a parsed tree without evaluating it to collect unknown
 * functions and unsupplied parameters. ReplaceVariables works on SQL text alone, with a regex, and
 * does not use the parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// Parses and evaluates expressions such as <c>If(Age &gt;= 18, "adult", "minor")</c> and
    /// replaces @variables in SQL text. Precedence, from lowest: or/||, and/&amp;&amp;, comparisons
    /// (=, ==, !=, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=), + and -, * / and %, then unary - and
    /// not/!. Keywords, variable and function names ignore case. Positions in error messages are
    /// 1-based.
    /// </summary>
    public class ExpressionParser
    {
        /// <summary>
        /// Built once and used both through Functions and by every Node call.
        /// </summary>
        private static readonly ExpressionFunctionLibrary m_functions = new ExpressionFunctionLibrary();

        /// <summary>
        /// The built-in function library, shared by all parsers.
        /// </summary>
        public ExpressionFunctionLibrary Functions
        {
            get { return m_functions; }
        }

        /// <summary>
        /// Evaluates the text with the given variable values. Throws ExpressionException for a
        /// syntax error, an unknown variable or function, or a bad operand.
        /// </summary>
        public object Eval(string text, ExpressionDictionary variables)
        {
            // A null dictionary becomes an empty one, so any variable then fails as unknown. Empty
            // text tokenizes to the end token alone and throws "expected a value but found end of
            // text".
            return new Parser(text).ParseAll().Eval(variables ?? new ExpressionDictionary());
        }

        /// <summary>
        /// Parses the text without evaluating it and returns false when a call names a function
        /// that is not in the library, or passes fewer arguments than the function's parameters.
        /// Both lists are returned (empty when nothing is missing). A syntax error throws.
        /// </summary>
        public static bool CheckExpression(string text, out string[] missingParameters, out string[] missingFunctions)
        {
            // For "Left(Name)", Left is known and Skip(1) leaves "length", so the result is false;
            // extra arguments are not reported here.
            List<string> parameters = new List<string>();
            List<string> functions = new List<string>();
            CheckNode(new Parser(text).ParseAll(), parameters, functions);
            // Parameter names are made distinct case-sensitively, while function names ignore
            // case, so "foo" and "FOO" are reported once under the first spelling.
            missingParameters = parameters.Distinct().ToArray();
            missingFunctions = functions.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            return missingParameters.Length == 0 && missingFunctions.Length == 0;
        }

        /// <summary>
        /// Replaces each @name found in the dictionary with its value as an SQL literal. Text
        /// inside single-quoted SQL literals, @@names and unknown @names are left as they are.
        /// </summary>
        public static string ReplaceVariables(string sql, ExpressionDictionary variables)
        {
            if (string.IsNullOrEmpty(sql) || variables == null)
            {
                return sql;
            }
            // A quoted SQL literal matches as a whole and is copied, as is an @ after @ or a name.
            return Regex.Replace(sql, @"'[^']*('|$)|(?<![@\w])@(?<name>\w+)", match => match.Groups["name"].Success && variables.TryGetValue(match.Groups["name"].Value, out object value) ? ToSqlLiteral(value) : match.Value);
        }

        /// <summary>
        /// NULL, 'text' with quotes doubled, invariant numbers, 'yyyy-MM-dd HH:mm:ss' dates and
        /// TRUE/FALSE. Other values are written as quoted text.
        /// </summary>
        private static string ToSqlLiteral(object value)
        {
            // Doubles and floats are caught before the general number path so they use round-trip
            // "R" formatting; for text, "O'Brien" becomes 'O''Brien'.
            switch (value)
            {
                case null:
                case DBNull _:
                    return "NULL";
                case bool b:
                    return b ? "TRUE" : "FALSE";
                case DateTime d:
                    return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                case double _:
                case float _:
                    return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (ExpressionValues.IsNumber(value))
            {
                // Integers and decimals are written in invariant form, so decimal 1.50 stays
                // "1.50".
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Visits every node depth-first, so calls nested in arguments or operators are checked
        /// too.
        /// </summary>
        private static void CheckNode(Node node, List<string> parameters, List<string> functions)
        {
            if (node.Operator == "call")
            {
                ExpressionFunction function = m_functions[node.Name];
                if (function == null)
                {
                    functions.Add(node.Name);
                }
                else
                {
                    // Skip yields the parameters the call did not supply, e.g. Round(1) adds
                    // "digits".
                    parameters.AddRange(function.Parameters.Skip(node.Operands.Count));
                }
            }
            foreach (Node operand in node.Operands)
            {
                CheckNode(operand, parameters, functions);
            }
        }

        /// <summary>
        /// A syntax tree node. Operator is "value", "variable", "call", "neg", "not" or a binary
        /// operator (normalized: = != &lt; &lt;= &gt; &gt;= + - * / % and or).
        /// </summary>
        private class Node
        {
            public string Operator;
            public string Name;
            /// <summary>
            /// Holds the literal for "value" nodes, where the null keyword leaves it null.
            /// </summary>
            public object Value;
            /// <summary>
            /// 1-based position of the token's first character after leading whitespace.
            /// </summary>
            public int Position;
            /// <summary>
            /// One operand for neg and not, two for binary operators, and the arguments for a call.
            /// </summary>
            public List<Node> Operands = new List<Node>();

            public object Eval(ExpressionDictionary variables)
            {
                switch (this.Operator)
                {
                    case "value":
                        return this.Value;
                    case "variable":
                        // Lookup case follows the dictionary's comparer; DBNull comes back as
                        // null, so it equals null and IsNull replaces it.
                        if (!variables.TryGetValue(this.Name, out object value))
                        {
                            throw new ExpressionException(string.Format("Unknown variable '{0}' at position {1}", this.Name, this.Position));
                        }
                        return value is DBNull ? null : value;
                    case "call":
                        return this.Call(variables);
                    case "neg":
                        return ExpressionValues.Negate(this.Operands[0].Eval(variables), this.Position);
                }
                // The left operand is always evaluated before the right.
                object left = this.Operands[0].Eval(variables);
                if (this.Operator == "not")
                {
                    return left is bool b ? !b : throw ExpressionValues.BadOperand("not", ExpressionValues.TypeName(left), this.Position);
                }
                // Short-circuiting needs a bool on the left: "false and x" returns false without
                // evaluating x, even when x is an unknown variable. With a non-bool left, the
                // right side is still evaluated before the error.
                if ((this.Operator == "and" || this.Operator == "or") && left is bool l && l == (this.Operator == "or"))
                {
                    return l; // short-circuit: false and ..., true or ...
                }
                object right = this.Operands[1].Eval(variables);
                switch (this.Operator)
                {
                    case "and":
                    case "or":
                        // Reached only when the left side did not decide the result, so the result
                        // is the right side, e.g. true and false gives false.
                        return left is bool && right is bool r ? r : throw ExpressionValues.BadOperand(this.Operator, left, right, this.Position);
                    case "+": case "-": case "*": case "/": case "%":
                        // Checked integer overflow and integer or decimal division by zero throw
                        // ArithmeticException types, which are rewrapped with the position; double
                        // division by zero gives infinity and does not throw.
                        try
                        {
                            return ExpressionValues.Arithmetic(this.Operator, left, right, this.Position);
                        }
                        catch (ArithmeticException err)
                        {
                            throw new ExpressionException(string.Format("Operator '{0}' failed at position {1}: {2}", this.Operator, this.Position, err.Message));
                        }
                    default:
                        // Only the comparison operators are left here.
                        return ExpressionValues.Comparison(this.Operator, left, right, this.Position);
                }
            }

            private object Call(ExpressionDictionary variables)
            {
                // Functions are resolved at evaluation time, so an unknown name fails only when
                // reached, not in an If branch that is not taken.
                ExpressionFunction function = m_functions[this.Name];
                if (function == null)
                {
                    throw new ExpressionException(string.Format("Unknown function '{0}' at position {1}", this.Name, this.Position));
                }
                if (this.Operands.Count != function.Parameters.Length)
                {
                    // {0} formats the function through its ToString, e.g. "Function Round(value,
                    // digits) takes 2 argument(s) but got 1".
                    throw new ExpressionException(string.Format("Function {0} takes {1} argument(s) but got {2} at position {3}", function, function.Parameters.Length, this.Operands.Count, this.Position));
                }
                // The callback evaluates an operand only when the body first reads it, with the
                // same variables.
                return function.Invoke(new ExpressionArguments(function, i => this.Operands[i].Eval(variables), this.Position));
            }
        }

        /// <summary>
        /// Tokenizer and recursive-descent parser. Each token is a Node: "value" for literals,
        /// "variable" for names, or the normalized symbol (== to =, &lt;&gt; to !=, &amp;&amp; to
        /// and, || to or, ! to not), ending with an "end" token.
        /// </summary>
        private class Parser
        {
            /// <summary>
            /// \G anchors each match where the previous one ended, so tokens may only be separated
            /// by whitespace. Double is tried before int, so "1.5" is not split, and two-character
            /// symbols come before single ones, so "&lt;=" is not "&lt;" and "=". Names start with
            /// a letter or underscore, and "" inside text stands for one quote.
            /// </summary>
            private static readonly Regex m_token = new Regex(@"\G\s*(?:(?<double>[0-9]+\.[0-9]+)|(?<int>[0-9]+)|""(?<text>(?:[^""]|"""")*)""|(?<name>[\p{L}_][\p{L}\p{Nd}_]*)|(?<symbol>==|!=|<>|<=|>=|&&|\|\||[-+*/%=<>!(),]))");
            /// <summary>
            /// Index 0 is the lowest precedence; ParseLevel climbs from it to ParseUnary.
            /// </summary>
            private static readonly string[][] m_levels = { new[] { "or" }, new[] { "and" }, new[] { "=", "!=", "<", "<=", ">", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };

            private readonly List<Node> m_tokens = new List<Node>();
            private int m_index;

            public Parser(string text)
            {
                text = text ?? string.Empty;
                int i = 0;
                // Stops at the first position where no token matches.
                for (Match match = m_token.Match(text); match.Success; match = m_token.Match(text, i))
                {
                    i = match.Index + match.Length;
                    m_tokens.Add(Token(match));
                }
                // end is the first non-space character after the last token. In "1 + #", i is 3,
                // Substring(3) is " #", and end = 5 - 1 = 4, so position 5 is reported; trailing
                // spaces give end == length and no error.
                int end = text.Length - text.Substring(i).TrimStart().Length;
                if (end < text.Length)
                {
                    // A leftover double quote can only be an unclosed text literal, since a closed
                    // one would have matched.
                    throw ErrorAt(end + 1, text[end] == '"' ? "unterminated text" : "unexpected character '" + text[end] + "'");
                }
                // The end token sits one past the last character, so errors at the end of the text
                // get a real position.
                m_tokens.Add(new Node { Operator = "end", Position = text.Length + 1 });
            }

            public Node ParseAll()
            {
                Node node = this.ParseLevel(0);
                // Anything left after a full expression is an error, e.g. "1 2" reports unexpected
                // '2'.
                return this.Current.Operator == "end" ? node : throw this.Error("unexpected " + this.Describe());
            }

            private Node Current
            {
                get { return m_tokens[m_index]; }
            }

            private static Node Token(Match match)
            {
                // The match includes leading whitespace, so the trimmed length is subtracted: for
                // " +" at index 1 this gives 1 + 2 - 1 + 1 = 3.
                Node token = new Node { Operator = "value", Position = match.Index + match.Length - match.Value.TrimStart().Length + 1 };
                string name = match.Groups["name"].Value;
                string number = match.Groups["int"].Value;
                if (match.Groups["double"].Success)
                {
                    token.Value = double.Parse(match.Groups["double"].Value, CultureInfo.InvariantCulture);
                }
                else if (match.Groups["text"].Success)
                {
                    token.Value = match.Groups["text"].Value.Replace("\"\"", "\"");
                }
                else if (number.Length > 0)
                {
                    // NumberStyles.None accepts digits only, and anything past int.MaxValue, such
                    // as 3000000000, is a syntax error, so integer literals are always Int32.
                    token.Value = int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out int integer) ? integer : throw ErrorAt(token.Position, "number " + number + " is too large");
                }
                else
                {
                    // Only one of symbol and name is non-empty, so one switch covers both.
                    // Lowercasing makes keywords ignore case; null stays a "value" with no Value.
                    // Other names become variables in their own spelling, and other symbols keep
                    // their text as the operator.
                    switch (match.Groups["symbol"].Value + name.ToLowerInvariant())
                    {
                        case "true": token.Value = true; break;
                        case "false": token.Value = false; break;
                        case "null": break;
                        case "and": case "&&": token.Operator = "and"; break;
                        case "or": case "||": token.Operator = "or"; break;
                        case "not": case "!": token.Operator = "not"; break;
                        case "==": token.Operator = "="; break;
                        case "<>": token.Operator = "!="; break;
                        default: token.Operator = name.Length > 0 ? "variable" : match.Groups["symbol"].Value; token.Name = name.Length > 0 ? name : null; break;
                    }
                }
                return token;
            }

            /// <summary>
            /// The loop makes each level left-associative, so "1 - 2 - 3" becomes (1 - 2) - 3, with
            /// the operator token itself as the node.
            /// </summary>
            private Node ParseLevel(int level)
            {
                if (level == m_levels.Length)
                {
                    return this.ParseUnary();
                }
                Node node = this.ParseLevel(level + 1);
                // Comparisons chain the same way, so "1 < 2 < 3" parses as (1 < 2) < 3 and fails
                // only at evaluation.
                while (m_levels[level].Contains(this.Current.Operator))
                {
                    Node op = m_tokens[m_index++];
                    op.Operands.Add(node);
                    op.Operands.Add(this.ParseLevel(level + 1));
                    node = op;
                }
                return node;
            }

            private Node ParseUnary()
            {
                Node token = this.Current;
                // Unary operators recurse and bind tighter than every binary level, so "--1" is
                // neg(neg(1)) and "not a = b" parses as (not a) = b.
                if (token.Operator == "-" || token.Operator == "not")
                {
                    m_index++;
                    token.Operator = token.Operator == "-" ? "neg" : "not";
                    token.Operands.Add(this.ParseUnary());
                    return token;
                }
                if (token.Operator == "(")
                {
                    m_index++;
                    // Parentheses add no node; only the inner tree is returned.
                    Node inner = this.ParseLevel(0);
                    this.Expect(")");
                    return inner;
                }
                // A token such as ")", "+" or the end, where a value is needed, stops parsing.
                if (token.Operator != "value" && token.Operator != "variable")
                {
                    throw this.Error("expected a value but found " + this.Describe());
                }
                m_index++;
                // A name followed by "(" becomes a call, reusing the variable node with its name
                // as the function name.
                if (token.Operator == "variable" && this.Current.Operator == "(")
                {
                    token.Operator = "call";
                    m_index++;
                    // The first argument needs no comma and each later one requires it, so "Now()"
                    // has none. A trailing comma, as in "f(1,)", fails in ParseUnary at ")".
                    while (this.Current.Operator != ")" && (token.Operands.Count == 0 || this.Expect(",")))
                    {
                        token.Operands.Add(this.ParseLevel(0));
                    }
                    this.Expect(")");
                }
                return token;
            }

            /// <summary>
            /// Returns true so it can sit inside the argument loop's condition.
            /// </summary>
            private bool Expect(string symbol)
            {
                if (this.Current.Operator != symbol)
                {
                    throw this.Error("expected '" + symbol + "' but found " + this.Describe());
                }
                m_index++;
                return true;
            }

            private string Describe()
            {
                Node token = this.Current;
                // Literals are shown as their quoted value (null as 'null'), names by name, and
                // symbols by their normalized operator.
                return token.Operator == "end" ? "end of text" : token.Operator == "value" ? "'" + Convert.ToString(token.Value ?? "null", CultureInfo.InvariantCulture) + "'" : "'" + (token.Name ?? token.Operator) + "'";
            }

            private ExpressionException Error(string problem)
            {
                return ErrorAt(this.Current.Position, problem);
            }

            private static ExpressionException ErrorAt(int position, string problem)
            {
                return new ExpressionException(string.Format("Syntax error at position {0}: {1}", position, problem));
            }
        }
    }
}
