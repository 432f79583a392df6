/*
 * Stand-in for the Prime31 Flurry analytics plugin, not the real service: a session start and each
 * logged event print one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Console.WriteLine("Flurry stand-in: session started");
        }

        public static void logEvent(string eventName, Dictionary<string, string> parameters)
        {
            Console.WriteLine("Flurry: " + eventName + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}
