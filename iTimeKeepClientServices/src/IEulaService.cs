/*
 * Contract tracking current and accepted agreement versions and text, reporting pending
 * acceptance.
 */
namespace iTimeKeep.Client.Services
{
    public interface IEulaService
    {
        bool PendingAcceptance();

        string CurrentVersion { get; set; }
        string AcceptedVersion { get; set; }
        string AgreementText { get; set; }
    }
}
