/*
 * Enumerations for assertion conditions, collection access and implicit use; the three flag enums
 * combine bit values, so composite members equal the bitwise OR of smaller ones.
 */
using System;

namespace velterio.Android.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = 6,
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// 7 is Access | Assign | InstantiatedWithFixedConstructorSignature, that is 1 | 2 | 4.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = 1,
        Members = 2,
        WithInheritors = 4,
        /// <summary>
        /// 3 combines Itself (1) and Members (2).
        /// </summary>
        WithMembers = 3,
    }
}
