/*
 * Extension methods over IEnumerable<T> for summing, filtering, projecting, searching and testing
 * sequences. Where, Select and ToList walk the whole source at the call and hand back a filled
 * List rather than a lazy sequence. The search and test methods stop at the first item that
 * decides the answer. LastOrDefault is the exception and always walks to the end. On an empty
 * source, Sum gives 0, Any false and All true.
 */
using System;
using System.Collections.Generic;

namespace ObdeNix
{
	public static class ListExtensions
	{
		public delegate bool Predicate<T>(T item);

		public static double Sum<T>(this IEnumerable<T> list, Func<T, double> selector)
		{
			double sum = 0;
			foreach (var e in list)
				sum += selector(e);

			return sum;
		}

		/// <summary>
		/// Takes the Predicate delegate declared above, not System.Predicate, so a lambda or a
		/// method with that signature can be passed.
		/// </summary>
		public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Predicate<T> pred)
		{
			var newList = new List<T>(0);
			foreach (var e in source)
				if (pred(e))
					newList.Add(e);

			return newList;
		}

		public static List<T> ToList<T>(this IEnumerable<T> input)
		{
			return new List<T>(input);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			var list = new List<TResult>();
			foreach (var e in source)
				list.Add(selector(e));

			return list;
		}

		public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> selector)
		{
			foreach (T item in source)
			{
				if (selector(item))
					return item;
			}

			return default(T);
		}

		public static T LastOrDefault<T>(this IEnumerable<T> source, Func<T, bool> selector)
		{
			T lastItem = default(T);
			foreach (T item in source)
			{
				if (selector(item))
					lastItem = item;
			}

			return lastItem;
		}

		/// <summary>
		/// Returns default(T), such as null or 0, when the source has no items.
		/// </summary>
		public static T FirstOrDefault<T>(this IEnumerable<T> source)
		{
			var enumerator = source.GetEnumerator();
			if (enumerator.MoveNext())
				return enumerator.Current;

			return default(T);
		}

		public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> selector)
		{
			foreach (T item in source)
			{
				if (selector(item))
					return true;
			}

			return false;
		}

		public static bool All<T>(this IEnumerable<T> source, Func<T, bool> selector)
		{
			foreach (T item in source)
			{
				if (!selector(item))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Keys are compared with the default equality of TCompare, and an empty source counts as
		/// unique. For keys {1, 2, 1}, the third Add fails and false is returned.
		/// </summary>
		public static bool IsUnique<T, TCompare>(this IEnumerable<T> source, Func<T, TCompare> selector)
		{
			var set = new HashSet<TCompare>();
			foreach (T item in source)
			{
				if (!set.Add(selector(item)))
					return false;
			}

			return true;
		}

	}
}
