// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: a two-way
// map between a T1 key and a T2 value, looked up from either side.
using System.Collections.Generic;
using System.Linq;

namespace Ats.Foundation.Utils
{
	public class BidirectionalMapping<T1, T2>
	{
		private readonly Dictionary<T1, T2> forward = new Dictionary<T1, T2>();
		private readonly Dictionary<T2, T1> backward = new Dictionary<T2, T1>();

		/// <summary>Adds the pair; a T1 or T2 already mapped is mapped anew.</summary>
		public void Add(T1 t1, T2 t2)
		{
			forward[t1] = t2;
			backward[t2] = t1;
		}

		/// <summary>The T2 mapped to t1, or the default (null) when there is none.</summary>
		public T2 GetT2(T1 t1)
		{
			T2 t2;
			return t1 != null && forward.TryGetValue(t1, out t2) ? t2 : default(T2);
		}

		/// <summary>The T1 mapped to t2, or the default (null) when there is none.</summary>
		public T1 GetT1(T2 t2)
		{
			T1 t1;
			return t2 != null && backward.TryGetValue(t2, out t1) ? t1 : default(T1);
		}

		public bool ContainsT1(T1 t1)
		{
			return t1 != null && forward.ContainsKey(t1);
		}

		public List<T1> GetAllT1()
		{
			return forward.Keys.ToList();
		}

		public void Clear()
		{
			forward.Clear();
			backward.Clear();
		}
	}
}
