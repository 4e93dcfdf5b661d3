/*
 * Shows one selection list of a time entry as a tappable row: its label, the id of the currently
 * selected item, and a searchable list of every item in that list. Picking an item sends its id
 * back through the supplied callback and shows its label in the row. A copy of the full item list
 * is kept so every search filters from all items, not from the last filtered result.
 */
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace iTimeKeep
{

    public class MatterConstraintCell : SelectableCell
    {
        public SelectionList SelectionList { get; private set; }
        /// <summary>
        /// Filtering always starts from this copy, so deleting search text widens the list again.
        /// </summary>
        List<SmartCode> originalSelectionItems;

        public MatterConstraintCell(INavigation navigation, 
            string actualSelectionId, 
            SelectionList selectionList, 
            SmartSelectionList selectionListItems,
            Action<string> updateTimeEntrySelectionID) : base(navigation)
        {
            SetStyles();
            
            SelectionList = selectionList;
            TextLabel.Text = selectionList.SelectionLabel;

            // With no items the cell keeps only its label: no options, search bar or selection
            // handler are set up.
            if(selectionListItems == null)
            {
                return;
            }

            // Matched by SelectionId; if nothing matches, the value label stays empty.
            var selectedItem = selectionListItems.AllItems.FirstOrDefault(item => item.SelectionId == actualSelectionId);

            if(selectedItem != null)
            {
                ValueLabel.Text = selectedItem.SelectionId;
            }

            Options.ItemsSource = selectionListItems.AllItems;
            originalSelectionItems = new List<SmartCode>(selectionListItems.AllItems);

            // Each option row's text comes from its SelectionId through the converter, which is
            // given the full item list.
            Option.SetBinding(CustomTextCellWithDetail.TextProperty, new Binding("SelectionId", converter: new SelectionToStringConverter(selectionListItems.AllItems, false)));

            SetSearchBar();

            Options.ItemSelected += (sender, e) => {
                var selectedListItem = Options.SelectedItem as SelectionListItem;
                if (selectedListItem == null)
                {
                    return;
                }
                updateTimeEntrySelectionID(selectedListItem.SelectionId);
                ValueLabel.Text = selectedListItem.SelectionLabel;
            };
        }

        void SetStyles()
        {
            ValueLabel.TextColor = Colors.SecondaryAccentColor;
        }

        void SetSearchBar()
        {
            WithSearchBar = true;

            SearchBar.TextChanged += (sender, e) =>
            {
                // Lower-casing both sides makes the match case-insensitive, so typing "ab" matches
                // an id "AB12"; empty text matches every item and restores the full list.
                string searchText = e.NewTextValue.ToLower();

                var filteredResult = originalSelectionItems.Where(li => li.SelectionId.ToLower().Contains(searchText) || li.SelectionDescription.ToLower().Contains(searchText));

                Options.ItemsSource = filteredResult;
            };
        }
    }
}
