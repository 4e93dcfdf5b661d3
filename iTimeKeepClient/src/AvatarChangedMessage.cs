/*
 * Carries the new avatar URL to subscribers after the avatar is changed.
 */
namespace iTimeKeep.Client
{
    public class AvatarChangedMessage
    {
        public AvatarChangedMessage(string newAvatarUrl)
        {
            AvatarUrl = newAvatarUrl;
        }

        public string AvatarUrl { get; }
    }
}
