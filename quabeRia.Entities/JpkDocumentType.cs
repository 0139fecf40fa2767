/*
 * Tells a normal cyclical JPK document from a control one; values are implicit, 0 and 1.
 */
namespace quabeRia.Entities
{
    public enum JpkDocumentType
    {
        NormalCyclical,
        Control
    }
}
