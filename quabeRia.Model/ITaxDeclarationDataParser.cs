/*
 * Contract for parsing input lines into TaxDeclarationData, collecting import errors and exposing
 * the key-value separator it uses.
 */
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.Model
{
    public interface ITaxDeclarationDataParser
    {
        string KeyValueSeparator { get; }
        List<string> ImportErrors { get; }
        TaxDeclarationData Parse(List<string> inputData);
    }
}
