/*
 * Supplies fixed English text for the app: validation messages, yes/no and true/false words, and
 * for each weather safety index a display title, a why text and usually a how text that states
 * banded percentages. Every member is a compile-time constant, so its value is copied into calling
 * code at build time, and changing it means rebuilding callers in other assemblies. The how texts
 * describe scoring rules in words only, and nothing here links them to the code that scores the
 * indexes, so the two must be kept in step by hand.
 */
namespace Alvoro.TextMessageConstants
{
    public static class CommonTextConstants
    {
        public const string Confirmation = "Confirmation";

        /// <summary>
        /// Together with ContainsProfanity, NotLongEnough and MayNotBeEmpty, this gives one message
        /// for each check that IValidatorBase.AddValidation can register.
        /// </summary>
        public const string ContainsInvalidCharacters = "Contains invalid characters";

        public const string ContainsProfanity = "Contains profanity";

        public const string DoNotUseInitialForFirstName = "Do not use your initial as first name - please specify your first name in full";

        public const string DoNotUseInitialForLastName = "Do not use your initial as last name - please specify your last name in full";

        public const string EmailAddressContainsProfanity = "Email address contains profanity";

        /// <summary>
        /// A square-bracketed tag, in the same bracket style that FirstAndLastNameMustBeDifferent
        /// uses for its [Full Names] prefix.
        /// </summary>
        public const string ErrorBracketed = "[ERROR]";

        /// <summary>
        /// Capitalised like the output of bool.ToString(), so comparing it with false.ToString()
        /// matches without case folding; True below follows the same pattern.
        /// </summary>
        public const string False = "False";

        public const string FirstAndLastNameMustBeDifferent = "[Full Names] : First name and last name must be different";

        public const string InvalidCharacterInUserName = "Invalid character in user name";

        public const string InvalidColumnName = "Invalid column name";

        public const string InvalidEmailAddress = "Invalid email address";

        public const string InvalidUserName = "Invalid username";

        /// <summary>
        /// Starts in lower case and has no subject, so on its own it reads as a fragment; prefixed
        /// with a field name, it becomes for example "Username may not be empty".
        /// </summary>
        public const string MayNotBeEmpty = "may not be empty";

        public const string No = "No";

        public const string NotLongEnough = "Not long enough";

        /// <summary>
        /// An upper-case literal marker; it is an ordinary string, not a null reference.
        /// </summary>
        public const string Null = "NULL";

        public const string OnlyFirstAndLastNameMustBeSpecified = "Only first name and last name must be specified";

        /// <summary>
        /// A set of forbidden characters rather than a message, and as a string it fits the
        /// invalidCharacters argument of IValidatorBase.AddValidation. Hash, round and square
        /// brackets, hyphen, dot, underscore, colon, slashes and the double quote are not in it.
        /// </summary>
        public const string StandardIllegalCharacters = "~`!@$%^&*={};,'|<>?";

        public const string True = "True";

        public const string Unknown = "Unknown";

        public const string UserNameContainsProfanity = "Username contains profanity";

        public const string UserNameMustContainFirstAndLastNames = "Username must contain first and last names - do not use a pseudonym";

        /// <summary>
        /// Each safety index has an upper-case title, followed by a why text that explains the risk
        /// and, where present, a how text that states the scoring bands.
        /// </summary>
        public const string DewPointSafetyIndexHelpTitle = "DEW-POINT SAFETY INDEX";

        public const string DewPointSafetyIndexHelpWhy = "The dew-point is an important safety consideration before flying, because it can adversely affect the on-board electronics of your aircraft and/or transmitter. Dew-point is defined as the temperature to which air must be cooled to become saturated with water vapor. When further cooled, the airborne water vapor will condense to form liquid water (dew). Flying when the ambient air-temperature is close to the dew-point temperature, could mean your aircraft will accumulate moisture on its surfaces, and more importantly, may accumulate moisture internally on its electronics which could disable your aircraft whilst flying, or cause it to lose contact with your transmitter. Consider also that the ambient air-temperature reduces with altitude, and will get closer to the dew-point temperature as altitude increases, and the ambient air-temperatures at altitude are not the same as may be experienced at ground level.";

