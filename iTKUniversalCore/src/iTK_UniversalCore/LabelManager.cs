using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Client;
using Newtonsoft.Json;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Splits smart codes into a tree of label groups, one character position per level, so a long
    /// code list can be drilled into by shared label prefix.
    /// </summary>
    public class LabelManager
    {
        public void BuildLabelTree(IEnumerable<SmartCode> items, SmartCodeGroup_ByLabel topLevelGroup)
        {
            GroupByLabel(0               //Commence analysis from the beginning, starting with first character
                         , items
                         , topLevelGroup //Initially, just throw all the items into one overarching group
                         );
        }

        /// <summary>
        /// Recursive step: groups items by the character at index, and each group recurses at index
        /// + 1 with its descriptions trimmed of their shared root.
        /// </summary>
        void GroupByLabel(int index                //Zero-based index starting with first character
                          , IEnumerable<SmartCode> items
                          , SmartCodeGroup_ByLabel intoHere)
        {
            // The serialized json is never read after this line; the query enumerates items once
            // more.
            var json = JsonConvert.SerializeObject(items.Select(x => new
            {
                x.SelectionId,
                x.SelectionLabel,
                x.SelectionDescription
            }));

            // An empty set adds nothing, and it also keeps Min from throwing on an empty sequence
            // below.
            if (items.Count() == 0)
            {
                return;
            }

            int minLen = items.Min(i => i.SelectionLabel.Length);   //Find the length of the shortest string in the list

            // Stops one character before the end of the shortest label, so no label in a group is
            // entirely used up as prefix; with a shortest label of "AB12" (length 4), splitting
            // stops at index 3.
            if (index >= minLen - 1)
            {
                intoHere.GroupElements.AddRange(items);
                return;
            }

            // A label shorter than index + 1 gets the key "", so it forms a group of its own
            // rather than throwing.
            var groupedByCharX = items.ToLookup(t => GetCharAtIndex(index, t.SelectionLabel));

            // Splits only when every candidate group has at least 3 items and a common description
            // root of 2 or more characters, and none holds every item; otherwise the items stay
            // flat at this level.
            if (!IsGroupLabelPossible(groupedByCharX, items.Count()))
            {
                intoHere.GroupElements.AddRange(items);
                return;
            }



            foreach (var group in groupedByCharX)
            {
                // The shared description root becomes the group's description, and it is removed
                // from each child so that child descriptions show only what differs.
                var commonDescriptionRoot = group.Select(t => t.SelectionDescription).ToArray().FindCommonStartingTextInWords();
                var newGroup = new SmartCodeGroup_ByLabel(FindCommonPrefix(group.Select(t => t.SelectionLabel).ToArray()).Trim(), commonDescriptionRoot.Trim(), intoHere);
                // Creates new SmartCode copies instead of editing the originals, so AllItems keeps
                // the full descriptions.
                var newItems = group.ToList().Select(i => new SmartCode(new iTimeKeepContracts.v3.SelectionListItem() { SelectionId = i.SelectionId, SelectionLabel = i.SelectionLabel, SelectionDescription = ReplaceFirstOccurence(i.SelectionDescription, commonDescriptionRoot, "") })).ToList();
                GroupByLabel(index + 1, newItems, newGroup);
                // Subgroups are added only after their own subtree is built.
                intoHere.LabelSubGroups.Add(newGroup);
            }
        }

        /// <summary>
        /// True only when no candidate group fails the rules checked in GroupByLabel: at least 3
        /// members, a common root of 2 or more characters, and not the whole set.
        /// </summary>
        bool IsGroupLabelPossible(ILookup<string, SmartCode> groupedByCharX, int numElements)
        {
            return groupedByCharX.Select(aCandidateGroup => new
            {
                aCandidateGroup,
                commonDescriptionRoot = aCandidateGroup.Select(t => t.SelectionDescription).ToArray().FindCommonStartingTextInWords()
            }).Where(a => a.aCandidateGroup.Count() < 3 || a.commonDescriptionRoot.Length < 2 || a.aCandidateGroup.Count() == numElements).Select(a => a.aCandidateGroup).Count() == 0;
        }

        /// <summary>
        /// Removes only the first match. If search is "", IndexOf returns 0 and text comes back
        /// unchanged.
        /// </summary>
        string ReplaceFirstOccurence(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);

            if (pos < 0)
            {
                return text;
            }

            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
        /// <summary>
        /// Character-by-character longest common prefix; the first string limits the length.
        /// {"AB12","AB34"} gives "AB".
        /// </summary>
        string FindCommonPrefix(string[] textStrings)
        {
            if (textStrings.Length == 0 || textStrings[0].Length == 0)
            {
                return ""; // Empty array or first string empty, no common prefix
            }

            string commonPrefix = "";
            for (int i = 0; i < textStrings[0].Length; i++)
            {
                char currentChar = textStrings[0][i];
                for (int j = 1; j < textStrings.Length; j++)
                {
                    if (i >= textStrings[j].Length || textStrings[j][i] != currentChar)
                    {
                        return commonPrefix; // Found a mismatch or reached end of shortest string
                    }
                }
                commonPrefix += currentChar;
            }
            return commonPrefix;
        }

        delegate string FieldSelector(SmartCode item);

        /// <summary>
        /// Longest prefix of the selected text that every item starts with. It rescans all items
        /// for each added character, so the cost is quadratic in the text length.
        /// </summary>
        string DetermineLargestCommonRoot(IEnumerable<SmartCode> items, FieldSelector selector)
        {
            if (items.Count() == 0)
            {
                return "";
            }

            //Get the first full text from the items
            string firstText = selector(items.First());

            string matchingRoot = "";

            //For all the characters in the first text
            for (int i = 0; i < firstText.Length; i++)
            {
                //Get the substring from the text, from the first element to the current character index
                string rootToTry = firstText.Substring(0, i + 1);

                //Try to find an item in the list where the selector text does not start with the current substring
                var failingItem = items.Where(item => !selector(item).StartsWith(rootToTry)).FirstOrDefault();

                //If such an item is found, then we cannot increase the matching root length so we are done. Return the last matching root
                if (failingItem != null)
                {
                    return matchingRoot;
                }
                //If no such item is found, then we can increase the minimum common root length
                else
                {
                    matchingRoot = rootToTry;
                }
            }

            return matchingRoot;
        }
        /// <summary>
        /// Returns "" past the end, so shorter labels form their own lookup key instead of
        /// throwing.
        /// </summary>
        string GetCharAtIndex(int index, string input)
        {
            if (index < input.Length)
            {
                return input[index].ToString();
            }
            else
            {
                return "";
            }
        }
    }
}
