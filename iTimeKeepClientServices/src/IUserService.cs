using System;
namespace iTimeKeep.Client.Services
{
    public interface IUserService : IDisposable
    {
        /// <summary>
        /// This property is used to check if the users PIN should be downgraded to default PIN
        /// when the subscription has been deleted or changed in the server-side.
        /// </summary>
        bool ShouldDowngradeToDefaultPin { get; }
        /// <summary>
        /// True when user hasn't got pin set when signing up
        /// </summary>
        bool UserPinSetupPending { get; }
        /// <summary>
        /// Flag to be setup true on server login, to avoid multiple initial sync
        /// </summary>
        bool HasAccountInformation { get; }
        /// <summary>
        /// Decimal allows fractional hours such as 7.5 for the daily goal.
        /// </summary>
        decimal DailyWorkHours { get; }

        /// <summary>
        /// The local value can be changed without a server round trip by passing false, for example
        /// when it was just loaded from the server.
        /// </summary>
        System.Threading.Tasks.Task SetDailyWorkHours(decimal newValue, bool saveToServer = true);

        bool CanChangePin { get; }
        bool IsThriveDailyGoal { get; }
    }
}
