/*
 * Reads a dBASE-style table file into a DataTable whose column types come from the field
 * descriptors. ReadDBF marshals the fixed 32-byte header into dbHead. It then reads 32-byte field
 * descriptors into fieldstruct until it reaches a byte of 13, and builds the columns from those
 * types plus the first record's text. Next it walks every record slot, skips slots flagged as
 * deleted, and converts each field by type. IsNumber guards the numeric parsing and
 * JulianToDateTime turns day numbers into dates. The file reader is closed in a finally block, so
 * a parse exception still releases the file.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;

namespace quabeRia.Model
{
    /// <summary>
    /// DBFParser class. Used to Parse/Read a DBF file
    /// </summary>

    public class DBFParser
    {
        /// <summary>
        /// Internal struct for storing the DBF header
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct dbHead
        {
            /// <summary>
            /// With Pack = 1 these fields add up to exactly 32 bytes: four single bytes, then 4 + 2
            /// + 2 + 2, two single bytes, 4 + 8, two single bytes and 2. That is the byte count
            /// ReadDBF reads and marshals for the header.
            /// </summary>
            public byte version;
            public byte year;
            public byte month;
            public byte day;
            /// <summary>
            /// Counts record slots including deleted ones, since ReadDBF loops over all of them and
            /// drops the '*' rows itself.
            /// </summary>
            public int recordcount;
            /// <summary>
            /// Offset of the first record; ReadDBF seeks to it instead of relying on where the
            /// descriptor loop stopped.
            /// </summary>
            public short headersize;
            /// <summary>
            /// Byte width of one whole record, including its leading deletion-flag byte.
            /// </summary>
            public short recordsize;
            public short reserved1;
            public byte incomplete;
            public byte encrypted;
            public int reserved2;
            public long reserved3;
            public byte mdx;
            public byte language;
            public short reserved4;
        }

        /// <summary>
        /// Internal struct for storing the fields header
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct fieldstruct
        {
            /// <summary>
            /// Marshaled from 11 fixed bytes and cut at the first zero byte, so shorter names come
            /// back without padding.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
            public string fieldname;
            /// <summary>
            /// Under the default ANSI marshaling this char takes one byte, which keeps the
            /// descriptor at 32 bytes and yields the type letter used by the switches.
            /// </summary>
            public char fieldtype;
            public int reserved1;
            /// <summary>
            /// Byte width of the field in each record (0 to 255); the text and numeric branches
            /// read exactly this many bytes.
            /// </summary>
            public byte fieldsize;
            /// <summary>
            /// A value above zero makes a numeric column decimal instead of long.
            /// </summary>
            public byte fielddec;
            public short reserved2;
            public byte workspace;
            public short reserved3;
            public byte reserved4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] reserved5;
            public byte indexflag;
        }

        /// <summary>
        /// Opens a DBF file for parsing and returns a DataTable.
        /// </summary>
        /// <param name="dbfFile">file path to the DBF file</param>
        /// <returns>Datatable with the records from the DBF file</returns>
        public static DataTable ReadDBF(string dbfFile)
        {
            // Without an explicit encoding, character fields are decoded as ASCII.
            return ReadDBF(dbfFile, Encoding.ASCII);
        }

        /// <summary>
        /// Returns a table with no columns and no rows when the file does not exist; any other I/O
        /// or parse error propagates after the reader is closed. The encoding is used only for
        /// character and other text-kept fields, while numeric and date text is always decoded as
        /// ASCII.
        /// </summary>
        public static DataTable ReadDBF(string dbfFile, Encoding encoding)
        {
            // Our return value
            DataTable __outTable = new DataTable();

            // If the DBF file does not exist, return empty table
            if (!File.Exists(dbfFile)) return __outTable;
            BinaryReader __input = null;
            string __fieldvalue;
            string __year, __mon, __day;
            long __JulianDate, __julianTicks;
            DataRow __row;
            int __fieldcnt;
            try
            {
                // Open the DBF file for reading
                __input = new BinaryReader(File.OpenRead(dbfFile));

                // Convert the first 32 bytes to dbHead struct
                // The rest is all fields...
                GCHandle __gch = GCHandle.Alloc(__input.ReadBytes(Marshal.SizeOf(typeof(dbHead))), GCHandleType.Pinned);
                // The byte array is pinned so its address stays fixed while PtrToStructure reads
                // it, and the handle is freed straight after.
                dbHead dbh = (dbHead)Marshal.PtrToStructure(__gch.AddrOfPinnedObject(), typeof(dbHead));
                __gch.Free();
                ArrayList __fieldsList = new ArrayList();
                // Read fields while Fieldescriptorterminator
                while (13 != __input.PeekChar())
                {
                    // Each pass consumes one 32-byte descriptor. PeekChar looks at the next byte
                    // without consuming it, so the loop stops before the terminator byte 13 is
                    // read.
                    __gch = GCHandle.Alloc(__input.ReadBytes(Marshal.SizeOf(typeof(fieldstruct))), GCHandleType.Pinned);
                    __fieldsList.Add((fieldstruct)Marshal.PtrToStructure(__gch.AddrOfPinnedObject(), typeof(fieldstruct)));
                    __gch.Free();
                }

                // Position stream after Fieldeescriptorterminator
                __input.BaseStream.Seek(dbh.headersize + 1, System.IO.SeekOrigin.Begin);

                // Read the first record to determine the column types
                BinaryReader __stream = new BinaryReader(new MemoryStream(__input.ReadBytes(dbh.recordsize)));

                // The seek to headersize + 1 skipped the first record's deletion flag, so the
                // bytes read here line up field by field with the descriptors.
                DataColumn __col = null;
                // Create columns in the outputtable
                foreach (fieldstruct __field in __fieldsList)
                {
                    // Every field is consumed at its declared width whatever its type, to keep the
                    // offsets aligned and to give numeric fields a sample value.
                    __fieldvalue = Encoding.ASCII.GetString(__stream.ReadBytes(__field.fieldsize));
                    switch (__field.fieldtype)
                    {
                        case 'N':
                            // For example, size 8 with 0 decimals and first-record text "  12.50 "
                            // still gives a decimal column, while "     125" gives long.
                            if (__field.fielddec > 0 || __fieldvalue.IndexOf('.') > -1)
                                __col = new DataColumn(__field.fieldname, typeof(decimal));
                            else
                                __col = new DataColumn(__field.fieldname, typeof(long));
                            break;
                        case 'C':
                        default: // memo and other types are kept as their text
                            __col = new DataColumn(__field.fieldname, typeof(string));
                            break;
                        // Both timestamp and date fields become DateTime columns; empty values are
                        // stored as DBNull later.
                        case 'T':
                            __col = new DataColumn(__field.fieldname, typeof(DateTime));
                            break;
                        case 'D':
                            __col = new DataColumn(__field.fieldname, typeof(DateTime));
                            break;
                        case 'L':
                            __col = new DataColumn(__field.fieldname, typeof(bool));
                            break;
                        case 'F':
                            __col = new DataColumn(__field.fieldname, typeof(double));
                            break;
                    }
                    __outTable.Columns.Add(__col);
                }

                // Position at the first record
                __input.BaseStream.Seek(dbh.headersize, System.IO.SeekOrigin.Begin);

                // Prepare rows
                for (int __record = 0; __record <= dbh.recordcount - 1; __record++)
                {
                    // Read next record

                    __stream = new BinaryReader(new MemoryStream(__input.ReadBytes(dbh.recordsize)));
                    // The first byte of each record is the deletion flag. Because flagged slots
                    // are never added, the table can hold fewer rows than recordcount.
                    if (__stream.ReadChar() == '*') continue;   // deleted record - skip it
                    // Indexes the row by position, which matches the descriptor order because the
                    // columns were added in that same order.
                    __fieldcnt = 0;
                    __row = __outTable.NewRow();    // create new row
                    foreach (fieldstruct __field in __fieldsList)
                    {
                        switch (__field.fieldtype)
                        {
                            case 'N':
                                __fieldvalue = Encoding.ASCII.GetString(__stream.ReadBytes(__field.fieldsize));
                                // Text with a dot is parsed as decimal under the invariant
                                // culture, so '.' is always the separator; other text is parsed as
                                // long. Blank padding such as "   42" passes IsNumber and both
                                // parsers accept it, while an all-blank value becomes 0.
                                if (IsNumber(__fieldvalue))
                                    if (__fieldvalue.IndexOf('.') > -1)
                                        __row[__fieldcnt] = decimal.Parse(__fieldvalue, CultureInfo.InvariantCulture);
                                    else
                                        __row[__fieldcnt] = long.Parse(__fieldvalue);
                                else
                                    __row[__fieldcnt] = 0;

                                break;
                            case 'C':
                            default:
                                // The text keeps its space padding; nothing is trimmed.
                                __row[__fieldcnt] = encoding.GetString(__stream.ReadBytes(__field.fieldsize));
                                break;
                            case 'D':
                                // Dates take a fixed 8 bytes read as YYYYMMDD text, independent of
                                // fieldsize.
                                __year = Encoding.ASCII.GetString(__stream.ReadBytes(4));
                                __mon = Encoding.ASCII.GetString(__stream.ReadBytes(2));
                                __day = Encoding.ASCII.GetString(__stream.ReadBytes(2));
                                // DBNull goes in first. A blank date, a non-numeric one, a year of
                                // 1900 or earlier, or an impossible month or day therefore leaves
                                // the cell null; the constructor's exception for impossible values
                                // is swallowed below.
                                __row[__fieldcnt] = DBNull.Value;
                                try
                                {
                                    if (IsNumber(__year) && IsNumber(__mon) && IsNumber(__day) && int.Parse(__year) > 1900)
                                    {
                                        __row[__fieldcnt] = new DateTime(int.Parse(__year), int.Parse(__mon), int.Parse(__day));
                                    }
                                }
                                catch { } // bad date skip it.
                                break;
                            case 'T':
                                // Timestamps take 8 binary bytes: an Int32 day number, then an
                                // Int32 taken as milliseconds and multiplied by 10000 into ticks.
                                // For example, 3600000 becomes 36000000000 ticks, which is one
                                // hour.
                                __JulianDate = __stream.ReadInt32();
                                __julianTicks = __stream.ReadInt32() * 10000L;
                                // An empty datetime is stored as zeros.
                                __row[__fieldcnt] = __JulianDate == 0 ? (object)DBNull.Value : JulianToDateTime(__JulianDate).AddTicks(__julianTicks);
                                break;
                            case 'L':
                                // Reads one byte; only Y, y, T or t give true, and any other byte,
                                // such as '?' or a blank, gives false.
                                if ("YyTt".IndexOf((char)__stream.ReadByte()) > -1) __row[__fieldcnt] = true; else __row[__fieldcnt] = false;
                                break;
                            case 'F':
                                __fieldvalue = Encoding.ASCII.GetString(__stream.ReadBytes(__field.fieldsize));
                                // Blank or non-numeric float text stores 0.
                                if (IsNumber(__fieldvalue))
                                    __row[__fieldcnt] = double.Parse(__fieldvalue, CultureInfo.InvariantCulture);
                                else
                                    __row[__fieldcnt] = 0.0f;
                                break;
                        }
                        __fieldcnt++;
                    }
                    __stream.Close();

                    // add row to datatable
                    __outTable.Rows.Add(__row);
                }
            }
            finally
            {
                if (__input != null)
                    __input.Close();
            }

            // Resulttable
            return __outTable;

        }

        /// <summary>
        /// Internal method for numberic check
        /// </summary>
        /// <param name="numberString">String to check</param>
        /// <returns>Boolean is numeric</returns>
        public static bool IsNumber(string numberString)
        {
            // Accepts digits, at most one dot, blanks anywhere, and minus signs only before the
            // first digit or dot, and needs at least one digit. For example, "  -3.5" is true,
            // "1.2.3" is false (two dots), "3-" is false, and both "   " and the empty string are
            // false.
            char[] __chars = numberString.ToCharArray();
            int __i = 0, __cntdot = 0, __cntblank = 0;
            foreach (char __c in __chars)
            {
                if (__c >= '0' && __c <= '9') //48 57
                    __i++;
                else if (__c == '.') //2E 46
                    __cntdot++;
                else if (__c == '-' && __i == 0 && __cntdot == 0) // leading minus sign
                    continue;
                else if (__c == ' ') //20 32
                    __cntblank++;
                else
                    return false;
            }

            return (__i > 0 && __cntdot < 2);
        }


        /// <summary>
        /// Convert the dbasedate (in julian format) into the .NET.DateTime format
        /// </summary>
        /// <param name="intJulianDate">Julian date</param>
        /// <returns>Converted to .NET.DateTime format</returns>
        private static DateTime JulianToDateTime(long intJulianDate)
        {
            // Converts a Julian Day Number to a Gregorian year, month and day using floor
            // arithmetic in doubles, with no time of day. 146097 is the number of days in 400
            // Gregorian years and 1461 the number in 4 Julian years. __AA runs a March-based month
            // index: __AA 9 gives __JC 0 and __JD 11, while __AA 11 gives __JC 1 and __JD 1,
            // rolling January into the next year.
            double __AA, __JC;
            double __JD;
            double __JB;


            double fvalue = Convert.ToDouble(intJulianDate) + 68569.0;
            double fvalue1 = Math.Floor(4.0 * fvalue / 146097.0);
            double fvalue2 = (fvalue - Math.Floor((146097.0 * fvalue1 + 3.0) / 4.0));
            double fvalue3 = Math.Floor(4000.0 * (fvalue2 + 1.0) / 1461001.0);
            double fvalue4 = fvalue2 - Math.Floor((1461.0 * fvalue3) / 4.0) + 31.0;
            __AA = Math.Floor(80.0 * fvalue4 / 2447.0);
            __JB = fvalue4 - Math.Floor((2447.0 * __AA) / 80.0);
            __JC = Math.Floor(__AA / 11.0);
            __JD = __AA + 2.0 - 12.0 * __JC;
            double __year = 100.0 * (fvalue1 - 49.0) + fvalue3 + __JC;
            // Every operand is already whole after Math.Floor, so Convert.ToInt32 has nothing to
            // round.
            return new DateTime(Convert.ToInt32(__year), Convert.ToInt32(__JD), Convert.ToInt32(__JB));
        }

    }
}
