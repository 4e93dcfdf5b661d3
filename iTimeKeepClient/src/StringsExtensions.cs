using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client
{
    public static class StringsExtensions
    {
        public static string Default(this String val, string defaultVal)
        {
            return !String.IsNullOrEmpty(val) ? val : defaultVal;
        }        
        
        public static DateTime? TryToConvertToDate(this string val)
        {
            try
            {
                // A null val throws inside the try and so returns null. Parsing depends on the
                // current culture.
                switch (val.ToLower())
                {
                    case "today":
                {
                        return DateTime.Today;
                    }
                    case "yesterday":
                        return DateTime.Today.AddDays(-1);
                    default:
                        return DateTime.Parse(val);
                }
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the words of string2 that differ from string1, each with its character offset in
        /// string2. It recurses once per difference, each time inserting the differing word into
        /// string1 so that the prefixes line up again.
        /// </summary>
        public static List<Tuple<string, int>> GetDifferenceInWordsComparingWith(this string string1, string string2)
        {
            List<Tuple<string, int>> result = new List<Tuple<string, int>>();
            // Both inputs must be non-null; the Split calls would throw first.
            var arrayString1 = string1.TrimEnd().Split(' ').ToList();
            var arrayString2 = string2.TrimEnd().Split(' ').ToList();
            int indexToStop = -1;
            var positionInText = 0;

            if (string.IsNullOrEmpty(string1))
            {
                for (var i = 0; i < arrayString2.Count; i++)
                {
                    if (i > 0)
                    {
                        // The offset adds the previous word's length plus one for the single
                        // space, so runs of spaces still count correctly.
                        positionInText += arrayString2[i - 1].Length + 1;
                    }
                    result.Add(new Tuple<string, int>(arrayString2[i], positionInText));
                }
                return result;
            }

            for (var i = 0; i < arrayString2.Count; i++)
            {
                if (i > 0)
                {
                    positionInText += arrayString2[i - 1].Length + 1;
                }

                // When string1 runs out of words, the next extra word of string2 is recorded here,
                // and the recursion picks up any that follow.
                if (arrayString1.Count - 1 < i)
                {
                    result.Add(new Tuple<string, int>(arrayString2[i], positionInText));
                    indexToStop = i;
                    break;
                }

                if (arrayString2[i] == arrayString1[i])
                {
                    continue;
                }

                result.Add(new Tuple<string, int>(arrayString2[i], positionInText));
                indexToStop = i;
                break;
            }

            if (indexToStop != -1)
            {
                // After the insert, the two lists match up to indexToStop, so each recursion moves
                // forward and ends once nothing differs.
                arrayString1.Insert(indexToStop, arrayString2[indexToStop]);

                result.AddRange(
                    GetDifferenceInWordsComparingWith(
                        arrayString1.Any() ? arrayString1.Aggregate((x,y)=> x + " " + y) : string.Empty,
                        arrayString2.Any() ? arrayString2.Aggregate((x,y)=> x + " " + y) : string.Empty));
            }

            return result;
        }

        /// <summary>
        /// Only the opening curly single and double quotes are replaced.
        /// </summary>
        /// <summary>
        /// The text with its first letter in upper case ("dark" gives "Dark").
        /// </summary>
        public static string CapitalizeFirstLetter(this string val)
        {
            return string.IsNullOrEmpty(val) ? val : char.ToUpperInvariant(val[0]) + val.Substring(1);
        }

        /// <summary>
        /// Text as an HTML document: text that is already HTML is kept, plain text gets its line breaks.
        /// </summary>
        public static string ToHtmlFormat(this string val)
        {
            if (string.IsNullOrEmpty(val)) return "<html><body></body></html>";
            if (val.TrimStart().StartsWith("<")) return val;
            return "<html><body>" + System.Net.WebUtility.HtmlEncode(val).Replace("\r\n", "\n").Replace("\n", "<br/>") + "</body></html>";
        }

        /// <summary>
        /// Reads a whole number with an optional + or - sign ("+15", "-5", "30"); text that is not a number gives 0.
        /// </summary>
        public static int ParseIntWithOperator(this string val)
        {
            return int.TryParse((val ?? "").Trim().Replace(" ", ""), System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var number) ? number : 0;
        }

        /// <summary>
        /// An address that ends with a slash; empty text stays empty.
        /// </summary>
        public static string CheckBackSlash(this string val)
        {
            return string.IsNullOrWhiteSpace(val) || val.EndsWith("/") ? val : val + "/";
        }

        /// <summary>
        /// The enum value of that name, in any case; an unknown or empty name gives the default value.
        /// </summary>
        public static T ToEnumValue<T>(this string val) where T : struct
        {
            return Enum.TryParse(val, true, out T result) ? result : default(T);
        }

        public static string ForceStraightApostrophe(this string val) => string.IsNullOrEmpty(val) ? "" : val.Replace("‘", "'").Replace("“", "\"");

        // useful for find the text that the auto complete component needs to insert.
        // because of existence of -,& and word like T-shirt, Dont want to insert -shirt if already inserted T
        public static string FindCommonStartingTextInWords(this string[] textStrings)
        {            
            // Needs at least two strings; the ordinal-minimum string supplies the candidate words.
            // An empty first string gives "".
            var words = textStrings.Length <2 || textStrings[0].Length == 0
                ? new string[0] 
                : textStrings.Min().Split(' ');
            var common = "";
            if (!words.Any()) return common;

            var currentWordSoFar = words[0];
            // the idea is on each iteration search first
            // if iteration i is failed to match some string with current universal match
            // search for next word of this word in the next iteration
            // example the & family where & may found in one string but not in another one
            for (var i = 0; i < words.Length; i++)
            {
                // The prefix match ignores case. Each word is tried once, and a failed word is not
                // dropped from the candidate, so matching stops growing after the first mismatch.
                if (textStrings.Select(x => x.ToLower().StartsWith(currentWordSoFar.ToLower())).Count(x => x) ==
                    textStrings.Length)
                {
                    common = currentWordSoFar;
                    if (i < words.Length - 1)
                        currentWordSoFar = currentWordSoFar + " " + words[i + 1];
                }
            }

            return common;
        }

        public static Dictionary<string, string> GetQueryParametersAndValues(this string query)
        {
            var result = new Dictionary<string, string>();

            // Only text that begins with "?" is parsed; a null query throws.
            if (!query.StartsWith("?"))
            {
                return result;
            }

            foreach (string kvp in query.Substring(1).Split('&'))
            {
                var data = kvp.Split('=');
                // Pairs with no "=" are skipped. Any text after a second "=" is dropped, and
                // values are not URL-decoded.
                if (data.Length <= 1) continue;
                // Add throws ArgumentException on a repeated key.
                result.Add(data[0], data[1]);
            }

            return result;
        }
    }
}
