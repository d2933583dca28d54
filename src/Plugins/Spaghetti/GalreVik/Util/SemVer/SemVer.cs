/*
 * Derives a four-part version from Application.version once, in the static constructor, and logs
 * it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.Util.SemVer
{
    public static class SemanticVersion
    {
        public static Version Current;

        static SemanticVersion()
        {
            var appVersion = Application.version;
            // A leading "v." is dropped, and missing parts stay 0, so "v.1.2.3" becomes 1.2.3.0.
            if (appVersion.StartsWith("v."))
            {
                appVersion = appVersion.Substring(2);
            }
            var av = appVersion.Split('.');

            var m = 0;
            var n = 0;
            var o = 0;
            var p = 0;
            var error = false;
            
            if(av.Length >= 1 && !int.TryParse(av[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out m))
            {
               error = true;
            }
            if(av.Length >= 2 && !int.TryParse(av[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
            {
                error = true;
            }
            if(av.Length >= 3 && !int.TryParse(av[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out o))
            {
                error = true; 
            }
            if(av.Length >= 4 && !int.TryParse(av[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out p))
            {
                error = true;
            }
            // More than four dot-separated parts, or any part that isn't a plain integer such as
            // "2b", marks the version as unusable.
            if(av.Length == 0 || av.Length >= 5)
            {
                error = true;
            }

            var now = DateTime.Now;
            // The fallback comes from the local clock as day.month.year.(hour*100 + minute + 1),
            // so at 14:05 the last part is 1406.
            Current = !error ? new Version(m, n, o, p) : new Version(now.Day, now.Month, now.Year, now.Hour * 100 + now.Minute + 1);
            Debug.Log(String.Format("Set version to {0}", Current));
        }
        
        [Conditional("DEBUG_SEMANTICVERSION")]
        private static void Log(string msg)
        {
        }
    }
}
