/*
 * Holds one recipient's contact details, two flags that choose which channels to use, and a
 * warning grade. It has no logic.
 */
namespace Demo
{
    public class PersonWeather
    {
        ///<remarks/>
        public string Name { get; set; }

        ///<remarks/>
        public bool SendMail { get; set; }

        ///<remarks/>
        public bool SendSMS { get; set; }

        ///<remarks/>
        public string Mail { get; set; }

        ///<remarks/>
        public string MobileNr { get; set; }

        ///<remarks/>
        public WarningStufe Grade { get; set; } 
    }
}
