/*
 * Holds today's time score as text. It starts as a dash until RefreshDailyStats fetches the score
 * from the stats service and raises PropertyChanged for Timescore, so bindings update.
 */
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore
{
    public class TimescoreRefreshHelper : ObservableObject
    {
        private string _timeScore = "-";
        private readonly ITimekeepingStatsService _timekeepingStatsService;

        public TimescoreRefreshHelper(ITimekeepingStatsService timekeepingStatsService = null)
        {
            _timekeepingStatsService = timekeepingStatsService ?? Factory.Resolve<ITimekeepingStatsService>();
        }

        public async Task RefreshDailyStats()
        {
            // The field is set before the notification, so listeners read the new value.
            _timeScore =  await _timekeepingStatsService.RequestTimeScoreForToday();
            OnPropertyChanged(nameof(Timescore));
        }
        
        public string Timescore => _timeScore;
    }
}
