/*
 * Extension helpers for dates, lists and strings. Calendar helpers derive week numbers from a
 * Sunday-based GregorianCalendar, and the Round, Floor and Ceil helpers snap a date's tick count
 * to a multiple of a TimeSpan. The shuffle helpers draw their indexes from Game.instance.Random.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

namespace cyberio
{
	public static class Extensions
	{
		private static GregorianCalendar _gc = new GregorianCalendar();
		public static byte GetWeekOfMonth(this DateTime time)
		{
			DateTime first = new DateTime(time.Year, time.Month, 1);
            // Takes the Sunday-based week-of-year of the date and of the 1st of its month,
            // subtracts them and adds one. For example, if the 1st falls in week 5 and the date
            // falls in week 7, the result is 3.
            return (byte)(GetWeekOfYear(time) - GetWeekOfYear(first) + 1);
		}

		static byte GetWeekOfYear(this DateTime time)
		{
			return (byte)_gc.GetWeekOfYear(time, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
		}

		public static int GetEpochSeconds(this DateTime date)
		{
			// The 1970-01-01 value has an unspecified Kind, so the date's own Kind is ignored, and
			// the total seconds are truncated to an int.
			return (int)(date - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		public static DateTime FromEpochSeconds(this DateTime date,long EpochSeconds)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(EpochSeconds);
		}

		public static DateTime GetFirstOfMonthDate(this DateTime date)
		{
			return new DateTime(date.Year, date.Month, 1, 0, 0, 0);
		}

		public static DateTime Round(this DateTime date, TimeSpan span)
		{
			// Adds half a span plus one tick, then divides by the span. With a span of 10 ticks,
			// 13 ticks gives 19/10 = 1, so 10, and 16 ticks gives 22/10 = 2, so 20. A zero span
			// throws DivideByZeroException.
			long ticks = (date.Ticks + (span.Ticks / 2) + 1) / span.Ticks;
			return new DateTime(ticks * span.Ticks);
		}

		public static DateTime Floor(this DateTime date, TimeSpan span)
		{
			long ticks = (date.Ticks / span.Ticks);
			return new DateTime(ticks * span.Ticks);
		}

		public static DateTime Ceil(this DateTime date, TimeSpan span)
		{
			// With a span of 10 ticks, 11 ticks gives (11+9)/10 = 2, so 20, while 20 ticks stays
			// 20.
			long ticks = (date.Ticks + span.Ticks - 1) / span.Ticks;
			return new DateTime(ticks * span.Ticks);
		}

		private static System.Random rng = new System.Random();

		public static void Shuffle<T>(this IList<T> list)
		{
			SeededShuffle(list);
		}

		public static void SeededShuffle<T>(this IList<T> list)
		{
			int n = list.Count;

			// Walks n down from Count-1 to 0 and swaps each slot with an index k, computed from
			// the game's random value scaled by n and truncated to an int.
			while (n-- > 0)
			{
				int k = (int)(Game.instance.Random.GetRand (0, 1) * n) | 0;
				T temp = list[n];
				list[n] = list [k];
				list [k] = temp;
			}
		}

		public static IEnumerable<T> Slice<T>(this IEnumerable<T> collection, int start, int count)
		{
			return collection.Skip(start).Take(count);
		}

		public static List<T> Splice<T>(this List<T> source, int index, int count)
		{
			// GetRange throws before anything is removed if index plus count passes the end of the
			// list.
			var collection = source.GetRange(index, count);
			source.RemoveRange(index, count);
			return collection;
		}

		public static IEnumerable<T> SliceRow<T>(this T[,] array, int row)
		{
			// The loop walks the first dimension, so the row argument indexes the second
			// dimension.
			for (int i = 0; i < array.GetLength(0); i++)
			{
				yield return array[i, row];
			}
		}

		public static string FirstLetterToUpperCaseOrConvertNullToEmptyString(this string s)
		{
			// Null and empty both become string.Empty. Otherwise only the first character is
			// uppercased, with the current culture.
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			char[] a = s.ToCharArray();
			a[0] = char.ToUpper(a[0]);
			return new string(a);
		}
	}
}
