/*
 * SmartSelectionList wraps the incoming items as SmartCode entries. Unless the property service
 * disables smart codes, it builds a label tree under an empty root group and hands the items to
 * the keyword manager. SmartSelectionNavigator sits on top of a list and tracks the group being
 * viewed in CurrentGroup. Initialize must run first: it applies the disable setting, stores the
 * keywords to match, and builds a keyword tree only when no label grouping exists. GetCodes then
 * returns one of five views: the current label group, the current keyword group, the label tree
 * root, the keyword tree root, or the flat list. ZoomIn and ZoomOut move CurrentGroup down, or up
 * through ParentGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Implements a smart selection list that can build hierarchies of selection groups by value equality. Every smart selection list must implement an overarching label group as seen in TopLevelLabelGroup.
    /// </summary>
    public class SmartSelectionList
    {
        public List<SmartCode> AllItems { get; set; }                 //The list of all the items in this list.
        public SmartCodeGroup_ByLabel TopLevelLabelGroup { get; set; }//Each smart selection list holds a top level group that holds groups that define how item labels group together
        public KeywordManager TheKeywordManager { get; set; }
        public LabelManager TheLabelManager { get; set; }
        /// <summary>
        /// Wraps each SelectionListItem in a new SmartCode, then defers to the other constructor.
        /// </summary>
        public SmartSelectionList(SelectionListItems selectionList, IPropertyService property = null) : this(selectionList.SelectionItems.Select(t => new SmartCode(t)), property)
        {
        }
        public SmartSelectionList(IEnumerable<SmartCode> items, IPropertyService property = null)
        {
            // A supplied property service takes precedence; otherwise one is resolved from
            // Factory.
            var ui = property ?? Factory.Resolve<IPropertyService>();

            // ToList runs the source enumeration once, so the SmartCode instances in AllItems stay
            // fixed.
            AllItems = items.ToList();
            // The root label group has an empty label and description and no parent.
            TopLevelLabelGroup = new SmartCodeGroup_ByLabel("", "", null);
            TheLabelManager = new LabelManager();
            TheKeywordManager = new KeywordManager();

            // When smart codes are disabled, both building steps are skipped. The root then has no
            // LabelSubGroups, so IsLabelGroupingPossible returns false.
            if (!ui.DisableSmartCodes())
            {
                TheLabelManager.BuildLabelTree(AllItems, TopLevelLabelGroup);
                TheKeywordManager.PreprocessCodes(AllItems, 5);/*Pre-process the AllItems collection.*/
            }
        }
        public void SetSelection(string selection)
        {
            // Only the first item whose id matches is selected. Other items' IsSelected values are
            // left as they are, and an unknown id changes nothing.
            var found = AllItems.FirstOrDefault(x => x.SelectionId == selection);
            if (found != null)
            {
                found.IsSelected = true;
            }
        }
    }
    /// <summary>
    /// Implements a view model that provides a means to navigate the hierarchy of selection groups in a smart selection list.
    /// </summary>
    public class SmartSelectionNavigator
    {
        private readonly IPropertyService _property;
        public SmartSelectionList SelectionList { get; set; }
        /// <summary>
        /// Null means the top level. GetCodes then chooses the root view on its own.
        /// </summary>
        public SmartCodeGroup CurrentGroup { get; set; }
        public bool EnableGroupingByLabel { get; set; }
        public bool EnableGroupingByKeyword { get; set; }
        public int MaxKeywordSuggestions { get; set; }

        public SmartCodeGroup_ByKeyword TopLevelKeywordGroup { get; set; }

        List<string> KeywordsToMatch { get; set; }
        /// <summary>
        /// Both groupings start enabled, with 5 keyword suggestions. The keyword root has an empty
        /// keyword and no parent.
        /// </summary>
        public SmartSelectionNavigator(SmartSelectionList selectionList, IPropertyService property = null)
        {
            SelectionList = selectionList;
            _property = property ?? Factory.Resolve<IPropertyService>();
            EnableGroupingByLabel = true;
            EnableGroupingByKeyword = true;
            MaxKeywordSuggestions = 5;
            TopLevelKeywordGroup = new SmartCodeGroup_ByKeyword("", null);
        }

        /// <summary>
        /// The disable check runs first, so a disabled property service overrides the enabled
        /// defaults before any tree is built.
        /// </summary>
        public void Initialize(List<string> keywordsToMatch)
        {
            if (_property.DisableSmartCodes())
            {
                EnableGroupingByKeyword = false;
                EnableGroupingByLabel = false;
            }

            KeywordsToMatch = keywordsToMatch;
            // Label grouping takes precedence. The keyword tree is built only when keyword
            // grouping is enabled and the label tree has no subgroups.
            if (EnableGroupingByKeyword && !IsLabelGroupingPossible())
            {
                // The root's GroupElements becomes the same list object as AllItems, not a copy.
                TopLevelKeywordGroup.GroupElements = SelectionList?.AllItems;
                SelectionList?.TheKeywordManager?.BuildKeywordSuggestions(TopLevelKeywordGroup, KeywordsToMatch, MaxKeywordSuggestions);
                // With the parent cleared, ZoomOut from a first-level keyword group sets
                // CurrentGroup to null. GetCodes treats null as the top level.
                foreach (var keywordGroup in TopLevelKeywordGroup.KeywordSubGroups)
                {
                    keywordGroup.ParentGroup = null;//Force each child towards this being the top level, since this is indeed the top level after keyword group creation
                }
            }
        }

        /// <summary>
        /// Returns true only when label grouping is enabled and the root label group has at least
        /// one subgroup.
        /// </summary>
        public bool IsLabelGroupingPossible()
        {
            if (EnableGroupingByLabel == false)
            {
                return false;
            }

            if (SelectionList?.TopLevelLabelGroup != null)
            {
                if (SelectionList?.TopLevelLabelGroup?.LabelSubGroups != null)
                {
                    if (SelectionList?.TopLevelLabelGroup?.LabelSubGroups?.Count() != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public bool IsKeywordGroupingPossible()
        {
            if (EnableGroupingByKeyword == false)
            {
                return false;
            }

            if (TopLevelKeywordGroup.KeywordSubGroups.Count() == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The current group's type decides the result first. With no current group, the label tree
        /// beats the keyword tree, and the flat AllItems list is the last resort. For example, with
        /// CurrentGroup null and label subgroups present, this returns the root's subgroups
        /// followed by its ungrouped elements.
        /// </summary>
        public IEnumerable<SmartCode> GetCodes()
        {
            if (this.CurrentGroup is SmartCodeGroup_ByLabel)
            {
                return GetLabelGroupCodes((SmartCodeGroup_ByLabel)this.CurrentGroup);
            }
            else if (this.CurrentGroup is SmartCodeGroup_ByKeyword)
            {
                return GetKeywordGroupCodes((SmartCodeGroup_ByKeyword)this.CurrentGroup);
            }
            else if (IsLabelGroupingPossible())
            {
                if (SelectionList == null)
                {
                    return new List<SmartCode>();
                }
                return GetLabelGroupCodes(SelectionList.TopLevelLabelGroup);
            }
            else if (IsKeywordGroupingPossible())
            {
                return GetKeywordGroupCodes(TopLevelKeywordGroup);
            }
            else
            {
                if (SelectionList == null)
                {
                    return new List<SmartCode>();
                }
                return SelectionList.AllItems;
            }
        }
        /// <summary>
        /// Subgroups come before leaf elements. If label grouping is disabled, the result is empty.
        /// </summary>
        IEnumerable<SmartCode> GetLabelGroupCodes(SmartCodeGroup_ByLabel group)
        {
            if (EnableGroupingByLabel == false)
            {
                return Enumerable.Empty<SmartCode>();
            }
            return group.LabelSubGroups.Concat<SmartCode>(group.GroupElements);
        }
        IEnumerable<SmartCode> GetKeywordGroupCodes(SmartCodeGroup_ByKeyword group)
        {
            if (EnableGroupingByKeyword == false)
            {
                return Enumerable.Empty<SmartCode>();
            }
            // Runs on every call for a keyword group, using the KeywordsToMatch stored by
            // Initialize. Unlike the other branches, this path requires SelectionList to be
            // non-null.
            SelectionList.TheKeywordManager.BuildKeywordSuggestions(group, KeywordsToMatch, MaxKeywordSuggestions);
            return group.KeywordSubGroups.Concat<SmartCode>(group.GroupElements);
        }
        /// <summary>
        /// Any group is accepted, including null, which returns to the top level.
        /// </summary>
        public void ZoomIn(SmartCodeGroup group)
        {
            this.CurrentGroup = group;
        }
        /// <summary>
        /// Does nothing at the top level. From a group with no parent, it moves CurrentGroup to
        /// null.
        /// </summary>
        public void ZoomOut()
        {
            if (CurrentGroup == null)
            {
                return;
            }

            this.CurrentGroup = CurrentGroup.ParentGroup;
        }
        /// <summary>
        /// Forwards to the list only when one is attached; otherwise the call is ignored.
        /// </summary>
        public void SetSelection(string selection)
        {
            if (SelectionList != null) {
                SelectionList.SetSelection(selection);
            }
        }
    }
}
