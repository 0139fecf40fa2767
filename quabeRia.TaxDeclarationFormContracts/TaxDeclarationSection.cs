namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// Represents a section in tax declaration form
    /// </summary>
    public class TaxDeclarationSection
    {
        /// <summary>
        /// Creates a new instance of TaxDeclarationSection class
        /// </summary>
        /// <param name="name">An internal section name</param>
        /// <param name="description">An user friendly section name</param>
        public TaxDeclarationSection(string name, string description)
        {
            // Both values are stored unchecked and cannot change later. Name is the internal name
            // that a field's Section refers to.
            Name = name;
            Description = description;
        }
        /// <summary>
        /// An internal section name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// An user friendly section name
        /// </summary>
        public string Description { get; private set; }
    }
}
