/*
 * Data holder that pairs a message text with a list of recipients.
 */
using System.Collections.Generic;

namespace Demo
{
    public class Cityruf
    {
        ///<remarks/>
        public string Message { get; set; }
        ///<remarks/>
        public List<string> To { get; set; }
    }
}
