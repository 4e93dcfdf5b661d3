using System.Collections.Generic;

namespace iTimeKeepContracts.v3.NLP
{
    /// <summary>
    /// Results of natural language understanding of a query.
    /// </summary>
    public class UnderstandingResults
    {

        public string Original { get; set; }

        public List<Token> Tokens { get; set; }

        /// <summary>
        /// Starts as an empty list; Tokens has no default and may be null.
        /// </summary>
        public List<EntityBase> Entities { get; set; } = new List<EntityBase>();
    }
}
