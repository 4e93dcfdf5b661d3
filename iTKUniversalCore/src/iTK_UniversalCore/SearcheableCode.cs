/*
 * Wraps a SelectionListItem together with precomputed lowercase strings for filtering and sorting
 * and a label formatter. The static Determine methods build those strings from the item's label,
 * description and id. SingleLabel calls the formatter each time it is read.
 */
using System;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class SearcheableCode : ObservableObject
    {
        public delegate string SingleLabelFormatter(SelectionListItem itemToFormat);

        public SearcheableCode.SingleLabelFormatter Formatter { get; private set; }

        public SelectionListItem TheSelectionItem { get; set; }

        public string EffectiveContent_Filter { get; set; }
        public string EffectiveContent_Sort { get; set; }

        public string SingleLabel
        {
            get => this.Formatter.Invoke(TheSelectionItem);
        }


        public SearcheableCode(SelectionListItem theSelectionItem, string effectiveContent_Filter, string effectiveContent_Sort, SearcheableCode.SingleLabelFormatter formatter = null)
        {
            this.TheSelectionItem = theSelectionItem;
            this.EffectiveContent_Filter = effectiveContent_Filter;
            this.EffectiveContent_Sort = effectiveContent_Sort;
            // Without a formatter, this instance's DefaultFormatter is used, which gives the
            // label, a spaced hyphen, then the description.
            if (formatter == null) formatter = DefaultFormatter;
            this.Formatter = formatter;
        }

        public string DefaultFormatter(SelectionListItem itemToFormat)
        {
            return itemToFormat.SelectionLabel + " - " + itemToFormat.SelectionDescription;
        }



        public static string DetermineEffectiveContent_Sort(SelectionListItem theItem, string sortType)
        {
            // sortType is not read; the key is the lowercased label followed directly by the
            // lowercased description.
            return theItem.SelectionLabel.ToLower() + theItem.SelectionDescription.ToLower();
        }

        public static string DetermineEffectiveContent_Filter(SelectionListItem theItem)
        {
            // Each lowercased part is followed by an uppercase A, so a lowercase search string
            // cannot match across two parts; label X1, description Fee and id 7 give x1AfeeA7A.
            return theItem.SelectionLabel.ToLower() + "A" + theItem.SelectionDescription.ToLower() + "A" + theItem.SelectionId.ToLower() + "A";
        }

    }
}
