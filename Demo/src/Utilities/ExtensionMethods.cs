/*
 * Cuts a string at its first opening parenthesis and trims trailing whitespace, so "key (Name) "
 * becomes "key".
 */
using System;
using System.Linq;

namespace Utilities
{
    public static class ExtensionMethods
    {
        public static string CutBraces(this string input)
        {
            if (input.Contains("("))
                input = input.Substring(0, input.IndexOf("("));

            return input.TrimEnd();
        }
    }
}
