/*
 * Declares the storage contract for JPK documents, with the same shape as the ETw contract. It
 * offers full and summary reads by id, update and delete, folder listings, and counts per
 * taxpayer.
 */
using System.Collections.Generic; 
using quabeRia.Entities;


namespace quabeRia.DataAccess.Contracts
{
    public interface IJpkDocumentRepository
    {
        void AddJpkDocument(JpkDocument jpkDocument);
        JpkDocument GetJpkDocumentById(int id);
        JpkDocumentSummary GetJpkDocumentSummaryById(int id);
        void UpdateJpkDocument(JpkDocument jpkDocument);
        void DeleteJpkDocument(int id);

        List<JpkDocumentSummary> GetJpkDocumentsFromFolder(Folder folder, TaxPayer taxPayer);

        int GetJpkDocumentCountForTaxPayer(int taxPayerId);
        Dictionary<Folder, int> GetJpkDocumentCountInFolders(TaxPayer taxPayer);
    }
}
