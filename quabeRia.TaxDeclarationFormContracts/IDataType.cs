using System;

namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// A common and base data type for all others
    /// </summary>
    public interface IDataType
    {
        /// <summary>
        /// A declared name of data type
        /// </summary>
        string Name { get; }
        /// <summary>
        /// A normal framework type that can represent a data type 
        /// </summary>
        Type BaseType { get; }        
        /// <summary>
        /// This method validates a value with all declared validation rules
        /// that each data type can express
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <returns>True if value is valid, otherwise false</returns>
        bool Validate(object value);
        /// <summary>
        /// This method converts a value to its string representation which
        /// is then used by import routines
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>String respresentation of value</returns>
        string GetValueForImport(object value);
        /// <summary>
        /// This method converts a string to its respresentation which
        /// is then used by import routines so that import caller don't have to know underlying
        /// data type details
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>Value representation</returns>
        object GetValueFromImport(string value);
        /// <summary>
        /// This method converts a value to its user-friendly 
        /// string representation so that caller doesn't have to know underlying types details
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>Value user-friendly string respresentation</returns>
        string GetValueFormattedForDisplay(object value);
    }
}
