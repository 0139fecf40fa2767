/*
 * Adds three XML payloads, a previous folder and a stored character count to the document summary,
 * all held as assigned with no conversion.
 */
using System.Xml;

namespace quabeRia.Entities
{
    public class ETwDocument : ETwDocumentSummary
    {
        private XmlDocument xmlFile;
        private XmlDocument signedXmlFile;
        private XmlDocument deliveryNote;
        private Folder? previousFolder;
        private int xmlFileCharCount = 0;

        /// <summary>
        /// Sets every reference field to null, the same as its default, so a new document carries
        /// no XML until callers assign it.
        /// </summary>
        public ETwDocument()
        {
            this.xmlFile = null;
            this.signedXmlFile = null;
            this.deliveryNote = null;
            this.previousFolder = null;
        }

        public XmlDocument XmlFile 
        { 
            get 
            { 
                return xmlFile; 
            } 
            set 
            { 
                xmlFile = value; 
            } 
        }
        public XmlDocument SignedXmlFile 
        { 
            get 
            { 
                return signedXmlFile; 
            } 
            set 
            { 
                signedXmlFile = value; 
            } 
        }
        public XmlDocument DeliveryNote 
        { 
            get 
            { 
                return deliveryNote; 
            } 
            set 
            { 
                deliveryNote = value; 
            } 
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

        /// <summary>
        /// Not derived from XmlFile. The value is whatever was last assigned, starting at 0, so it
        /// matches XmlFile only if callers update the two together.
        /// </summary>
        public int XmlFileCharCount
        {
            get
            {
                return xmlFileCharCount;
            }
            set
            {
                xmlFileCharCount = value;
            }
        }
    }
}
