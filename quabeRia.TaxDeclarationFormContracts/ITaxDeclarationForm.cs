using System;
using System.Xml;

namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// This interface represents an instance of a tax form
    /// </summary>
    public interface ITaxDeclarationForm
    {
        /// <summary>
        /// A type of tax form
        /// </summary>
        ITaxDeclarationFormType Type { get; }

        /// <summary>
        /// A tax form contents coded as XML
        /// </summary>
        XmlDocument XML { get; }

        /// <summary>
        /// This method returns a path to a PDF file generated from tax form contents
        /// 
        /// All pdf files are generated in user location's folder ( a special directory for applications )
        /// and name of files are generated randomly
        /// 
        /// User of method is responsible for deleting a file when done with it
        /// </summary>
        /// <param name="signer">Information about signature (eletronic) used to sign pdf file</param>
        /// <param name="isLicensed">True if pdf should not have watermarks in output file</param>
        /// <param name="showDigitallySigned">True if pdf should have displayed graphical signature (eletronic)</param>
        /// <returns>A path to file</returns>
        string GetPdfFile(SignatureInformation signer, bool isLicensed, bool showDigitallySigned);
        
        /// <summary>
        /// This method returns a path to a PDF file generated from tax form contents
        /// 
        /// In this overloaded version caller can specify custom name of resulting pdf file
        /// Caller is responsible for validating correctness of name
        /// 
        /// User of method is responsible for deleting a file when done with it
        /// </summary>
        /// <param name="signer">Information about signature (eletronic) used to sign pdf file</param>
        /// <param name="isLicensed">True if pdf should not have watermarks in output file</param>
        /// <param name="showDigitallySigned">True if pdf should have displayed graphical signature (eletronic)</param>
        /// <param name="pdfFileName">User selected pdf file name</param>
        /// <returns>A path to file</returns>
        string GetPdfFile(SignatureInformation signer, bool isLicensed, bool showDigitallySigned, string pdfFileName);

        /// <summary>
        /// This method validates a form with importing (during reading XML) and user-defined validation rules
        /// </summary>
        /// <returns>An empty list if no errors are found, otherwise list of errors</returns>
        string[] Validate();

        /// <summary>
        /// 10 digits NIP identifier of client - legal entity
        /// </summary>
        string NIP { get; }

        /// <summary>
        /// An amount whose representation depends on tax form type.
        /// 
        /// For example for PIT 28 this value represents pension subsidy amount
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// This method retrieves a property of underlying tax form
        /// 
        /// This overloaded method accepts a property name.
        /// 
        /// List of currently defined values that can be retrieved
        /// 
        /// 	Name            |   Value Type                                  |   Description
        /// IsEditable	    |	System.Boolean                              |   True if tax form with XML contents is editable in XML editor, otherwise false
        /// 
        /// OnlineEditorUrl	|	System.String                               |   Url of a web page that have capabilities to edit a tax form represented as a XML in OnlineProcessingSent element
        /// 
        /// IsEditorPdfBased|	System.Boolean                              |   True if pdf editor of form makes changes to XML using pdf file, otherwise false
        /// 
        /// </summary>
        /// <param name="property">A property (i.e. Version, etc) of tax form type that is to be set</param>
        /// <returns></returns>
        object GetProperty(string property);
    }

    /// <summary>
    /// Definitions of constants for retrievable tax form types properties
    /// </summary>
    public static class PropertyNames
    {
        /// <summary>
        /// Property name for getting if form is editable
        /// </summary>
        public const string IsEditable = "IsEditable";

        /// <summary>
        /// Property name for getting url for online form
        /// </summary>
        public const string OnlineEditorUrl = "OnlineEditorUrl";

        /// <summary>
        /// Property name for getting if editor does its job using PDF file
        /// </summary>
        public const string IsEditorPdfBased = "IsEditorPdfBased";

        /// <summary>
        /// Property name for getting if Print support does its job using PDF file
        /// </summary>
        public const string IsPrintPdfBased = "IsPrintPdfBased";
    }
}
