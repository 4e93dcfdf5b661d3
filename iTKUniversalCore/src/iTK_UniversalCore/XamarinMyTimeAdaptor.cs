/*
 * Adapts a TimecardCollection into grouped list data: each work-date group becomes a
 * ListItemCollection whose entries are keyed by TimeEntryId. Enumeration is lazy, so the groups
 * are read from the source again each time the adaptor is enumerated.
 */
using System.Collections;
using System.Collections.Generic;

namespace iTK_UniversalCore
{
    public class XamarinMyTimeAdaptor : IEnumerable<ListItemCollection>
    {
        private TimecardCollection sourceData;

        public XamarinMyTimeAdaptor(TimecardCollection sourceData)
        {
            this.sourceData = sourceData;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<ListItemCollection> GetEnumerator()
        {
            var workDateCollections = sourceData.GetWorkDateCollectionsEnumerator(new TimecardCollection.TimecardFilter(TimecardCollection.NoFilter));

            while (workDateCollections.MoveNext())
            {
                var item = new ListItemCollection(workDateCollections.Current);
                yield return item;
            }
        }
    }

    public class ListItemCollection : IEnumerable<KeyValuePair<string, TimeEntryModel>>
    {
		private WorkDateCollection sourceData;

        public ListItemCollection(WorkDateCollection sourceData)
        {
            this.sourceData = sourceData;
        }

		public string SectionTitle
		{
			get
			{
				// Hours use two decimals; for example, 7.5 total hours gives "(7.50) Hours" after
				// the formatted date.
				return sourceData.WorkDateFormatted + " (" + sourceData.TotalWorkHours.ToString("0.00") + ") Hours";
			}
		}

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, TimeEntryModel>> GetEnumerator()
        {
			foreach (var item in sourceData)
			{
				// Pairs each entry with its TimeEntryId, so list views get a key alongside the
				// model.
				yield return new KeyValuePair<string, TimeEntryModel>(item.TimeEntryId, item);
			}
        }
    }
}
