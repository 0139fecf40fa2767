/*
 * Adds three XML documents to the summary fields: the statement, its signed form and a delivery
 * note. It also holds an optional previous folder and an XML character count.
 */
using System.Xml;

namespace quabeRia.Entities
{
    public class FinancialStatement : FinancialStatementSummary
    {
        public XmlDocument XmlFile { get; set; }
        public XmlDocument SignedXmlFile { get; set; }
        public XmlDocument DeliveryNote { get; set; }
        public Folder? PreviousFolder { get; set; }
        public int XmlFileCharCount { get; set; }
    }
}
