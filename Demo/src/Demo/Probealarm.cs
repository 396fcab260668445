/*
 * Plain data holder for one indexed entry: a weekday, weekly repetition, a date range, and several
 * flags with optional extra text.
 */
using System;

namespace Demo
{
    class Probealarm
    {
        /// <summary>
        /// Only Index is set here; the other properties keep their defaults (Sunday, false, null,
        /// DateTime.MinValue) until assigned.
        /// </summary>
        public Probealarm(int i)
        {
            Index = i;
        }
        public int Index { get; set; }
        public DayOfWeek Day { get; set; }
        public bool EveryWeek { get; set; }
        public DateTime datefrom { get; set; }
        public DateTime dateto { get; set; }
        public bool NoAuswertung { get; set; }
        public bool AuswertungButExtraText { get; set; }
        public string ExtraText { get; set; }
        public bool NoAction { get; set; }
        public bool NoChart { get; set; }

    }
}
