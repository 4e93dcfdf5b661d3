/*
 * Indexes SmartCode descriptions by keyword and uses that index to split a group of codes into
 * keyword subgroups. PreprocessCodes fills two maps, one from keyword to items and one from item
 * UniqueId to keywords. BuildKeywordSuggestions then reads each grouped item's keywords by
 * UniqueId, so it expects the items to have been preprocessed first. Keywords come from
 * ExtractTextKeywords, which lowercases the text, turns punctuation into spaces, trims endings
 * through CleanKeyword and drops short words unless ShortKeywords lists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iTimeKeep.Client;
using Newtonsoft.Json;

namespace iTK_UniversalCore
{
    public class KeywordManager
    {
        public KeywordManager()
        {
            ItemsWithKeyword = new CustomConcurrentDictionary<string, KeywordInfo>();
            KeywordsForItem = new CustomConcurrentDictionary<Guid, List<string>>();
        }

        class KeywordInfo
        {
            public string Keyword { get; set; }
            public List<SmartCode> Items { get; set; }
        }

        CustomConcurrentDictionary<string, KeywordInfo> ItemsWithKeyword { get; set; }
        CustomConcurrentDictionary<Guid, List<string>> KeywordsForItem { get; set; }

        List<SmartCode> GetItemsWithKeyword(string keyword)
        {
            // The first time a keyword is seen, an empty entry is created and stored, so callers
            // can append to the returned list directly.
            KeywordInfo result = ItemsWithKeyword.GetValueOrDefault(keyword);
            if (result == null)
            {
                result = new KeywordInfo() { Keyword = keyword, Items = new List<SmartCode>() };
                ItemsWithKeyword.AddOrUpdate(keyword, result);
            }
            return result.Items;
        }




        public void PreprocessCodes(List<SmartCode> items, int minLength)
        {
            // First gather values by keyword and by item
            foreach (SmartCode item in items)
            {
                List<string> itemKeywords = ExtractTextKeywords(item.SelectionDescription, minLength);

                // ExtractTextKeywords applies Distinct, so in this pass an item is added once to
                // the list of each of its keywords.
                KeywordsForItem.AddOrUpdate(item.UniqueId, itemKeywords);

                // Add keywords to items mapping
                foreach (string keyword in itemKeywords)
                {
                    List<SmartCode> itemsWithKeyword = GetItemsWithKeyword(keyword);
                    itemsWithKeyword.Add(item);
                }
            }
        }




        public void BuildKeywordSuggestions(SmartCodeGroup_ByKeyword forThisGroup, List<string> keywordHints, int maxSuggestions)
        {
            // Do not process if there are already too many complicated suggestions
            if (forThisGroup.KeywordSubGroups.Count > 0)
            {
                // already full of suggestions
                return;
            }

            IEnumerable<SmartCode> itemsToGroup = forThisGroup.GroupElements;
            if (keywordHints.Count > 0)
            {
                // User only wants items within his current keyword
                var betterResults = itemsToGroup.Where(i => KeywordsForItem[i.UniqueId].Any(k => keywordHints.Contains(k)));
                if (betterResults.Any())
                {
                    itemsToGroup = betterResults;
                }
            }


            // Only process keyword groupings if there are at least 2 items
            if (itemsToGroup.Count() < 2)
            {
                // no need for extra grouping
                return;
            }


            // Find a valid keyword and split the collection

            // Find the best group that is not equal to count - only keywords we haven't used yet to not
            // generate a perfect match set but incomplete keyword group in a subsequent step
            List<string> breadCrumbs = forThisGroup.GetBreadCrumbs();

            // Keywords in the group's breadcrumbs are left out so they are not offered again as a
            // split.
            List<string> flatTextList = itemsToGroup
                                            .SelectMany(i => KeywordsForItem[i.UniqueId])
                                            .Where(i => !breadCrumbs.Contains(i))
                                            .ToList();


            // Each item contributes each of its keywords once, so a group's count is the number of
            // items carrying that keyword; groups are tried from most to least common.
            using (IEnumerator<IGrouping<string, string>> enumerator = flatTextList.GroupBy(group => group).OrderByDescending(group => group.Count()).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IGrouping<string, string> aCandidateKeyword = enumerator.Current;
                    // A keyword carried by every item would give a subgroup identical to its
                    // parent, so it is skipped. Example: with 5 items, fee in all 5, tax in 3,
                    // bank in 2 and maxSuggestions 1, fee is skipped, tax becomes a subgroup of 3
                    // items and the method returns.
                    if (aCandidateKeyword.Count() != itemsToGroup.Count())
                    {
                        // Found one! Let's group things here
                        var newKeywordGroup = new SmartCodeGroup_ByKeyword(aCandidateKeyword.Key, forThisGroup);
                        forThisGroup.KeywordSubGroups.Add(newKeywordGroup);
                        IEnumerable<SmartCode> itemsWithKeyword = itemsToGroup.Where(i => KeywordsForItem[i.UniqueId].Contains(aCandidateKeyword.Key));
                        // Subgroups can overlap: an item carrying two chosen keywords is placed in
                        // both.
                        newKeywordGroup.GroupElements.AddRange(itemsWithKeyword.ToList());

                        // Let's see if we have generated enough suggestions
                        if (forThisGroup.KeywordSubGroups.Count >= maxSuggestions)
                        {
                            return;
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Words in this set pass the length filter in ExtractTextKeywords even when they are
        /// shorter than minLength.
        /// </summary>
        static HashSet<string> ShortKeywords = new HashSet<string>()
        {
            // 3-letter
            "fee", "tax", "law",

            // 4-letter
            "fact", "case", "file", "oral", "mail", "plan", "risk",
            "stay", "cash", "real", "post", "cost", "copy", "art", "task",
            "term", "memo", "data", "room", "due", "flow", "fund", "bank",
            "hard", "lien", "name", "word", "meal", "town", "call", "date",
            "work", "land", "bond"
        };




        /// <summary>
        /// CleanKeyword returns these words unchanged, so the trailing s of words such as status or
        /// analysis is not stripped.
        /// </summary>
        static HashSet<string> LeaveAlone = new HashSet<string>()
        {
            "analysis",
            "witness",
            "unclassified",
            "class",
            "status",
            "related",
            "securities"
        };





        /// <summary>
        /// Maps irregular forms straight to their cleaned form; the mapped value is returned
        /// without any further suffix stripping.
        /// </summary>
        static Dictionary<string, string> Translate = new Dictionary<string, string>()
        {
            { "activities", "activity" },
            { "watches", "watch" },
            { "insured", "insure" },
            { "verified", "verify" },
            { "combined", "combine" }
        };





        private static string CleanKeyword(string keyword)
        {
            if (LeaveAlone.Contains(keyword))
            {
                return keyword;
            }
            if (Translate.ContainsKey(keyword))
            {
                return Translate[keyword];
            }

            // A trailing s is removed before ed is checked; for example, costs becomes cost and
            // reviewed becomes review.
            if (keyword.EndsWith("s"))
            {
                keyword = keyword.Substring(0, keyword.Length - "s".Length);
            }
            if (keyword.EndsWith("ed"))
            {
                keyword = keyword.Substring(0, keyword.Length - "ed".Length);
            }
            return keyword;
        }





        public static List<string> ExtractTextKeywords(string text, int minLength)
        {
            List<string> result = new List<string>();
            // Example with minLength 5: Review of Costs (Tax) splits into review, of, costs and
            // tax. Cleaning gives review, of, cost and tax. The length rule keeps review, and cost
            // and tax pass through ShortKeywords. Length is checked after cleaning.
            string[] words = RemoveSpecialCharacters(text.ToLower()).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            result.AddRange(words
                        .Select(w => CleanKeyword(w))
                        .Where(w => w.Length >= minLength || ShortKeywords.Contains(w))
                        .Distinct());
            return result;
        }







        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder output = new StringBuilder();

            foreach (char c in str)
            {
                // Each character is either kept or replaced one for one, so the output is as long
                // as the input.
                if (Char.IsLetterOrDigit(c))
                {
                    output.Append(c);
                }
                else
                {
                    // Use the space instead - messes up things like (url and != up)
                    output.Append(' ');
                }
            }

            return output.ToString();
        }


    }
}
