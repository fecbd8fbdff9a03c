using UnityEngine;
using System.Collections.Generic;

namespace QuaneTro
{
	/// <summary>
	/// Picks random indices into a list of count items, going through all of them before any
	/// repeats, and never giving the same index twice in a row (unless count is 1).
	/// </summary>
	public class ListPicker
	{
		int m_count;
		int m_last = -1;
		List<int> m_remaining = new List<int>();

		public ListPicker(int count)
		{
			m_count = count;
		}

		/// <summary>
		/// Returns -1 when the list is empty.
		/// </summary>
		public int pickRandomIndex()
		{
			if(m_count <= 0)
			{
				return -1;
			}
			if(m_remaining.Count == 0)
			{
				for(int i = 0; i < m_count; ++i)
				{
					m_remaining.Add(i);
				}
			}
			int r = Random.Range(0, m_remaining.Count);
			// Only the first pick of a new round can equal the last one; take another.
			if(m_remaining[r] == m_last && m_remaining.Count > 1)
			{
				r = (r + Random.Range(1, m_remaining.Count)) % m_remaining.Count;
			}
			m_last = m_remaining[r];
			m_remaining.RemoveAt(r);
			return m_last;
		}
	}
}
