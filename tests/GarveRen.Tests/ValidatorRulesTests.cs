/*
 * Calls the validators and ProfanityHelper directly, with no platform started. Validate() returns
 * an empty string when every field passes; otherwise it returns the field name followed by the
 * rule that field broke.
 */
using Alvoro.Helpers;
using Alvoro.Validators;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The validators and the profanity check that every save goes through.
    /// </summary>
    public class ValidatorRulesTests
    {
        [Theory]
        [InlineData("Mavic Pro", "")]
        [InlineData("Ma", "Description Not long enough")]
        [InlineData("", "Description may not be empty")]
        [InlineData("Mavic; Pro", "Description Contains invalid characters")]
        [InlineData("Bloody drone", "Description Contains profanity")]
        public void AircraftDescriptionRules(string description, string expected)
        {
            // Only the description is given; the nulls leave the optional fields out of the check.
            var validator = new AircraftValidator("owner", description, null, null, null, null, null, null);

            Assert.Equal(expected, validator.Validate());
        }

        [Fact]
        public void AircraftOptionalFieldIsCheckedOnlyOnceFilled()
        {
            // An empty optional field passes like a missing one, while a two-character value fails
            // the same length rule as a short description.
            Assert.Equal(string.Empty, new AircraftValidator("owner", "Mavic", "", null, null, null, null, null).Validate());
            Assert.Equal("EngineSerialNumber Not long enough", new AircraftValidator("owner", "Mavic", "E1", null, null, null, null, null).Validate());
        }

        [Fact]
        public void UnknownColumnIsReported()
        {
            // This overload looks the field up by name and returns a message for an unknown name
            // instead of throwing.
            Assert.Equal("Invalid column name : Wings", new AircraftValidator().Validate("Wings", "x"));
        }

        [Theory]
        [InlineData("Classic", true)]
        [InlineData("a nice day", false)]
        [InlineData("", false)]
        public void ProfanityIsASubstringMatch(string text, bool expected)
        {
            // A profane word inside a longer, harmless word still counts as a match; an empty
            // string never matches.
            Assert.Equal(expected, ProfanityHelper.ContainsProfaneWord(text));
        }
    }
}
