/*
 * Names a module together with the scope it applies to.
 */
namespace iTimeKeepContracts.v3
{
    public class LicensedModule
    {
        public string Module { get; set; }
        public string Scope { get; set; }
    }
}
