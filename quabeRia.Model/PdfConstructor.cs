/*
 * Builds a printable PDF confirmation from a tax declaration's delivery note. It copies the note
 * XML and completes its TNaglowek header with IdentyfikatorDokumentu, Uzytkownik and Podmiot
 * elements where they are missing. The header is then written into the XFA data of a PDF template
 * embedded in the assembly, and the result is saved to a new temporary file whose FileInfo is
 * returned.
 */
using System;
using System.IO;
using System.Xml;
using quabeRia.Entities;
using iTextSharp.text.pdf;
using quabeRia.Model.PdfForms;

namespace quabeRia.Model
{
    public class PdfConstructor : IPdfConstructor
    {
        #region Public methods
        // Pobranie sciezki do pliku PDF z potwierdzeniem
        public FileInfo GetDelivaryNoteFilePath(TaxDeclaration declaration)
        {
            // The note is deep-cloned so the declaration's own DeliveryNote is left unchanged. The
            // first TNaglowek element is expected to exist, because every insertion below targets
            // it.
            XmlDocument xmlDeliveryNote = (XmlDocument)declaration.DeliveryNote.CloneNode(true);
            XmlElement header = (XmlElement)xmlDeliveryNote.GetElementsByTagName("TNaglowek")[0];
            XmlElement oldIdentifier = null;
            // IdentyfikatorWiadomosci is preferred when exactly one exists, and otherwise
            // IdentyfikatorDokumentu when exactly one exists. With zero or several of both, no
            // identifier is appended.
            XmlNodeList identifierNodes = xmlDeliveryNote.GetElementsByTagName("IdentyfikatorWiadomosci");
            if (identifierNodes.Count == 1)
            {
                oldIdentifier = (XmlElement)identifierNodes[0];
            }
            else
            {
                identifierNodes = xmlDeliveryNote.GetElementsByTagName("IdentyfikatorDokumentu");
                if (identifierNodes.Count == 1)
                {
                    oldIdentifier = (XmlElement)identifierNodes[0];
                }
            }

            if (oldIdentifier != null)
            {
                XmlElement newIdentifier = xmlDeliveryNote.CreateElement("IdentyfikatorDokumentu");
                newIdentifier.InnerText = oldIdentifier.InnerText;
                header.AppendChild(newIdentifier);
            }

            if (xmlDeliveryNote.GetElementsByTagName("Uzytkownik").Count == 0)
            {
                XmlElement node = xmlDeliveryNote.CreateElement("Uzytkownik");
                node.InnerText = "1";
                header.InsertBefore(node, header.FirstChild);
            }

            // The new NIP is not yet in the document when nipList is read, so only an existing
            // single NIP is copied; otherwise it stays empty. Podmiot goes right after Uzytkownik,
            // which the previous step makes sure exists.
            if (xmlDeliveryNote.GetElementsByTagName("Podmiot").Count == 0)
            {
                XmlElement Podmiot = xmlDeliveryNote.CreateElement("Podmiot");
                XmlElement RodzajPodmiotu = xmlDeliveryNote.CreateElement("RodzajPodmiotu");
                XmlElement NIP = xmlDeliveryNote.CreateElement("NIP");
                RodzajPodmiotu.InnerText = "2";
                XmlNodeList nipList = xmlDeliveryNote.GetElementsByTagName("NIP");
                if (nipList.Count == 1)
                {
                    NIP.InnerText = nipList[0].InnerText;
                }
                Podmiot.AppendChild(RodzajPodmiotu);
                Podmiot.AppendChild(NIP);
                header.InsertAfter(Podmiot, header.GetElementsByTagName("Uzytkownik")[0]);
            }

            // The PDF is written to the temporary name with .pdf appended, so the shell can
            // recognise the file type when it is opened.
            string tempFileName = Path.GetTempFileName() + ".pdf";
            FileStream fs = File.OpenWrite(tempFileName);
            PdfReader pdfRdr = new PdfReader(GetResourceStream(typeof(PDF), "DelivaryNoteTemplate.pdf"));
            PdfStamper pdfStmpr = new PdfStamper(pdfRdr, fs);

            // The header replaces the content of the first datasets child, and Changed makes the
            // stamper write the XFA back. The stamper is closed before the stream so the PDF is
            // flushed into it first.
            pdfStmpr.AcroFields.Xfa.DatasetsNode.ChildNodes[0].InnerXml = header.OuterXml;
            pdfStmpr.AcroFields.Xfa.Changed = true;
            pdfStmpr.Close();
            fs.Close();
            pdfRdr.Close();

            return new FileInfo(tempFileName);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The name is scoped by the type's namespace, so passing PDF finds resources stored under
        /// quabeRia.Model.PdfForms; an unknown name gives a null stream.
        /// </summary>
        private static Stream GetResourceStream(Type type, string resourceName)
        {
            return type.Assembly.GetManifestResourceStream(type, resourceName);
        }
        #endregion
    }
}
