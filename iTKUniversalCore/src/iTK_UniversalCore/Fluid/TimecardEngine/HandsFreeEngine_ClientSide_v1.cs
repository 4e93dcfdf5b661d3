/*
 * Turns free text into a draft timecard by driving a recommendation session. AddTimecardFromText
 * creates a draft with a default matter and work date and sends the text as context. It then keeps
 * taking the first "set" suggestion from RecommendationCache and passes it to AcceptSetSuggestion.
 * That method writes the suggested value into the entry and returns the text as rewritten by the
 * accept response. The session ends once no "set" suggestion remains, and the final text becomes
 * the work description.
 */
namespace iTK_UniversalCore.Fluid.TimecardEngine
{
    using iTK_UniversalCore.ViewModels;
    using iTimeKeep.Client;
    using iTimeKeep.Client.ViewModels;
    using iTimeKeepContracts.v3;
    using iTimeKeepContracts.v3.Recommend;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    public class HandsFreeEngine_ClientSide_v1
    {
        private RecommendationEngineHelper_SERVER TimecardRecommender { get; set; }
        public HandsFreeEngine_ClientSide_v1(RecommendationEngineHelper_SERVER recommender)
        {
            this.TimecardRecommender = recommender;
        }

        public async Task<TimeEntryModel> AddTimecardFromText(string text)
        {
            TimeEntryModel newEntry = new TimeEntryModel();
            newEntry.ToBeSavedAsDraft = true;
            newEntry.Status = "Draft";
            iTK_UniversalCore.Code.TimecardDefaultValueProviderCollection.Create()
                .Add(iTimeKeep.Client.Factory.Resolve<DefaultMatterProvider>())
                .Add(iTimeKeep.Client.Factory.Resolve<DefaultWorkDateProvider>())
                .SetDefaultValues(newEntry);
            // Starts the session with the full text as context.
            await this.TimecardRecommender.ContextChanged(new TextInformation(text, 0));
            // now do a loop accepting suggestions
            bool allSuggestionsAccepted = false;
            // The loop ends only when the cache yields no suggestion of kind "set". Each pass
            // feeds the text rewritten by the accepted suggestion into the next one.
            while (!allSuggestionsAccepted)
            {
                var toSet = this.TimecardRecommender.RecommendationCache
                    .Select(s => s.Value)
                    .Where(s => s.Kind == "set")
                    .FirstOrDefault();
                if (toSet == null)
                {
                    allSuggestionsAccepted = true;
                    continue;
                }

                text = await this.AcceptSetSuggestion(toSet, newEntry, text);
                // Accepting a matter sends the rewritten text as a new context, so later
                // suggestions are drawn with the matter already chosen.
                if (toSet.PartType == "matter")
                {
                    await this.TimecardRecommender.ContextChanged(new TextInformation(text, 0));
                }
            }

            await this.TimecardRecommender.EndSession();
            // since draft timecards require a work description, but the recommendation engines doesn't set one, we add one
            newEntry.WorkDescription = text;
            return newEntry;
        }

        private async Task<string> AcceptSetSuggestion(Suggestion suggestion, TimeEntryModel entry, string text)
        {
            // Suggestions of any other kind leave the text unchanged.
            if (suggestion.Kind != "set")
            {
                return text;
            }

            // The suggestion is accepted with the current text before its value is applied. The
            // returned UpdatedText becomes the caller's new text.
            var acceptResponse = await this.TimecardRecommender.AcceptSuggestion(suggestion, new TextInformation(text, 0));
            switch (suggestion.PartType)
            {
                case "work_date":
                    entry.WorkDateAsDate = iTimeKeepUtils.ParseDateOnlyString(suggestion.Value);
                    break;

                case "work_hours":
                    // If the hours fail to parse, 0.0m is used as the fallback.
                    entry.WorkHours = iTimeKeepUtils.DecimalFromGlobalString(suggestion.Value, 0.0m);
                    break;

                case "matter":
                    entry.MatterId = suggestion.Value;
                    break;

                default:
                    {
                        // Any other PartType is matched against custom field labels that are
                        // lower-cased and trimmed. For example, a label " Phase " matches PartType
                        // "phase". With no match, the entry is left unchanged.
                        var selection = SettingsApp.Current().GlobalInfo.CustomFields.FirstOrDefault(s => s.Label.ToLower().Trim() == suggestion.PartType);
                        if (selection != null)
                        {
                            // we need to verify that we have sent the label, and not the field ID on the recommend call
                            var label = SettingsApp.Current().GlobalInfo.CustomFields.FirstOrDefault(f => f.FieldIndex == selection.FieldIndex)?.Label;
                            // A blank or whitespace label leaves the selection unset.
                            if (!string.IsNullOrWhiteSpace(label))
                            {
                                entry.SetSelectionIdBySelectionLabel(label, suggestion.Value);
                            }
                        }

                        break;
                    }
            }

            return acceptResponse.UpdatedText.Text;
        }
    }

}
