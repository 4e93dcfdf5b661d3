/*
 * OCG contract extending iTimeKeepAPI. It validates a list of TimecardData into one result list,
 * and renames or aliases timecards with an Empty reply. The result and rename types are written
 * fully qualified, which pins them to the OCG namespace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3.Livestream;
using iTimeKeepContracts.v3.OCG;

namespace iTimeKeepContracts.v3
{
    public interface iOCGManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<List<iTimeKeepContracts.v3.OCG.TimecardValidationResult>>> ValidateTimecard(ServiceRequest<List<TimecardData>> request);
        Task<ServiceResponse<Empty>> RenameTimecard(ServiceRequest<iTimeKeepContracts.v3.OCG.RenameInfo> request);
        Task<ServiceResponse<Empty>> AliasTimecard(ServiceRequest<Livestream.timecard_aliased> request);
    }
}
