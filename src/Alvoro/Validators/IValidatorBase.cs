/*
 * Registers per-column text rules and then validates values against them, returning each result as
 * a string. AddValidation sets the emptiness, minimum-length, profanity and invalid-character
 * checks, and the nullable int lets a rule carry no length at all. SetValidationValue returns a
 * ValidatorDescriptor, which the descriptor overloads of Validate accept.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Alvoro.Validators
{
    public interface IValidatorBase
    {
        #region Methods

        void AddValidation(string columnName, bool mayBeEmpty, int? minimumLength, bool checkForProfaneWord, string invalidCharacters);

        ValidatorDescriptor SetValidationValue(string columnName, string textValue);

        string Validate();

        string Validate(string columnName);

        string Validate(string columnName, string textValue);

        string Validate(ValidatorDescriptor descriptor);

        string Validate(ValidatorDescriptor descriptor, string columnValue);

        Collection<ValidatorDescriptor> GetValidations();

        #endregion Methods
    }
}
