/*
 * Converts expanding abbreviations into ShortCut objects, copying Anchor into Key and ExpandedText
 * into Text, either one at a time or for a whole sequence.
 */
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using System.Collections.Generic;


namespace iTimeKeep.Client.ViewModels
{
    public static class AbbreviationsExtensions
    {
        public static ShortCut ToShortCut(this ExpadingAbbreviation abbreviation)
        {
            return new ShortCut
            {
                Key = abbreviation.Anchor,
                Text = abbreviation.ExpandedText
            };
        }

        public static List<ShortCut> ToShortCuts(this IEnumerable<ExpadingAbbreviation> abbreviations)
        {
            // Builds a new list in source order; an empty sequence gives an empty list, and a null
            // sequence throws when the foreach starts.
            var list = new List<ShortCut>();
            foreach (var item in abbreviations)
            {
                list.Add(item.ToShortCut());
            }

            return list;
        }
    }
}
