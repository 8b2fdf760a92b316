using System.ComponentModel;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// A set of variable values for one run of a query or expression. Its Properties list is bound
    /// to the property grid.
    /// </summary>
    public class ExpressionPropertyBag
    {
        private readonly BindingList<ExpressionProperty> m_properties = new BindingList<ExpressionProperty>();

        /// <summary>
        /// Never null. The grid adds rows through the list's AddNew.
        /// </summary>
        public BindingList<ExpressionProperty> Properties
        {
            get => this.m_properties;
        }
    }
}
