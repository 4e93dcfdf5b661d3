/*
 * Base for entities recognized in a query. Each subclass supplies its type key through
 * GetEntityType, and the read-only Type property returns it on every read. The character offsets
 * mark the entity's span in the text.
 */
using System;
using System.Runtime.CompilerServices;

namespace iTimeKeepContracts.v3.NLP
{
    public abstract class EntityBase
    {
        public abstract string GetEntityType();


        public int Key { get; set; }
        public string Type
        {
            get
            {
                return GetEntityType();
            }
        }

        public int CharacterOffsetBegin { get; set; }

        public int CharacterOffsetEnd { get; set; }
        
        public class EntityTypes
        {
            public const string duration = "duration";
            public const string date = "date";
            public const string person = "person";
            public const string location = "location";
            public const string organization = "organization";
            public const string unkown = "unkown";
        }
    }
}
