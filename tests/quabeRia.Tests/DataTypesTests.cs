/*
 * Pins the import, export, display and validation rules of the form field types for dates,
 * decimals, integers, tax identifiers, option lists and texts. Each test builds a field type,
 * mostly with fixed bounds, and checks what it reads from imported text, what text it writes back
 * for import, what it shows, and what Validate returns. Validate is expected to return false for a
 * value of the wrong runtime type rather than convert it.
 */
using System;
using System.Collections.Generic;
using quabeRia.TaxDeclarationFormContracts.DataTypes;
using Xunit;

namespace quabeRia.Tests
{
    public class DataTypesTests
    {
        [Fact]
        public void DateReadsEveryImportFormatAndChecksItsBounds()
        {
            DateDT date = new DateDT { MinValue = new DateTime(2020, 1, 1), MaxValue = new DateTime(2020, 12, 31), DisplayFormat = "yyyy-MM-dd" };
            DateTime expected = new DateTime(2020, 1, 5);

            Assert.Equal(expected, date.GetValueFromImport("2020-01-05"));
            // Day-first forms with a slash or dots, an unpadded day after a leading space, compact
            // yyyyMMdd and a two-digit year must all give 5 January 2020.
            Assert.Equal(expected, date.GetValueFromImport("05/01/2020"));
            Assert.Equal(expected, date.GetValueFromImport(" 5.01.2020"));
            Assert.Equal(expected, date.GetValueFromImport("20200105"));
            Assert.Equal(expected, date.GetValueFromImport("05.01.20"));
            // Text that holds no date gives DateTime.MinValue instead of throwing.
            Assert.Equal(DateTime.MinValue, date.GetValueFromImport("brak daty"));
            // The import text uses dots whatever DisplayFormat says, while the display text
            // follows DisplayFormat.
            Assert.Equal("2020.01.05", date.GetValueForImport(expected));
            Assert.Equal("2020-01-05", date.GetValueFormattedForDisplay(expected));
            Assert.True(date.Validate(new DateTime(2020, 12, 31)));
            Assert.False(date.Validate(new DateTime(2021, 1, 1)));
            // A date inside the bounds still fails when passed as a string.
            Assert.False(date.Validate("2020-01-05"));
        }

        [Fact]
        public void DecimalReadsCommaAndRejectsOtherTypes()
        {
            DecimalDT amount = new DecimalDT { MinValue = 0m, MaxValue = 100m };

            // A comma is read as the decimal separator, and "1,234.5", with a comma before a dot,
            // must throw; export writes a dot.
            Assert.Equal(1234.56m, amount.GetValueFromImport("1234,56"));
            Assert.Throws<FormatException>(() => amount.GetValueFromImport("1,234.5"));
            Assert.Equal("1234.5", amount.GetValueForImport(1234.5m));
            Assert.True(amount.Validate(100m));
            Assert.False(amount.Validate(100.01m));
            // The int 5 lies inside the bounds but fails because it is not a decimal.
            Assert.False(amount.Validate(5));
        }

        [Fact]
        public void IntegerParsesInvariantAndChecksBounds()
        {
            IntegerDT number = new IntegerDT { MinValue = -5, MaxValue = 5 };

            Assert.Equal(-5, number.GetValueFromImport(" -5 "));
            // Surrounding spaces and a sign are accepted, a decimal point is not.
            Assert.Throws<FormatException>(() => number.GetValueFromImport("12.0"));
            Assert.True(number.Validate(-5));
            Assert.False(number.Validate(6));
            // 5 is an inclusive maximum, yet 5L fails because it is a long.
            Assert.False(number.Validate(5L));
        }

        [Fact]
        public void IdentifiersCheckLengthWithoutHyphens()
        {
            NipDT nip = new NipDT();
            // Hyphens are ignored when the length is checked, so ten digits pass and nine fail;
            // import drops the hyphens.
            Assert.True(nip.Validate("123-456-78-90"));
            Assert.False(nip.Validate("123456789"));
            Assert.Equal("1234567890", nip.GetValueFromImport("123-456-78-90"));
            Assert.Equal("123-45-67-890", nip.GetValueFormattedForDisplay("1234567890"));
            // Display groups the digits 3-2-2-3 and pads short values with leading zeros, so
            // "12345" becomes "0000012345" and then "000-00-12-345".
            Assert.Equal("000-00-12-345", nip.GetValueFormattedForDisplay("12345"));

            PeselDT pesel = new PeselDT();
            // Eleven digits after the hyphen is dropped pass; ten fail.
            Assert.True(pesel.Validate("800101-12345"));
            Assert.False(pesel.Validate("8001011234"));

            RegonDT regon = new RegonDT();
            // REGON passes with 9 or 14 digits and fails with 10.
            Assert.True(regon.Validate("123-456-789"));
            Assert.True(regon.Validate("12345678901234"));
            Assert.False(regon.Validate("1234567890"));
        }

        [Fact]
        public void OptionsAcceptOnlyTheirKeys()
        {
            OptionDT option = new OptionDT().AddOption("A", "Opcja A");
            Assert.True(option.Validate("A"));
            // Keys are compared case-sensitively, and null is no key.
            Assert.False(option.Validate("a"));
            Assert.False(option.Validate(null));
            Assert.Equal("Opcja A", option.GetValueFormattedForDisplay("A"));

            NumOptionDT numbers = new NumOptionDT(new Dictionary<int, string> { { 1, "Tak" }, { 2, "Nie" } });
            // Import is expected to give 2 for "0010", and 0 for all-zero or empty text. It gives
            // 3 for "3", which is not a key and so fails Validate later.
            Assert.Equal(2, numbers.GetValueFromImport("0010"));
            Assert.Equal(0, numbers.GetValueFromImport("000"));
            Assert.Equal(3, numbers.GetValueFromImport("3"));
            Assert.Equal(0, numbers.GetValueFromImport(""));
            Assert.Equal("Nie", numbers.GetValueFormattedForDisplay(2));
            Assert.Equal("2", numbers.GetValueForImport(2));
            Assert.True(numbers.Validate(numbers.GetValueFromImport("2")));
            // Unlike the numeric types above, Validate here also accepts the key as a string.
            Assert.True(numbers.Validate("2"));
            Assert.False(numbers.Validate(numbers.GetValueFromImport("3")));
        }

        [Fact]
        public void TextsCheckLengthAndTrimOnExport()
        {
            TextDT text = new TextDT(2, 5);
            Assert.True(text.Validate("ab"));
            Assert.False(text.Validate("a"));
            Assert.False(text.Validate("abcdef"));
            // A text field built without limits accepts null.
            Assert.True(new TextDT().Validate(null));
            Assert.Equal("ab", text.GetValueForImport(" ab "));

            CountryDT country = new CountryDT();
            // Import upper-cases the country code but keeps its spaces; only export trims them.
            Assert.Equal(" PL ", country.GetValueFromImport(" pl "));
            Assert.Equal("PL", country.GetValueForImport(" PL "));
        }
    }
}
