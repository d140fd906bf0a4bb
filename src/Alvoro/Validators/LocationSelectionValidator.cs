/*
 * Checks a new location's owner, description and coordinate texts through registered base rules,
 * storing the constructor's values on them for the inherited Validate.
 */
namespace Alvoro.Validators
{
    /// <summary>
    /// Performs validation for adding a new location
    /// </summary>
    public class LocationSelectionValidator : ValidatorBase
    {
        public LocationSelectionValidator(string ownerId,
                                      string description,
                                      string latitude,
                                      string longitude)
        {
            AddValidations();
            SetValidationValue("OwnerId", ownerId);
            SetValidationValue("Description", description);
            SetValidationValue("Latitude", latitude);
            SetValidationValue("Longitude", longitude);
        }

        public LocationSelectionValidator()

        {
            AddValidations();
        }

        public void AddValidations()
        {
            AddValidation("OwnerId", mayBeEmpty: false, minimumLength: null, checkForProfaneWord: false, invalidCharacters: null);
            // Description also takes the default three-character minimum.
            AddValidation("Description", mayBeEmpty: false, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?/");
            // Without a minimumLength argument the default of three applies. Coordinates are
            // checked only as text, so "-33.9" passes while "+33.9" fails on the plus sign.
            AddValidation("Latitude", mayBeEmpty: false, checkForProfaneWord: false, invalidCharacters: @"~`!@$%^&*=()_+{};,'|<>?/");
            AddValidation("Longitude", mayBeEmpty: false, checkForProfaneWord: false, invalidCharacters: @"~`!@$%^&*=()_+{};,'|<>?/");
        }
    }
}
