namespace quabeRia.Common.Helpers
{
    public static class Global
    {
        /// <summary>
        /// Creates the Version table whose row id 1 holds the database version as text.
        /// </summary>
        public const string MainDataTable = @"
CREATE TABLE [dbo].[Version] (
    [id] [int] NOT NULL CONSTRAINT PK_Version PRIMARY KEY,
    [ver] [nvarchar] (50) NULL
)";
    }
}
