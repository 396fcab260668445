/*
 * Base class for FmsRule and ZveiRule, holding a Guid Identifier, an expression, flags, an
 * execution time, ReloadSeconds and a public list of RuleAction objects that starts out empty.
 */
using System;
using System.Collections.Generic;

namespace Demo
{
    public class Rule
    {
        public Rule()
        {
        }

        public List<RuleAction> Actions = new List<RuleAction>();

        public Guid Identifier { get; set; }
        public bool EnteredManual { get; set; }
        public bool EnteredMore { get; set; }
        public string Expression { get; set; }        
        public DateTime ExecTime { get; set; }
        public int ReloadSeconds { get; set; }

    }
}
