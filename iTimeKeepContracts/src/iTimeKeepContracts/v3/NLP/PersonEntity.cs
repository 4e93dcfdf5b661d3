/*
 * Keyword entity that reports the person type key.
 */
namespace iTimeKeepContracts.v3.NLP
{
    public class PersonEntity : KeywordEntity
    {
        public override string GetEntityType()
        {
            return EntityTypes.person;
        }
    }
}
