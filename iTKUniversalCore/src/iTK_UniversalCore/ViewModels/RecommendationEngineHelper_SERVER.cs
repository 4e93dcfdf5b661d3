/*
 * Connects a time-entry editor to a remote timecard recommender through a proxy taken from the web
 * API service. Starting a session first clears the old session. It then opens a new one on the
 * server, uploads the matters and recent timecards the server reports it lacks, and asks for
 * suggestions on the current entry. Each batch of suggestions passes through ProcessSuggestions,
 * which resets the shared RecommendationCache, stores the matching suggestions and asks the model
 * to refresh. While Session is null, the server-bound methods do nothing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3.Recommender;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Recommend;
using iTimeKeepContracts.v3.Recommend.Timecard;

namespace iTK_UniversalCore.ViewModels
{
	public class RecommendationEngineHelper_SERVER : iRecommendationListener
	{
		private readonly IMatterService _matterService;
		private readonly ITimeCardManager _timeCardManager;

		/// <summary>
		/// Null until the server start call succeeds; each method that uses Session.SessionId
		/// checks it first.
		/// </summary>
		private SessionInformation Session { get; set; }
		private TimecardRecommenderClient_v1 Proxy { get; set; }
		private FluidTimeViewModel Model { get; set; }
		private TimeEntryModel CurrentTimeEntry { get; set; }
		private iTK_UniversalCore.Fluid.TextOwner TextProvider { get; set; }
		/// <summary>
		/// Key of the latest suggestion batch; FoundSuggestion drops suggestions carrying any other
		/// key, so late results from an earlier request are not cached.
		/// </summary>
		private string ContextKey { get; set; }



		/// <summary>
		/// Keyed by Suggestion.GetIdentity(), so a later suggestion with the same identity
		/// overwrites the earlier one; SuggestionsStarting empties it at the start of each batch.
		/// </summary>
		public ConcurrentDictionary<string, Suggestion> RecommendationCache { get; set; } = new ConcurrentDictionary<string, Suggestion>();

		public RecommendationEngineHelper_SERVER(ITimeCardManager timeCardManager = null, IAlvatiaWebApiService alvatiaWebApiService = null, IMatterService matterService = null)
		{
			_timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_matterService = matterService ?? Factory.Resolve<IMatterService>();
			IAlvatiaWebApiService webApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
			Proxy = webApiService.GetTimecardRecommenderClient();
		}

		/// <summary>
		/// Returns false when there is no session or no ignore list; the word is lowercased before
		/// the lookup, so only lowercase list entries can match.
		/// </summary>
		public bool IsIgnoreWord(string word)
		{
			if (Session == null)
				return false;

			if (Session.IgnoreWords == null)
				return false;

			if (Session.IgnoreWords.Contains(word.ToLower()))
				return true;

			return false;
		}

		/// <summary>
		/// Returns at once while the server session opens in the background, with errors routed
		/// through FireAndForgetWithErrors. Session is reset first, so calls made in the meantime
		/// see no session and do nothing.
		/// </summary>
		public Task StartSession(FluidTimeViewModel model, TimeEntryModel currentTimeEntry, Fluid.TextOwner textProvider)
		{
			Model = model;
			CurrentTimeEntry = currentTimeEntry;
			TextProvider = textProvider;

			Session = null;

			StartSession_Internal().FireAndForgetWithErrors();

			return Task.CompletedTask;
		}

		/// <summary>
		/// Order matters: context data is uploaded before ContextChanged so the first suggestion
		/// request can draw on it. On an error status Session stays null and nothing further is
		/// sent.
		/// </summary>
		private async Task StartSession_Internal()
		{
			var response = await Proxy.StartSession();
			if (iTimeKeepUtils.IsError(response.Status))
				return;

			Session = response.Response;

			await SendMissingContextData_Matters();
			await SendMissingContextData_Timecards();
			await ContextChanged();
		}

		/// <summary>
		/// Same sequence as StartSession, but awaited, so when this returns the session is either
		/// ready or Session is still null.
		/// </summary>
		public async Task HANDS_FREE_StartSession(FluidTimeViewModel model, TimeEntryModel currentTimeEntry, Fluid.TextOwner textProvider)
		{
			Model = model;
			CurrentTimeEntry = currentTimeEntry;
			TextProvider = textProvider;
			Session = null;

			await StartSession_Internal();
		}

		private async Task SendMissingContextData_Matters()
		{
			if (Session == null)
				return;

			List<string> matterIds = _matterService.GetMatterSuggestions(false).Select(m => m.TheMatter.MatterId).ToList();
			if (matterIds.Count <= 0)
				return;

			// The server answers with the subset of ids it has no data for; only those are
			// described below.
			var response = await Proxy.DetermineMissingContextData_Matter(Session.SessionId, matterIds);
			if (iTimeKeepUtils.IsError(response.Status))
				return;

			matterIds = response.Response;
			if (matterIds.Count <= 0)
				return;

			// Sends details for at most the first 50 missing matters in this call.
			await Proxy.AddContextData_Matter(Session.SessionId,
				matterIds.Take(50).Select(m => new MatterContextData()
					{
						MatterId = m,
						MatterName = _matterService.Matters[m].MatterName,
						MatterDescription = _matterService.Matters[m].MatterDescription,
						ClientName = _matterService.Matters[m].ClientName
					})
					.ToList());
		}

		private async Task SendMissingContextData_Timecards()
		{
			if (Session == null)
				return;

			// Only entries dated within the last 60 days of local time are offered, sorted oldest
			// first.
			var cutOff = System.DateTime.Now.AddDays(-60);
			List<string> timecardIds = _timeCardManager.TimeEntries
				.Where(t => t.WorkDateAsDate >= cutOff)
				.OrderBy(t => t.WorkDateAsSortable)
				.Select(t => t.TimeEntryId)
				.ToList();
			if (timecardIds.Count <= 0)
				return;

			var response = await Proxy.DetermineMissingContextData_Timecard(Session.SessionId, timecardIds);
			if (iTimeKeepUtils.IsError(response.Status))
				return;

			timecardIds = response.Response;
			if (timecardIds.Count <= 0)
				return;

			// At most 50 timecards per call; an id no longer found in TimeEntries yields null
			// matter and description through the ?. operator.
			await Proxy.AddContextData_Timecard(Session.SessionId,
				timecardIds.Take(50).Select(t => new TimecardContextData()
				{
					TimecardId = t,
					MatterId = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(t)?.MatterId,
					WorkDescription = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(t)?.WorkDescription
				})
				.ToList());
		}

		/// <summary>
		/// Uploads missing selection lists before asking again, so the new suggestions can use
		/// codesets that just became available.
		/// </summary>
		public async Task NewSelectionsAvailable(TextInformation latestText = null)
		{
			await SendMissingContextData_SelectionLists();
			await ContextChanged(latestText);
		}

		private async Task SendMissingContextData_SelectionLists()
		{
			if (Session == null)
				return;

			// Only enabled selection lists from the current entry's matter constraints are offered
			// to the server.
			var selectionListRecords = SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints)
				.Where(l => l.Enabled)
				.Select(l => new SelectionListLocator { SelectionLabel = l.SelectionLabel, SelectionListId = l.SelectionListId })
				.ToList();

			if (selectionListRecords.Count <= 0)
				return;

			var response = await Proxy.DetermineMissingContextData_Codesets(Session.SessionId, selectionListRecords);
			if (iTimeKeepUtils.IsError(response.Status))
				return;

			var missingItems = response.Response;
			if (missingItems.Count <= 0)
				return;

			// Unlike matters and timecards there is no 50 limit here: every missing list is sent
			// with all of its items.
			await Proxy.AddContextData_Codesets(Session.SessionId,
				missingItems.Select(l => new SelectionListContextData()
					{
						SelectionLabel = l.SelectionLabel,
						SelectionItems = new SelectionListItems()
						{
							SelectionListId = l.SelectionListId,
							SelectionItems = _matterService.SmartSelectionLists.GetValueOrDefault(l.SelectionListId).AllItems
								.Select(i => new SelectionListItem()
								{
									SelectionId = i.SelectionId,
									SelectionLabel = i.SelectionLabel,
									SelectionDescription = i.SelectionDescription
								})
								.ToList()
						}
					})
					.ToList());
		}

		/// <summary>
		/// Wraps the single origin in a one-element list and sends it without waiting; nothing is
		/// sent without a session.
		/// </summary>
		public Task RecordDataPartOrigin(DataPartWithOrigin origin)
		{
			if (Session != null)
			{
				Proxy.RecordDataPartOrigin(Session.SessionId, new List<DataPartWithOrigin>() { origin }).FireAndForgetWithErrors();
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// A zero-length locator (begin equals end) marks no text, so there is nothing to compare
		/// and it is always valid.
		/// </summary>
		public bool IsTextSuggestionStillValid(Suggestion suggestion, TextInformation latestText)
		{
			if (suggestion.Locator.CharacterOffsetBegin == suggestion.Locator.CharacterOffsetEnd)
				return true;

			// Compared case-insensitively and trimmed. A text now shorter than the locator end
			// makes the suggestion invalid.
			if (suggestion.Locator.CharacterOffsetEnd > latestText.Text.Length)
				return false;

			// Example: locator 5..10 with text "Smith" and latest text "Call smith re deal" gives
			// Substring(5, 5) = "smith", which matches, so the suggestion stays valid.
			if (latestText.Text.Substring(suggestion.Locator.CharacterOffsetBegin, suggestion.Locator.CharacterOffsetEnd - suggestion.Locator.CharacterOffsetBegin).ToLower().Trim() == suggestion.Locator.Text.ToLower().Trim())
				return true;

			return false;
		}

		/// <summary>
		/// Matter and work date suggestions are never obsolete, and an hours suggestion is obsolete
		/// once hours are nonzero. Any other part type is matched to an enabled selection list by
		/// trimmed, lowercased label. It is obsolete only when the entry holds a non-blank
		/// selection that differs from that list's default.
		/// </summary>
		public bool IsSuggestionObsolete(Suggestion suggestion)
		{
			switch (suggestion.PartType)
			{
				case "matter":
				case "work_date":
					return false;
				case "work_hours":
					return CurrentTimeEntry.WorkHours != 0;
			}

			var matterConstraint = SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints)
				.Where(s => s.Enabled && s.SelectionLabel.ToLower().Trim() == suggestion.PartType)
				.FirstOrDefault();

			if (matterConstraint == null)
				return false;

			string currentSelectionId = CurrentTimeEntry.GetSelectionIdBySelectionLabel(matterConstraint.SelectionLabel);

			if (string.IsNullOrWhiteSpace(currentSelectionId))
				return false;

			if (currentSelectionId != matterConstraint.DefaultSelectionId)
				return true;

			return false;
		}

		/// <summary>
		/// Suggestions from a context other than the current batch are ignored.
		/// </summary>
		public Task FoundSuggestion(Suggestion suggestion)
		{
			if (suggestion.ContextKey != ContextKey)
				return Task.CompletedTask;

			string identity = suggestion.GetIdentity();
			RecommendationCache[identity] = suggestion;

			return Task.CompletedTask;
		}

		/// <summary>
		/// Sends a snapshot of the entry: matter, date and hours, plus one part per enabled
		/// selection list keyed by its lowercased, trimmed label. IsSuggestionObsolete matches on
		/// the same key. With no text given, the text is pulled from TextProvider; with no
		/// provider, null text is sent.
		/// </summary>
		public async Task ContextChanged(TextInformation latestText = null)
		{
			if (Session == null)
				return;

			GetSuggestions_Request request = new GetSuggestions_Request();
			if (latestText == null && TextProvider != null)
				latestText = await TextProvider.RequestText();

			request.Text = latestText;

			List<DataPart> parts = new List<DataPart>();
			parts.Add(new DataPart() { DataPartType = "matter", DataValue = CurrentTimeEntry.MatterId });
			parts.Add(new DataPart() { DataPartType = "work_date", DataValue = CurrentTimeEntry.WorkDate });
			parts.Add(new DataPart() { DataPartType = "work_hours", DataValue = CurrentTimeEntry.WorkHoursFormatted });
			foreach (var s in SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints)
				.Where(s => s.Enabled)
				.ToList())
			{
				parts.Add(new DataPart() { DataPartType = s.SelectionLabel.ToLower().Trim(), DataValue = CurrentTimeEntry.GetSelectionIdBySelectionLabel(s.SelectionLabel) });
			}
			request.DataParts = parts;

			var response = await Proxy.GetAllSuggestions(Session.SessionId, request);
			if (iTimeKeepUtils.IsError(response.Status))
				return;

			await ProcessSuggestions(response.Response);
		}

		/// <summary>
		/// Returns an empty response, with nothing changed, when there is no session or the server
		/// reports an error. Otherwise the feature use is recorded before the call and the server's
		/// updated text is pushed to TextProvider. Null text is replaced with "" first.
		/// </summary>
		public async Task<AcceptSuggestion_Response> AcceptSuggestion(Suggestion suggestion, TextInformation latestText)
		{
			if (Session == null)
				return new AcceptSuggestion_Response();

			CurrentTimeEntry.RegisterFeatureUsed("Recommender");

			AcceptSuggestion_Request request = new AcceptSuggestion_Request() { Accepted = suggestion, Text = latestText };
			var serverResponse = await Proxy.AcceptSuggestion(Session.SessionId, request);
			if (iTimeKeepUtils.IsError(serverResponse.Status))
				return new AcceptSuggestion_Response();

			if (serverResponse.Response.UpdatedText.Text == null)
				serverResponse.Response.UpdatedText.Text = "";
			TextProvider.RequestTextChange(serverResponse.Response.UpdatedText, true);

			await ProcessSuggestions(serverResponse.Response.RemainingSuggestions);

			return serverResponse.Response;
		}

		/// <summary>
		/// The batch's context key comes from its first suggestion; an empty batch gives a null
		/// key, still clears the cache and still triggers a refresh.
		/// </summary>
		private async Task ProcessSuggestions(List<Suggestion> suggestions)
		{
			string newContextId = suggestions.FirstOrDefault()?.ContextKey;
			await SuggestionsStarting(newContextId);
			foreach (var s in suggestions)
				await FoundSuggestion(s);
			await SuggestionsEnded(newContextId);
		}

		/// <summary>
		/// Sent without waiting; the cache is left untouched until the next batch arrives.
		/// </summary>
		public Task RejectSuggestion(Suggestion suggestion)
		{
			if (Session != null)
			{
				Proxy.RejectSuggestion(Session.SessionId, suggestion).FireAndForgetWithErrors();
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// Tells the server to end the session without waiting; Session itself is not cleared here.
		/// </summary>
		public Task EndSession()
		{
			if (Session != null)
			{
				Proxy.EndSession(Session.SessionId).FireAndForgetWithErrors();
			}
			return Task.CompletedTask;
		}

		public Task SuggestionsStarting(string contextId)
		{
			RecommendationCache.Clear();
			ContextKey = contextId;

			return Task.CompletedTask;
		}

		public Task SuggestionsEnded(string contextId)
		{
			// Runs after every batch so the fluid areas redraw from the refreshed cache.
			Model.RefreshFluidAreas(false, true);
			return Task.CompletedTask;
		}
	}
}
