// Stand-in for the tax office's e-declaration gateway. It keeps in memory what it received: Send
// stores the signed declaration under a new reference number, and CheckStatus answers for that
// number with status 200 and a delivery note made from the declaration, or with status 400 for
// a number it never gave.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml;
using quabeRia.Entities;
using quabeRia.FinancialDepartmentProxy;

namespace FinanceGatewayStandIn
{
    public class FinanceGatewayStandIn : IFinanceDepartmentProxy
    {
        private readonly Dictionary<string, ReceivedDeclaration> received = new Dictionary<string, ReceivedDeclaration>();

        public void Send(TaxDeclaration taxDeclaration)
        {
            ReceivedDeclaration declaration = new ReceivedDeclaration
            {
                SignedDocument = taxDeclaration.SignTaxDeclaration,
                NIP = taxDeclaration.NIP,
                FormCode = taxDeclaration.TaxDeclarationType,
                ReceiveDate = DateTime.Now
            };
            string referenceNumber = Guid.NewGuid().ToString("N");
            lock (received)
            {
                received.Add(referenceNumber, declaration);
            }
            taxDeclaration.ReferenceNumber = referenceNumber;
            taxDeclaration.StatusNumber = 301;
            taxDeclaration.StatusDescription = "Dokument w trakcie przetwarzania";
        }

        public void CheckStatus(TaxDeclaration taxDeclaration)
        {
            ReceivedDeclaration declaration;
            lock (received)
            {
                received.TryGetValue(taxDeclaration.ReferenceNumber ?? string.Empty, out declaration);
            }
            if (declaration == null)
            {
                taxDeclaration.StatusNumber = 400;
                taxDeclaration.StatusDescription = "Brak dokumentu o podanym numerze referencyjnym";
                return;
            }
            // The stored declaration is never checked, so every known number gets status 200 on
            // its first check. The tax office gateway instead verifies the signature and form
            // first and can answer a status check with an error.
            taxDeclaration.StatusNumber = 200;
            taxDeclaration.StatusDescription = "Przetwarzanie dokumentu zakończone poprawnie";
            taxDeclaration.DeliveryNote = CreateDeliveryNote(taxDeclaration.ReferenceNumber, declaration);
        }

        private static XmlDocument CreateDeliveryNote(string referenceNumber, ReceivedDeclaration declaration)
        {
            XmlDocument note = new XmlDocument();
            XmlElement header = (XmlElement)note.AppendChild(note.CreateElement("Potwierdzenie")).AppendChild(note.CreateElement("TNaglowek"));
            AppendText(header, "IdentyfikatorWiadomosci", referenceNumber);
            AppendText(header, "NIP", declaration.NIP);
            AppendText(header, "KodFormularza", declaration.FormCode);
            AppendText(header, "DataWplyniecia", declaration.ReceiveDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
            using (SHA1 sha1 = SHA1.Create())
            {
                AppendText(header, "SkrotDokumentu", Convert.ToBase64String(sha1.ComputeHash(declaration.SignedDocument ?? new byte[0])));
            }
            return note;
        }

        private static void AppendText(XmlElement parent, string name, string text)
        {
            parent.AppendChild(parent.OwnerDocument.CreateElement(name)).InnerText = text ?? string.Empty;
        }

        private class ReceivedDeclaration
        {
            public byte[] SignedDocument { get; set; }
            public string NIP { get; set; }
            public string FormCode { get; set; }
            public DateTime ReceiveDate { get; set; }
        }
    }
}
