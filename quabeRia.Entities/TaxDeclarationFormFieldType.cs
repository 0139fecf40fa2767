/*
 * Marks a declaration form field as editable or as one of three constant kinds.
 */
namespace quabeRia.Entities
{
    public enum TaxDeclarationFormFieldType
    {
        Editable,
        Constans,
        ConstansCountry,
        ConstansInlandRevenue
    }
}
