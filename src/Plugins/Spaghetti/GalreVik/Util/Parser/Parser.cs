/*
 * Converts numbers to and from text with the invariant culture. Either decimal separator is
 * accepted on input, and a comma is written on output.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Parser
{
    public static class Parse
    {
        private static readonly CultureInfo CultureInfo = CultureInfo.InvariantCulture;

        private static T Number<T>(string text, Func<string, NumberStyles, CultureInfo, T> parseFunc, bool isFloat = true) where T : IFormattable
        {
            var number = default(T);

            // Empty text yields default(T), which is 0. Text that still isn't a number after the
            // separator swap makes the parse function throw FormatException, and nothing here
            // catches it.
            if (text.Length == 0)
            {
                return number;
            }

            var style = NumberStyles.Integer;
            if (isFloat)
            {
                style = NumberStyles.Float;
                // Only floating-point parsing swaps commas for dots, so Float("1,5") reads 1.5
                // while Int("1,5") throws.
                text = text.Replace(',', '.');
            }

            number = parseFunc(text, style, CultureInfo);

            return number;
        }
        
        private static string ToString<T>(T value) where T : IFormattable, IConvertible
        {
            // Reverses the input swap: 1.5 prints as "1,5", which Float and Double read back.
            return value.ToString(CultureInfo).Replace('.', ',');
        }

        public static float Float(string text)
        {
            return Number(text, float.Parse, true);
        }
        public static double Double(string text)
        {
            return Number(text, double.Parse);
        }
        public static int Int(string text)
        {
            return Number(text, int.Parse, false);
        }
        
        public static string ToString(float value)
        {
            return ToString<float>(value);
        }
        public static string ToString(int value)
        {
            return ToString<int>(value);
        }
        public static string ToString(double value)
        {
            return ToString<double>(value);
        }
        
        [Conditional("DEBUG_PARSER")]
        private static void Log(string msg)
        {
        }
    }
}
