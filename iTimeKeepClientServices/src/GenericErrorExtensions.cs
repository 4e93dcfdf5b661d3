using System.Net.Sockets;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
    public static class GenericErrorExtensions
    {
        /// <summary>
        /// Tracks the connection error as exception in case of insecure connection
        /// </summary>
        /// <returns><c>true</c>, if is error was determined, <c>false</c> otherwise.</returns>
        /// <param name="genericError">Generic error.</param>
        public static bool IsErrorAndTrackInsecureConnection(this GenericError genericError)
        {
            // Matches the exact label text; any difference in wording or case skips the telemetry.
            if (genericError.ErrorLabel == "Insecure Connection Detected")
            {
                var alvatiaApiService = Factory.Resolve<IAlvatiaWebApiService>();
                var telemetry = Factory.Resolve<ITelemetry>();
                telemetry?.TrackException(new SslPinningException($"SSL Pinning failed on {alvatiaApiService.GetDomainDataCenterUrl()}"));
            }
            // Tracking is only a side effect; the return value comes from iTimeKeepUtils.IsError
            // whatever the label.
            return iTimeKeepUtils.IsError(genericError);
        }
    }
}
