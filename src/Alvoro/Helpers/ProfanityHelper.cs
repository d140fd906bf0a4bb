/*
 * Checks free text against a fixed upper-case word list; ContainsProfaneWord splits the text and
 * tests each piece with IsProfaneWord.
 */
#region Using Directives

using System;
using System.Linq;

#endregion

namespace Alvoro.Helpers
{
    public static class ProfanityHelper
    {
        #region Public Methods
        public static bool ContainsProfaneWord(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            // Splitting on single spaces leaves punctuation attached, and repeated spaces produce
            // empty pieces, which IsProfaneWord treats as clean.
            string[] words = text.ToUpperInvariant().Trim().Split(' ');
            return words.Any(IsProfaneWord);
        }

        public static bool IsProfaneWord(string word)
        {
            if (string.IsNullOrEmpty(word))
            {
                return false;
            }

            string localWord = word.ToUpperInvariant().Trim();

            string[] profaneWords = "ANAL ANNILINGUS ASS ARSE BASTARD BITCH BLOODY BOLLOCKS BLOWJOB BUGGER BUKAKE BUKKAKE CHRIST COCK COITUS CORNHOLE CRAP CREAMPIE CUM CUNT CUNNILINGUS EJACULATE FAG FAGGOT FELATIO FUCK FUK GANGBANG GODAMN GODDAMN HONKY NIGGER NIGGA ORGASM ORGI ORGY PRICK POES PUSSY PUSSI SEX SHIT SODOM THREESOME TRANNY TWAT UPSKIRT WANK WHORE".Split(' ');
            // After upper-casing, a word matches when any listed term appears anywhere inside it,
            // not only as the whole word, so a term followed by a comma still matches.
            return profaneWords.Any(profaneWord => localWord.Contains(profaneWord));
        }
        #endregion
    }
}
