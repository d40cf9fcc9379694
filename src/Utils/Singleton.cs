/*
 * Gives each closed generic type its own static instance slot. Setting Singleton<T>.Instance also
 * records the value in the shared AllSingletons dictionary under typeof(T). SingletonList fills
 * its slot with an empty list in its static constructor, so its Instance is not null on first
 * read.
 */
using System.Collections.Generic;

namespace CompressPDF.Utils
{
	public class Singleton
	{
		public static IDictionary<System.Type, object> AllSingletons { get; }

		static Singleton()
		{
			AllSingletons = new Dictionary<System.Type, object>();
		}
	}

	public class Singleton<T> : Singleton
	{
		private static T _instance;

		public static T Instance
		{
			get => _instance;
			set
			{
				_instance = value;
				AllSingletons[typeof(T)] = value;
			}
		}
	}

	public class SingletonList<T>
		: Singleton<IList<T>>
	{
		static SingletonList()
		{
			Singleton<IList<T>>.Instance = new List<T>();
		}

		/// <summary>
		/// The new modifier hides the inherited setter, so callers can read the list but not
		/// replace it.
		/// </summary>
		public new static IList<T> Instance
		{
			get => Singleton<IList<T>>.Instance;
		}
	}

	public class SingletonDictionary<TKey, TValue>
		: Singleton<IDictionary<TKey, TValue>>
	{
		static SingletonDictionary()
		{
			Singleton<Dictionary<TKey, TValue>>.Instance = new Dictionary<TKey, TValue>();
		}

		public new static IDictionary<TKey, TValue> Instance
		{
			get => Singleton<Dictionary<TKey, TValue>>.Instance;
		}
	}
}
