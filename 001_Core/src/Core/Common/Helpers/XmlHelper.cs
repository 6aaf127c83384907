using System.IO;
using System.Xml;

namespace Core.Common.Helpers
{
    /// <summary>
    /// NameSpace is the namespace of the document's root element, empty when it has none.
    /// </summary>
    public class XmlHelper
    {
        public XmlHelper(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                NameSpace = reader.NamespaceURI;
            }
        }

        public string NameSpace { get; }
    }
}
