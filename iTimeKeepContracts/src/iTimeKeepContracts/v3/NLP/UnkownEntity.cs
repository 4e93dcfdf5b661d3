/*
 * Fallback entity whose type key is the unkown constant.
 */
namespace iTimeKeepContracts.v3.NLP
{
    public class UnkownEntity : EntityBase
    {
        public override string GetEntityType()
        {
            return EntityTypes.unkown;
        }
    }
}
