/*
 * Checks the jobs that only transform text and numbers, with no files or servers involved. These
 * are message ids, the two encryption schemes, UCS-2 hex conversion and hex parsing, input checks,
 * date checks and the redirect scripts.
 */
using System;
using Common.Business.Components;
using Xunit;

namespace Common.Business.Components.Tests
{
    public class TextJobTests
    {
        [Fact]
        public void MessageIdsAreTimeStampsAndEndWithTheNumbersLastSevenDigits()
        {
            MTID mtid = new MTID();

            // 60123456789 ends in 3456789, and the id modulo 10^7 keeps exactly those last seven
            // digits.
            Assert.Equal(3456789m, mtid.Generate("60123456789") % 10000000m);
            decimal before = mtid.Generate();
            decimal shortNumber = mtid.Generate("1234567");
            // An id for a seven-digit number still lies between two clock ids taken just before
            // and just after it.
            Assert.InRange(shortNumber, before, mtid.Generate());
        }

        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            string cipher = CommonBC.Encrypt("secret text");
            Assert.NotEqual("secret text", cipher);
            Assert.Equal("secret text", CommonBC.Decrypt(cipher));

            string hashed = CryptorEngine.Encrypt("secret text", true);
            // The two schemes give different cipher text for the same input.
            Assert.NotEqual(cipher, hashed);
            Assert.Equal("secret text", CryptorEngine.Decrypt(hashed, true));
        }

        [Fact]
        public void TextGoesToUcs2HexAndBack()
        {
            Converter converter = new Converter();

            // Each character becomes four uppercase hex digits of its UTF-16 value: H is 0048, i
            // is 0069 and the comma is 002C.
            Assert.Equal("00480069002C", converter.UcsToHex("Hi,"));
            Assert.Equal("0E2A0E270E310E2A0E140E35", converter.ThaiToHex("สวัสดี"));
            Assert.Equal("0E2A0E270E310E2A0E140E35", converter.UcsToHex("สวัสดี"));
            Assert.Equal("00480069002C", new CommonBC().HexEncode("Hi,"));
            Assert.Equal("Hi,", converter.HextoUcs("00480069002C"));
            // Lowercase hex is read as well.
            Assert.Equal("สวัสดี", converter.HextoUcs("0e2a0e270e310e2a0e140e35"));
        }

        [Fact]
        public void GetBytesDropsNonHexCharactersAndAnOddLastDigit()
        {
            int discarded;
            byte[] bytes = Converter.GetBytes("0A-ff g1", out discarded);

            Assert.Equal(new byte[] { 0x0A, 0xFF }, bytes);
            // The '-', the space, the 'g' and the lone last '1' are dropped, four characters in
            // all.
            Assert.Equal(4, discarded);
            Assert.True(Converter.IsHexDigit('f'));
            Assert.False(Converter.IsHexDigit('g'));
        }

        [Fact]
        public void InputChecksAcceptAndRefuse()
        {
            InputValidator validator = new InputValidator();
            Assert.True(validator.IsNumeric("0123"));
            Assert.False(validator.IsNumeric("12a"));
            Assert.True(InputValidator.IsChar("Ali Bin"));
            // Spaces pass IsChar, but digits do not.
            Assert.False(InputValidator.IsChar("Ali1"));
            // Each single quote is doubled.
            Assert.Equal("O''Neil''s", InputValidator.MapQuery("O'Neil's"));
            Assert.Equal("", InputValidator.NoNullString(null));
            Assert.Equal("5", InputValidator.NoNullString(5));
            Assert.Equal(new DateTime(2026, 12, 14), InputValidator.ToDateTime("14-12-2026"));
        }

        [Fact]
        public void IsDateAcceptsItsFormatAndRefusesABadDate()
        {
            CommonBC bc = new CommonBC();
            Assert.True(bc.IsDate("14-12-2026"));
            Assert.True(bc.IsDate("2026/12/14", "yyyy/MM/dd"));
            // Without a format, the date must be day-month-year with dashes. An impossible day
            // such as 31 February is refused.
            Assert.False(bc.IsDate("2026-12-14"));
            Assert.False(bc.IsDate("31-02-2026", "dd-MM-yyyy"));
        }

        [Fact]
        public void RedirectScriptsCarryThePageAndCloseTheirStrings()
        {
            CommonBC bc = new CommonBC();
            // The exact script text is checked, including the space after <script>.
            Assert.Equal("<script> window.location.href = 'report.aspx';</script>", bc.getUrl("report.aspx"));
            Assert.Equal("<script>window.open('report.aspx','_blank');</script>", bc.getUrl("report.aspx", "_blank"));
            Assert.Matches("location\\.replace\\(\"http[^\"]*\"\\)</script>$", bc.getUrl());
        }
    }
}
