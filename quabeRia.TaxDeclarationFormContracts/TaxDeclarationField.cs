namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// Represents a field of tax declaration
    /// </summary>
    public class TaxDeclarationField
    {
        /// <summary>
        /// Creates a new instance of TaxDeclarationField class
        /// </summary>
        /// <param name="name">Internal field name</param>
        /// <param name="displayName">An user friendly field name</param>
        /// <param name="description">An user friendly description</param>
        /// <param name="section">An internal section name</param>
        /// <param name="dataType">Field's data type</param>
        /// <param name="canHaveDefaultValue">True if field can have a default value, otherwise false</param>
        public TaxDeclarationField(string name, string displayName, string description, string section, IDataType dataType, bool canHaveDefaultValue)
        {
            // Values are stored without checks, so any of them may be null. Only Section can
            // change after construction. It holds an internal section name, as
            // TaxDeclarationSection.Name does.
            Name = name;
            DisplayName = displayName;
            Description = description;
            Section = section;
            DataType = dataType;
            CanHaveDefaultValue = canHaveDefaultValue;
        }

        /// <summary>
        /// Name of field
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// An user firendly field name
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// An user friendly field description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// A name of section in tax declaration form that this field is part of
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// An underlying data type of the field
        /// </summary>
        public IDataType DataType { get; private set; }
        
        /// <summary>
        /// True if field can have a default value, otherwise false
        /// </summary>
        public bool CanHaveDefaultValue { get; private set; }
    }
}
