/*
 * Contract for locating a declaration type's PDF and the delivery note PDF.
 */
using quabeRia.Entities;

namespace quabeRia.Model
{
    public interface IPdfProvider
    {
        string GetDeclarationPdfPath(TaxDeclarationType taxDeclarationType);
        string GetDeliveryNotePath();
    }
}
