/*
 * Checks a user's profile fields through registered base rules, plus separate username and email
 * checks that do not use the rule collection. Each check stops at its first failure and returns
 * that message, or an empty string when everything passes.
 */
using Alvoro.Helpers;
using System;
using System.Linq;

namespace Alvoro.Validators
{
    /// <summary>
    /// Performs validation for a user's profile details
    /// </summary>
    public class LoginUserValidator : ValidatorBase
    {
        public LoginUserValidator(string socialSecurityNumber,
                                      string contactNumber,
                                      string mobileNumber,
                                      string physicalAddress,
                                      string physicalAddressPostalCode,
                                      string postalAddress,
                                      string postalAddressPostalCode
                                      )
        {
            // A Description rule is registered, but the constructor never sets its value. It stays
            // null and passes unless a value is given through Validate with a column name and
            // text.
            AddValidations();
            SetValidationValue("SocialSecurityNumber", socialSecurityNumber);
            SetValidationValue("ContactNumber", contactNumber);
            SetValidationValue("MobileNumber", mobileNumber);
            SetValidationValue("PhysicalAddress", physicalAddress);
            SetValidationValue("PhysicalAddressPostalCode", physicalAddressPostalCode);
            SetValidationValue("PostalAddress", postalAddress);
            SetValidationValue("PostalAddressPostalCode", postalAddressPostalCode);
        }

        public LoginUserValidator()

        {
            AddValidations();
        }

        public void AddValidations()
        {
            AddValidation("Description", mayBeEmpty: false, minimumLength: 3, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?/");
            AddValidation("SocialSecurityNumber", mayBeEmpty: true, minimumLength: 7, checkForProfaneWord: true, invalidCharacters: @"~`!@$%^&*={};,'|<>?/");
            // Phone numbers may contain spaces, hyphens and parentheses, but a plus sign, dot or
            // comma makes them fail.
            AddValidation("ContactNumber", minimumLength: 5, mayBeEmpty: true, checkForProfaneWord: true, invalidCharacters: @"~`!@#$%^&*+={}:;'|<,.>?/");
            AddValidation("MobileNumber", minimumLength: 5, mayBeEmpty: true, checkForProfaneWord: true, invalidCharacters: @"~`!@#$%^&*+={}:;'|<,.>?/");
            // Addresses need twenty characters and, unlike the other sets here, allow commas.
            AddValidation("PhysicalAddress", mayBeEmpty: true, checkForProfaneWord: true, minimumLength: 20, invalidCharacters: @"~`!@$%^&*={};'|<>?/");
            AddValidation("PhysicalAddressPostalCode", mayBeEmpty: true, checkForProfaneWord: true, minimumLength: 3, invalidCharacters: @"~`!@$%^&*={};,'|<>?/");
            AddValidation("PostalAddress", mayBeEmpty: true, checkForProfaneWord: true, minimumLength: 20, invalidCharacters: @"~`!@$%^&*={};'|<>?/");
            AddValidation("PostalAddressPostalCode", mayBeEmpty: true, checkForProfaneWord: true, minimumLength: 3, invalidCharacters: @"~`!@$%^&*={};,'|<>?/");
        }

        public string ValidateEmail(string email)
        {
            // StringHelper's check runs first; profanity is checked only for an address that
            // passes it.
            if (!StringHelper.IsValidEmailAddress(email))
            {
                return "Invalid email address";
            }
            if (ProfanityHelper.ContainsProfaneWord(email))
            {
                return "Email address contains profanity";
            }
            return string.Empty;
        }

        public string ValidateUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return "Invalid username";
            }
            if (ProfanityHelper.ContainsProfaneWord(userName))
            {
                return "Username contains profanity";
            }
            // Names are trimmed, uppercased and split on single spaces, so "John Smith" gives two
            // parts and "john JOHN" is caught below as identical names.
            string[] x = userName.Trim().ToUpperInvariant().Split(' ');
            if (x.Length < 2)
            {
                return "Username must contain first and last names - do not use a pseudonym";
            }

            //Determine if First or Last name is an initial
            if (x[0].Length == 1)
            {
                { return "Do not use your initial as first name - please specify your first name in full"; }
            }
            if (x[1].Length == 1)
            {
                { return "Do not use your initial as last name - please specify your last name in full"; }
            }
            // Initials are tested before the part count, so "A B C" reports the first-name
            // initial. A double space, as in "John  Smith", splits into three parts with an empty
            // middle one; that part passes the initial test and fails here.
            if (x.Length > 2)
            {
                return "Only first name and last name must be specified";
            }
            if ((x.Length == 2) && (x[0] == x[1]))
            {
                return "[Full Names] : First name and last name must be different";
            }

            //Do not allow invalid characters in name
            string invalidCharacters = "1234567890~`!@#$%^&*()_+={}[]:;'|<,.>?/";
            // The character test runs on the untrimmed original text and rejects digits, so
            // "O'Brien Smith" fails on the apostrophe while hyphens pass.
            if (invalidCharacters.Cast<char>().Any(character => userName.Contains(character.ToString())))
            {
                return "Invalid character in user name";
            }

            return string.Empty;
        }

        public string ValidateUserNameAndEmail(string userName, string email)
        {
            string userNameValidationResult = ValidateUserName(userName);
            if (!string.IsNullOrEmpty(userNameValidationResult))
            {
                // Only the username result is returned when both inputs are invalid, and each
                // message gets an "[ERROR] " prefix.
                return "[ERROR] " + userNameValidationResult;
            }
            string emailValidationResult = ValidateEmail(email);
            if (!string.IsNullOrEmpty(emailValidationResult))
            {
                return "[ERROR] " + emailValidationResult;
            }
            return string.Empty;
        }
    }
}
