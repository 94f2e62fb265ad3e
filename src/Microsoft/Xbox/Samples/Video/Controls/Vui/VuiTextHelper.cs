/*
 * Turns display text into text for voice matching. The pipeline applies fixed word respellings,
 * replaces disallowed characters with spaces, spells out each digit and turns ampersands into
 * "and". Every step returns an empty string for null or empty input.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Xbox.Samples.Video.Controls.Vui
{
    public static class VuiTextHelper
    {
        public static string DisplayTextToSemanticText(string displayText)
        {
            // The order of these steps matters. For example, "Top 10 genres & more!" becomes "Top
            // 10 zhahn ruhs & more!", then "Top 10 zhahn ruhs & more ", then "Top onezero zhahn
            // ruhs & more ", and finally "Top onezero zhahn ruhs and more ".
            string semanticText = CustomProcessing(displayText);
            semanticText = RemoveUnhandledCharacters(semanticText);
            semanticText = ConvertNumbers(semanticText);
            semanticText = ConvertSpecialCharacters(semanticText);

            return semanticText;
        }

        public static string CustomProcessing(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // string.Replace is case-sensitive here, so "Genres" or "QUEUE" pass through
            // unchanged. The match can also sit inside a longer word.
            string newString = text.Replace("genres", "zhahn ruhs");
            newString = newString.Replace("queue", "cue");

            return newString;
        }

        public static string ConvertNumbers(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Each digit is replaced on its own with no separator, so "42" becomes "fourtwo". In
            // the full pipeline only ASCII digits remain at this point.
            Dictionary<string, string> digits = new Dictionary<string, string>
            {
                {"0", "zero"},
                {"1", "one"},
                {"2", "two"},
                {"3", "three"},
                {"4", "four"},
                {"5", "five"},
                {"6", "six"},
                {"7", "seven"},
                {"8", "eight"},
                {"9", "nine"}
            };

            // convert numbers
            text = Regex.Replace(text, @"\d", (x) => { return digits[x.Value]; });
            return text;
        }

        public static string ConvertSpecialCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // No spaces are added around the word, so "R&B" becomes "RandB".
            return text.Replace("&", "and");
        }

        public static string RemoveUnhandledCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Keeps ASCII letters and digits, ampersand, apostrophe and colon. Every other
            // character, including spaces and accented letters, becomes exactly one space, so the
            // string length is unchanged.
            string pattern = @"[^1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVQWXYZ&':]";
            string replacement = " ";

            Regex rgx = new Regex(pattern);
            return rgx.Replace(text, replacement);
        }
    }
}
