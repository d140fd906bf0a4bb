/*
 * Checks the fields of a new aircraft flight: it registers one rule per column with the base
 * validator, and the four-argument constructor stores each value against its rule so the inherited
 * Validate checks them in registration order.
 */
namespace Alvoro.Validators
{
    /// <summary>
    /// Performs validation for adding a new aircraft flight
    /// </summary>
    public class AircraftFlightValidator : ValidatorBase
    {
        public AircraftFlightValidator(string ownerId,
                                       string description,
                                       string aircraftId,
                                       string location)
        {
            // Rules must be registered first, because storing a value for an unregistered column
            // finds no rule and drops it.
            AddValidations();
            SetValidationValue("OwnerId", ownerId);
            SetValidationValue("Description", description);
            SetValidationValue("AircraftId", aircraftId);
            SetValidationValue("Location", location);
        }

        public AircraftFlightValidator()

        {
            AddValidations();
        }

        public void AddValidations()
        {
            AddValidation("OwnerId", mayBeEmpty: false, minimumLength: null, checkForProfaneWord: false, invalidCharacters: null);
            AddValidation("Description", mayBeEmpty: true, minimumLength: null, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?");
            AddValidation("AircraftId", mayBeEmpty: false, minimumLength: null, checkForProfaneWord: false, invalidCharacters: null);
            // Location is required and needs at least three characters, so "AB" fails as too
            // short.
            AddValidation("Location", mayBeEmpty: false, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?", minimumLength: 3);
        }
    }
}
