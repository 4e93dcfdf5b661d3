/*
 * Request whose only field is a search date, held as an unparsed string.
 */
namespace iTimeKeepContracts.v3
{
    public class BCLogRequest : iTimeKeepBase
    {
        public string searchDate { get; set; }
    }
}
