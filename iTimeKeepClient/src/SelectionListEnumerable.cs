/*
 * Exposes the ten selection lists of a MatterConstraints, Selection0 through Selection9, as one
 * sequence in that order, for foreach or LINQ. Both GetEnumerator methods and the static Enumerate
 * shortcut lead to the same iterator, which keeps only a reference to the constraints object.
 */
using System.Collections;
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client
{
    public class SelectionListEnumerable : IEnumerable<SelectionList>
    {
        private MatterConstraints _matterConstraints;

        public static SelectionListEnumerable Enumerate(MatterConstraints theMatterConstraints)
        {
            return new SelectionListEnumerable(theMatterConstraints);
        }

        public SelectionListEnumerable(MatterConstraints theMatterConstraints)
        {
            _matterConstraints = theMatterConstraints;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<SelectionList> GetEnumerator()
        {
            return GetSelectionListEnumerator();
        }

        public IEnumerator<SelectionList> GetSelectionListEnumerator()
        {
            // The iterator runs lazily: each property is read only when enumeration reaches it, so
            // later changes to the constraints are seen. A null constraints object fails on the
            // first MoveNext, not in the constructor.
            yield return _matterConstraints.Selection0;
            yield return _matterConstraints.Selection1;
            yield return _matterConstraints.Selection2;
            yield return _matterConstraints.Selection3;
            yield return _matterConstraints.Selection4;
            yield return _matterConstraints.Selection5;
            yield return _matterConstraints.Selection6;
            yield return _matterConstraints.Selection7;
            yield return _matterConstraints.Selection8;
            yield return _matterConstraints.Selection9;
        }
    }
}
