/*
 * Fills in the matter of a new time entry: when the property service says to default to the last
 * used matter, it uses the matter service's top suggestion; otherwise it sets MatterId to an empty
 * string. UpdateDefaultValues stores the given entry's MatterId in a private property.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class DefaultMatterProvider : ITimecardDefaultValueProvider
    {
        private readonly IPropertyService _property;
        private readonly IMatterService _matterService;

        /// <summary>
        /// Services left null are resolved from Factory.
        /// </summary>
        public DefaultMatterProvider(
            IMatterService matterService = null,
            IPropertyService property = null)
        {
            _matterService = (matterService ?? Factory.Resolve<IMatterService>()) as IMatterService;
            _property = property ?? Factory.Resolve<IPropertyService>();
        }

        private string MatterId { get; set; }

        public void SetDefaultValues(TimeEntryModel onThisEntry)
        {
            if (_property.DefaultToLastUsedMatter())
            {
                onThisEntry.MatterId = _matterService.PeekTopSuggestion();
            } else
            {
                onThisEntry.MatterId = "";
            }
        }

        public void UpdateDefaultValues(TimeEntryModel basedOnThisEntry)
        {
            this.MatterId = basedOnThisEntry.MatterId;
        }
    }
}