        /// <summary>
        /// Worked from the text, with a SAFE differential of 5 and a MIN of 2: a gap of 6 gives
        /// 100%, a gap of 3 gives 80% and a gap of 1 gives 0%. The wording does not place a gap
        /// that falls exactly on a setting.
        /// </summary>
        public const string DewPointSafetyIndexHelpHow = "The dew-point safety index is based on the differential between the ambient air-temperature and the dew-point temperature, expressed as a %. Above the SAFE DIFFERENTIAL setting, results in an index of 100%. Below the MIN DIFFERENTIAL setting, results in an index of 0%. A differential between the SAFE DIFFERENTIAL setting and the MIN DIFFERENTIAL setting results in an index of 80%.";

        public const string PrecipitationProbabilitySafetyIndexHelpTitle = "PRECIP. PROB. SAFETY INDEX";

        public const string PrecipitationProbabilitySafetyIndexHelpWhy = "The probability of precipitation is an important safety consideration before flying, because should precipitation occur during flight, it will affect your visibility of the aircraft and also could cause the internal electronics of your aircraft to malfunction causing your aircraft to crash.";

        /// <summary>
        /// Worked from the text, with SAFE 20 and MAX 60: a probability of 10 gives 100%, 40 gives
        /// 95% and 70 gives 0%. Here higher inputs are worse, the reverse of dew-point and
        /// visibility.
        /// </summary>
        public const string PrecipitationProbabilitySafetyIndexHelpHow = "The precipitation probability safety index is based on how the precipitation probability compares to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.";

        public const string SunSafetyIndexHelpTitle = "SUN SAFETY INDEX";

        public const string SunSafetyIndexHelpWhy = "Ensuring there is enough day-light before flying is an important safety consideration, since it is generally against the regulations to fly at night, before sunrise or after sunset.";

        /// <summary>
        /// Unlike the indexes tied to settings, this text fixes its own thresholds at 10 and 20
        /// minutes before sunset. For example, 25 minutes left gives 100%, 15 gives 95% and 5 gives
        /// 0%.
        /// </summary>
        public const string SunSafetyIndexHelpHow = "The sun safety index is based on if there is enough day-light left to fly or not, expressed as a %. If there is less than 10 minutes left before sunset, results in an index of 0%. If there is less than 20 minutes left before sunset, results in an index of 95%. If there is enough day-light left to fly, results in an index of 100%.";

        public const string TemperatureSafetyIndexHelpTitle = "TEMPERATURE SAFETY INDEX";

        public const string TemperatureSafetyIndexHelpWhy = "The ambient air temperature is an important safety consideration before flying, because the internal electronics to your aircraft will typically have a maximum and minimum temperature at which they can be safely operated - manufacturers of the electronics internal to your aircraft usually state their operating temperature limits. It can be unsafe to fly your aircraft outside these temperature limits. Consider also that ambient air-temperature reduces with altitude, and will not be the same as what you experience at ground level.";

        /// <summary>
        /// As worded, this index never drops to 0%: a reading outside MIN to MAX, such as -5 with
        /// MIN 0 and MAX 40, still gives 95%.
        /// </summary>
        public const string TemperatureSafetyIndexHelpHow = "The temperature safety index depends on if the temperature falls within the MIN and MAX settings, expressed as a %. Below the MIN or above the MAX setting results in an index of 95%. Between the MIN and MAX settings results in an index of 100%.";

        public const string UvIndexSafetyIndexHelpTitle = "ULTA-VIOLET SAFETY INDEX";

        public const string UvIndexSafetyIndexHelpWhy = "Ultra-violet light can be a danger to your health and is an important safety consideration when you are standing outside in control of your aircraft, even if there is cloud cover.";

