/*
 * Picks a file reader by extension, compared case-insensitively and including the dot: ".txt"
 * gives a TextFileReader, ".dbf" gives a DbfFileReader, and anything else throws
 * NotSupportedException.
 */
using System;
namespace quabeRia.Model
{
	public static class FileReaderFactory
	{
        public const string TxtFileExtension = ".txt";
        public const string DbfFileExtension = ".dbf";

		/// <summary>
		/// fileExtension must not be null, because ToLower is called on it.
		/// </summary>
		public static IFileReader GetFileReader(string fileExtension)
		{
            if (fileExtension.ToLower() == TxtFileExtension.ToLower())
            {
                return new TextFileReader();
            }
            else if (fileExtension.ToLower() == DbfFileExtension.ToLower())
            {
                return new DbfFileReader();
            }
            else
            {
                throw new NotSupportedException("Nieznany typ pliku!");
            }
		}
	}
}
