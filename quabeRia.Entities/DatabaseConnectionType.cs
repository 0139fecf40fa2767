/*
 * Chooses a built-in database or SQL Server as the connection type.
 */
namespace quabeRia.Entities
{
    public enum DatabaseConnectionType
    {
        BuiltIn = 0,
        SqlServer = 1
    }
}
