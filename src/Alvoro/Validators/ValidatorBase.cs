/*
 * Keeps an ordered list of column rules. AddValidation appends one, SetValidationValue stores a
 * text value on the first rule with that name, and the Validate overloads check stored or given
 * values, returning the first error message or an empty string when all pass. Rules with no stored
 * string value are skipped, so a required column that was never set passes.
 */
using Alvoro.Helpers;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvoro.Validators
{
    public class ValidatorBase : IValidatorBase
    {
        /// <summary>
        /// This list is public and GetValidations returns it as-is, so callers share and can change
        /// the same list.
        /// </summary>
        public readonly Collection<ValidatorDescriptor> Validations = new Collection<ValidatorDescriptor>();

        /// <summary>
        /// Registers a validation rule for a column
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="mayBeEmpty"></param>
        /// <param name="minimumLength"></param>
        /// <param name="checkForProfaneWord"></param>
        /// <param name="invalidCharacters"></param>
        public void AddValidation(string columnName,
                          bool mayBeEmpty = true,
                          int? minimumLength = 3,
                          bool checkForProfaneWord = true,
                          string invalidCharacters = @"~`!@$%^&*={};,'|<>?")
        {
            // Duplicate column names are not rejected; lookups by name use only the first.
            ValidatorDescriptor entry = new ValidatorDescriptor
            {
                ColumnName = columnName,
                MayBeEmpty = mayBeEmpty,
                MinimumLength = minimumLength,
                CheckForProfaneWord = checkForProfaneWord,
                InvalidCharacters = invalidCharacters,
            };

            Validations.Add(entry);
        }

        public Collection<ValidatorDescriptor> GetValidations()
        {
            return Validations;
        }

        public ValidatorDescriptor SetValidationValue(string columnName,
                                                string textValue)
        {
            ValidatorDescriptor descriptor = Validations.FirstOrDefault(x => x.ColumnName == columnName);
            if (descriptor == null)
            {
                // A null return tells the caller the column is unknown, and the value is not
                // stored.
                return null;
            }
            descriptor.ColumnValue = textValue;
            return descriptor;
        }

        public virtual string Validate()
        {
            // Select is lazy, so checking stops at the first rule that returns an error. When no
            // rule fails, FirstOrDefault gives null, which becomes an empty string.
            return Validations.Select(Validate).FirstOrDefault(error => !string.IsNullOrEmpty(error)) ??
                   string.Empty;
        }

        public string Validate(string columnName)
        {
            ValidatorDescriptor descriptor = Validations.FirstOrDefault(x => x.ColumnName == columnName);
            if (descriptor == null)
            {
                return "Invalid column name : " + columnName;
            }
            return Validate(descriptor);
        }

        public string Validate(string columnName,
                               string textValue)
        {
            // The value stays on the rule afterwards, so a later parameterless Validate checks it
            // too.
            ValidatorDescriptor entry = SetValidationValue(columnName, textValue);
            if (entry == null)
            {
                return "Invalid column name : " + columnName;
            }

            return Validate(entry);
        }

        public string Validate(ValidatorDescriptor descriptor)
        {
            // Only a string value is checked; null or any other type returns an empty string.
            return descriptor.ColumnValue is string value ?
                    Validate(descriptor, value) : string.Empty;
        }

        public string Validate(ValidatorDescriptor descriptor,
                               string columnValue)
        {
            // Checks run in a fixed order: required, empty, length, profanity, then characters.
            // For example, a required column given "" fails here, while an optional one passes at
            // the next test before any length rule.
            if (!descriptor.MayBeEmpty &&
                string.IsNullOrEmpty(columnValue))
            {
                return descriptor.ColumnName + " may not be empty";
            }
            if (string.IsNullOrEmpty(columnValue))
            {
                return string.Empty;
            }
            if (descriptor.MinimumLength != null &&
                columnValue.Length < descriptor.MinimumLength.Value)
            {
                return descriptor.ColumnName + " Not long enough";
            }
            if (descriptor.CheckForProfaneWord)
            {
                if (ProfanityHelper.ContainsProfaneWord(columnValue))
                {
                    return descriptor.ColumnName + " Contains profanity";
                }
            }
            if (!string.IsNullOrEmpty(descriptor.InvalidCharacters))
            {
                // Any single character of the set found anywhere in the value fails it; with the
                // default set, "a;b" fails on the semicolon.
                if (descriptor.InvalidCharacters.Cast<char>().Any(invalidCharacter => columnValue.Contains(invalidCharacter.ToString())))
                {
                    return descriptor.ColumnName + " Contains invalid characters";
                }
            }
            return string.Empty;
        }
    }
}
