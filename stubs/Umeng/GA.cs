// Stand-in for the Umeng SDK's Umeng.GA (game analytics): prints one "[umeng] ..." line per level
// started or finished.
using System;

namespace Umeng
{
    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Console.WriteLine("[umeng] level start " + level);
        }

        public static void FinishLevel(string level)
        {
            Console.WriteLine("[umeng] level finish " + level);
        }
    }
}
