/*
 * Empty marker type whose namespace PdfConstructor uses to locate the embedded PDF template.
 */
namespace quabeRia.Model.PdfForms
{
    internal class PDF
    {
    }
}
