/*
 * Gives view models a command that submits every submittable draft time card at once.
 * SubmitHandler first checks the property service gate, then counts drafts from the time card
 * manager and asks for confirmation. The confirmed callback reads the drafts again and submits
 * them one by one. It then reloads the loaded period and reports how many drafts are still left.
 */
namespace iTimeKeep.Client.ViewModels
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using iTK_UniversalCore;
	using iTK_UniversalCore.ViewModels;

	using Splat;

	public class ViewModelBaseSubmitTimeCards : ViewModelBase
	{
		private readonly IPropertyService _propertyService;

		private readonly ITimeCardManager _timeCardManager;

		public ViewModelBaseSubmitTimeCards(string name, ITimeCardManager timeCardManager = null, IPropertyService propertyService = null) : base(name)
		{
			this._propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
			this._timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			this.SubmitCommand = new AsyncCommand(this.SubmitHandler, nameof(this.SubmitCommand), this, false);
		}

		public AsyncCommand SubmitCommand { get; private set; }

		public async Task SubmitHandler()
		{
			// If bulk draft submit is not allowed, the command does nothing and shows no message.
			if (!this._propertyService.AllowBulkDraftSubmit())
			{
				return;
			}

			// This list only supplies the count for the prompt; it is built again after the user
			// confirms.
			var submittableDrafts = this._timeCardManager.TimeEntries.Where(t => t.IsSubmittable).ToList();

			if (submittableDrafts.Count <= 0)
			{
				await this.ViewManager.OpenModalView(ModalFactory.Ok("No Drafts Found", "We cannot find any drafts pending submission, good job!"));
				return;
			}
			await this.ViewManager.OpenModalView(
				ModalFactory.YesNo("Submit All Drafts",
					"You are about to submit " + submittableDrafts.Count().ToString() + " drafts, do you wish to continue?",
					async () => {

					// re check in case the state has changed to stop it erroring.
					submittableDrafts = this._timeCardManager.TimeEntries.Where(t => t.IsSubmittable && !string.IsNullOrWhiteSpace(t.MatterId)).ToList();

						// The list just above also leaves out drafts with a blank MatterId, so
						// fewer drafts may be submitted than the prompt stated.
						this.ViewManager.TopViewModel()?.RequestBusyIndicator(true, "Submitting Drafts");
						foreach (var draft in submittableDrafts)
						{
							// Drafts go one at a time with a new controller each, and each submit
							// finishes before the next starts. Server feedback is ignored, so the
							// count further down is the only measure of success.
							var timeCardController = new iTK_UniversalCore.Controllers.TimecardController();
							await timeCardController.SubmitTimeCardIncompleteIgnoringServerFeedback(draft);
						}

						var currentPeriod = this._timeCardManager.FindLoadedPeriod();
						if (currentPeriod != null)
						{
							// Reloading the loaded period lets the count below see the entries
							// after submission; with no period loaded, the count uses the entries
							// already held.
							var error = await this._timeCardManager.LoadPeriod(currentPeriod.FromDate, currentPeriod.ToDate, true);

							ApplicationModel.Model.LastTimecardRefreshTimeUTC = DateTime.UtcNow;

							this.ViewManager.TopViewModel()?.RequestBusyIndicator(false);
							if (error.IsError())
							{
								await ModalFactory.PopupIfError(error, this.ViewManager);
							}
						}

						this.ViewManager.TopViewModel()?.RequestBusyIndicator(false);

						// Drafts that are still submittable are reported as incomplete or not
						// sent; zero means every draft went through.
						var left = this._timeCardManager.TimeEntries.Where(t => t.IsSubmittable).Count();

						if (left > 0)
						{
							await this.ViewManager.OpenModalView(ModalFactory.Ok("Unsubmitted Drafts",
								"You have " + left + " drafts which are incomplete or could not be submitted at this time, please review them individually and try again."));
						}
						else
						{
							await this.ViewManager.OpenModalView(ModalFactory.Ok("Drafts Submitted", "All your drafts have been submitted to your billing system."));
						}
					}));
		}
	}
}
