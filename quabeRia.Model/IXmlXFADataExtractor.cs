/*
 * Contract for finding the XML data of another process by its process id.
 */
using System.Xml;

namespace quabeRia.Model
{
    public interface IXmlXFADataExtractor
    {
        XmlDocument FindXmlData(int processId);
    }
}
