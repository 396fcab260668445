// Stand-in for RadioOperator.exe, the main program, which is not in this repository: an empty
// program that only carries a file version (7.5.0.2) for the updater to read.
namespace RadioOperator
{
    static class Program
    {
        static void Main()
        {
        }
    }
}
