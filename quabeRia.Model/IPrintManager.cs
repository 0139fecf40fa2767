/*
 * Contract for printing a tax declaration form with signature information, and a delivery note,
 * each to a printer chosen by name.
 */
using quabeRia.Entities;
using quabeRia.TaxDeclarationFormContracts;

namespace quabeRia.Model
{
    public interface IPrintManager
    {
        void PritTaxDeclaration(ITaxDeclarationForm form, SignatureInformation signerName, string printerName);
        void PrintDeliveryNote(TaxDeclaration declaration, string printerName);
    }
}
