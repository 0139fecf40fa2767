/*
 * Checks small entity behaviours: splitting a signer's distinguished name, joining a form code
 * with its schema version, inclusive date ranges, XML kept as bytes, and removing duplicate
 * signatures by XML signature id. Each fact builds its own objects and shares no state with the
 * others.
 */
using System;
using System.Linq;
using System.Xml;
using quabeRia.Entities;
using quabeRia.TaxDeclarationFormContracts;
using Xunit;

namespace quabeRia.Tests
{
    public class EntitiesTests
    {
        [Fact]
        public void SignatureInformationParsesQuotedValues()
        {
            // Quoted values may hold commas, so the organization keeps its comma whole. A two-word
            // CN is expected to split into name and surname.
            SignatureInformation signer = new SignatureInformation("cn=\"Jan Kowalski\",o=\"Firma, S.A.\"");
            Assert.Equal("Jan", signer.Name);
            Assert.Equal("Kowalski", signer.Surname);
            Assert.Equal("Firma, S.A.", signer.Organization);

            // SN and G are expected to win over CN, and G over GIVENNAME, whatever order they
            // appear in.
            signer = new SignatureInformation("SN=Nowak, G=Anna, GIVENNAME=Ewa, CN=Jan Kowalski");
            Assert.Equal("Anna", signer.Name);
            Assert.Equal("Nowak", signer.Surname);

            // A one-word CN gives an empty name, not null, with the word as the surname.
            signer = new SignatureInformation("CN=Kowalski");
            Assert.Equal(string.Empty, signer.Name);
            Assert.Equal("Kowalski", signer.Surname);
        }

        [Fact]
        public void FormSystemCodeEnclosesItsVersion()
        {
            Assert.Equal("PIT-37(17)", new ETwDocumentForm { FormSystemCode = "PIT-37", SchemaVersion = "17" }.FormSystemCodeAndVersion);
        }

        [Fact]
        public void DateFromDateToIncludesBothEnds()
        {
            DateFromDateTo period = new DateFromDateTo(new DateTime(2020, 1, 1), new DateTime(2020, 1, 31));
            Assert.True(period.ContainsDate(new DateTime(2020, 1, 1)));
            Assert.True(period.ContainsDate(new DateTime(2020, 1, 31)));
            // Noon on the last day falls outside, so the end bound is compared as a full
            // timestamp, not as a calendar day.
            Assert.False(period.ContainsDate(new DateTime(2020, 1, 31, 12, 0, 0)));
        }

        [Fact]
        public void EPuapDocumentKeepsItsXmlAsBytes()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<Dokument><Tresc>Zażółć</Tresc></Dokument>");
            EPuapDocument document = new EPuapDocument { DocumentFile_AsXML = xml };

            Assert.NotEmpty(document.DocumentFile);
            Assert.Equal(xml.OuterXml, document.DocumentFile_AsXML.OuterXml);
            // Each read is expected to rebuild an XmlDocument from the stored bytes, so the XML is
            // equal but the objects differ.
            Assert.NotSame(document.DocumentFile_AsXML, document.DocumentFile_AsXML);
        }

        [Fact]
        public void SignatureComparersMatchBySignatureId()
        {
            // Six ids give four distinct values: a, b, null and empty. Two nulls match each other,
            // but null does not match the empty string.
            string[] ids = { "a", "a", "b", null, null, "" };
            Assert.Equal(4, ids.Select(id => new XadesSignatureInfo { SignatureId = id })
                .Distinct(XadesSignatureInfo.GetComparerByXmlSignatureId()).Count());
            Assert.Equal(4, ids.Select(id => new FinancialStatementSignature { SignatureId = id })
                .Distinct(FinancialStatementSignature.GetComparerByXmlSignatureId()).Count());
        }
    }
}
