/*
 * Checks ExpressionParser in four areas. It evaluates arithmetic, text joins, comparisons, logic
 * and built-in functions against a fixed variable set, and checks the exact error messages with
 * their positions. It also covers CheckExpression's lists of missing parameters and unknown
 * functions, and ReplaceVariables' conversion of @name placeholders to SQL literals. Eval builds a
 * fresh parser and dictionary for each call, so no state carries between cases.
 */
using System;
using Xunit;

namespace Belveza.Parsers.Expressions.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Every evaluation case sees the same four variables; Nothing holds DBNull.Value to test
        /// how database nulls compare with null.
        /// </summary>
        private static object Eval(string text)
        {
            ExpressionDictionary variables = new ExpressionDictionary
            {
                { "Name", "Anna" },
                { "Age", 42 },
                { "Nothing", DBNull.Value },
                { "Born", new DateTime(1980, 5, 6) },
            };
            return new ExpressionParser().Eval(text, variables);
        }

        /// <summary>
        /// 10 - 4 - 3 = 3 only with left-to-right grouping; right grouping would give 9. 7 / 2 = 3
        /// because both operands are Int32, while one double operand gives 3.5. AGE matches Age
        /// regardless of case: -(42 - 40) * 1.5 = -3.0.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", 7)]
        [InlineData("(1 + 2) * 3", 9)]
        [InlineData("10 - 4 - 3", 3)]
        [InlineData("-2 * 3 + 7 % 4", -3)]
        [InlineData("7 / 2", 3)]
        [InlineData("7 / 2.0", 3.5)]
        [InlineData("-(AGE - 40) * 1.5", -3.0)]
        public void Arithmetic_FollowsPrecedenceAndKeepsIntegers(string text, object expected)
        {
            Assert.Equal(expected, Eval(text));
        }

        /// <summary>
        /// + works left to right. In "a" + 1 + 2 the text comes first, giving "a12", while 1 + 2 +
        /// "a" adds the numbers first, giving "3a". A doubled quote inside a literal is one quote,
        /// and joining null adds nothing.
        /// </summary>
        [Theory]
        [InlineData("\"a\" + 1 + 2", "a12")]
        [InlineData("1 + 2 + \"a\"", "3a")]
        [InlineData("Name + \" is \" + Age + \" \" + 0.5", "Anna is 42 0.5")]
        [InlineData("\"say \"\"hi\"\"\" + null", "say \"hi\"")]
        public void Plus_JoinsTextWhenEitherSideIsText(string text, string expected)
        {
            Assert.Equal(expected, Eval(text));
        }

        /// <summary>
        /// "2" &lt; "10" is false because text compares character by character, and "B" &lt; "a" is
        /// true, as in ordinal order. And binds tighter than or: true or (false and false) is true,
        /// whereas left-to-right grouping would give false. In the last case neither 1 / 0 nor the
        /// unknown Missing is evaluated.
        /// </summary>
        [Theory]
        [InlineData("2 < 10", true)]
        [InlineData("\"2\" < \"10\"", false)]
        [InlineData("\"B\" < \"a\"", true)]
        [InlineData("1 = 1.0 and 3 >= 3 and 2 <= 1.5 == false", true)]
        [InlineData("Born < AddDays(Born, 1) && Born <> AddDays(Born, 0) == false", true)]
        [InlineData("null = null and Nothing == null and Age != null", true)]
        [InlineData("true or false and false", true)]
        [InlineData("not (1 > 2) and !false", true)]
        [InlineData("false and 1 / 0 = 1 or true or Missing", true)]
        public void ComparisonsAndLogic(string text, bool expected)
        {
            Assert.Equal(expected, Eval(text));
        }

        /// <summary>
        /// Right asked for 10 characters of "abc" returns all 3. If evaluates only the chosen
        /// branch, so 1 / 0 never runs. Max(3, 2.5) + Round(2.5, 0) + Abs(-1) = 3 + 3 + 1 = 7.0, so
        /// 2.5 rounds away from zero and the mixed sum is a Double.
        /// </summary>
        [Theory]
        [InlineData("Left(Name, 2) + Right(\"abc\", 10) + Upper(Trim(\" x \"))", "AnabcX")]
        [InlineData("If(Age > 100, 1 / 0, \"lazy\")", "lazy")]
        [InlineData("IsNull(Nothing, \"n/a\")", "n/a")]
        [InlineData("Max(3, 2.5) + Round(2.5, 0) + Abs(-1)", 7.0)]
        [InlineData("len(NAME) + Year(Born)", 1984)]
        public void Functions(string text, object expected)
        {
            Assert.Equal(expected, Eval(text));
        }

        /// <summary>
        /// Positions count from 1, so the end of "1 +" (length 3) is position 4. Type and operator
        /// errors point at the operator: '/' is the fifth character of "Age / 0".
        /// </summary>
        [Theory]
        [InlineData("1 +", "Syntax error at position 4")]
        [InlineData("(1 + 2", "Syntax error at position 7: expected ')'")]
        [InlineData("(1 + * 2", "Syntax error at position 6: expected a value but found '*'")]
        [InlineData("Left(Name 1)", "Syntax error at position 11: expected ','")]
        [InlineData("\"abc", "Syntax error at position 1: unterminated text")]
        [InlineData("1 # 2", "Syntax error at position 3: unexpected character '#'")]
        [InlineData("Age + x", "Unknown variable 'x' at position 7")]
        [InlineData("1 + true", "Operator '+' cannot be applied to Int32 and Boolean at position 3")]
        [InlineData("Name < 1", "Operator '<' cannot be applied to String and Int32")]
        [InlineData("not Age", "Operator 'not' cannot be applied to Int32")]
        [InlineData("Left(Age, 1)", "Function Left expects text for 'text' but got Int32")]
        [InlineData("Foo(1)", "Unknown function 'Foo' at position 1")]
        [InlineData("Age / 0", "Operator '/' failed at position 5")]
        public void Eval_ReportsTheProblem(string text, string message)
        {
            ExpressionException error = Assert.Throws<ExpressionException>(() => Eval(text));
            // Only the start is compared, so a message may carry more detail after it.
            Assert.StartsWith(message, error.Message);
        }

        /// <summary>
        /// Left(Name) lacks 'length', and If(true) lacks 'whenTrue' and 'whenFalse'. Unknown
        /// functions are listed in order of appearance, and the arguments of an unknown function
        /// such as Bar are still checked. Now() needs none.
        /// </summary>
        [Theory]
        [InlineData("Left(Name, 1) + Now()", true, "", "")]
        [InlineData("Left(Name) + Foo(1) + Right(\"x\", 1) + Bar(If(true))", false, "length|whenTrue|whenFalse", "Foo|Bar")]
        public void CheckExpression_ListsMissingParametersAndFunctions(string text, bool expected, string parameters, string functions)
        {
            Assert.Equal(expected, ExpressionParser.CheckExpression(text, out string[] missingParameters, out string[] missingFunctions));
            Assert.Equal(parameters, string.Join("|", missingParameters));
            Assert.Equal(functions, string.Join("|", missingFunctions));
        }

        [Fact]
        public void CheckExpression_ThrowsOnSyntaxError()
        {
            // A syntax error throws instead of returning false.
            Assert.Throws<ExpressionException>(() => ExpressionParser.CheckExpression("Left(", out _, out _));
        }

        [Fact]
        public void ReplaceVariables_WritesEachKindAsSqlLiteral()
        {
            ExpressionDictionary variables = new ExpressionDictionary
            {
                { "none", null }, { "dbNull", DBNull.Value }, { "text", "O'Brien" }, { "count", 3 },
                { "ratio", 1.5 }, { "price", 2.25m }, { "when", new DateTime(2024, 1, 2, 15, 4, 5) },
                { "yes", true }, { "no", false },
            };
            // @DBNULL finds dbNull, so names match regardless of case. Null and DBNull both become
            // NULL, and a single quote in text is doubled. Numbers use a dot as the decimal
            // separator, a DateTime becomes a quoted year-month-day hour:minute:second string, and
            // booleans become TRUE and FALSE.
            string sql = "SELECT @none, @DBNULL, @text, @count, @ratio, @price, @when, @yes, @no";
            Assert.Equal("SELECT NULL, NULL, 'O''Brien', 3, 1.5, 2.25, '2024-01-02 15:04:05', TRUE, FALSE", ExpressionParser.ReplaceVariables(sql, variables));
        }

        [Theory]
        [InlineData("WHERE a = @x")]
        [InlineData("WHERE a = '@s' OR b = 'it''s @s'")]
        [InlineData("SELECT @@s, a@s, @s2")]
        public void ReplaceVariables_LeavesOtherTextAlone(string sql)
        {
            Assert.Equal(sql, ExpressionParser.ReplaceVariables(sql, new ExpressionDictionary { { "s", "v" } }));
        }
    }
}
