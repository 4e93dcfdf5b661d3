/*
 * Keeps two JSON lists of ModifiedTimeEntryModel in wearable storage, under "TimeEntriesToRefresh"
 * and "TimeEntriesDeleted", and reads the watch settings blob. The public methods only choose a
 * key, and the private helpers do the work. Each change is a full read-modify-write:
 * GetTimeEntries loads and deserializes the list, the helper edits it in memory, and the whole
 * list is serialized and stored back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeep.Client.Services
{
	public static class IWearableSecureStorageExtensions
	{
		public static void SaveTimeEntryToRefreshInApp(this IWearableSecureStorage wearableSecureStorage, ModifiedTimeEntryModel timeEntry)
		{
			wearableSecureStorage.SaveTimeEntryRecord("TimeEntriesToRefresh", timeEntry);
		}

		public static void SaveTimeEntryDeletedInApp(this IWearableSecureStorage wearableSecureStorage, ModifiedTimeEntryModel timeEntry)
		{
			wearableSecureStorage.SaveTimeEntryRecord("TimeEntriesDeleted", timeEntry);
		}

		public static void ClearTimeEntriesDeleted(this IWearableSecureStorage wearableSecureStorage)
		{
			wearableSecureStorage.ClearTimeEntriesList<ModifiedTimeEntryModel>("TimeEntriesDeleted");
		}

		public static void ClearTimeEntriesCreatedInExternalApp(this IWearableSecureStorage wearableSecureStorage)
		{
			wearableSecureStorage.ClearTimeEntriesList<ModifiedTimeEntryModel>("TimeEntriesToRefresh");
		}

		public static void RemoveTimeEntryToRefreshInApp(this IWearableSecureStorage wearableSecureStorage, string timeEntryId)
		{
			wearableSecureStorage.RemoveTimeEntryRecord("TimeEntriesToRefresh", timeEntryId);
		}

		public static List<T> GetTimeEntries<T>(this IWearableSecureStorage wearableSecureStorage, string userDefaultsKey)
		{
			var records = new List<T>();
			var jsonlist = wearableSecureStorage.LoadInformation(userDefaultsKey);
			// A null or empty stored value yields an empty list rather than null, so callers can
			// iterate it or call RemoveAll without a check.
			if (!string.IsNullOrEmpty(jsonlist))
			{
				records = JsonConvert.DeserializeObject<List<T>>(jsonlist);
			}
			return records;
		}

		public static Watch_Settings TryGetWatchSettings(this IWearableSecureStorage wearableSecureStorage)
		{
			try
			{
				// Any failure returns null instead of throwing. That includes malformed JSON and
				// no stored settings, since a null string makes JsonConvert throw
				// ArgumentNullException.
				return JsonConvert.DeserializeObject<Watch_Settings>(wearableSecureStorage.LoadInformation("WATCH_SETTINGS"));
			}
			catch
			{
				return null;
			}
		}

		public static string GetBaseUrl(this IWearableSecureStorage storage)
		{
			return storage.TryGetWatchSettings()?.BaseURL;
		}

		private static void RemoveTimeEntryRecord(this IWearableSecureStorage wearableSecureStorage, string userDefaultsKey, string timeEntryId)
		{
			var reportsList = wearableSecureStorage.GetTimeEntries<ModifiedTimeEntryModel>(userDefaultsKey);
			// Removes every record with that id. An id not in the list still rewrites the same
			// list to storage.
			reportsList.RemoveAll(te => te.TimeEntryId.Equals(timeEntryId));
			wearableSecureStorage.StoreInformation(userDefaultsKey, JsonConvert.SerializeObject(reportsList));
		}

		private static void ClearTimeEntriesList<T>(this IWearableSecureStorage wearableSecureStorage, string userDefaultsKey)
		{
			// Clearing stores an empty JSON array, "[]", rather than deleting the key. T only sets
			// the element type and does not change that output.
			var reportsList = new List<T>();
			wearableSecureStorage.StoreInformation(userDefaultsKey, JsonConvert.SerializeObject(reportsList));
		}

		private static void SaveTimeEntryRecord(this IWearableSecureStorage wearableSecureStorage, string userDefaultsKey, ModifiedTimeEntryModel timeEntry)
		{
			var reportsList = wearableSecureStorage.GetTimeEntries<ModifiedTimeEntryModel>(userDefaultsKey);
			// Acts as an upsert: any earlier record with the same TimeEntryId is dropped and the
			// new one appended, so each id appears once and a re-saved entry moves to the end. For
			// example, saving a new A into [A, B] gives [B, A].
			reportsList.RemoveAll(te => te.TimeEntryId.Equals(timeEntry.TimeEntryId));
			reportsList.Add(timeEntry);
			wearableSecureStorage.StoreInformation(userDefaultsKey, JsonConvert.SerializeObject(reportsList));
		}
	}
}
