/*
 * Declares storage for default form field values for tax declarations. Values are keyed by
 * taxpayer id, declaration type name and type version, and DeleteAllDefaultValues removes them by
 * taxpayer id alone.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.DataAccess.Contracts
{
    public interface ITaxDeclarationFormDefaultsRepository
    {
        void SetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationTypeVersion, IEnumerable<TaxDeclarationFormField> defaultFields);
        List<TaxDeclarationFormField> GetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationVersion);
        void DeleteAllDefaultValues(int taxPayerId);
    }
}
