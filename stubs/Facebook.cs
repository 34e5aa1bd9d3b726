// Stand-in for the Facebook SDK, which can't be had here: events are printed with their value and parameters.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Console.WriteLine("[Facebook] Init");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string line = "[Facebook] " + logEvent;
            if (valueToSum.HasValue)
            {
                line += " valueToSum=" + valueToSum.Value;
            }
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    line += " " + parameter.Key + "=" + parameter.Value;
                }
            }
            Console.WriteLine(line);
        }
    }
}
