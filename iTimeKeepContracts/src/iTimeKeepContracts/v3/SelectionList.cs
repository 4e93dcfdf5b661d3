/*
 * Configures one selection field: whether it is enabled and required, its label, default selection
 * id, list type and list id. It also carries flags for depending on the previous selection's value
 * and for expanding the narrative. New instances are disabled, optional and independent of any
 * earlier selection.
 */
namespace iTimeKeepContracts.v3
{
    public class SelectionList : iTimeKeepBase
    {
        public bool Enabled { get; set; }

        public string SelectionLabel { get; set; }

        public bool Required { get; set; }

        public bool DependsOnPreviousSelectionValue { get; set; }

        public string DefaultSelectionId { get; set; }

        public string SelectionListType { get; set; }

        public bool ExpandNarrative { get; set; }

        public string SelectionListId { get; set; }

        public SelectionList()
        {
            Enabled = false;
            SelectionLabel = "";
            Required = false;
            DependsOnPreviousSelectionValue = false;
            DefaultSelectionId = "";
            SelectionListType = "";
            ExpandNarrative = false;
            SelectionListId = "";
        }
    }
}
