/*
 * Builds a TimecardProfile from a time entry. Matter and client details are copied from the
 * entry's matter, and the user's location comes from the current subscription. One TimeCode is
 * added for each configured custom field whose selection resolves. The custom-field lookup maps
 * the field index to one of ten numbered pairs of selection list and selection id on the entry.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System.Linq;

namespace iTK_UniversalCore
{
	public class ProfileHelper
	{
        public static TimecardProfile CreateTimecardProfile(TimeEntryModel theEntry)
        {
			var subService = Factory.Resolve<ISubscriptionService>();
					
			var profile = new TimecardProfile();
            profile.Matter_LocationName = theEntry.TheMatter.LocationName;
			profile.Matter_PracticeArea = theEntry.TheMatter.PracticeArea;
			profile.Matter_Label = theEntry.TheMatter.MatterLabel;
			profile.Matter_Group = theEntry.TheMatter.MatterGroup;
			profile.Matter_IsBillable = theEntry.TheMatter.Billable;
			profile.Client_Id = theEntry.TheMatter.ClientId;
			profile.Client_Label = theEntry.TheMatter.ClientLabel;
			profile.Client_Group = theEntry.TheMatter.ClientGroup;

			var customFields = SettingsApp.Current().GlobalInfo.CustomFields;
			// Fields without a matching selection are skipped, so Time_Codes may hold fewer
			// entries than there are custom fields.
			foreach (var cf in customFields)
			{
				var timeCode = GetTimeCode(theEntry, cf.FieldIndex);
				if (timeCode == null)
					continue;

				profile.Time_Codes.Add(new TimeCode
				{
					Name = cf.Label,
					TimeCodeType = cf.FieldType,
					Value = timeCode.SelectionLabel
				});
			}

			profile.Time_Location = subService.CurrentSubscriptionInfo.User.Location;
			profile.Time_Features = theEntry.FeaturesUsed;
			profile.Bill_Currency = theEntry.TheMatter.BillCurrency;

			return profile;
		}

		private static SmartCode GetTimeCode(TimeEntryModel theEntry, int selectionIndex)
		{
			// Indexes outside 0 to 9 yield null; for example, FieldIndex 3 reads
			// TheSelectionListItems3 together with SelectionId3.
			if (selectionIndex < 0 || selectionIndex > 9)
				return null;

			SmartCode code = null;
			switch (selectionIndex)
			{
				case 0: code = GetCode(theEntry.TheSelectionListItems0, theEntry.SelectionId0); break;
				case 1: code = GetCode(theEntry.TheSelectionListItems1, theEntry.SelectionId1); break;
				case 2: code = GetCode(theEntry.TheSelectionListItems2, theEntry.SelectionId2); break;
				case 3: code = GetCode(theEntry.TheSelectionListItems3, theEntry.SelectionId3); break;
				case 4: code = GetCode(theEntry.TheSelectionListItems4, theEntry.SelectionId4); break;
				case 5: code = GetCode(theEntry.TheSelectionListItems5, theEntry.SelectionId5); break;
				case 6: code = GetCode(theEntry.TheSelectionListItems6, theEntry.SelectionId6); break;
				case 7: code = GetCode(theEntry.TheSelectionListItems7, theEntry.SelectionId7); break;
				case 8: code = GetCode(theEntry.TheSelectionListItems8, theEntry.SelectionId8); break;
				case 9: code = GetCode(theEntry.TheSelectionListItems9, theEntry.SelectionId9); break;
			}

			return code;
		}

		private static SmartCode GetCode(SmartSelectionList list, string selectionId)
		{
			if (list == null)
				return null;

			// Returns the first item whose SelectionId equals the entry's id, or null when none
			// does; a null id matches only an item whose SelectionId is also null.
			return list.AllItems.Where(i => i.SelectionId == selectionId).FirstOrDefault();
		}
	}
}
