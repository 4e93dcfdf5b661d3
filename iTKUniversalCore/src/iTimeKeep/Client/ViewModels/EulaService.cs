/*
 * Decides whether the user still has to accept the agreement: never in demo mode or without a
 * current version, otherwise whenever the accepted version is missing or differs ignoring case.
 */
using iTimeKeep.Client.Services;

namespace iTimeKeep.Client.ViewModels
{
	public class EulaService : IEulaService
	{
		public bool PendingAcceptance()
		{
			if (SettingsApp.Current().InDemoMode)
				return false;
			if (CurrentVersion == null)
				return false;
			if (AcceptedVersion == null)
				return true;
			if (CurrentVersion.ToLower() == AcceptedVersion.ToLower())
				return false;
			return true;
		}

		public string CurrentVersion { get; set; }
		public string AcceptedVersion { get; set; }
		public string AgreementText { get; set; }
	}
}
