/*
 * Generic envelope pairing a session id with a typed request body.
 */
namespace iTimeKeepContracts.v3.Recommend
{
    public class RecommendationRequest<T>
    {
        public string SessionId { get; set; }
        public T Request { get; set; }
    }
}
