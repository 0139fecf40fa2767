/*
 * Maps an imported tax declaration form onto a new TaxDeclaration entity by copying its type,
 * amount, NIP and XML, choosing its folder, and recording whether the form validates. The entity
 * is only built here; nothing is saved.
 */
using System;
using quabeRia.Entities;
using iTextSharp.text.pdf;
using quabeRia.TaxDeclarationFormContracts;
using quabeRia.FinancialDepartmentProxy;
using quabeRia.Common;

namespace quabeRia.Model
{
    /// <summary>
    /// Creates TaxDeclaration object using data comming from ITaxDeclarationForm.
    /// </summary>
    public class TaxDeclarationConstructor : ITaxDeclarationConstructor
    {
        #region ITaxDeclarationConstructor Members
        public TaxDeclaration ConstructTaxDeclaration(ITaxDeclarationForm taxDeclarationForm, string customName)
        {
            TaxDeclaration taxDeclaration = new TaxDeclaration();

            taxDeclaration.TaxDeclarationData = new TaxDeclarationData();

            taxDeclaration.TaxDeclarationType = taxDeclarationForm.Type.Type;
            taxDeclaration.CustomName = customName;
            // Forms processed online go to Sent, others to Imported.
            if (taxDeclarationForm.Type.SupportedForOnlineProcessing)
            {
                taxDeclaration.Folder = Folder.Sent;
            }
            else
            {
                taxDeclaration.Folder = Folder.Imported;
            }
            // The import time is the local time at construction.
            taxDeclaration.ImportDate = DateTime.Now;
            taxDeclaration.Amount = taxDeclarationForm.Amount;
            taxDeclaration.NIP = taxDeclarationForm.NIP;

            taxDeclaration.XmlTaxDeclaration = taxDeclarationForm.XML;
            // The XML counts as valid only when Validate returns an empty result; the validation
            // messages themselves are not kept.
            taxDeclaration.IsXmlValid = taxDeclarationForm.Validate().Length == 0;

            return taxDeclaration;
        }
        #endregion
    }
}
