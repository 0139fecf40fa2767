/*
 * Declares the storage contract for tax declarations. It covers create, read, update and delete by
 * id, summary listings per folder for a taxpayer, and counts per taxpayer and per folder.
 */
using System.Collections.Generic; 
using quabeRia.Entities;


namespace quabeRia.DataAccess.Contracts
{
    public interface ITaxDeclarationRepository
    {
        void AddTaxDeclaration(TaxDeclaration taxDeclaration);
        TaxDeclaration GetTaxDeclarationById(int id);
        void UpdateTaxDeclaration(TaxDeclaration taxDeclaration);
        void DeleteTaxDeclaration(int id);

        List<TaxDeclarationSummary> GetTaxDeclarationsFromFolder(Folder folder, TaxPayer taxPayer);

        int GetTaxDeclarationCountForTaxPayer(int taxPayerId);
        Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer);
    }
}
