/*
 * Answers time-entry service calls from local in-memory state, overriding the base wrapper's
 * methods without calling the base class. Entries are looked up in the time card manager, matters
 * in the matter service, and owner and subscription ids come from the subscription service. Every
 * method builds its reply with Utils.InitializeServiceResponse, fills whatever it can, and returns
 * an already completed Task. Text entries are turned into a change request and passed on to
 * AddTimeEntry. Several calls echo the request back or report stored state rather than changing
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.Demo
{
    public class ServiceWrapper_TimeEntryManagement_DEMO : ServiceWrapper_TimeEntryManagement
    { 
        readonly ISubscriptionService _subscriptionService;
        readonly IMatterService _matterService;
        readonly ITimeCardManager _timeCardManager;

        public ServiceWrapper_TimeEntryManagement_DEMO
        (
           string baseURL,  
           bool noInternet = false,
           ISubscriptionService subscriptionService = null,
           IMatterService matterService = null,
           ITimeCardManager timeCardManager = null
        ) : base(baseURL,  noInternet)
        {
            // Any dependency not passed in is resolved from Factory, so callers may supply any
            // subset of the three.
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
        }

        string GenerateDemoTimeEntryId()
        {
            // Ids are "DEMO-" followed by the hyphenated text of a fresh GUID, so each call gives
            // a different id.
            return $"DEMO-{Guid.NewGuid()}";
        }

        public override Task<ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(ServiceRequest<Request_GetTimeEntriesById> request)
        {
            var response = Utils.InitializeServiceResponse<Response_GetTimeEntries>();

            // Ids missing from the time card manager are skipped, so the reply can hold fewer
            // entries than were asked for. A repeated id adds its entry again.
            foreach(var id in request.Request.TimeEntryIds)
            {
                var m = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(id);

                if(m != null)
                {
                    response.Response.TheTimeEntries.Add(TimeEntryModel.ToEntry(m));
                }
            }

            // Distinct keeps each matter to one lookup; entries on matters A, A and B give two
            // lookups, A and B.
            var matterIds = response.Response.TheTimeEntries.Select(t => t.MatterId).Distinct().ToList();

            foreach(var matterId in matterIds)
            {
                // Matter ids that the matter service doesn't know are left out of TheMatters.
                var matter = _matterService.Matters.GetValueOrDefault(matterId, null);

                if(matter != null)
                {
                    response.Response.TheMatters.Add(matter);
                }
            }
          
            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<Response_StartTimer>> StartTimer(ServiceRequest<TimerInfo> request)
        {
            var response = Utils.InitializeServiceResponse<Response_StartTimer>();

            // Nothing is started here: the reply reports the stored timer state of the entry. If
            // the id is unknown, the initialized response is returned unchanged.
            var te = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(request.Request.TimeEntryInfo.TimeEntryId);

            if(te != null)
            {
                response.Response.StartedTimer.TimeEntryInfo.TimeEntryId = request.Request.TimeEntryInfo.TimeEntryId;
                response.Response.StartedTimer.AccumulatedMilliseconds = te.TimerAccumulatedMilliseconds;

                // StartingTimeUTC is filled only when the stored entry has a starting time;
                // otherwise it keeps its initialized value.
                if(te.TimerStartingTime != null)
                {
                    response.Response.StartedTimer.StartingTimeUTC = te.TimerStartingTime.Value.FormatUTCDateTime();
                }

                // StoppedTimer is cleared only when the entry was found.
                response.Response.StoppedTimer = null;
            }

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<TimerInfo>> StopTimer(ServiceRequest<TimeEntryVersion> request)
        {
            var response = Utils.InitializeServiceResponse<TimerInfo>();

            var te = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(request.Request.TimeEntryId);

            if (te != null)
            {
                // The stored entry is not modified; only its id and accumulated milliseconds are
                // reported back.
                response.Response.TimeEntryInfo.TimeEntryId = request.Request.TimeEntryId;
                response.Response.AccumulatedMilliseconds = te.TimerAccumulatedMilliseconds;
            }

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<TimerInfo>> SetTimer(ServiceRequest<TimerInfo> request)
        {
            var response = Utils.InitializeServiceResponse<TimerInfo>();

            var te = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(request.Request.TimeEntryInfo.TimeEntryId);

            if(te != null)
            {
                // The request's TimeEntryInfo is returned as given, but the milliseconds come from
                // the stored entry, not from the request.
                response.Response.TimeEntryInfo = request.Request.TimeEntryInfo;
                response.Response.AccumulatedMilliseconds = te.TimerAccumulatedMilliseconds;
                
                if(te.TimerStartingTime != null)
                {
                    response.Response.StartingTimeUTC = te.TimerStartingTime.Value.FormatUTCDateTime();
                }
            }

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            // The entry stamped and returned below is the one produced by ToEntry, not
            // request.Request.Entry itself.
            var entry = TimeEntryModel.ToEntry(TimeEntryModel.NewFromEntry(request.Request.Entry));

            var response = Utils.InitializeServiceResponse<Response_TimeEntryChange>();

            entry.TimeEntryId = GenerateDemoTimeEntryId();

            // Submit false gives "Draft" and true gives "Saved".
            if(!request.Request.Submit)
            {
                entry.Metadata.Status = "Draft";
            }
            else
            {
                entry.Metadata.Status = "Saved";
            }

            entry.Metadata.StatusDate = DateTime.UtcNow.FormatUTCDateTime();
            // CurrentSubscriptionInfo must have Subscription and User set. The new entry is only
            // returned and is not added to the time card manager.
            entry.Metadata.SubscriptionId = _subscriptionService.CurrentSubscriptionInfo.Subscription.SubscriptionId;
            entry.OwnerUserId = _subscriptionService.CurrentSubscriptionInfo.User.UserId;
            // CreatedOn takes the same timestamp text as StatusDate.
            entry.Metadata.CreatedOn = entry.Metadata.StatusDate;
            entry.Metadata.VersionId = string.Empty;

            response.Response.ChangedTimeEntry = entry;

            return Task.FromResult(response);
        }

        public async override Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntryFromText(ServiceRequest<Request_TimeEntryText> request)
        {
            // The new request carries the incoming CallContext.
            var newRequest = Utils.InitializeServiceRequest<Request_TimeEntryChange>(request.CallContext);
            newRequest.CallContext = newRequest.CallContext;
            newRequest.Request.Entry = new TimeEntry()
            {
                WorkDescription = request.Request.Text,
            };

            // Text entries always go through with Submit false, so AddTimeEntry gives them the
            // status "Draft".
            newRequest.Request.Submit = false;
            newRequest.Request.InTimerMode = false;

            return await this.AddTimeEntry(newRequest);
        }

        public override Task<ServiceResponse<TimeEntry>> DeleteTimeEntry(ServiceRequest<TimeEntry> request)
        {
            var response = Utils.InitializeServiceResponse<TimeEntry>();
            // The request entry is echoed back, and nothing is removed from the time card manager.
            response.Response = request.Request;

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(ServiceRequest<Request_TimeEntryChange> request)
        {
            var response = Utils.InitializeServiceResponse<Response_TimeEntryChange>();
            // The entry is returned as sent, with no status, date or version stamping.
            response.Response.ChangedTimeEntry = request.Request.Entry;

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(ServiceRequest<TimeEntryVersion> request)
        {
            var response = Utils.InitializeServiceResponse<TimeEntry>();
            var te = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(request.Request.TimeEntryId);

            if(te != null)
            {
                // Status and StatusDate are set on the model from the lookup before it is
                // converted for the reply. An unknown id returns the initialized response.
                te.Status = "Saved";
                te.StatusDate = DateTime.UtcNow.FormatUTCDateTime();

                response.Response = TimeEntryModel.ToEntry(te);
            }

            return Task.FromResult(response);
        }

        public override Task<ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(ServiceRequest<Request_OpenSupportTicket> request)
        {
            var response = Utils.InitializeServiceResponse<Response_OpenSupportTicket>();
            // The same fixed message is returned whatever the request holds.
            response.Response.UserMessage = "Thank you for submitting a support ticket. We will contact you shortly.";
            return Task.FromResult(response);
        }
    }
}
