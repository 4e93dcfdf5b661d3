/*
 * Acts as the account-info load step, checking that the user service holds account information. It
 * returns a bad-login error when that information is absent and an OK response otherwise.
 */
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
	public class PropertyAccountInfo : IProperty, IEnableLogger
	{
        private readonly IUserService _userService;

		/// <summary>
		/// A null argument falls back to the IUserService registered on Factory, so callers may
		/// supply their own or omit it.
		/// </summary>
		public PropertyAccountInfo(IUserService userService = null)
		{
			this._userService = userService ?? Factory.Resolve<IUserService>();
		}

        /// <summary>
        /// Runs synchronously and wraps either result in an already completed task.
        /// </summary>
        public Task<GenericError> LoadProperty()
        {
            this.Log().Debug(string.Format("Loading properties for {0}", LoadCoordinator.LoadType.AccountInfo));

            if (!_userService.HasAccountInformation)
            {
                return Task.FromResult(Utils.CreateError(Code.WellKnownNotifications.Errors.BAD_LOGIN,
                                                "Missing Account Information",
                                                "iTimekeep needs your account information. Please run iTimekeep and make sure your account information is correct."));
            }

            return Task.FromResult(Utils.CreateOKResponse());
        }
    }
}
