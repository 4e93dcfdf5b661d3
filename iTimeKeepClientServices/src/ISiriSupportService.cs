using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Each platform supplies its own implementation; the two checks are separate because Siri can
    /// be available on the device while the user has not yet granted this app access.
    /// </summary>
    public interface ISiriSupportService
    {
        /// <summary>
        /// Check if Siri is configured and accessible in this device/emulator
        /// </summary>
        bool IsSiriAvailable();

        /// <summary>
        /// Check if Siri has access granted by the user of the application
        /// </summary>
        bool SiriAccessGranted();

        /// <summary>
        /// Request access for Siri access in the Device
        /// </summary>
        Task RequestAccessToSiri();

        /// <summary>
        /// Register the Vocabulary shortcuts for Siri integration
        /// </summary>
        void RegisterSiriVocabulary();
    }
}
