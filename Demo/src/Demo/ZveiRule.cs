/*
 * Rule subtype whose constructor sets a display name and the inherited Identifier.
 */
using System;

namespace Demo
{
    public class ZveiRule : Rule
    {
        public ZveiRule(String name, Guid g)
        {
            DisplayName = name;
            Identifier = g;
        }


        public string DisplayName { get; set; }
    }
}
