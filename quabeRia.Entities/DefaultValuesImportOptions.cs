/*
 * Sets when an import applies default values: never, only for empty fields, or always.
 */
namespace quabeRia.Entities
{
    public enum DefaultValuesImportOptions
    {
        IgnoreDefaultValues = 0,
        UseDefaultIfEmpty = 1,
        AlwaysUseDefault = 2
    }
}
