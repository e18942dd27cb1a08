using System.Xml;

namespace EqE_App
{
    /// <summary>
    /// One piece of equation markup as text, with its root element read on demand.
    /// </summary>
    public class MyXml
    {
        public string xml_str;

        public MyXml(string xml) { xml_str = xml; }

        /// <summary>
        /// The text wrapped in the element; an empty element name keeps the text as it is.
        /// </summary>
        public MyXml(string inner, string element)
        {
            xml_str = APP.isValid(element) ? ML.CreateXml(inner, element) : inner;
        }

        public XmlElement xmlDocElement => ML.Get_XmlDocElement("", xml_str, false, false);

        /// <summary>
        /// Name of the root element, "" when the text does not parse.
        /// </summary>
        public string xmlElement => xmlDocElement?.LocalName ?? "";

        public string xmlInnerText => xmlDocElement?.InnerText ?? "";

        public override string ToString() { return xml_str; }
    }
}
