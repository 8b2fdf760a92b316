using System.Xml.Serialization;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// One named variable value in a property bag. The grid edits Name and Value directly, and the
    /// parameterless constructor lets it add new rows.
    /// </summary>
    public class ExpressionProperty
    {
        private string m_name;
        private object m_value;

        public ExpressionProperty()
        {
        }

        public string Name
        {
            get => this.m_name;
            set => this.m_name = value;
        }

        /// <summary>
        /// String, Int32, Double, Boolean, DateTime or null. The file keeps the type through
        /// xsi:type, and null through xsi:nil.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public object Value
        {
            get => this.m_value;
            set => this.m_value = value;
        }
    }
}
