/*
 * Keyword entity that reports the location type key.
 */
namespace iTimeKeepContracts.v3.NLP
{
    public class LocationEntity : KeywordEntity
    {
        public override string GetEntityType()
        {
            return EntityTypes.location;
        }
    }
}
