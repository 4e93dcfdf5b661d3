/*
 * Pairs a WorkDateCollection with a TimecardCollection.TimecardFilter so the pair can be
 * enumerated as TimeEntryModel items by foreach or LINQ. Nothing is cached here: each enumeration
 * calls the collection's GetFilteredEnumerator again with the stored filter.
 */
using iTimeKeepContracts.v3;
using System.Collections.Generic;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Implements a class to enumerate a filtered accessor of a TimecardCollection
    /// </summary>
    public class FilteredWorkDateCollection : IEnumerable<TimeEntryModel>
    {
        public TimecardCollection.TimecardFilter Filter { get; private set; }
        public WorkDateCollection Collection { get; private set; }
        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both give the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public System.Collections.Generic.IEnumerator<TimeEntryModel> GetEnumerator()
        {
            return Collection.GetFilteredEnumerator(Filter);
        }
        /// <summary>
        /// Neither argument is checked here. A null collection fails only when enumeration starts.
        /// </summary>
        public FilteredWorkDateCollection(WorkDateCollection sourceCollection, TimecardCollection.TimecardFilter filterCriteriaToMeet)
        {
            this.Collection = sourceCollection;
            Filter = filterCriteriaToMeet;
        }
    }
}
