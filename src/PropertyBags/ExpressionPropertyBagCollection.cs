using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// The bags behind the data navigator, stored as XML in a query's ".propertyBag" file.
    /// </summary>
    [XmlRoot("PropertyBags")]
    public class ExpressionPropertyBagCollection : BindingList<ExpressionPropertyBag>
    {
        private static readonly XmlSerializer m_serializer = new XmlSerializer(typeof(ExpressionPropertyBagCollection));

        /// <summary>
        /// Reads a file written by Save. A missing or unreadable file throws.
        /// </summary>
        public static ExpressionPropertyBagCollection FromFile(string path)
        {
            using (XmlReader reader = XmlReader.Create(path))
            {
                return (ExpressionPropertyBagCollection)m_serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes every bag as indented UTF-8 XML, replacing the file. Carriage returns in values
        /// are written as character references so that a load gives them back.
        /// </summary>
        public void Save(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.Entitize;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                m_serializer.Serialize(writer, this);
            }
        }
    }
}
