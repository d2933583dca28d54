/*
 * Writes jagged string rows to a UTF-8 file as comma-joined lines and builds a timestamped default
 * file name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.CsvExport
{
    public class CsvReadWrite : MonoBehaviour
    {
        public static void Save(string[][] inputData, string path)
        {
            // On a jagged array, GetLength(0) is the row count; null rows are skipped, not written
            // as blank lines.
            var lineCount = inputData.GetLength(0);
            var separator = ",";

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lineCount; i++)
            {
                if (inputData[i] != null)
                {
                    sb.AppendLine(string.Join(separator, inputData[i]));
                }
            }

            try
            {
                // Only IOException is caught and logged; other exceptions still reach the caller.
                File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
            }
            catch (IOException e)
            {
                Debug.LogError($"Failed to write csv to {path} because of {e.Message}");
            }
        }

        [Conditional("DEBUG_CSVREADWRITE")]
        static void Log(string msg)
        {
        }

        public static string GenerateDefaultCsvName()
        {
            // The name holds the local day, month and year run together, a space, then the 24-hour
            // time.
            return $"Stueckliste_{DateTime.Now:ddMMyyyy HHmmss}.csv";
        }
    }
}
