using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.OCG;
using iTimeKeepContracts.v3.Livestream;
using ElvaVik.iTimeKeep.SDK.v3.Models;

namespace ElvaVik.iTimeKeep.WebServices.v3
{
    /// <summary>
    /// OCG managegment session class.
    /// </summary>
    internal class ServiceWrapper_OCGManagement : ServiceProxyBase, iOCGManagement, iTimeKeepAPI
    {
        /// <summary>
        /// The standard CTOR for the ServiceWrapper.
        /// </summary>
        /// <param name="baseURL"></param>
        /// <param name="noInternet"></param>
        public ServiceWrapper_OCGManagement(string baseURL, bool noInternet = false)
            : base(baseURL, noInternet)
        {
        }
        #region PREFIX

        /// <summary>
        /// A common prefix defined by this service object.
        /// </summary>
        /// <returns></returns>
        protected override string GetRoutePrefix()
        {
            // An empty prefix adds nothing in front of the route strings below, unlike the
            // "itimekeep/v3/bc/" and "ls/v3/" prefixes of the other wrappers.
            return "";
        }
        #endregion

        public virtual async Task<ServiceResponse<TestBatteryResults>> Test(ServiceRequest<TestBattery> testInfo)
        {
            return await Post<TestBattery, TestBatteryResults>(testInfo, "test");
        }

        public virtual async Task<ServiceResponse<VersionInformation>> GetVersion(ServiceRequest<Empty> request)
        {
            return await Post<Empty, VersionInformation>(request, "getversion");
        }
        #region TIMECARD VALIDATION
        /// <summary>
        /// This service method allows an OCG module to submit one or more timecards to the iTimeKeep enterprise for validation.
        /// It accepts a collection of timecard data instances and returns a collection of associated result items.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<TimecardValidationResult>>> ValidateTimecard(ServiceRequest<List<TimecardData>> request)
        {
            // The methods in this class are not virtual, unlike those of the other wrappers, so a
            // subclass cannot override them. Results come back as a list associated with the
            // submitted timecards.
            return await Post<List<TimecardData>, List<TimecardValidationResult>>(request, "validateresult");
        }

        /// <summary>
        /// This service method allows an OCG module to rename a timecard in iTimeKeep.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Empty>> RenameTimecard(ServiceRequest<RenameInfo> request)
        {
            return await Post<RenameInfo, Empty>(request, "renametimecard");
        }

        /// <summary>
        /// This service method allows an OCG module to signal that another module has aliased a timecard.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Empty>> AliasTimecard(ServiceRequest<timecard_aliased> request)
        {
            // The contract type timecard_aliased is used under the name it has.
            return await Post<timecard_aliased, Empty>(request, "aliastimecard");
        }

        /// <summary>
        /// This method allows an OCG to generate any number of diagnostic messages based upon the data content of a timecard.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<Empty>> DiagnosticTimeCard(ServiceRequest<List<TimecardData>> request)
        {
            // This takes the same payload as ValidateTimecard, but the reply carries no data, so
            // any diagnostic messages are not returned to the caller.
            return await Post<List<TimecardData>, Empty>(request, "diagnostictimecard");
        }

        #endregion
        #region VIOLATION INDICATORS

        /// <summary>
        /// This service method retrieves the violation indicators for the given identifiers.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<List<OcgViolation>>> ViolationIndicators(ServiceRequest<List<string>> request)
        {
            // Identifiers are sent as strings. The reply is a list of violations, and nothing here
            // guarantees one entry per identifier.
            return await Post<List<string>, List<OcgViolation>>(request, "violationindicator");
        }
        #endregion
    }
}
