/*
 * Carries a connectivity status value, set once at construction, to message subscribers.
 */
namespace iTimeKeep.Client
{
    public class ConnectivityMessage
    {
        public ConnectivityMessage( ConnectivityType args)
        {
            Status = args;
        }

        public ConnectivityType Status { get; private set; }
    }

}
