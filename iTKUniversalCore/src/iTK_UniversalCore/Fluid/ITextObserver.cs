/*
 * Pairs observers, which are told of text changes, with an owner that they register, and that
 * owner can hand over its current text or accept a change.
 */
using iTimeKeepContracts.v3.Recommend;
using System.Threading.Tasks;

namespace iTK_UniversalCore.Fluid
{
    public interface TextObserver
    {
        Task TextChanged(iTimeKeepContracts.v3.Recommend.TextInformation latest, bool forceContextChange, bool forceUpdateDescription);
        void RegisterTextOwner(TextOwner changer);
    }

    public interface TextOwner
    {
        Task<TextInformation> RequestText();
        void RequestTextChange(TextInformation change, bool notifyObservers);
    }
}
