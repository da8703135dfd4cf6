// Stand-in for ZMCfgAsstt.exe, the cards' driver setup helper, which can't be had here. It installs
// no driver: it appends its arguments as one line to ZMCfgAsstt.log in its working folder and exits 0.
using System.IO;

namespace ZMCfgAsstt
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            File.AppendAllText("ZMCfgAsstt.log", string.Join(" ", args) + "\n");
            return 0;
        }
    }
}
