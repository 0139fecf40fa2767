/*
 * Extends the document summary with the document's raw bytes, a separately held XML file and a
 * previous folder. DocumentFile_AsXML converts between bytes and XML in both directions through a
 * MemoryStream. The bytes stay the only stored copy, and the XML is rebuilt on every read.
 */
using System.Linq;
using System.IO;
using System.Xml;

namespace quabeRia.Entities
{
    public class EPuapDocument : EPuapDocumentSummary
    {
        private Folder? previousFolder;
        private byte[] documentFile;
        private XmlDocument sentDocumentXmlFile;

        public EPuapDocument()
        {
            this.previousFolder = null;
            this.documentFile = null;
            this.sentDocumentXmlFile = null;
        }

        public Folder? PreviousFolder
        {
            get
            {
                return previousFolder;
            }
            set
            {
                previousFolder = value;
            }
        }
        public byte[] DocumentFile
        {
            get
            {
                return documentFile;
            }
            set
            {
                documentFile = value;
            }
        }
        public XmlDocument SentDocumentXmlFile
        {
            get
            {
                return sentDocumentXmlFile;
            }
            set
            {
                sentDocumentXmlFile = value;
            }
        }

        /// <summary>
        /// Each get parses DocumentFile again, so edits to a returned XmlDocument are lost unless
        /// it is assigned back through the setter. DocumentFile must hold well-formed XML; if it is
        /// null, the MemoryStream constructor throws.
        /// </summary>
        public XmlDocument DocumentFile_AsXML
        {
            get
            {
                return ConvertBytesToXmlDocument(DocumentFile);
            }
            set
            {
                DocumentFile = ConvertXmlDocumentToBytes(value);
            }
        }

        private byte[] ConvertXmlDocumentToBytes(XmlDocument xmlDocument)
        {
            byte[] result;
            using (MemoryStream ms = new MemoryStream())
            {
                xmlDocument.Save(ms);
                // MemoryStream.ToArray still returns the contents after Close, so closing first
                // loses no data.
                ms.Close();

                result = ms.ToArray();
            }
            return result;
        }
        private XmlDocument ConvertBytesToXmlDocument(byte[] bytes)
        {
            XmlDocument xmlDocument = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                xmlDocument.Load(ms);
            }
            return xmlDocument;
        }
    }
}
