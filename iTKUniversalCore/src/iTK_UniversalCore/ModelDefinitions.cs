/*
 * Wraps SelectionListItem objects as SmartCode entries for a selection list, and adds group types
 * that form a tree of codes. Each public Id, Label, Description, SingleLabel and IsItem read goes
 * through a protected virtual getter. Subclasses therefore change the display text and
 * item-or-group status without touching the wrapped data. The group types build a synthetic
 * SelectionListItem from a label or keyword. They hold leaf codes in GroupElements and link upward
 * through ParentGroup, which the navigator uses to move through the tree. The lowercase filter and
 * sort keys are computed once, at construction.
 */
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTimeKeepSDK;
using Microcharts;
using Newtonsoft.Json;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Implements an item in a smart selection list.
    /// </summary>
    public class SmartCode
    {
        public Guid UniqueId { get; private set; }
        private bool _isSelected;
        /// <summary>
        /// These are not stored values. Each read calls the virtual getter, and the base getters
        /// read the wrapped item.
        /// </summary>
        public string SelectionId { get { return GetSelectionId(); } }
        public string SelectionLabel { get { return GetSelectionLabel(); } }
        public string SelectionDescription { get { return GetSelectionDescription(); } }
        /// <summary>
        /// Display text comes from the most-derived FormatSingle. For example, the base class gives
        /// "AB - Travel" for label "AB" and description "Travel".
        /// </summary>
        public string SingleLabel { get { return FormatSingle(); } }
        /// <summary>
        /// This is true for plain codes and false for every SmartCodeGroup, because the group class
        /// overrides GetIsItem.
        /// </summary>
        public bool IsItem { get { return GetIsItem(); } }
        protected virtual string GetSelectionId()
        {
            return TheSelectionItem.SelectionId;
        }
        protected virtual string GetSelectionLabel()
        {
            return TheSelectionItem.SelectionLabel;
        }
        protected virtual string GetSelectionDescription()
        {
            return TheSelectionItem.SelectionDescription;
        }
        protected virtual string FormatSingle()
        {
            return SelectionLabel + " - " + SelectionDescription;
        }
        protected virtual bool GetIsItem()
        {
            return true;
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }
        private iTimeKeepContracts.v3.SelectionListItem TheSelectionItem { get; set; }
        public string EffectiveContent_Filter { get; set; }
        public string EffectiveContent_Sort { get; set; }
        /// <summary>
        /// Every instance gets a new Guid, so two SmartCodes wrapping the same item still differ in
        /// UniqueId. The filter and sort keys are computed once here and are not refreshed later. A
        /// null label or description throws here, because ToLower is called on it.
        /// </summary>
        public SmartCode(SelectionListItem theSelectionItem)
        {
            UniqueId = Guid.NewGuid();
            this.TheSelectionItem = theSelectionItem;
            EffectiveContent_Filter = DetermineEffectiveContent_Filter(TheSelectionItem);
            EffectiveContent_Sort = DetermineEffectiveContent_Sort(TheSelectionItem, "");
        }
        /// <summary>
        /// Joins the lowercased label and description with no separator. For example, "AB" and
        /// "Travel" give "abtravel".
        /// </summary>
        public static string DetermineEffectiveContent_Sort(iTimeKeepContracts.v3.SelectionListItem theItem, string sortType)
        {
            return theItem.SelectionLabel.ToLower() + theItem.SelectionDescription.ToLower();
        }
        public static string DetermineEffectiveContent_Filter(iTimeKeepContracts.v3.SelectionListItem theItem)
        {
            // Puts an "A" between the lowercased label and description. For example, "AB" and
            // "Travel" give "abAtravel".
            return theItem.SelectionLabel.ToLower() + "A" + theItem.SelectionDescription.ToLower();
        }
    }

    /// <summary>
    /// Implements a smart code group.
    /// </summary>
    public class SmartCodeGroup : SmartCode
    {
        public List<SmartCode> GroupElements { get; set; }
        public SmartCodeGroup ParentGroup { get; set; }
        /// <summary>
        /// GroupElements starts empty. A null parentGroup marks a root of the tree.
        /// </summary>
        public SmartCodeGroup(SelectionListItem theSelectionItem, SmartCodeGroup parentGroup) : base(theSelectionItem)
        {
            GroupElements = new List<SmartCode>();
            ParentGroup = parentGroup;
        }
        protected override string FormatSingle()
        {
            // Shows the element count and pluralises the word. For example, 1 element gives "(1
            // item)" and 3 elements give "(3 items)".
            int count = GroupElements.Count();
            string plural = count == 1 ? "" : "s";
            return $"{SelectionLabel} - ({count} item{plural}) {SelectionDescription}";
        }
        protected override bool GetIsItem()
        {
            return false;
        }
    }

    /// <summary>
    /// Implements a smart code group defined by a matching keyword.
    /// </summary>
    public class SmartCodeGroup_ByKeyword : SmartCodeGroup
    {
        public string Keyword { get; private set; }
        public List<SmartCodeGroup_ByKeyword> KeywordSubGroups { get; set; }
        /// <summary>
        /// The keyword serves as the id, label and description of the synthetic item.
        /// KeywordSubGroups holds the child keyword groups, while GroupElements holds the leaf
        /// codes.
        /// </summary>
        public SmartCodeGroup_ByKeyword(string keyword, SmartCodeGroup parentGroup) : base(new iTimeKeepContracts.v3.SelectionListItem { SelectionId = keyword, SelectionLabel = keyword, SelectionDescription = keyword }, parentGroup)
        {
            Keyword = keyword;
            KeywordSubGroups = new List<SmartCodeGroup_ByKeyword>();
        }
        /// <summary>
        /// Walks up through ParentGroup from this group, so this group's keyword comes first. Empty
        /// or whitespace keywords, such as the root's "", are skipped. The walk stops at the first
        /// parent that is not a SmartCodeGroup_ByKeyword, because the as-cast yields null.
        /// </summary>
        public List<string> GetBreadCrumbs()
        {
            List<string> crumbs = new List<string>();

            SmartCodeGroup_ByKeyword current = this;

            while (current != null)
            {
                if (!String.IsNullOrWhiteSpace(current.Keyword))
                {
                    crumbs.Add(current.Keyword);
                }
                current = current.ParentGroup as SmartCodeGroup_ByKeyword;
            }
            return crumbs;
        }
        protected override string FormatSingle()
        {
            // Capitalises only the first character, so Keyword must be non-empty when this runs.
            // For example, "travel" with 2 elements gives "Travel (2 items)".
            string formattedKeyword = Keyword[0].ToString().ToUpper() + Keyword.Substring(1, Keyword.Length - 1);
            int count = GroupElements.Count();
            string plural = count == 1 ? "" : "s";
            return $"{formattedKeyword} ({count} item{plural})";
        }
    }

    /// <summary>
    /// Implements a smart code group defined by its label similarity.
    /// </summary>
    public class SmartCodeGroup_ByLabel : SmartCodeGroup
    {
        /// <summary>
        /// The label also becomes the SelectionId. LabelSubGroups holds child label groups,
        /// separate from the leaf codes in GroupElements.
        /// </summary>
        public SmartCodeGroup_ByLabel(string label, string description, SmartCodeGroup parentGroup) : base(new iTimeKeepContracts.v3.SelectionListItem { SelectionId = label, SelectionLabel = label, SelectionDescription = description }, parentGroup)
        {
            LabelSubGroups = new List<SmartCodeGroup_ByLabel>();
        }
        public List<SmartCodeGroup_ByLabel> LabelSubGroups { get; set; }
        protected override string FormatSingle()
        {
            // The ellipsis marks the label as a shared prefix. For example, "10" and "Litigation"
            // give "10... - Litigation".
            return $"{SelectionLabel}... - {SelectionDescription}";
        }
    }

    /// <summary>
    /// Implements an item in a smart selection list.
    /// </summary>
    public class SmartCode_LabelOnly : SmartCode
    {
        public SmartCode_LabelOnly(SelectionListItem theSelectionItem) : base(theSelectionItem) { }
        /// <summary>
        /// Shows the label only, with no description.
        /// </summary>
        protected override string FormatSingle()
        {
            return SelectionLabel;
        }
    }
}
