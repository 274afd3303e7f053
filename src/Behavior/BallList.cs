/*
 * Keeps a list of ball numbers with no duplicates, because Add and AddRange ignore numbers that
 * are already present. Remove therefore takes out the only copy, and Pop takes items from the
 * front.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Balls.Behavior
{
	public class BallList : IEnumerable<int>
	{
		public int Count => _list.Count;

		readonly List<int> _list = new List<int>();

		public IEnumerator<int> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		internal bool Contains(int item)
		{
			return _list.Contains(item);
		}

		internal void Add(int item)
		{
			if (!_list.Contains(item))
			{
				_list.Add(item);
			}
		}

		internal void Remove(int item)
		{
			_list.Remove(item);
		}

		internal void Clear()
		{
			_list.Clear();
		}

		internal int Pop()
		{
			// Pop on an empty list throws, as List indexing does at index 0.
			var item = _list[0];
			_list.Remove(item);
			return item;
		}

		internal void AddRange(int from, int to)
		{
			for (int i = from; i <= to; i++)
			{
				Add(i);
			}
		}

		internal int Get(int index)
		{
			return _list[index];
		}

		internal void Randomize()
		{
			// Lists of two or fewer stay in order. Larger ones get 100 random swaps of two
			// positions, which may pick the same position twice.
			if (Count > 2)
			{
				var ran = new Random();
				for (int i = 0; i < 100; i++)
				{
					var indexFrom = ran.Next(0, Count);
					var indexTo = ran.Next(0, Count);

					var tmp = _list[indexFrom];
					_list[indexFrom] = _list[indexTo];
					_list[indexTo] = tmp;
				}
			}
		}
	}
}
