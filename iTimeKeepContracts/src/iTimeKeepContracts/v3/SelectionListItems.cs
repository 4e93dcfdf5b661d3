/*
 * Contracts for the contents of selection lists. SelectionListItems groups SelectionListItem
 * entries under a list id, and each item has an id, a label and a description.
 * Request_GetDependentSelectionListItems identifies a selection by its numeric index together with
 * the previously chosen id. UntranslatedCode pairs an index and a selection id with a matter id.
 * Every string starts empty and the item list starts empty, not null.
 */
using System.Collections.Generic;
namespace iTimeKeepContracts.v3
{
    public class SelectionListItems : iTimeKeepBase
    {
        public string SelectionListId { get; set; }

        public List<SelectionListItem> SelectionItems { get; set; }

        public SelectionListItems()
        {
            SelectionListId = "";
            // The item list starts empty, so callers can add items straight away.
            SelectionItems = new List<SelectionListItem>();
        }
    }

    public class SelectionListItem : iTimeKeepBase
    {
        public string SelectionId { get; set; }

        public string SelectionLabel { get; set; }

        public string SelectionDescription { get; set; }

        public SelectionListItem()
        {
            SelectionId = "";
            SelectionLabel = "";
            SelectionDescription = "";
        }
    }

    public class Request_GetDependentSelectionListItems : iTimeKeepBase
    {
        public int SelectionIndex { get; set; }

        public string PreviousSelectionId { get; set; }

        public Request_GetDependentSelectionListItems()
        {
            SelectionIndex = 0;
            PreviousSelectionId = "";
        }
    }


}

namespace iTimeKeepContracts.v3
{
    public class UntranslatedCode : iTimeKeepBase
    {
        public int SelectionIndex { get; set; }

        public string SelectionId { get; set; }

        public string MatterId { get; set; }

        public UntranslatedCode()
        {
            SelectionIndex = 0;
            SelectionId = "";
            MatterId = "";
        }
    }
}