        /// <summary>
        /// This text also uses fixed thresholds rather than settings: UV 2 gives 100%, UV 4 gives
        /// 95% and UV 7 gives 0%. A UV of exactly 6 falls in the "between 3 and 6" band as worded.
        /// </summary>
        public const string UvIndexSafetyIndexHelpHow = "The ultra-violet safety index is based on the potential danger to your health, expressed as a %. A UV index of less than 3 results in a safety index of 100%. A UV index of between 3 and 6 results in a safety index of 95%. A UV index higher than 6 results in a safety index of 0%.";

        public const string VisibilitySafetyIndexHelpTitle = "VISIBILITY SAFETY INDEX";

        public const string VisibilitySafetyIndexHelpWhy = "Visibility is an important safety consideration before flying, because it can adversely affect how you see your aircraft during flight, causing you to possibly lose sight of it and there-after lose control and possibly causing your aircraft to crash.";

        /// <summary>
        /// Higher is safer here, as with dew-point. With SAFE 5 and MIN 1, a reading of 3 gives
        /// 90%, below the 95% middle band that precipitation, sun, UV and wind use.
        /// </summary>
        public const string VisibilitySafetyIndexHelpHow = "The visibility safety index is based on if you will be able to see your aircaft at a distance during flight or not, expressed as a %. Above the SAFE setting, results in an index of 100%. Below the MIN setting, results in an index of 0%. Between the SAFE setting and the MIN setting results in an index of 90%.";

        public const string WindGustSafetyIndexHelpTitle = "WIND-GUST SAFETY INDEX";

        public const string WindGustSafetyIndexHelpWhy = "The way the wind is gusting (varying) from the wind-speed is an important safety consideration before flying, because the greater the gusts (and momentary variance from the wind-speed), the more skill will be required in piloting your aircraft, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the gust differential, automated stability augmentation systems may also struggle to keep your aircraft stable during flight. Wind gusts are also a form of wind-shear.";

        public const string WindSafetyIndexHelpTitle = "WIND SAFETY INDEX";

        public const string WindSafetyIndexHelpWhy = "How much the wind is blowing is an important safety consideration before flying, because depending on your piloting skill, higher wind-speeds may be difficult to contend with to maintain your aircraft's stability during flight, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the wind-speed, automated stability augmentation systems may also struggle to keep your aircraft stable during flight.";

        /// <summary>
        /// Same shape as precipitation: with SAFE 20 and MAX 40, a speed of 10 gives 100%, 30 gives
        /// 95% and 50 gives 0%.
        /// </summary>
        public const string WindSafetyIndexHelpHow = "The wind safety index is based on the wind speed in comparison to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.";

        /// <summary>
        /// The reset prompts are yes/no questions that fit the Yes and No constants, one for each
        /// index with adjustable settings. Sun and UV have none, in line with their fixed
        /// thresholds.
        /// </summary>
        public const string WouldYouLikeToResetDewPointSafetySettingsToDefault = "Would you like to reset the dew-point safety index settings to the default settings?";

        public const string WouldYouLikeToResetPrecipitationProbabilitySafetySettingsToDefault = "Would you like to reset the precipitation probability safety index settings to the default settings?";

        public const string WouldYouLikeToResetTemperatureSafetySettingsToDefault = "Would you like to reset the safety index temperatures to the default settings?";

        public const string WouldYouLikeToResetVisibilitySafetySettingsToDefault = "Would you like to reset the visibility safety index settings to the default settings?";

        public const string WouldYouLikeToResetWindSafetySettingsToDefault = "Would you like to reset the wind safety index speeds to the default settings?";

        public const string WouldYouLikeToResetWindGustSafetySettingsToDefault = "Would you like to reset the wind-gust safety index percentages to the default settings?";

        public const string Yes = "Yes";
    }
}
