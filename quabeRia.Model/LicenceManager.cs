/*
 * Keeps a signed XML licence in a file in the application folder and answers licensing questions
 * from it. Register and UpdateLicense fetch licence XML from the proxy, check its signature
 * against a built-in RSA public key and write only documents that pass. GetLicensee reads the
 * file, verifies it, parses it into a Licensee and accepts it only when its program name equals
 * Constants.ProgramName, returning null on any failure. Each Is...Licensed check comes as a pair:
 * one overload reloads and re-verifies the file on every call, the other takes a Licensee already
 * loaded, so callers testing many items can load once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using quabeRia.Common;
using quabeRia.Configurator;
using quabeRia.Entities;
using quabeRia.eUslugiProxy;

namespace quabeRia.Model
{
    /// <summary>
    /// Provides methodss concerning major license operations:
    /// 1) register software with validated product key and saves obtained license to application folder
    /// 2) update existing license obtained during existing validation at eUslugi
    /// 3) getting licensee object providing fast access to the information which  declarations formats are enabled for current user and to decide whether software is licensed
    /// 4) verification if given form is licensed
    /// </summary>
    public class LicenceManager : ILicenseManager
    {
        private IExceptionLogger logger;
        private IEUslugiProxy eUslugiProxy;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException carrying its
        /// parameter name.
        /// </summary>
        public LicenceManager(IExceptionLogger logger, IEUslugiProxy eUslugiProxy)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (eUslugiProxy == null)
            {
                throw new ArgumentNullException("eUslugiProxy");
            }
            this.logger = logger;
            this.eUslugiProxy = eUslugiProxy;
        }

        /// <summary>
        ///returns licensee object providing fast access to the information which
        ///declarations formats are enabled for current user or null if no license is available
        /// </summary>
        public Licensee GetLicensee()
        {
            Licensee retVal = null;
            // Every failure ends as null: a missing file makes VerifyLicense(null) false,
            // malformed XML from GetLicense throws and is swallowed below, and a parse failure
            // makes PrepareLicenseeObject return null, so reading ProgramName throws and is
            // swallowed too.
            try
            {
                XmlDocument licenseDoc = GetLicense();
                if (VerifyLicense(licenseDoc) == true)
                {
                    Licensee licensee = PrepareLicenseeObject(licenseDoc);
                    // The signature check does not look at the program name, so this comparison is
                    // what rejects a correctly signed licence issued under another Name.
                    if (licensee.ProgramName == Constants.ProgramName)
                    {
                        retVal = licensee;
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }

        public bool IsFormTypeLicensed(string taxDeclarationFormType)
        {
            Licensee licensee = GetLicensee();
            return IsFormTypeLicensed(taxDeclarationFormType, licensee);
        }
        /// <summary>
        /// Two form types are licensed under a different name, so the type is first mapped to its
        /// licence name: "VAT-7/MIN" is looked up as "VAT-7/9/MIN", and any other type as itself.
        /// The lookup is an exact, case-sensitive string match, and a null licensee means not
        /// licensed.
        /// </summary>
        public bool IsFormTypeLicensed(string taxDeclarationFormType, Licensee licensee)
        {
            string licensseType;

            if (taxDeclarationFormType == "VATXT/SEP")
            {
                licensseType = "VAT-27XT/SEP";
            }
            else if (taxDeclarationFormType == "VAT-7/MIN")
            {
                licensseType = "VAT-7/9/MIN";
            }
            else
            {
                licensseType = taxDeclarationFormType;
            }

            return (licensee != null) && licensee.LicensedFormTypes.Contains<string>(licensseType);
        }

        public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo)
        {
            Licensee licensee = GetLicensee();
            return IsJpkDocumentLicensed(jpkDocumentCode, jpkDateFrom, jpkDateTo, licensee);
        }

        /// <summary>
        /// Dates given in reverse order are swapped first, so jpkDateTo holds the later one. Only
        /// that end of the range is tested: the document is licensed when any licensed period
        /// contains it, with both bounds inclusive, so a range that starts before a period but ends
        /// inside it passes. A null licensee or a null period list gives false.
        /// </summary>
        public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo, Licensee licensee)
        {
            if (jpkDateTo < jpkDateFrom)
            {
                var temp = jpkDateTo;
                jpkDateTo = jpkDateFrom;
                jpkDateFrom = temp;
            }
            return (licensee != null) && (null != licensee.LicensedJpkPeriods)
                   && licensee.LicensedJpkPeriods.Any(period => period.DateFrom <= jpkDateTo && jpkDateTo <= period.DateTo);
        }

        public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated)
        {
            Licensee licensee = GetLicensee();
            return IsFinancialStatementLicensed(statementCode, dateFrom, dateTo, dateCreated, licensee);
        }

        /// <summary>
        /// After the range is ordered, two independent checks must both pass: some period contains
        /// dateCreated, and some period, not necessarily the same one, contains the later range
        /// date. If period A covers the creation date and period B covers the range end, the
        /// statement passes even though no single period covers both.
        /// </summary>
        public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated, Licensee licensee)
        {
            if (dateTo < dateFrom)
            {
                var temp = dateTo;
                dateTo = dateFrom;
                dateFrom = temp;
            }
            return (licensee != null) && (null != licensee.LicensedFinancialStatementPeriods)
                   && licensee.LicensedFinancialStatementPeriods.Any(period => period.DateFrom <= dateCreated && dateCreated <= period.DateTo)
                   && licensee.LicensedFinancialStatementPeriods.Any(period => period.DateFrom <= dateTo && dateTo <= period.DateTo);
        }

        public bool IsETwDocumentLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated)
        {
            Licensee licensee = GetLicensee();
            return IsETwDocumentLicensed(statementCode, dateFrom, dateTo, dateCreated, licensee);
        }

        /// <summary>
        /// Same rule as the financial statement check, applied to the ETw periods, with inclusive
        /// bounds.
        /// </summary>
        public bool IsETwDocumentLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated, Licensee licensee)
        {
            if (dateTo < dateFrom)
            {
                var temp = dateTo;
                dateTo = dateFrom;
                dateFrom = temp;
            }
            return (licensee != null) && (null != licensee.LicensedETwPeriods)
                   && licensee.LicensedETwPeriods.Any(period => period.DateFrom <= dateCreated && dateCreated <= period.DateTo)
                   && licensee.LicensedETwPeriods.Any(period => period.DateFrom <= dateTo && dateTo <= period.DateTo);
        }

        /// <summary>
        /// returns true if registration was successfull and a new license was received and written to application folder
        /// false if something went wrong
        /// </summary>
        /// <param name="productKey"></param>
        /// <returns></returns>
        public bool Register(string productKey)
        {
            // A null reply from the proxy gives false. A reply that is not well-formed XML makes
            // LoadXml throw, and exceptions from the proxy also reach the caller. A licence that
            // fails verification is neither written nor reported as success.
            bool retVal = false;
            string license = eUslugiProxy.RegisterProgram(productKey);
            if (license != null)
            {
                XmlDocument licenseDoc = new XmlDocument();
                licenseDoc.LoadXml(license);
                if (VerifyLicense(licenseDoc) == true)
                {
                    SaveLicense(licenseDoc);
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        ///Updates license when ClientId is obtaind during validation at eUslugi.
        ///All existing licenses are then removed from application folder
        /// </summary>
        /// <returns>Returns true if update was sucessfull- a new license was gained and written to application folder. False is returned if update failed or was not necessary.</returns>
        public bool UpdateLicense()
        {
            bool retVal = false;
            // Requires an existing licence file: with none, GetLicense returns null and reading
            // OuterXml on it throws NullReferenceException.
            XmlDocument oldLicenseDoc = GetLicense();
            string license = eUslugiProxy.UpdateLicence(oldLicenseDoc.OuterXml);
            // A null reply deletes the licence file and reports true, so afterwards GetLicensee
            // returns null.
            if (license == null)
            {
                File.Delete(GetLicenseFileName());
                retVal = true;
            }
            else
            {
                XmlDocument newLicenseDoc = new XmlDocument();
                newLicenseDoc.LoadXml(license);
                // Identical serialized XML means nothing changed, so the file is left as it is and
                // false is returned.
                if (newLicenseDoc.OuterXml != oldLicenseDoc.OuterXml)
                {
                    // The old file is deleted before the new document is verified, so a new
                    // licence that fails verification leaves no licence file while the method
                    // still returns true.
                    File.Delete(GetLicenseFileName());
                    if (VerifyLicense(newLicenseDoc) == true)
                    {
                        SaveLicense(newLicenseDoc);
                    }
                    retVal = true;
                }
            }
            return retVal;
        }

        private void SaveLicense(XmlDocument license)
        {
            // Verification is repeated here so that nothing unverified reaches the file; a failed
            // check throws InvalidLicenseException instead of writing.
            if (VerifyLicense(license))
            {
                FileInfo licenseFileInfo = new FileInfo(GetLicenseFileName());
                if (licenseFileInfo.Exists == true)
                {
                    licenseFileInfo.Delete();
                }
                license.Save(licenseFileInfo.FullName);
            }
            else
            {
                throw new InvalidLicenseException();
            }
        }

        /// <summary>
        /// checks whether signature attached to license is valid
        /// </summary>
        bool VerifyLicense(XmlDocument license)
        {
            // A null document gives false without logging. Any exception while loading the key or
            // checking the signature is logged and also gives false, so callers only ever receive
            // a bool.
            bool result = false;
            if (license != null)
            {
                try
                {
                    RSACryptoServiceProvider publicKey = new RSACryptoServiceProvider();
                    publicKey.FromXmlString(EUSluigiLicenseKey.PublicKey);
                    SignedXml signedXml = new SignedXml(license);
                    // The first element named Signature anywhere in the document is used; without
                    // one, nodes[0] is null, LoadXml throws and the result is false.
                    // CheckSignature validates the reference digests as well as the signature
                    // value, so an edit to the signed content makes it fail.
                    XmlNodeList nodes = license.GetElementsByTagName("Signature");
                    signedXml.LoadXml((XmlElement)nodes[0]);
                    result = signedXml.CheckSignature(publicKey);
                }
                catch (Exception ex)
                {
                    logger.LogException(ex, "Weryfikacja podpisu licencji nie powioda³a siê.");
                }
            }
            return result;
        }

        private Licensee PrepareLicenseeObject(XmlDocument license)
        {
            Licensee licensee = null;
            try
            {
                // The root must be Licensee, with Name, ClientName, ClientId and LicensedFormTypes
                // present. A missing element throws NullReferenceException and a non-integer
                // ClientId throws FormatException; either one is logged and yields null.
                string programName = license.SelectSingleNode("/Licensee/Name").InnerText;
                string clientName = license.SelectSingleNode("/Licensee/ClientName").InnerText;
                int clientId = int.Parse(license.SelectSingleNode("/Licensee/ClientId").InnerText);
                int licenseIndex = 0;
                // LicenseIndex is optional: when it is absent or not an integer it stays 0,
                // because TryParse writes 0 on failure.
                XmlNode node = license.SelectSingleNode("/Licensee/LicenseIndex");
                if (node != null)
                {
                    int.TryParse(node.InnerText, out licenseIndex);
                }

                List<string> licencedFormTypes = new List<string>();
                // The text of each child node becomes one licensed form type name, in document
                // order.
                foreach (XmlNode typeNode in license.SelectSingleNode("/Licensee/LicensedFormTypes").ChildNodes)
                {
                    licencedFormTypes.Add(typeNode.InnerText);
                }

                List<DateFromDateTo> licencedJpkPeriods = new List<DateFromDateTo>();
                // Period lists are optional, and a missing list gives an empty array. Each child
                // needs from and to attributes, parsed with the invariant culture so the file
                // reads the same under any locale. A child that lacks them or fails to parse is
                // skipped on its own instead of failing the whole licence.
                XmlNode jpkPeriodNodes = license.SelectSingleNode("/Licensee/LicensedJpkPeriods");
                if (null != jpkPeriodNodes)
                {
                    foreach (XmlNode periodNode in jpkPeriodNodes.ChildNodes)
                    {
                        try
                        {
                            DateTime periodFrom = DateTime.Parse(periodNode.Attributes["from"].InnerText, CultureInfo.InvariantCulture);
                            DateTime periodTo = DateTime.Parse(periodNode.Attributes["to"].InnerText, CultureInfo.InvariantCulture);
                            licencedJpkPeriods.Add(new DateFromDateTo(periodFrom, periodTo));
                        }
                        catch { }
                    }
                }

                List<DateFromDateTo> licencedFinancialStatementPeriods = new List<DateFromDateTo>();
                // Parsed the same way as the JPK periods.
                XmlNode financialStatementPeriodNodes = license.SelectSingleNode("/Licensee/LicensedFinancialStatementPeriods");
                if (null != financialStatementPeriodNodes)
                {
                    foreach (XmlNode periodNode in financialStatementPeriodNodes.ChildNodes)
                    {
                        try
                        {
                            DateTime periodFrom = DateTime.Parse(periodNode.Attributes["from"].InnerText, CultureInfo.InvariantCulture);
                            DateTime periodTo = DateTime.Parse(periodNode.Attributes["to"].InnerText, CultureInfo.InvariantCulture);
                            licencedFinancialStatementPeriods.Add(new DateFromDateTo(periodFrom, periodTo));
                        }
                        catch { }
                    }
                }

                List<DateFromDateTo> licencedETwPeriods = new List<DateFromDateTo>();
                XmlNode eTwPeriodNodes = license.SelectSingleNode("/Licensee/LicensedETwPeriods");
                if (null != eTwPeriodNodes)
                {
                    foreach (XmlNode periodNode in eTwPeriodNodes.ChildNodes)
                    {
                        try
                        {
                            DateTime periodFrom = DateTime.Parse(periodNode.Attributes["from"].InnerText, CultureInfo.InvariantCulture);
                            DateTime periodTo = DateTime.Parse(periodNode.Attributes["to"].InnerText, CultureInfo.InvariantCulture);
                            licencedETwPeriods.Add(new DateFromDateTo(periodFrom, periodTo));
                        }
                        catch { }
                    }
                }

                licensee = new Licensee(clientName, programName, clientId, licenseIndex, licencedFormTypes.ToArray(), licencedJpkPeriods.ToArray(), licencedFinancialStatementPeriods.ToArray(), licencedETwPeriods.ToArray());
            }
            catch (Exception ex)
            {
                logger.LogException(ex, "Utrata licencji nie znaleziona.");
            }
            return licensee;
        }

        private string GetLicenseFileName()
        {
            // Reading, saving and deleting the licence all go through this single path in the
            // application folder.
            return Path.Combine(Configurator.Configurator.ApplicationFolder, Constants.LicenseFileName);
        }

        /// <summary>
        /// return null if no license is available
        /// </summary>
        private XmlDocument GetLicense()
        {
            // A missing file gives null. A file that exists but is not well-formed XML makes Load
            // throw, which GetLicensee swallows but UpdateLicense passes on.
            string licenceFileName = GetLicenseFileName();
            if (File.Exists(licenceFileName))
            {
                XmlDocument licenseDocument = new XmlDocument();
                licenseDocument.Load(licenceFileName);
                return licenseDocument;
            }
            else
            {
                return null;
            }
        }
    }
}
