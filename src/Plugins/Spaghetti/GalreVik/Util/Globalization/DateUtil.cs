/*
 * Formats and parses short dates in day-first or month-first order, with dots between the parts.
 */
using System;
using System.Text;

namespace Plugins.Spaghetti.GalreVik.Util.Globalization
{
	public static class DateUtil
	{
		public enum Pattern
		{
			DMY,
			MDY,
		}
		
		// note: this is the format cultures that were used during project creation
		public static string ShortDate(this Pattern pattern, DateTime date)
		{
			// Day and month are zero-padded to two digits and the year is appended as is. Day 5
			// and month 3 give "05.03." plus the year under DMY, and "03.05." plus the year under
			// MDY.
			var sb = new StringBuilder();
			switch (pattern)
			{
				case Pattern.DMY:
					sb
						.Append(date.Day < 10 ? "0"+date.Day : date.Day.ToString())
						.Append(".")
						.Append(date.Month < 10 ? "0"+date.Month : date.Month.ToString());
					break;
				case Pattern.MDY:
					sb
						.Append(date.Month < 10 ? "0" + date.Month : date.Month.ToString())
						.Append(".")
						.Append(date.Day < 10 ? "0" + date.Day : date.Day.ToString());
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(pattern), pattern, null);
			}
			sb
			.Append(".")
				.Append(date.Year);
			return sb.ToString();
		}
		
		/// <summary>
		/// Returns the format string in the same order as ShortDate, for DateTime.ParseExact or
		/// TryParseExact. Values outside the enum throw ArgumentOutOfRangeException.
		/// </summary>
		public static string TryParseExactFormat(this Pattern pattern)
		{
			switch (pattern)
			{
				case Pattern.DMY:
					return "dd.MM.yyyy";
				case Pattern.MDY:
					return "MM.dd.yyyy";
				default:
					throw new ArgumentOutOfRangeException(nameof(pattern), pattern, null);
			}
		}
	}
}
