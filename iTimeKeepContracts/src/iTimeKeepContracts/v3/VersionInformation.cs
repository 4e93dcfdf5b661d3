/*
 * Splits a version into five integers: an API number, billing-system API and backend numbers, and
 * build and revision numbers.
 */
namespace iTimeKeepContracts.v3
{
    public class VersionInformation
    {
        public int iTimeKeepAPI { get; set; }
        public BillingSystemVersion BillingSystemAPI { get; set; }
        public BuildVersion Build { get; set; }

        public override string ToString()
        {
            // Joins the five numbers with dots. For example, 3, 2, 1, 45 and 7 give "3.2.1.45.7".
            // BillingSystemAPI and Build must both be set, since a null one throws
            // NullReferenceException.
            return string.Format("{0}.{1}.{2}.{3}.{4}", iTimeKeepAPI, BillingSystemAPI.BillingAPI, BillingSystemAPI.Backend, Build.Build, Build.Revision);
        }
    }

    public class BillingSystemVersion
    {
        public int BillingAPI { get; set; }
        public int Backend { get; set; }
    }

    public class BuildVersion
    {
        public int Build { get; set; }
        public int Revision { get; set; }
    }

}
