/*
 * Declares storage for financial statements and their signatures. Statements support create, read,
 * update and delete by id, a summary lookup, and folder listings and counts per taxpayer.
 * Signature operations work either through the owning statement or through the signature id alone.
 */
using System.Collections.Generic; 
using quabeRia.Entities;

namespace quabeRia.DataAccess.Contracts
{
    public interface IFinancialStatementRepository
    {
        void AddFinancialStatement(FinancialStatement financialStatement);
        FinancialStatement GetFinancialStatementById(int id);
        FinancialStatementSummary GetFinancialStatementSummaryById(int id);        
        void UpdateFinancialStatement(FinancialStatement financialStatement);
        void DeleteFinancialStatement(int id);


        /// <summary>
        /// Signatures are fetched by the statement's id rather than by passing a statement object.
        /// </summary>
        List<FinancialStatementSignature> GetFinancialStatementSignatures(int financialStatementId);

        /// <summary>
        /// The owning statement is passed next to the signature, so the implementation knows which
        /// statement the signature belongs to.
        /// </summary>
        void AddFinancialStatementSignature(FinancialStatement statement, FinancialStatementSignature signature);
        /// <summary>
        /// There are two DeleteFinancialStatementSignature overloads. This one takes the owning
        /// statement, and the one below takes only the signature id. The argument types decide
        /// which overload a call binds to.
        /// </summary>
        void DeleteFinancialStatementSignature(FinancialStatement statement, int signatureId);
        void UpdateFinancialStatementSignature(FinancialStatementSignature signature);
        void DeleteFinancialStatementSignature(int signatureId);


        List<FinancialStatementSummary> GetFinancialStatementsFromFolder(Folder folder, TaxPayer taxPayer);

        int GetFinancialStatementCountForTaxPayer(int taxPayerId);
        Dictionary<Folder, int> GetFinancialStatementCountInFolders(TaxPayer taxPayer);
    }
}
