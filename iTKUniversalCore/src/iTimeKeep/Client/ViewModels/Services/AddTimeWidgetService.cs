/*
 * Handles a pending add-time deep link from the widget: when every check passes it consumes the
 * stored link, builds a new time entry and navigates to the add-time widget screen, returning
 * true; otherwise it returns false and leaves the link in place.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep.Client.ViewModels.Services
{
	public class AddTimeWidgetService : IAddTimeWidgetService
	{
		private readonly IDeviceService _deviceService;
		private readonly IViewManager _viewManager;
		private readonly ITimeEntriesService _timeEntriesService;

		public AddTimeWidgetService(ITimeEntriesService timeEntriesService = null, IViewManager viewManager = null, IDeviceService deviceService = null)
		{
			_deviceService = deviceService ?? Factory.Resolve<IDeviceService>();
			_viewManager = viewManager ?? Factory.Resolve<IViewManager>();
			_timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
		}

		public bool ProcessAddTimeWidget(Func<Task> next)
		{
			DeepLink link = SettingsApp.Current().Link;
			
			if (_deviceService.IsAndroid)
			{
				return false;
			}
			
			if (link == null)
			{
				return false;
			}

			// The link's Id must equal this fixed value exactly.
			if (link.Id != "639836556878275764")
			{
				return false;
			}

			if (!link.Link.AbsoluteUri.StartsWith("itimekeep://widget-add-time"))
			{
				return false;
			}

			// Clearing the stored link first means a repeated call returns false rather than
			// opening the screen twice.
			SettingsApp.Current().Link = null;
			var timeEntryModel = _timeEntriesService.CreateTimeEntryModel(date: null, createdFrom: link.Referral);
			_viewManager.TopViewModel()?.RequestBusyIndicator(false);
			_viewManager.NavigationFromWidget(new AddTimeWidgetViewModel(timeEntryModel, next));
			return true;
		}
	}
}
