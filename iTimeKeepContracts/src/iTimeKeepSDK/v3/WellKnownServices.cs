/*
 * Holds string constants naming services, so callers can refer to them without repeating literals.
 */
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using System.Net.Http;

namespace iTimeKeepSDK.v3
{
	public class WellKnownServices
	{
		public const string itimekeep = "itimekeep";
		public const string recommender = "recommender";
		public const string auth = "auth";
	}
}
