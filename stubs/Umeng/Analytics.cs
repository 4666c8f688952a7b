// Stand-in for the Umeng SDK's Umeng.Analytics: prints one "[umeng] ..." line per request.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("[umeng] start appKey=" + appKey + " channel=" + channelId);
        }

        public static void Event(string eventId)
        {
            Console.WriteLine("[umeng] event " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Console.WriteLine("[umeng] event " + eventId + " {" + string.Join(", ", attributes.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
