/*
 * Holds one alert for a matter, made of a code, a label and a description, each initialized to an
 * empty string.
 */
namespace iTimeKeepContracts.v3
{
    public class MatterAlert : iTimeKeepBase
    {
        public string AlertCode { get; set; }

        public string AlertLabel { get; set; }

        public string AlertDescription { get; set; }

        public MatterAlert()
        {
            AlertCode = "";
            AlertLabel = "";
            AlertDescription = "";
        }
    }
}
