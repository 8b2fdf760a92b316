using System;
using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// The groups the editor lists beside the functions in its tree.
    /// </summary>
    public class ExpressionGroupCollection : List<ExpressionGroup>
    {
    }

    /// <summary>
    /// A captioned group of items, shown as one node under the tree's root.
    /// </summary>
    public class ExpressionGroup
    {
        private readonly List<ExpressionItem> m_items = new List<ExpressionItem>();

        public ExpressionGroup(string caption)
        {
            this.Caption = caption;
        }

        public string Caption { get; set; }

        public List<ExpressionItem> Items
        {
            get { return m_items; }
        }
    }

    /// <summary>
    /// A variable offered in the tree. Caption is the name inserted into the expression, and
    /// SampleValue is its value when the current property bag is empty.
    /// </summary>
    public class ExpressionItem
    {
        private readonly List<ExpressionItem> m_subItems = new List<ExpressionItem>();

        public ExpressionItem(string caption, object sampleValue = null)
        {
            this.Caption = caption;
            this.SampleValue = sampleValue;
        }

        public string Caption { get; set; }

        public object SampleValue { get; set; }

        public List<ExpressionItem> SubItems
        {
            get { return m_subItems; }
        }

        /// <summary>
        /// For example "Age = 42", or "Name = &lt;Null&gt;" without a sample value.
        /// </summary>
        public override string ToString()
        {
            return this.Caption + " = " + (this.SampleValue == null ? "<Null>" : Convert.ToString(this.SampleValue));
        }
    }
}
