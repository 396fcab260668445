/*
 * Describes one server entry. The index comes from the constructor argument but remains publicly
 * settable, and the flags, port and address start at their defaults.
 */
namespace Demo
{
    class Server
    {
        public Server(int i)
        {
            Index = i;
        }

        public int Index { get; set; }

        public string DisplayName { get; set; }

        public bool Active { get; set; }

        public int ProgramIndex { get; set; }

        public bool ZveiActive { get; set; }

        public bool FmsActive { get; set; }

        public bool PocActive { get; set; }

        public int Port { get; set; }

        public bool Localhost { get; set; }

        public string IP { get; set; }
    }
}
