/*
 * xUnit examples that pin down Formatter's behavior: splitting and reordering person names,
 * reading compact time strings, formatting dates, and a keyed round trip between display text and
 * its transformed form.
 */
using System;
using Xunit;

namespace ValdaRix.Utilities
{
    public class FormatterTests
    {
        /// <summary>
        /// Without a separator the whole string serves as both parts; a comma split keeps the
        /// leading space on the first name, and a space split takes the last word as the last name.
        /// </summary>
        [Theory]
        [InlineData("Smith^John", "Smith", "John")]
        [InlineData("Smith=John", "Smith", "John")]
        [InlineData("Smith, John", "Smith", " John")]
        [InlineData("John Smith", "Smith", "John")]
        [InlineData("Smith", "Smith", "Smith")]
        [InlineData("", "", "")]
        public void ExtractsLastAndFirstName(string name, string last, string first)
        {
            Assert.Equal(last, Formatter.ExtractLastName(name));
            Assert.Equal(first, Formatter.ExtractFirstName(name));
        }

        /// <summary>
        /// Caret parts read as last, first, middle, prefix, suffix; empty parts drop out, six or
        /// more parts come back unchanged, and null stays null.
        /// </summary>
        [Theory]
        [InlineData("Smith^John^A^Dr^Jr", true, "Smith, Dr John A Jr")]
        [InlineData("Smith^John^A^Dr^Jr", false, "Dr John A Smith Jr")]
        [InlineData("Smith^John^^", true, "Smith, John")]
        [InlineData("A^B^C^D^E^F", true, "A^B^C^D^E^F")]
        [InlineData("Smith, John", false, "John Smith")]
        [InlineData(null, true, null)]
        [InlineData("", true, "")]
        public void ShowsPersonNameForDisplay(string name, bool lastNameFirst, string expected)
        {
            Assert.Equal(expected, Formatter.PersonNameForDisplay(name, lastNameFirst));
        }

        /// <summary>
        /// Digits pair up as hours, minutes and seconds, with any fraction dropped; odd lengths
        /// such as 143 or out-of-range minutes such as 61 give midnight.
        /// </summary>
        [Theory]
        [InlineData("14", "14:00:00")]
        [InlineData("1430", "14:30:00")]
        [InlineData("143015", "14:30:15")]
        [InlineData("143015.5", "14:30:15")]
        [InlineData("143015.12", "14:30:15")]
        [InlineData("12:30:45", "12:30:45")]
        [InlineData("143", "00:00:00")]
        [InlineData("2561", "00:00:00")]
        [InlineData(null, "")]
        [InlineData("", "")]
        public void ShowsDicomTime(string time, string expected)
        {
            Assert.Equal(expected, Formatter.DisplayTime(time));
        }

        [Fact]
        public void ShowsDate()
        {
            Assert.Equal("2024-03-07", Formatter.DisplayDate(new DateTime(2024, 3, 7)));
        }

        [Fact]
        public void EncryptsToKnownValueAndBack()
        {
            string transformed = Formatter.DisplayToTransform("hello", "key");

            Assert.Equal("2b9IcwI9tm3BrZmEGG+xqQ==", transformed);
            Assert.Equal("hello", Formatter.TransformToDisplay(transformed, "key"));
        }

        /// <summary>
        /// A short key must act as if space-padded to 16 characters and a long one as if cut to its
        /// first 32.
        /// </summary>
        [Theory]
        [InlineData("key", "key             ")]
        [InlineData("0123456789abcdef0123456789ABCDEF-and-more", "0123456789abcdef0123456789ABCDEF")]
        public void DecryptsTextLongerThanOneBlockWhole(string key, string fittedKey)
        {
            string text = "The quick brown fox jumps over the lazy dog";
            string transformed = Formatter.DisplayToTransform(text, key);

            Assert.Equal(Formatter.DisplayToTransform(text, fittedKey), transformed);
            Assert.Equal(text, Formatter.TransformToDisplay(transformed, key));
        }

        /// <summary>
        /// A wrong key or unreadable input returns the input unchanged rather than throwing.
        /// </summary>
        [Fact]
        public void GivesBackInputThatCannotBeDecrypted()
        {
            string transformed = Formatter.DisplayToTransform("hello", "key");

            Assert.Equal(transformed, Formatter.TransformToDisplay(transformed, "other key"));
            Assert.Equal("not base64!", Formatter.TransformToDisplay("not base64!", "key"));
        }
    }
}
