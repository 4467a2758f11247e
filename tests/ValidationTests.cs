/*
 * Checks the validators on plain strings, without running any frames.
 */
using Example;
using NorveZo.UI.Validation;
using Xunit;

namespace Tests
{
    /// <summary>The validators.</summary>
    public class ValidationTests
    {
        [Fact]
        public void LicenseValidator_wants_the_words_and_letters_it_is_set_to()
        {
            // Words 4 and Letters 5 mean four dash-separated groups of five letters. Empty groups
            // fail, and so does a last group of only four letters.
            var validator = new LicenseValidator { Words = 4, Letters = 5 };
            Assert.True(validator.Validate("ABCDE-FGHIJ-KLMNO-PQRST"));
            Assert.False(validator.Validate("ABCDE--"));
            Assert.False(validator.Validate("ABCDE-FGHIJ-KLMNO-PQRS"));
        }

        [Fact]
        public void RegexValidator_and_LengthValidator()
        {
            // Scene.With sets the private _condition field, which Condition then returns.
            var regex = Scene.With(new RegexValidator { RegexMatch = "^[A-Z]*$" }, "_condition", "Term");
            Assert.True(regex.Validate("ABC"));
            Assert.False(regex.Validate("abc"));
            Assert.Equal("Term", regex.Condition);
            // With Length 5, a six-letter text passes and a four-letter one fails.
            var length = new LengthValidator { Length = 5 };
            Assert.True(length.Validate("ABCDEF"));
            Assert.False(length.Validate("ABCD"));
        }
    }
}
