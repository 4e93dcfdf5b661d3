/*
 * Gives a temporary matter's id and the name to set for it.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_UpdateTemporaryMatter : iTimeKeepBase
    {
        public string TempMatterId { get; set; }
        public string TempMatterName { get; set; }
    }
}
