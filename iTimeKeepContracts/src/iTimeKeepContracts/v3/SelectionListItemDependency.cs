/*
 * Links one item in a parent selection list to one item in a child list, using a list id and a
 * selection id on each side. All four ids default to empty strings.
 */
namespace iTimeKeepContracts.v3
{
    public class SelectionListItemDependency : iTimeKeepBase
    {
        public string ParentSelectionListId { get; set; }

        public string ParentSelectionId { get; set; }

        public string ChildSelectionListId { get; set; }

        public string ChildSelectionId { get; set; }

        public SelectionListItemDependency()
        {
            ParentSelectionListId = "";
            ParentSelectionId = "";
            ChildSelectionListId = "";
            ChildSelectionId = "";
        }
    }
}
