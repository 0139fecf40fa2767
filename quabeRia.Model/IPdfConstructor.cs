/*
 * Contract for getting the delivery note PDF file for a tax declaration.
 */
using System.IO;
using quabeRia.Entities;

namespace quabeRia.Model
{
    public interface IPdfConstructor
    {
        FileInfo GetDelivaryNoteFilePath(TaxDeclaration declaration);
    }
}
