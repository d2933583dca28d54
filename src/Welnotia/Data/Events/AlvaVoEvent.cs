/*
 * Turns a raw BpEvent, whose fields all arrive as strings, into a typed event with a nullable ID,
 * date and flag. The constructor parses each field on its own. A bad field is logged and left null
 * instead of throwing, so it never stops the others. The ToString overloads then print placeholder
 * tokens for anything missing.
 */
using System.Globalization;
using System.Text;
using Welnotia.Data.Stock;
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Events;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using UnityEngine;

namespace Welnotia.Data.Events
{
    public class AlvaVoEvent
    {
        // since our backend returns strings that are really ints (for some reason), we'll need to convert those into ints for easier processing.
        private readonly int? id;
        private readonly bool? isAlvaVoEvent;

        public int? ID => id;
        public System.DateTime? Date { get; }
        public string Host { get; }
        public string Reason { get; }
        public bool? IsAlvaVoEvent => isAlvaVoEvent;

        /// <summary>
        /// Settable flag that nothing in this class reads or writes; callers own its meaning and
        /// its updates.
        /// </summary>
        public bool OutOfDate { get; set; }

        #region initialization

        public AlvaVoEvent(BpEvent bpEvent)
        {
            if (!int.TryParse(bpEvent.ID, out int vID))
            {
                Debug.LogError("Failed to int.Parse bpEvent.ID:" + bpEvent.ID);
                id = null;
            }
            else
            {
                id = vID;
            }
            
            // Tries each supported culture in order against every short date format and keeps the
            // first successful parse. When a string reads validly in two cultures, the earlier
            // culture decides which number is the day.
            foreach (CultureInfo ci in BpConfig.SupportedCultureInfos)
            {
                if (System.DateTime.TryParseExact(bpEvent.Date, BpConfig.ShortDateFormats, ci, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AllowTrailingWhite, out System.DateTime vDate))
                {
                    Date = vDate;
                    break;
                }
            }

            // Date stays null only when no culture and format pair matched.
            if(Date == null)
            {
                Debug.LogError("Failed to DateTime.TryParseExact bpEvent.Date:" + bpEvent.Date);
            }

            // Reason is assigned before the check, so a null or empty value is still stored and
            // only logged.
            if (string.IsNullOrEmpty(Reason = bpEvent.Reason))
            {
                Debug.LogError("bpEvent.Reason IsNullOrEmpty");
            }

            if (string.IsNullOrEmpty(Host = bpEvent.Host))
            {
                Debug.LogError("bpEvent.Host IsNullOrEmpty");
            }

            // bool.TryParse accepts only true or false, ignoring case and surrounding whitespace,
            // so a value such as 1 leaves the flag null.
            if (!bool.TryParse(bpEvent.IsAlvaVoEvent, out bool vIsAlvaVoEvent))
            {
                Debug.LogError("Failed to bool.Parse bpEvent.IsAlvaVoEvent:" + bpEvent.IsAlvaVoEvent);
                isAlvaVoEvent = null;
            }
            else
            {
                isAlvaVoEvent = vIsAlvaVoEvent;
            }
        }

        #endregion

        /// <summary>
        /// Builds "[ID] Reason (Host)" followed by the date as day.month.year without zero padding.
        /// For example, ID 42, Reason A and Host B give "[42] A (B)" and then the date.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[").Append(ID?.ToString() ?? "<ID>").Append("]");

            sb.Append(" ").Append(Reason ?? "<Anlass>").Append(" (").Append(Host ?? "<Veranstalter>").Append(")");

            if (Date != null)
            {
                sb.Append(" ").Append(((System.DateTime)Date).Day).Append(".")
                    .Append(((System.DateTime)Date).Month).Append(".")
                    .Append(((System.DateTime)Date).Year);
            }
            else
            {
                sb.Append(" ").Append("<Datum>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same layout as ToString(), except that date formatting is handed to
        /// DateUtil.ShortDate with the given pattern.
        /// </summary>
        public string ToString(DateUtil.Pattern pattern)
        {
            StringBuilder sb = new StringBuilder("[").Append(ID?.ToString() ?? "<ID>").Append("]");
            sb.Append(" ").Append(Reason ?? "<Anlass>").Append(" (").Append(Host ?? "<Veranstalter>").Append(")");
            sb.Append(" ").Append(Date != null ? DateUtil.ShortDate(pattern, (System.DateTime)Date) : "<Datum>");

            return sb.ToString();
        }

        #region logging

        [System.Diagnostics.Conditional("DEBUG_VRAMEEVENT")]
        private static void Log(string msg)
        {
        }

        #endregion
    }
}
