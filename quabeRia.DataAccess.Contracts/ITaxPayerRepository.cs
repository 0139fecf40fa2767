/*
 * Declares taxpayer storage: add, lookup by id, delete, a total count and a full list. Edit and
 * Update have identical signatures.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.DataAccess.Contracts
{
    public interface ITaxPayerRepository
    {
        void Add(TaxPayer taxPayer);
        void Edit(TaxPayer taxPayer);
        TaxPayer GetTaxPayerById(int id);
        void Update(TaxPayer taxPayer);
        void Delete(int id);
        int GetTaxPayerCount();
        List<TaxPayer> GetAll();
    }
}
