/*
 * Request and response shapes for the suggestion flow. GetSuggestions_Request sends text, known
 * data parts and recommenders to skip. AcceptSuggestion_Request applies one Suggestion to a
 * TextInformation, and the response returns both texts plus the remaining suggestions.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Recommend
{
    public class DataPart
    {
        public string DataPartType { get; set; }
        public string DataValue { get; set; }
    }

    public class DataPartWithOrigin : DataPart
    {
        public DataPartWithOrigin()
        {
        }

        /// <summary>
        /// Copies type and value from d, so a null d throws NullReferenceException, and later
        /// changes to d do not reach this copy.
        /// </summary>
        public DataPartWithOrigin(DataPart d, Origin o)
        {
            DataPartType = d.DataPartType;
            DataValue = d.DataValue;
            DataOrigin = o;
        }

        public Origin DataOrigin { get; set; }

        public enum Origin
        {
            default_set,
            suggestion_set,
            user_set,
        }
    }

    /// <summary>
    /// Request to accept a suggestion, returns updated text.
    /// </summary>
    public class AcceptSuggestion_Request
    {
        public Suggestion Accepted { get; set; }
        public TextInformation Text { get; set; }
    }

    public class AcceptSuggestion_Response
    {
        public TextInformation OriginalText { get; set; }
        public TextInformation UpdatedText { get; set; }
        public List<Suggestion> RemainingSuggestions { get; set; }
    }

    /// <summary>
    /// Request to get new suggestions based on user text input.
    /// </summary>
    public class GetSuggestions_Request
    {
        public TextInformation Text { get; set; }
        public List<DataPart> DataParts { get; set; }
        public List<string> ExcludedRecommenders { get; set; }

    }

}
