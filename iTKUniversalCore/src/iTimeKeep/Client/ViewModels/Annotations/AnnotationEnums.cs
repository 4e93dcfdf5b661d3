/*
 * Defines value and flag enums for code annotations, and the members of the [Flags] enums combine
 * by bitwise OR.
 */
using System;

namespace iTimeKeep.Client.ViewModels.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent is 6, which is ModifyExistingContent (2) combined with bit 4, and bit 4
        /// has no named member of its own.
        /// </summary>
        UpdatedContent = 6
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 7, which equals Access 1 | Assign 2 |
        /// InstantiatedWithFixedConstructorSignature 4.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers is 3, which equals Itself 1 | Members 2, and Default shares the value 1 with
        /// Itself.
        /// </summary>
        WithMembers = 3
    }
}
