/*
 * Rule subtype that adds DisplayName, Dir, Status and Message; the constructor sets the display
 * name and the inherited Identifier.
 */
using System;

namespace Demo
{
    public class FmsRule : Rule
    {
        public FmsRule(String name, Guid g)
        {
            DisplayName = name;
            Identifier = g;
        }

        public string DisplayName { get; set; }
        public int Dir { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
