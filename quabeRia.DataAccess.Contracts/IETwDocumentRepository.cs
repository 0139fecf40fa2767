/*
 * Declares the storage contract for ETw documents, with the same shape as the EPuap document
 * contract. It adds a lookup that returns only a summary for a given id.
 */
using System.Collections.Generic; 
using quabeRia.Entities;


namespace quabeRia.DataAccess.Contracts
{
    public interface IETwDocumentRepository
    {
        void AddETwDocument(ETwDocument eTwDocument);
        ETwDocument GetETwDocumentById(int id);
        ETwDocumentSummary GetETwDocumentSummaryById(int id);
        void UpdateETwDocument(ETwDocument eTwDocument);
        void DeleteETwDocument(int id);

        List<ETwDocumentSummary> GetETwDocumentsFromFolder(Folder folder, TaxPayer taxPayer);

        int GetETwDocumentCountForTaxPayer(int taxPayerId);
        /// <summary>
        /// Splits the count by folder for one taxpayer, while the method above returns one total
        /// for a taxpayer id.
        /// </summary>
        Dictionary<Folder, int> GetETwDocumentCountInFolders(TaxPayer taxPayer);
    }
}
