/*
 * Checks the fields of a new aircraft with one registered rule per column. The eight-argument
 * constructor stores the given values, and the inherited Validate reports the first failing rule
 * in registration order, so a Description error is returned before any OwnerId error even though
 * OwnerId is the first parameter.
 */
namespace Alvoro.Validators
{
    /// <summary>
    /// Performs validation for adding a new aircraft
    /// </summary>
    public class AircraftValidator : ValidatorBase
    {
        public AircraftValidator(string ownerId,
                                      string description,
                                      string engineSerialNumber,
                                      string airframeSerialNumber,
                                      string registrationNumber,
                                      string uniqueIdentifier,
                                      string manufacturer,
                                      string model)
        {
            // Registration must come first because each value is stored on an existing rule and is
            // dropped when none matches.
            AddValidations();
            SetValidationValue("Description", description);
            SetValidationValue("EngineSerialNumber", engineSerialNumber);
            SetValidationValue("AirframeSerialNumber", airframeSerialNumber);
            SetValidationValue("RegistrationNumber", registrationNumber);
            SetValidationValue("UniqueIdentifier", uniqueIdentifier);
            SetValidationValue("Manufacturer", manufacturer);
            SetValidationValue("Model", model);
            SetValidationValue("OwnerId", ownerId);
        }

        public AircraftValidator()

        {
            AddValidations();
        }

        /// <summary>
        /// Each call appends rules, so a second call adds duplicates; name lookups then reach only
        /// the first copy, and the later copies keep no value and pass.
        /// </summary>
        public void AddValidations()
        {
            AddValidation("Description", mayBeEmpty: false, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            // Optional fields skip every other check when empty, but a non-empty value still needs
            // three characters, so "A1" fails.
            AddValidation("EngineSerialNumber", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("AirframeSerialNumber", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("RegistrationNumber", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("UniqueIdentifier", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("Manufacturer", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("Model", mayBeEmpty: true, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            // An empty invalid-character set skips the character check, the same as null.
            AddValidation("OwnerId", mayBeEmpty: false, minimumLength: null, checkForProfaneWord: false, invalidCharacters: string.Empty);
        }
    }
}
