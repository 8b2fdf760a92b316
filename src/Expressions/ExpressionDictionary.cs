using System;
using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// Variable values by name, for ExpressionParser.Eval and ReplaceVariables. Names ignore case
    /// (ordinal), the way SQL treats @variables, so "Age", "age" and "@AGE" all find one entry.
    /// </summary>
    public class ExpressionDictionary : Dictionary<string, object>
    {
        public ExpressionDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
