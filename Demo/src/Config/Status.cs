using System.Collections.Generic;

namespace Helper
{
    /// <summary>
    /// Meanings of the FMS statuses (TR-BOS), one shared instance.
    /// </summary>
    public class Status
    {
        private static Status _instance;

        /// <summary>
        /// Vehicle to control room (direction 0); 9 depends on the organisation.
        /// </summary>
        private readonly Dictionary<int, string> _vehicle = new Dictionary<int, string>
        {
            { 0, "Priorisierter Sprechwunsch" },
            { 1, "Einsatzbereit über Funk" },
            { 2, "Einsatzbereit auf Wache" },
            { 3, "Einsatz übernommen" },
            { 4, "Am Einsatzort" },
            { 5, "Sprechwunsch" },
            { 6, "Nicht einsatzbereit" },
            { 7, "Patient aufgenommen" },
            { 8, "Am Transportziel" }
        };

        /// <summary>
        /// Control room to vehicle (direction 1): the meanings of the display characters.
        /// </summary>
        private readonly Dictionary<int, string> _lst = new Dictionary<int, string>
        {
            { 0, "Sammelruf" },
            { 1, "Einrücken/Abbruch" },
            { 2, "Melden für Einsatzübernahme" },
            { 3, "Über Draht melden" },
            { 4, "Wache anfahren" },
            { 5, "Sprechaufforderung" },
            { 6, "Lagemeldung" },
            { 7, "Einsatz mit Polizei" },
            { 8, "Unerlaubter Status" },
            { 9, "Status korrigieren" },
            { 10, "Transportziel durchgeben" },
            { 11, "Zielklinik verständigt" },
            { 12, "Warten" },
            { 13, "Verstanden" },
            { 15, "Quittung" }
        };

        private Status()
        {
        }

        public static Status GetInstance()
        {
            if (_instance == null)
                _instance = new Status();
            return _instance;
        }

        /// <summary>
        /// kuid is the BOS digit, the first hex digit of the Kennung (6 Feuerwehr, D
        /// Rettungsdienst, ...). An unknown status gives an empty text.
        /// </summary>
        public string GetStatusText(int kuid, int direction, int status)
        {
            string text;
            if (direction == 0 && status == 9)
                return kuid == 0xD ? "Notarzt aufgenommen" : "Fremdanmeldung";
            if ((direction == 0 ? _vehicle : _lst).TryGetValue(status, out text))
                return text;
            return "";
        }
    }
}
