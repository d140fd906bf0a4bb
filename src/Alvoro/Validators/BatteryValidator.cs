/*
 * Checks a new battery in two stages. Text columns go through the base rules, and the numeric
 * values, kept in fields outside the rule collection, are checked only by the overridden
 * parameterless Validate once every text rule passes.
 */
namespace Alvoro.Validators
{
    /// <summary>
    /// Performs validation for adding a new battery
    /// </summary>
    public class BatteryValidator : ValidatorBase
    {
        /// <summary>
        /// Set only by the eight-argument constructor; the parameterless one leaves all four at
        /// zero.
        /// </summary>
        private readonly int _capacity;
        private readonly short _cells;
        private readonly int _maxChargeRate;
        private readonly int _maxDischargeRate;

        public BatteryValidator(string ownerId,
                                string description,
                                string manufacturer,
                                string batteryModel,
                                short cells,
                                int capacity,
                                int maxChargeRate,
                                int maxDischargeRate)
        {
            _cells = cells;
            _capacity = capacity;
            _maxChargeRate = maxChargeRate;
            _maxDischargeRate = maxDischargeRate;

            AddValidations();
            SetValidationValue("OwnerId", ownerId);
            SetValidationValue("Description", description);
            SetValidationValue("Manufacturer", manufacturer);
            SetValidationValue("BatteryModel", batteryModel);
        }

        public BatteryValidator()

        {
            AddValidations();
        }

        /// <summary>
        /// Returns the first failing message. With the parameterless constructor no text values are
        /// set, so the base check passes and a cell count of zero yields "Cells must be at least
        /// 1". The Validate overloads taking a column name bypass these numeric checks.
        /// </summary>
        public override string Validate()
        {
            string error = base.Validate();
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }
            if (_cells <= 0)
            {
                return "Cells must be at least 1";
            }
            // A capacity of 99 fails and 100 passes.
            if (_capacity < 100)
            {
                return "Capacity must be at least 100 mAh";
            }
            if (_maxChargeRate <= 0)
            {
                return "Maximum charge rate may not be less than or equal to 0 C";
            }
            if (_maxDischargeRate <= 0)
            {
                return "Maximum discharge rate may not be less than or equal to 0 C";
            }
            return string.Empty;
        }

        public void AddValidations()
        {
            AddValidation("OwnerId", mayBeEmpty: false, minimumLength: null, checkForProfaneWord: false, invalidCharacters: null);
            // Omitted arguments take the base defaults: a minimum of three characters, a profanity
            // check and the default invalid-character set.
            AddValidation("Description", mayBeEmpty: false);
            AddValidation("Manufacturer", mayBeEmpty: true);
            AddValidation("BatteryModel", mayBeEmpty: true);
        }
    }
}
