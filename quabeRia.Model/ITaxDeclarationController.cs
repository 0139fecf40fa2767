/*
 * Contract for managing a taxpayer's tax declarations across folders. It covers listing and
 * counting declarations per folder, creating them from forms, signing and sending them, and moving
 * or copying them between drafts, archive, imported and bin by id.
 */
using System.Collections.Generic;
using quabeRia.Common;
using quabeRia.Entities;
using quabeRia.TaxDeclarationFormContracts;
using System.Security.Cryptography.X509Certificates;

namespace quabeRia.Model
{
    public interface ITaxDeclarationController
    {
        List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer);
        TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm declarationForm, string customName, TaxPayer taxPayer);
        /// <summary>
        /// Signing takes declaration ids rather than objects, and uses one certificate and PIN for
        /// the whole batch.
        /// </summary>
        void Sign(List<int> ids, X509Certificate2 certyficate, string pinCode, IProgressReporter reporter);
        void Send(TaxDeclaration taxDeclaration);
        void MoveToBin(int id);
        void RestoreFromBin(int id);
        void Delete(int id);
        void MoveToArchive(int id);
        void MoveToDrafts(int id);
        void MoveToImported(int id);
        void CopyToImported(int id);
        TaxDeclaration GetDeliveryNote(int id);
        TaxDeclarationSummary GetTaxDeclarationSummaryById(int id);
        TaxDeclaration GetTaxDeclarationById(int id);
        Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer);
    }
}
