/*
 * Declares the storage contract for EPuap documents. It covers create, read, update and delete by
 * integer id, and reads that are scoped to one taxpayer.
 */
using System.Collections.Generic; 
using quabeRia.Entities;


namespace quabeRia.DataAccess.Contracts
{
    public interface IEPuapDocumentRepository
    {
        void AddEPuapDocument(EPuapDocument ePuapDocument);
        EPuapDocument GetEPuapDocumentById(int id);
        void UpdateEPuapDocument(EPuapDocument ePuapDocument);
        void DeleteEPuapDocument(int id);

        /// <summary>
        /// A folder listing returns EPuapDocumentSummary items rather than full documents, and it
        /// filters by both the folder and the taxpayer.
        /// </summary>
        List<EPuapDocumentSummary> GetEPuapDocumentsFromFolder(Folder folder, TaxPayer taxPayer);

        int GetEPuapDocumentCountForTaxPayer(int taxPayerId);
        Dictionary<Folder, int> GetEPuapDocumentCountInFolders(TaxPayer taxPayer);
    }
}
