using System;
using System.Collections.Generic;
using System.Xml;

namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// This interface represents a type of tax form
    /// </summary>
    public interface ITaxDeclarationFormType
    {
        /// <summary>
        /// This method returns create an instance of tax declartion form based on an empty XML document coded
        /// as a dictionary
        /// </summary>
        /// <param name="dictionary">Dictionary of data</param>
        /// <returns>An instance of tax form filled with data from dictionary</returns>
        ITaxDeclarationForm CreateFromDictionary(Dictionary<string, string> dictionary);

        /// <summary>
        /// This method returns create an instance of tax declartion form based on an XML document
        /// </summary>
        /// <param name="xml">An XMLDocument of tax form</param>
        /// <returns>An instance of tax form filled with data from XML document</returns>
        ITaxDeclarationForm CreateFromXML(XmlDocument xml);

        /// <summary>
        /// This method returns create an instance of tax declartion form empty data
        /// </summary>
        /// <returns>An empty instance of tax form</returns>
        ITaxDeclarationForm CreateEmpty();

        /// <summary>
        /// A list of fields that are a part of tax declarartion form type
        /// </summary>
        IEnumerable<TaxDeclarationField> Fields { get; }

        /// <summary>
        /// A list of sections that are a part of tax declarartion form type
        /// </summary>
        IEnumerable<TaxDeclarationSection> Sections { get; }

        /// <summary>
        /// Type of tax declaration form
        /// </summary>
        string Type { get; }

        /// <summary>
        /// 'Higher' type of tax declaration form
        /// </summary>
        string BaseType { get; }

        /// <summary>
        /// True if tax form can import data from dictionary, otherwise false
        /// </summary>
        bool SupportsDictionaryImport { get; }

        /// <summary>
        /// Tax form name
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Tax form description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// True if tax form cen be processed online, otehrwise false
        /// </summary>
        bool SupportedForOnlineProcessing { get; }

        /// <summary>
        /// True if tax form should be signed before sending to inland revenue, otherwise false
        /// </summary>
        bool RequiresSigning { get; }

        /// <summary>
        /// An effective date
        /// </summary>
        DateTime ValidSince { get; }

        /// <summary>
        /// A version of tax form
        /// </summary>
        int Version { get; }

        /// <summary>
        /// True if newer version of tax form is avaiable in newer version of zenmeVo components
        /// </summary>
        bool VersionIsAvailable { get; }

        /// <summary>
        /// A description (coded in string) of version
        /// </summary>
        string VersionDescription { get; }

        /// <summary>
        /// This method chooses version of tax declaration based on values of dictionary
        /// </summary>
        /// <param name="values">Dictionary of values</param>
        /// <returns>A version of tax form</returns>
        int SelectVersion(Dictionary<string, string> values);

        /// <summary>
        /// This method chooses version of tax declaration based on values of XMLDocument
        /// </summary>
        /// <param name="xml">An XMLDocument of tax form</param>
        /// <returns>A version of tax form</returns>
        int SelectVersion(XmlDocument xml);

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
}
