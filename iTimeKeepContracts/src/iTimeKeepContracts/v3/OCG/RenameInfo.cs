/*
 * Pairs a current id with the new id it should take.
 */
namespace iTimeKeepContracts.v3.OCG
{
    public class RenameInfo
    {
        public string id_current { get; set; }
        public string id_new { get; set; }
    }
}
