// Stand-in for the Java runtime's javaw.exe, not Java: it runs no client, it writes the arguments
// it was started with into javaw.args beside itself, so that the launcher's client start can be seen.
using System.IO;

namespace Javaw
{
    static class Program
    {
        static void Main(string[] args)
        {
            File.WriteAllLines(Path.ChangeExtension(typeof(Program).Assembly.Location, "args"), args);
        }
    }
}
