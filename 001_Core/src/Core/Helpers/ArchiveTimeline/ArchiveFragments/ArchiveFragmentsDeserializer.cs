using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Core.Common.Helpers;
using Core.Network;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    /// <summary>
    /// Turns archive-fragment XML from the server into a FragmentsList, reading the namespace
    /// through XmlHelper.
    /// </summary>
    public class ArchiveFragmentsDeserializer
    {
        private readonly XmlHelper _xmlHelper;
        private readonly string _xmlStr;

        public ArchiveFragmentsDeserializer(string xmlStr)
        {
            _xmlStr = xmlStr;
            _xmlHelper = new XmlHelper(xmlStr);
        }

        public FragmentsList Deserialize()
        {
            // The namespace found in the XML is passed as the default namespace, so documents in
            // either a namespaced or a plain form bind to FragmentsList. This overload reuses the
            // serializer generated for the same type and namespace.
            var serializer =
                new XmlSerializer(typeof (FragmentsList), _xmlHelper.NameSpace);

            // A fresh reader over the stored string; CanDeserialize and Deserialize below must
            // share this same reader.
            XmlReader reader = XmlReader.Create(new StringReader(_xmlStr));
            // When the root element does not match FragmentsList, null is returned rather than an
            // exception being thrown; callers must handle null.
            if (!serializer.CanDeserialize(reader))
            {
                return null;
            }

            // The "as" cast yields null when the result is not a FragmentsList.
            return serializer.Deserialize(reader) as FragmentsList;
        }
    }
}
