/*
 * One token of a parsed user query: its text forms, character offsets, sentence and index
 * positions, part of speech, lemma, entity tags and numeric readings. Every field is a plain
 * settable property with no checks, so consistency between offsets and text rests on whoever fills
 * them.
 */
using System;

namespace iTimeKeepContracts.v3.NLP
{
    /// <summary>
    /// Token within a user query.
    /// </summary>
    public class Token
    {
        public int TokenSortId { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
        public string OriginalText { get; set; }
        public int CharacterOffsetBegin { get; set; }
        public int CharacterOffsetEnd { get; set; }
        public string Before { get; set; }
        public string After { get; set; }
        public int Index { get; set; }
        public int SentenceIndex { get; set; }
        public string TrueCase { get; set; }
        public string TrueCaseText { get; set; }
        public string PartOfSpeech { get; set; }
        public string Lemma { get; set; }
        public int TokenBegin { get; set; }
        public int TokenEnd { get; set; }


        /// <summary>
        /// DURATION, NUMBER, ORGANIZATION, LOCATION, PERSON, OTHER, NULL
        /// </summary>
        public string NamedEntityTag { get; set; }

        /// <summary>
        /// DURATION, NUMBER, ORGANIZATION, LOCATION, PERSON, OTHER, NULL
        /// </summary>
        public string NormalizedNamedEntityTag { get; set; }
        /// <summary>
        /// The numeric readings are strings, so parsing them into numbers is left to the consumer.
        /// </summary>
        public string NumericValue { get; set; }
        public string NumericType { get; set; }
        public string NumericCompositeValue { get; set; }
        public string NumericCompositeType { get; set; }

        /// <summary>
        /// Includes DATE, which the tag lists above do not mention; comparisons against these
        /// constants are exact and case-sensitive.
        /// </summary>
        public class WellKnownEntityTags
        {
            public const string DURATION = "DURATION";
            public const string NUMBER = "NUMBER";
            public const string ORGANIZATION = "ORGANIZATION";
            public const string LOCATION = "LOCATION";
            public const string PERSON = "PERSON";
            public const string DATE = "DATE";
        }
    }
}
