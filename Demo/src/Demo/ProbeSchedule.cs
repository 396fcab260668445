/*
 * Describes one recurring time window (daily, weekly on chosen weekdays, monthly on a day, or
 * yearly on a date) and decides whether a moment falls inside it. Matches picks a branch by the
 * ZIntervall string and tests the calendar part. It then calls IsIntervalDue for the every-N rule
 * and IsTimeOfDayBetween for the clock window. TextualIntervall renders the same settings as a
 * German sentence, and Equals compares every setting. ZIntervall must be exactly "Tag", "Woche",
 * "Monat" or "Jahr"; any other string, including the default "Tage", makes Matches false and
 * TextualIntervall empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Demo
{
    public class ProbeSchedule
    {
        private int _zID;
        private string _zName;
        /// <summary>
        /// IsIntervalDue treats values below 2, including 0 and -1, as every period, so no modulo
        /// by zero occurs.
        /// </summary>
        private int _zIntervallwert = 1;
        private string _zIntervall = "Tage";
        /// <summary>
        /// From and To both default to 00:01, and equal bounds make IsTimeOfDayBetween accept the
        /// whole day, so a fresh schedule has no time limit. Only the time of day is used; the 1900
        /// date part is ignored.
        /// </summary>
        private DateTime _zUhrzeitFrom = new DateTime(1900, 1, 1, 0, 1, 0);
        private DateTime _zUhrzeitTo = new DateTime(1900, 1, 1, 0, 1, 0);

        /// <summary>
        /// Holds DayOfWeek numbers (Sunday = 0); TextualIntervall also reads 7 as "So".
        /// </summary>
        public List<int> ZWochentage { get; set; }

        /// <summary>
        /// Month 1–12 for the yearly branch; GetMonthName builds a DateTime from it, so a value
        /// outside that range throws there.
        /// </summary>
        public short ZMonat { get; set; }

        /// <summary>
        /// Day of month for monthly and yearly schedules; 99 stands for the last day of the month
        /// in Matches and TextualIntervall.
        /// </summary>
        public short ZTag { get; set; }

        public int ZID { get => _zID; set => _zID = value; }
        public string ZName { get => _zName; set => _zName = value; }
        public int ZIntervallwert { get => _zIntervallwert; set => _zIntervallwert = value; }
        public string ZUhrzeitFromAsString { get { return _zUhrzeitFrom.ToShortTimeString(); } }

        public string ZUhrzeitToAsString { get { return _zUhrzeitTo.ToShortTimeString(); } }

        public string ZIntervallwertAsString
        {
            get
            {
                // 0 and -1 show as empty text rather than as a number.
                if (_zIntervallwert == -1 || _zIntervallwert == 0)
                    return "";

                return _zIntervallwert.ToString();
            }
            set
            {
                int z;
                // Text that does not parse, including empty or null, resets the value to 1,
                // meaning every period.
                if (int.TryParse(value, out z))
                {
                    _zIntervallwert = z;
                }
                else _zIntervallwert = 1;
            }
        }
        public string ZIntervall { get => _zIntervall; set => _zIntervall = value; }
        public DateTime ZUhrzeitFrom { get => _zUhrzeitFrom; set => _zUhrzeitFrom = value; }
        public DateTime ZUhrzeitTo { get => _zUhrzeitTo; set => _zUhrzeitTo = value; }

        /// <summary>
        /// Checks the day, the time window and ZIntervallwert: "every 2 weeks" matches every second
        /// week, counted from 1 January 1900 (see IsIntervalDue).
        /// </summary>
        public bool Matches(DateTime now)
        {
            if (ZIntervall == "Tag")
                return IsTimeOfDayBetween(now, ZUhrzeitFrom.TimeOfDay, ZUhrzeitTo.TimeOfDay);
            if (ZIntervall == "Woche")
            {
                // The weekday test compares against DayOfWeek numbers 0–6. Week numbers count from
                // 1 January 1900: 15 January 1900 is 14 days on, and 14 / 7 = week 2, which is due
                // for ZIntervallwert 2.
                if (ZWochentage.Contains((int)now.DayOfWeek) && IsIntervalDue((now.Date - new DateTime(1900, 1, 1)).Days / 7))
                    return IsTimeOfDayBetween(now, ZUhrzeitFrom.TimeOfDay, ZUhrzeitTo.TimeOfDay);
                return false;
            }

            // Months count continuously from January 1900. March 2024 is 124 * 12 + 2 = 1490, and
            // 1490 % 3 = 2, so an every-3-months schedule is not due then. A ZTag of 31 never
            // matches a shorter month.
            if (ZIntervall == "Monat")
            {
                // ZTag 99 is the last day of the month.
                if ((now.Day == ZTag || (ZTag == 99 && now.Day == DateTime.DaysInMonth(now.Year, now.Month)))
                    && IsIntervalDue((now.Year - 1900) * 12 + now.Month - 1))
                    return IsTimeOfDayBetween(now, ZUhrzeitFrom.TimeOfDay, ZUhrzeitTo.TimeOfDay);
                return false;
            }
            if (ZIntervall == "Jahr")
            {
                // Years count from 1900, so every 4 years means 1900, 1904, 1908 and so on; a ZTag
                // of 29 with ZMonat 2 only matches in leap years.
                if (now.Day == ZTag && now.Month == ZMonat && IsIntervalDue(now.Year - 1900))
                    return IsTimeOfDayBetween(now, ZUhrzeitFrom.TimeOfDay, ZUhrzeitTo.TimeOfDay);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Whether the week, month or year with this number, counted from 1 January 1900 (a
        /// Monday), is one of every ZIntervallwert; a value below 2 means every one.
        /// </summary>
        private bool IsIntervalDue(int period)
        {
            // The short-circuit keeps % away from 0 and negative intervals; with 3, periods 0, 3,
            // 6 and so on are due.
            return _zIntervallwert < 2 || period % _zIntervallwert == 0;
        }

        /// <summary>
        /// IsTimeOfDayBetween
        /// https://stackoverflow.com/questions/4239315/datetime-check-if-between-two-datetimes
        /// </summary>
        /// <param name="time"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static bool IsTimeOfDayBetween(DateTime time, TimeSpan startTime, TimeSpan endTime)
        {
            // Both bounds are inclusive, and equal bounds count as an all-day window rather than a
            // single instant.
            if (endTime == startTime)
            {
                return true;
            }
            else if (endTime < startTime)
            {
                // An end before the start wraps past midnight: 22:00–06:00 accepts 23:30 and 05:00
                // but not 12:00.
                return time.TimeOfDay <= endTime ||
                    time.TimeOfDay >= startTime;
            }
            else
            {
                return time.TimeOfDay >= startTime &&
                    time.TimeOfDay <= endTime;
            }
        }

        public string TextualIntervall
        {
            get
            {
                //Zweig täglicher Intervall
                if (ZIntervall == "Tag")
                {
                    return $"Täglich von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";

                }
                //Zweig wöchentlicher Intervall
                else if (ZIntervall == "Woche")
                {
                    // With no selected days, the result is empty text instead of a sentence
                    // without days.
                    if (ZWochentage == null || ZWochentage.Count == 0)
                        return "";
                    // Indexed by DayOfWeek number, with a second "So" at index 7; each entry of
                    // ZWochentage must be 0–7.
                    string[] weekdays = { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa", "So" };
                    string tage = "";

                    //mit Komma trennen außer letztes Element
                    foreach (var item in ZWochentage.Select((x, i) => new { Value = x, Index = i }))
                    {
                        // Entries are joined with ", " in list order, so [1, 3, 5] gives "Mo, Mi,
                        // Fr".
                        if (item.Index < ZWochentage.Count - 1)
                        {
                            tage += weekdays[item.Value] + ", ";
                        }
                        else
                        {
                            tage += weekdays[item.Value];
                        }
                    }
                    // Exactly two days are joined by "und" instead: [1, 3] gives "Mo und Mi".
                    // Three or more days keep the commas.
                    if (ZWochentage.Count == 2)
                        tage = tage.Replace(", ", " und ");

                    // Only a value of exactly 1 gives the "Wöchentlich" form; every other value,
                    // even those below 2, takes the "alle N Wochen" form.
                    return _zIntervallwert == 1 ? $"Wöchentlich am {tage} von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr"
                        : $"alle {_zIntervallwert} Wochen am " + tage + $" von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";
                }
                //Zweig monatlicher Intervall
                else if (ZIntervall == "Monat")
                {
                    if (_zIntervallwert == 1)
                    {
                        // Day 1 and day 99 are named as first and last; other days print as an
                        // ordinal such as "15.".
                        string tag_str = ZTag == 99 ? "Letzten" :
                                         ZTag == 1 ? "Ersten" :
                                         ZTag + ".";
                        return $"Monatlich am {tag_str} von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";
                    }
                    else
                    {
                        string tag_str = ZTag == 99 ? "Letzten" :
                                         ZTag == 1 ? "Ersten" :
                                         ZTag + ".";
                        return $"alle {_zIntervallwert} Monate am {tag_str} von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";
                    }
                }
                //Zweig jährlicher Intervall
                else if (ZIntervall == "Jahr")
                {
                    if (_zIntervallwert == 1)
                        return $"Jährlich am {ZTag}. {GetMonthName(ZMonat)} von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";
                    else
                        return $"alle {_zIntervallwert} Jahre am {ZTag}.{GetMonthName(ZMonat)}" +
                            $" von {ZUhrzeitFromAsString} Uhr bis {ZUhrzeitToAsString} Uhr";
                }
                return "";
            }
        }

        /// <summary>
        /// The "MMMM" and "MMM" patterns give the month name in the current culture's formatting.
        /// </summary>
        private static string GetMonthName(int month, bool abbrev = false)
        {
            //First create a DateTime structure with the month and convert it to a string
            //with the month abbreviation format
            DateTime dt = new DateTime(1900, month, 1);
            if (abbrev)
            {
                return dt.ToString("MMM");  //abbreviation to three characters
            }
            return dt.ToString("MMMM"); //full name
        }

        public string ZeitplanKomplettInfo
        {
            get
            {
                // Uses the raw interval word and number, for example "Probe  (alle 2 Woche von
                // 08:00 Uhr bis 10:00 Uhr)", with times in the current culture's short format. It
                // needs a non-null name.
                return this._zName.ToString() + "  (alle " + this._zIntervallwert.ToString()
                    + " " + this._zIntervall.ToString() + " von " + this.ZUhrzeitFrom.ToShortTimeString() + " Uhr bis " + this.ZUhrzeitTo.ToShortTimeString() + ")";
            }
        }

        /// <summary>
        /// Compares every setting, ZWochentage included (null as none); GetHashCode is not
        /// overridden, so equal objects may hash differently.
        /// </summary>
        public override bool Equals(object obj)
        {
            ProbeSchedule item = obj as ProbeSchedule;

            if (item == null)
            {
                return false;
            }

            // ZWochentage must also be in the same order: [1, 3] and [3, 1] differ.
            if (this.ZID == item.ZID && this.ZIntervall == item.ZIntervall
                && this.ZIntervallwert == item.ZIntervallwert && this.ZUhrzeitFrom == item.ZUhrzeitFrom
                && this.ZUhrzeitTo == item.ZUhrzeitTo && this.ZName == item.ZName && this.ZMonat == item.ZMonat && this.ZTag == item.ZTag
                && (this.ZWochentage ?? new List<int>()).SequenceEqual(item.ZWochentage ?? new List<int>()))
                return true;
            return false;
        }
    }
}
