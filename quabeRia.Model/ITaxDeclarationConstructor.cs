/*
 * Contract for building a TaxDeclaration from a filled form and a custom name.
 */
using quabeRia.Entities;
using quabeRia.TaxDeclarationFormContracts;

namespace quabeRia.Model
{
    public interface ITaxDeclarationConstructor
    {
        TaxDeclaration ConstructTaxDeclaration(ITaxDeclarationForm taxDeclarationForm, string customName);
    }
}
