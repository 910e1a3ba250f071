/*
 * One bootstrap entry: a component name, download URL and expected hash.
 */
namespace Launcher
{
    public class Bootstrap
    {
        public string Name;
        public string Path;
        public string Checksum;
    }
}
