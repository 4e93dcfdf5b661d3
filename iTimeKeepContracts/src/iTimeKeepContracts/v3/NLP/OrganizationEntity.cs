/*
 * Keyword entity that reports the organization type key.
 */
namespace iTimeKeepContracts.v3.NLP
{
    public class OrganizationEntity : KeywordEntity
    {
        public override string GetEntityType()
        {
            return EntityTypes.organization;
        }
    }
}
