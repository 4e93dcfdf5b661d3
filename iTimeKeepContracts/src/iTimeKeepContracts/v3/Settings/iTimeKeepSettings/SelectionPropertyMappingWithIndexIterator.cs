/*
 * One-member contract that returns a non-generic IEnumerable, so callers get untyped items and
 * must cast each one.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;

namespace iTimeKeepContracts.v3.Settings.iTimeKeepSettings
{
    public interface SelectionPropertyMappingWithIndexIterator
    {
        IEnumerable AllSelectionItems();
    }
}
