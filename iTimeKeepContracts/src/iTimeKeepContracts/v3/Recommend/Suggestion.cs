/*
 * A suggestion from a recommender, carrying its kind, part type, value, priority, keywords and the
 * text span it refers to.
 */
using System;
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Recommend
{
    public class Suggestion
    {
        public Suggestion(string recommenderKey, string kind, string partType)
        {
            // Each instance gets a fresh uppercase GUID string, so two suggestions built from the
            // same inputs still have different keys.
            Key = Guid.NewGuid().ToString().ToUpper();
            RecommenderKey = recommenderKey;
            Kind = kind;
            PartType = partType;
        }

        public string Key { get; set; }
        public int Priority { get; set; }
        public string RecommenderKey { get; set; }
        public string ContextKey { get; set; }
        public string Kind { get; set; }
        public string PartType { get; set; }
        public string Value { get; set; }

        public List<string> Keywords { get; set; } = new List<string>();
        public TextLocator Locator{ get; set; } = new TextLocator();

        public class SuggestionKinds
        {
           public const string set = "set";
           public const string narrow = "narrow";
        }

        /// <summary>
        /// Ignores Key and Priority. For example, kind set, part matter and value 123 give
        /// set/matter/123, so matching suggestions from different recommenders share one identity.
        /// </summary>
        public virtual string GetIdentity()
        {
            return this.Kind + "/" + this.PartType + "/" + this.Value;
        }
    }
}
