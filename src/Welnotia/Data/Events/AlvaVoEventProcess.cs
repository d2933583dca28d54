/*
 * Converts a raw BpProcess, whose fields are all strings, into typed fields: an event ID, a
 * process date, a name, a type, a variant index and an array of article records. A failed parse is
 * logged and left null rather than thrown. Articles survive only when every one of their fields is
 * present and parses. The ToString overloads summarise the process, with placeholders for missing
 * parts.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using UnityEngine;

namespace Welnotia.Data.Events
{
    public class AlvaVoEventProcess
    {
        // since our backend returns strings that are really ints (for some reason), we'll need to convert those into ints for easier processing.
        public int? EventID;
        public DateTime? ProcessDate;
        public string ProcessName;
        public string ProcessType;
        public int? VariantIndex;
        public AlvaVoEventProcessArticle[] Articles;

        #region initialization

        public AlvaVoEventProcess(BpProcess bpProcess)
        {
            if (!Int32.TryParse(bpProcess.EventID, out int vID))
            {
                Debug.LogError("Failed to int.Parse bpProcess.ID:" + bpProcess.EventID);
                EventID = null;
            }
            else
            {
                EventID = vID;
            }

            // Uses the same date strategy as the event class: the first culture that matches any
            // short date format wins, and otherwise ProcessDate stays null.
            foreach (CultureInfo ci in BpConfig.SupportedCultureInfos)
            {
                if (DateTime.TryParseExact(bpProcess.ProcessDate, BpConfig.ShortDateFormats, ci, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AllowTrailingWhite, out DateTime vDate))
                {
                    ProcessDate = vDate;
                    break;
                }
            }

            if (ProcessDate == null)
            {
                Debug.LogError("Failed to DateTime.TryParseExact bpProcess.ProcessDate:" + bpProcess.ProcessDate);
            }

            // Each assignment happens inside its check, so empty names and types are kept as given
            // and only logged.
            if (string.IsNullOrEmpty(ProcessName = bpProcess.ProcessName))
            {
                Debug.LogError("bpProcess.ProcessName IsNullOrEmpty");
            }
            if (string.IsNullOrEmpty(ProcessType = bpProcess.ProcessType))
            {
                Debug.LogError("bpProcess.ProcessType IsNullOrEmpty");
            }

            if (!Int32.TryParse(bpProcess.VariantIndex, out int vInt))
            {
                Debug.LogError("Failed to int.Parse bpProcess.VariantIndex:" + bpProcess.VariantIndex);
                VariantIndex = null;
            }
            else
            {
                VariantIndex = vInt;
            }
            // Filters articles in two stages. The first drops raw articles with any null or empty
            // string field. The second converts the rest and drops any whose number failed to
            // parse. For example, Count "3" with ID "x7" passes the first stage, logs an error,
            // gets a null ID and is removed by the second. A null source leaves Articles null; if
            // every article is rejected, the array is empty.
            Articles = bpProcess.Articles?.Where(a => !string.IsNullOrEmpty(a.Count) && !string.IsNullOrEmpty(a.ID) && !string.IsNullOrEmpty(a.Remaining) && !string.IsNullOrEmpty(a.Stock) && !string.IsNullOrEmpty(a.Name)).Select(a => new AlvaVoEventProcessArticle(a)).Where(a => a.Count != null && a.ID != null && a.Remaining != null && a.Stock != null && !string.IsNullOrEmpty(a.Name)).ToArray();
        }

        #endregion

        /// <summary>
        /// Prints the first character of ProcessType and the variant index in brackets, then the
        /// name and the date. ProcessType Order with index 2 and name N gives "[O 2] N", followed
        /// by day.month.year.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[").Append(string.IsNullOrEmpty(ProcessType) ? "<Vorgang>" : ProcessType.First().ToString()).Append(" ").Append(VariantIndex?.ToString() ?? "<Variante>").Append("]").Append(" ")
                .Append(ProcessName ?? "<Vorgang>");

            if (ProcessDate != null)
            {
                sb.Append(" ").Append(((DateTime)ProcessDate).Day).Append(".")
                    .Append(((DateTime)ProcessDate).Month).Append(".")
                    .Append(((DateTime)ProcessDate).Year);
            }
            else
            {
                sb.Append(" ").Append("<Datum>");
            }

            return sb.ToString();
        }

        public string ToString(DateUtil.Pattern pattern)
        {
            StringBuilder sb = new StringBuilder("[").Append(string.IsNullOrEmpty(ProcessType) ? "<Vorgang>" : ProcessType.First().ToString()).Append(" ").Append(VariantIndex?.ToString() ?? "<Variante>").Append("]").Append(" ")
                .Append(ProcessName ?? "<Vorgang>");
            sb.Append(" ").Append(ProcessDate != null ? DateUtil.ShortDate(pattern, ProcessDate.Value) : "<Datum>");

            return sb.ToString();
        }

        #region logging

        [System.Diagnostics.Conditional("DEBUG_VRAMEEVENTPROCESS")]
        private static void Log(string msg)
        {
        }

        #endregion
    }
}
