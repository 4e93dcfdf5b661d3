/*
 * Timescore contract extending iTimeKeepAPI. Its three calls each take the client's time zone and
 * return scores for the day, the week and the year, each as its own result type.
 */
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iTK_Timescore : iTimeKeepAPI
    {
        Task<ServiceResponse<TimeScoreInfo>> GetTimescore_Today(ServiceRequest<TimeZoneInfo> clientTimeZone);
        Task<ServiceResponse<TimeScoreInformation_Week>> GetTimescore_Week(ServiceRequest<TimeZoneInfo> clientTimeZone);
        Task<ServiceResponse<TimeScoreInformation_Year>> GetTimescore_Year(ServiceRequest<TimeZoneInfo> clientTimeZone);
    }
}
