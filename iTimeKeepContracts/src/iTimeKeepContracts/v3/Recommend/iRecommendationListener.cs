/*
 * Asynchronous callback contract: two members take a context id string, and one takes a single
 * Suggestion.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Recommend.Timecard;

namespace iTimeKeepContracts.v3.Recommend
{
    public interface iRecommendationListener
    {
        Task SuggestionsStarting(string contextId);
        Task FoundSuggestion(Suggestion suggestion);
        Task SuggestionsEnded(string contextId);
    }
}
