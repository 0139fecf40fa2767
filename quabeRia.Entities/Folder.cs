/*
 * Names document folders by fixed numbers, from Imported (0) to Root (10).
 */
namespace quabeRia.Entities
{
    public enum Folder
    {
        Imported = 0,
        Partial = 1,
        Signed = 2,
        Sent = 3,
        Configmed = 4,
        Bin = 5,
        Archive = 6,
        Error = 7,
        Current = 8,
        Drafts = 9,
        Root = 10
    }
}
