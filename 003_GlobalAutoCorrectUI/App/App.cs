using System.Windows;

namespace GlobalAutoCorrect
{
    /// <summary>
    /// The program: Global AutoCorrect, or Read&amp;Write AutoCorrect when started as ReadAndWriteAutoCorrect.exe.
    /// </summary>
    public class App : Application
    {
        [System.STAThread]
        public static void Main()
        {
            new App().Run();
        }
    }
}
