// Stand-in for the Facebook SDK's Facebook.Unity.FB: initialises at once (calling its callback) and
// prints one "[fb] ..." line per request.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Here onHideUnity is never called and authResponse is ignored. The SDK calls onHideUnity
        /// when its own screens cover or uncover the game.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Console.WriteLine("[fb] init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[fb] activate app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[fb] event " + logEvent + " value=" + valueToSum + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[fb] purchase " + logPurchase + " " + currency + Format(parameters));
        }

        static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
