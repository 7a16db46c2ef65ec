/*
 * Pins down how SettingsReader turns loosely typed values from one shared dictionary into string,
 * string array, number, bool and enum results. Each reader takes the dictionary, a context string
 * and a key. Each reports a Value together with a State. The tests cover trimming, converting,
 * what defaults stand in for, when a missing or null entry is accepted, and which inputs set the
 * failure state.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DalvoVex.Tests
{
    public class SettingsReaderTests
    {
        /// <summary>
        /// State code that the result types report when a read is accepted.
        /// </summary>
        private const int Succeeded = 1;

        /// <summary>
        /// State code for a rejected read; a failed read can still carry a null Value, as the
        /// conversion tests check.
        /// </summary>
        private const int Failed = -1;

        /// <summary>
        /// Shared fixture where each key exercises one case; "nothing" is present but null, which
        /// the tests treat the same as an absent key.
        /// </summary>
        private static readonly Dictionary<string, object> Data = new Dictionary<string, object>
        {
            { "name", "  Ann  " },
            { "tags", new[] { "a", " b" } },
            { "list", "a, b,,c" },
            { "empty", new string[0] },
            { "count", 3.5 },
            { "big", 3000000000L },
            { "huge", 1e19 },
            { "price", "1.5" },
            { "text", "abc" },
            { "nested", new Dictionary<string, object>() },
            { "flag", "True " },
            { "day", "friDAY" },
            { "typed", DayOfWeek.Monday },
            { "number", "42" },
            { "nothing", null },
        };

        [Fact]
        public void StringReadersTrimTheText()
        {
            // The fourth argument is the default, and it is ignored because the key is present;
            // the padded "  Ann  " comes back trimmed.
            Assert.Equal("Ann", SettingsReader.GetString(Data, "d", "name", "x").Value);
            Assert.Equal("Ann", SettingsReader.GetRequiredString(Data, "d", "name", true).Value);
        }

        [Fact]
        public void StringArrayReadersTakeAnArrayAsItIs()
        {
            // Unlike single strings, array elements are not trimmed, so " b" keeps its leading
            // space.
            Assert.Equal(new[] { "a", " b" }, SettingsReader.GetStringArray(Data, "d", "tags", "x").Value);
            Assert.Equal(new[] { "a", " b" }, SettingsReader.GetRequiredStringArray(Data, "d", "tags").Value);
        }

        [Fact]
        public void NumberReadersConvert()
        {
            // The double 3.5 is rounded rather than truncated when read as an int, giving 4.
            Assert.Equal(4, SettingsReader.GetNullableInt(Data, "d", "count", true).Value);
            // 3000000000 is beyond int range but fits a long.
            Assert.Equal(3000000000L, SettingsReader.GetNullableLong(Data, "d", "big", true).Value);
            // Text is parsed for floats, so "1.5" gives 1.5f.
            Assert.Equal(1.5f, SettingsReader.GetNullableFloat(Data, "d", "price", true).Value);
        }

        [Fact]
        public void BoolReaderReadsTrueOrFalseText()
        {
            // The trailing space in "True " does not stop it parsing as true.
            NullableBoolResult result = SettingsReader.GetNullableBool(Data, "d", "flag", true);
            Assert.Equal(Succeeded, result.State);
            Assert.True(result.Value);
        }

        [Fact]
        public void EnumReaderTakesANameInAnyCaseOrAValueOfTheType()
        {
            // Enum names match regardless of case, so "friDAY" gives Friday.
            Assert.Equal(DayOfWeek.Friday, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "day", true).Value);
            Assert.Equal(DayOfWeek.Monday, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "typed", true).Value);
        }

        [Fact]
        public void MissingOrNullOptionalFieldTakesTheDefault()
        {
            // An absent key with a non-null default succeeds with that default.
            StringResult text = SettingsReader.GetString(Data, "d", "missing", "dflt");
            Assert.Equal(("dflt", Succeeded), (text.Value, text.State));
            Assert.Equal("dflt", SettingsReader.GetString(Data, "d", "nothing", "dflt").Value);
            // A default is not split on commas, unlike stored text, so "a,b" becomes one element.
            Assert.Equal(new[] { "a,b" }, SettingsReader.GetStringArray(Data, "d", "nothing", "a,b").Value);
            // With the last argument false, a missing key is accepted as null instead of failing.
            StringResult required = SettingsReader.GetRequiredString(Data, "d", "missing", false);
            Assert.Equal((null, Succeeded), (required.Value, required.State));
            NullableIntResult number = SettingsReader.GetNullableInt(Data, "d", "nothing", false);
            Assert.Equal((null, Succeeded), (number.Value, number.State));
            // The built-in enum default matches no member, so an optional enum still fails.
            Assert.Equal(Failed, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "missing", false).State);
            Assert.Equal(Failed, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "nothing", false).State);
        }

        [Fact]
        public void MissingOrNullRequiredFieldFails()
        {
            // A null default makes GetString behave as required, so a missing key fails.
            Assert.Equal(Failed, SettingsReader.GetString(Data, "d", "missing", null).State);
            Assert.Equal(Failed, SettingsReader.GetRequiredString(Data, "d", "nothing", true).State);
            Assert.Equal(Failed, SettingsReader.GetStringArray(Data, "d", "missing", null).State);
            Assert.Equal(Failed, SettingsReader.GetRequiredStringArray(Data, "d", "nothing").State);
            Assert.Equal(Failed, SettingsReader.GetNullableInt(Data, "d", "missing", true).State);
            Assert.Equal(Failed, SettingsReader.GetNullableLong(Data, "d", "nothing", true).State);
            Assert.Equal(Failed, SettingsReader.GetNullableFloat(Data, "d", "missing", true).State);
            Assert.Equal(Failed, SettingsReader.GetNullableBool(Data, "d", "nothing", true).State);
            Assert.Equal(Failed, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "missing", true).State);
            Assert.Equal(Failed, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "nothing", true).State);
        }

        [Fact]
        public void ValueThatDoesNotConvertFails()
        {
            // Text that is not an integer fails even though the double 3.5 converts, and no
            // partial value is kept.
            NullableIntResult format = SettingsReader.GetNullableInt(Data, "d", "price", true);
            Assert.Equal((null, Failed), (format.Value, format.State));
            Assert.Equal(Failed, SettingsReader.GetNullableInt(Data, "d", "nested", true).State);
            // 3000000000 overflows int, and the read fails rather than wrapping.
            Assert.Equal(Failed, SettingsReader.GetNullableInt(Data, "d", "big", true).State);
            // 1e19 exceeds the largest long (about 9.22e18).
            Assert.Equal(Failed, SettingsReader.GetNullableLong(Data, "d", "huge", true).State);
            Assert.Equal(Failed, SettingsReader.GetNullableFloat(Data, "d", "nested", true).State);
            Assert.Equal(Failed, SettingsReader.GetNullableBool(Data, "d", "text", true).State);
            Assert.Equal(Failed, SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "text", true).State);
        }

        [Fact]
        public void EmptyStringArrayFailsEvenWithADefault()
        {
            // The default only replaces a missing or null entry; a present but empty array is
            // rejected.
            Assert.Equal(Failed, SettingsReader.GetStringArray(Data, "d", "empty", "x").State);
            Assert.Equal(Failed, SettingsReader.GetRequiredStringArray(Data, "d", "empty").State);
        }

        [Fact]
        public void CommaTextSplitsAndTrimsKeepingEmptyPieces()
        {
            // "a, b,,c" is split on commas and each piece trimmed, while the empty piece between
            // the two commas is kept.
            Assert.Equal(new[] { "a", "b", "", "c" }, SettingsReader.GetStringArray(Data, "d", "list", "x").Value);
            Assert.Equal(new[] { "a", "b", "", "c" }, SettingsReader.GetRequiredStringArray(Data, "d", "list").Value);
        }

        [Fact]
        public void UndefinedEnumNumberFails()
        {
            // "42" matches no DayOfWeek member (defined values run 0 to 6), so numeric text
            // outside the defined values fails with a null Value.
            ObjectResult result = SettingsReader.GetEnum(Data, typeof(DayOfWeek), "d", "number", true);
            Assert.Equal((null, Failed), (result.Value, result.State));
        }
    }
}
