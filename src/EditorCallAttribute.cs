/*
 * Declares an empty marker attribute with no members or usage limits.
 */
using System;

internal class EditorCallAttribute : Attribute
{

}
