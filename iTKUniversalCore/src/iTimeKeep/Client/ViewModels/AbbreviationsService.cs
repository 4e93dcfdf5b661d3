/*
 * Expands typed shortcuts in note text into their stored phrases. InformAbbreviationsToUse fills a
 * shared dictionary keyed by lower-cased anchor, with "User" abbreviations always and "T&B" ones
 * only when the property service enables time and billing shortcuts. GetShortcutAndPhrase and
 * EvaluateAbbreviations both compare the incoming text with oldText word by word, look up each
 * changed word, and expand only the first one that has a non-empty phrase. oldText is the baseline
 * shared by both methods: Init sets it and each successful expansion replaces it, so Init should
 * be called with the starting text before evaluation begins.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;

using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    public class AbbreviationsService : IAbbreviationsService
    {
        private readonly IPropertyService _propertyService;
        /// <summary>
        /// Baseline text that later input is compared against; it changes only through Init or
        /// after an expansion, not on calls that find nothing to expand.
        /// </summary>
        private string oldText = String.Empty;

        private readonly ConcurrentDictionary<string, string> _expandingAbbreviations =
           new ConcurrentDictionary<string, string>();

        public AbbreviationsService(IPropertyService propertyService = null)
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
        }

        public void Init(string text)
        {
            oldText = text;
        }

        public ConcurrentDictionary<string, string> ExpandingAbbreviations
        {
            get { return _expandingAbbreviations; }
        }

        public void InformAbbreviationsToUse(List<ExpadingAbbreviation> abbreviations)
        {
            // A null or empty list returns before the Clear, so the abbreviations already loaded
            // stay in use.
            if (abbreviations.IsNullOrEmpty())
            {
                return;
            }

            ExpandingAbbreviations.Clear();

            // User abbreviations go into the list ahead of T&B ones, so when both share an anchor
            // the ContainsKey check keeps the User phrase and skips the T&B one.
            var list = abbreviations.Where(x => x.Kind == "User").ToList();

            if (_propertyService.UseTimeAndBillingShortcuts())
            {
                list.AddRange(abbreviations.Where(x => x.Kind == "T&B"));
            }

            foreach (var anAbbreviation in list)
            {
                // The check and the stored key both use the lower-cased anchor, so
                // lookups made later are case-insensitive.
                if (!ExpandingAbbreviations.ContainsKey(anAbbreviation.Anchor.ToLower()))
                {
                    // The key was just checked as absent, so the update delegate only matters if
                    // another thread adds the same key in between; in that case this phrase
                    // replaces it.
                    ExpandingAbbreviations.AddOrUpdate(
                        anAbbreviation.Anchor.ToLower(),
                        anAbbreviation.ExpandedText,
                        (key, existingVal) => anAbbreviation.ExpandedText);
                }
            }
        }

        /// <summary>
        /// Transforms the text inserting the corresponding phrase for the shortcut
        /// </summary>
        public (string Shortcut, string Phrase) GetShortcutAndPhrase(
            string text)
        {
            // Only the comparison copy is trimmed; newText keeps trailing whitespace such as the
            // space that ended the word, and trimming the end does not shift the positions used
            // below.
            var notes = text.TrimEnd();
            var newText = text;

            var differentTuples = oldText.GetDifferenceInWordsComparingWith(notes);
            if (!differentTuples.Any())
            {
                return (String.Empty, String.Empty);
            }

            string phrase = string.Empty;
            foreach (var differentTuple in differentTuples)
            {
                // TryGetValue leaves phrase null for an unknown word, and an abbreviation whose
                // phrase is empty is never applied either.
                _expandingAbbreviations.TryGetValue(differentTuple.Item1.ToLower(), out phrase);
                if (!string.IsNullOrEmpty(phrase))
                {
                    // Item2 is used as the word's start index in the text: for "see tbd " with tbd
                    // mapped to "to be decided" at index 4, Remove(4, 3) gives "see  " and Insert
                    // gives "see to be decided ".
                    newText = newText.Remove(differentTuple.Item2, differentTuple.Item1.Length).Insert(differentTuple.Item2, phrase);

                    // Moving the baseline to the expanded text keeps the inserted phrase from
                    // being seen as a new change on the next call.
                    oldText = newText;

                    // Only the first matching word is expanded per call; any later changed words
                    // wait for another call.
                    return (shortcut: differentTuple.Item1, phrase: phrase);
                }
            }

            return (String.Empty, String.Empty);
        }

        public Tuple<string, int> EvaluateAbbreviations(string text, int cursorPosition)
        {
            var notes = text.TrimEnd();
            var newText = text;
            var newCursorPosition = cursorPosition;

            var differentTuples = oldText.GetDifferenceInWordsComparingWith(notes);
            if (!differentTuples.Any())
            {
                return new Tuple<string, int>(newText, newCursorPosition);
            }

            foreach (var differentTuple in differentTuples)
            {
                _expandingAbbreviations.TryGetValue(differentTuple.Item1.ToLower(), out var phrase);
                if (!string.IsNullOrEmpty(phrase))
                {
                    newText = newText.Remove(differentTuple.Item2, differentTuple.Item1.Length).Insert(differentTuple.Item2, phrase);
                    oldText = newText;
                    // The cursor moves by the change in length, whatever its position: with "tbd"
                    // (3) becoming "to be decided" (13), a cursor at 8 moves to 18.
                    newCursorPosition = newCursorPosition + (phrase.Length - differentTuple.Item1.Length);

                    break;
                }
            }

            // With no match, the text and cursor come back unchanged and oldText is left as it
            // was.
            return new Tuple<string, int>(newText, newCursorPosition);
        }
    }
}
