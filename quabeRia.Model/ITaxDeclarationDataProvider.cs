/*
 * Contract for turning input lines or an XML file into TaxDeclarationData, with counts of the
 * valid and invalid declarations found.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.Model
{
    public interface ITaxDeclarationDataProvider
    {
        int ValidTaxDeclarationCount { get; }
        int InvalidTaxDeclarationCount { get; }
        List<TaxDeclarationData> GetTaxDeclarationData(List<string> inputData);
        TaxDeclarationData GetTaxDeclarationDataFromXml(string xmlFilePath);
    }
}
