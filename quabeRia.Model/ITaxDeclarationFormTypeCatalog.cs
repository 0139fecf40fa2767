/*
 * Contract for looking up tax declaration form types by type name, optionally with a version. It
 * can list all types, or those returned for the declarations and EPuap modules. It can also count
 * and list a type's versions and clear a form type cache.
 */
using System.Collections.Generic;
using quabeRia.TaxDeclarationFormContracts;

namespace quabeRia.Model
{
    public interface ITaxDeclarationFormTypeCatalog
    {
        void ClearFormTypesCache();
        IEnumerable<ITaxDeclarationFormType> GetAllFormTypes();
        IEnumerable<ITaxDeclarationFormType> GetModuleDeclaractionsFormTypes();
        IEnumerable<ITaxDeclarationFormType> GetModuleEPuapFormTypes();
        int GetFormTypeVersionCount(string taxDeclarationTypeName);
        IEnumerable<ITaxDeclarationFormType> GetFormTypeVersions(string taxDeclarationTypeName);
        ITaxDeclarationFormType GetFormType(string taxDeclarationTypeName);
        ITaxDeclarationFormType GetFormType(string taxDeclarationTypeName, int version);
    }
}
