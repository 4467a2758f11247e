/*
 * Marker attribute with no members, allowed only on fields.
 */
using System;

namespace Utils
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SceneReferenceAttribute : Attribute
    {
    }
}
