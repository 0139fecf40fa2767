using System.IO;
using quabeRia.Common;
using iTextSharp.text.pdf;
using quabeRia.TaxDeclarationFormContracts;
using quabeRia.Entities;
using System.Diagnostics;
using System;
using quabeRia.Configurator;

namespace quabeRia.Model
{
    /// <summary>
    /// Provides method accepting tax declaration object. Method analyses conetent of tax declaration object and on that basis creates filled pdf forms.
    /// Tax declaration object can include one or many tax declaration decuments. One tax declaration document required separate pdf file. Depending on number of documents returned object provides path to created pdf file, and dictionary of many pdf files indexed with tax declaration document name.
    /// </summary>
    public class PrintManager : IPrintManager
    {
        #region Constructors
        public PrintManager(IPdfConstructor pdfConstructor, ILicenseManager licenseManager)
        {
            if (pdfConstructor == null)
            {
                throw new ArgumentNullException("pdfConstructor");
            }
            if (licenseManager == null)
            {
                throw new ArgumentNullException("licenseManager");
            }
            this.pdfConstructor = pdfConstructor;
            this.licenseManager = licenseManager;
        }
        #endregion

        #region Public methods
        public void PritTaxDeclaration(ITaxDeclarationForm form, SignatureInformation signerName, string printerName)
        {
            // Signed only when a signature date exists, not merely a signer.
            bool isSigned = (signerName != null) && signerName.SignatureDate.HasValue;
            // Unlicensed forms still produce a PDF; the licence flag is passed on for the form to
            // handle.
            string pdfFile = form.GetPdfFile(signerName, licenseManager.IsFormTypeLicensed(form.Type.Type), isSigned);
            object propertyValue = form.Type.GetProperty("showPrintDialog");
            // A missing showPrintDialog property means printing to the given printer.
            if (propertyValue == null || (bool)propertyValue)
            {
                this.PrintPdfFile(new FileInfo(pdfFile), printerName);
            }
            else
            {
                // Opens the PDF with its associated application rather than printing directly.
                this.PrintPdfFile(new FileInfo(pdfFile));
            }
        }
        public void PrintDeliveryNote(TaxDeclaration declaration, string printerName)
        {
            FileInfo file = this.pdfConstructor.GetDelivaryNoteFilePath(declaration);
            this.PrintPdfFile(file, printerName);
        }

        #endregion

        #region Private methods
        private void PrintPdfFile(FileSystemInfo file, string printerName)
        {
            // Reset from configuration every time so configuration changes take effect.
            PdfFilePrinter.AdobeReaderPath = Configurator.Configurator.GetCurrentConfiguration().AcrobatPath;
            PdfFilePrinter printer = new PdfFilePrinter(file.FullName, printerName);
            try
            {
                printer.Print();
            }
            catch
            {
                // Every failure, including missing files or a missing Reader path, is reported as
                // a missing default printer.
                throw new System.ArgumentException("Brak ustawionej domyślnej drukarki PDF w systemie");
            }
        }
        private void PrintPdfFile(FileInfo file)
        {
            Process.Start(file.FullName);
        }
        #endregion

        #region Members
        private readonly IPdfConstructor pdfConstructor;
        private readonly ILicenseManager licenseManager;
        #endregion
    }

}
