using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers shared by the data classes and screens: random picks, enum lists, multi-key sorts,
/// index clamping and the remaining-time / weekday texts.
/// </summary>
public static class ShareUtils
{
	/// <summary>
	/// One key of a multi-key sort: the key read from each element and its direction. The flag
	/// is "descending": the callers pass true for the keys shown highest first (rarity, level,
	/// points) and false for the ones shown lowest first (a ranking, whose unranked players are
	/// keyed int.MaxValue to come last; numbers, elements).
	/// </summary>
	public class OrderInfo<T>
	{
		public Func<T, object> keySelector;
		public bool isDescending;

		public OrderInfo(Func<T, object> keySelector, bool isDescending)
		{
			this.keySelector = keySelector;
			this.isDescending = isDescending;
		}
	}

	/// <summary>
	/// Sorts by the first order, then by each next one among equal keys (a stable sort).
	/// No orders, or a null key selector, leaves that key out. A null source gives an empty result.
	/// </summary>
	public static IEnumerable<T> OrdersBy<T>(this IEnumerable<T> source, params OrderInfo<T>[] orders)
	{
		if (source == null)
		{
			return Enumerable.Empty<T>();
		}
		IOrderedEnumerable<T> ordered = null;
		if (orders != null)
		{
			foreach (OrderInfo<T> order in orders)
			{
				if (order == null || order.keySelector == null)
				{
					continue;
				}
				Func<T, object> key = order.keySelector;
				if (ordered == null)
				{
					ordered = order.isDescending ? source.OrderByDescending(key, KeyComparer.Instance) : source.OrderBy(key, KeyComparer.Instance);
				}
				else
				{
					ordered = order.isDescending ? ordered.ThenByDescending(key, KeyComparer.Instance) : ordered.ThenBy(key, KeyComparer.Instance);
				}
			}
		}
		return (ordered != null) ? (IEnumerable<T>)ordered : source;
	}

	/// <summary>Compares sort keys of any comparable type; null sorts first.</summary>
	class KeyComparer : IComparer<object>
	{
		public static readonly KeyComparer Instance = new KeyComparer();

		public int Compare(object x, object y)
		{
			if (x == null || y == null)
			{
				return (x == null ? 0 : 1) - (y == null ? 0 : 1);
			}
			if (x.GetType() != y.GetType() && x is IConvertible && y is IConvertible && !(x is string) && !(y is string))
			{
				return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
			}
			return Comparer<object>.Default.Compare(x, y);
		}
	}

	/// <summary>A random element of items; default when there is none.</summary>
	public static T GetAny<T>(IEnumerable<T> items)
	{
		T[] array = (items != null) ? items.ToArray() : new T[0];
		if (array.Length == 0)
		{
			return default(T);
		}
		return array[UnityEngine.Random.Range(0, array.Length)];
	}

	/// <summary>
	/// count random elements of items: with allowDuplicate an element may come more than once,
	/// without it each comes at most once (so at most items' count come back).
	/// </summary>
	public static T[] GetAnyRandom<T>(IEnumerable<T> items, int count, bool allowDuplicate)
	{
		List<T> pool = (items != null) ? items.ToList() : new List<T>();
		List<T> result = new List<T>();
		for (int i = 0; i < count && pool.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0, pool.Count);
			result.Add(pool[index]);
			if (!allowDuplicate)
			{
				pool.RemoveAt(index);
			}
		}
		return result.ToArray();
	}

	/// <summary>Every value of the enum T, in declaration order.</summary>
	public static T[] GetEnumValues<T>()
	{
		return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
	}

	/// <summary>A random value of the enum T other than those in excludes.</summary>
	public static T GetEnumAny<T>(T[] excludes = null)
	{
		IEnumerable<T> values = GetEnumValues<T>();
		if (excludes != null)
		{
			values = values.Where(v => !excludes.Contains(v));
		}
		return GetAny(values);
	}

	/// <summary>true with odds trueWeight : falseWeight.</summary>
	public static bool GetRandomBool(int trueWeight, int falseWeight)
	{
		int total = trueWeight + falseWeight;
		if (total <= 0)
		{
			return false;
		}
		return UnityEngine.Random.Range(0, total) < trueWeight;
	}

	/// <summary>index held inside 0 .. length - 1 (0 when length is 0 or less).</summary>
	public static int ClampIndex(int index, int length)
	{
		if (length <= 0 || index < 0)
		{
			return 0;
		}
		return (index < length) ? index : length - 1;
	}

	static readonly string[] s_dayOfWeek = { "日", "月", "火", "水", "木", "金", "土" };

	/// <summary>The one-letter Japanese name of the weekday (日 for Sunday).</summary>
	public static string DayObWeekString(DayOfWeek dayOfWeek)
	{
		return s_dayOfWeek[(int)dayOfWeek];
	}

	/// <summary>
	/// The time as text: formats[0] when a day or more is left, [1] when an hour or more,
	/// [2] when a minute or more, else [3]; each is given days, hours, minutes and seconds as
	/// {0} to {3}. A null or short formats gives "d:hh:mm:ss". A negative span reads as zero.
	/// The two flags of the callers are taken and have no effect on the text.
	/// </summary>
	public static string ToTimeString(TimeSpan span, string[] formats, bool flag1 = false, bool flag2 = false)
	{
		if (span < TimeSpan.Zero)
		{
			span = TimeSpan.Zero;
		}
		int days = span.Days;
		int hours = span.Hours;
		int minutes = span.Minutes;
		int seconds = span.Seconds;
		if (formats == null || formats.Length < 4)
		{
			return string.Format("{0}:{1:d2}:{2:d2}:{3:d2}", days, hours, minutes, seconds);
		}
		string format;
		if (days > 0)
		{
			format = formats[0];
		}
		else if (hours > 0)
		{
			format = formats[1];
		}
		else if (minutes > 0)
		{
			format = formats[2];
		}
		else
		{
			format = formats[3];
		}
		return string.Format(format, days, hours, minutes, seconds);
	}
}
