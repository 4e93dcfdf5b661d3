namespace ElvaVik.iTimeKeep.SDK.v3
{
    /// <summary>
    /// Known locations for the various iTimeKeep services.
    /// Note that there's a legacy / Backward-compat reason for having UK as separate location.
    /// </summary>
    public class WellKnownLocations
	{
		public const string PRODUCTION = "PRODUCTION";
		//legacy reasons:
		public const string PRODUCTIONUK = "PRODUCTIONUK";
		public const string PRODUCTIONAPA = "PRODUCTIONAPA";

		public const string DEVELOPMENT = "DEVELOPMENT";
		public const string DEVELOPMENTUK = "DEVELOPMENTUK";

		public const string TEST = "TEST";
		public const string STAGING = "STAGING";
		public const string QA = "QA";

		public const string LOCAL_KIM = "LOCAL (Alex)";
		public const string LOCAL_ED = "LOCAL (Sam)";
		public const string LOCAL_DANI = "LOCAL (Jo)";
		public const string LOCAL = "LOCAL";
	}
}
