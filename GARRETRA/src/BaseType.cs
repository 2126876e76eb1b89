/*
 * COM-visible enum marking a base type as numeric or character.
 */
using System;

using System.Runtime.InteropServices;

namespace GARRETRA
{
    [Guid("34AD0B30-1E94-11D3-B964-00C04F81B63A")]
    public enum BaseType : int
    {
        BaseTypeNumeric = 0,
        BaseTypeCharacter = 1,
    }
}
