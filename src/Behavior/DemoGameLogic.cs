/*
 * Plays the computer's side of the twelve-ball puzzle: the user picks one ball as heavier or
 * lighter, GetBalls proposes the two pans, and SetResult takes the user's reading of the scale.
 * Each ball sits in one of four sets: untested, maybe heavier, maybe lighter, or known normal
 * (_etalonList). Calls must alternate GetBalls then SetResult, because SetResult reads and clears
 * the pans that GetBalls filled.
 */
using System;
using System.Collections.Generic;

namespace Balls.Behavior
{
	public class DemoGameLogic
	{
		readonly List<int> _leftList = new List<int>();
		readonly List<int> _rightList = new List<int>();

		readonly BallList _unknownList = new BallList();
		readonly BallList _heavierList = new BallList();
		readonly BallList _lighterList = new BallList();
		readonly BallList _etalonList = new BallList();

		/// <summary>
		/// Counts the results given so far. GetBalls picks its plan by this count, and the third
		/// result produces the answer.
		/// </summary>
		int _count;
		string _answer;

		public DemoGameLogic()
		{
			Start();
		}

		public void Start()
		{
			_unknownList.Clear();
			_heavierList.Clear();
			_lighterList.Clear();
			_etalonList.Clear();

			_unknownList.AddRange(1, 12);
			_count = 0;
			_answer = null;
		}

		internal void SetResult(ScaleResult scaleResult)
		{
			if (scaleResult == ScaleResult.Equal)
			{
				foreach (var item in _leftList)
				{
					_etalonList.Add(item);
					_unknownList.Remove(item);
					_heavierList.Remove(item);
					_lighterList.Remove(item);
				}
				foreach (var item in _rightList)
				{
					_etalonList.Add(item);
					_unknownList.Remove(item);
					_heavierList.Remove(item);
					_lighterList.Remove(item);
				}
			}
			else if (scaleResult == ScaleResult.LeftIsHeavier)
			{
				// A lighter suspect that now sits on the heavier pan can be neither, so it becomes
				// normal. Any other ball that is not yet normal stays or becomes a heavier
				// suspect.
				foreach (var item in _leftList)
				{
					if (_lighterList.Contains(item))
					{
						_etalonList.Add(item);
						_lighterList.Remove(item);
					}

					if (!_etalonList.Contains(item))
					{
						_heavierList.Add(item);
					}

					_unknownList.Remove(item);
				}
				foreach (var item in _rightList)
				{
					if (_heavierList.Contains(item))
					{
						_etalonList.Add(item);
						_heavierList.Remove(item);
					}

					if (!_etalonList.Contains(item))
					{
						_lighterList.Add(item);
					}

					_unknownList.Remove(item);
				}

				// An unbalanced scale means the odd ball is on a pan, so every untested ball and
				// every off-pan ball is normal.
				foreach (var item in _unknownList)
				{
					_etalonList.Add(item);
				}
				_unknownList.Clear();

				for (int i = 1; i <= 12; i++)
				{
					if (!_leftList.Contains(i) && !_rightList.Contains(i))
					{
						_etalonList.Add(i);
						_heavierList.Remove(i);
						_lighterList.Remove(i);
					}
				}
			}
			else if (scaleResult == ScaleResult.RightIsHeavier)
			{
				foreach (var item in _leftList)
				{
					if (_heavierList.Contains(item))
					{
						_etalonList.Add(item);
						_heavierList.Remove(item);
					}

					if (!_etalonList.Contains(item))
					{
						_lighterList.Add(item);
					}

					_unknownList.Remove(item);
				}
				foreach (var item in _rightList)
				{
					if (_lighterList.Contains(item))
					{
						_etalonList.Add(item);
						_lighterList.Remove(item);
					}

					if (!_etalonList.Contains(item))
					{
						_heavierList.Add(item);
					}

					_unknownList.Remove(item);
				}

				foreach (var item in _unknownList)
				{
					_etalonList.Add(item);
				}
				_unknownList.Clear();

				for (int i = 1; i <= 12; i++)
				{
					if (!_leftList.Contains(i) && !_rightList.Contains(i))
					{
						_etalonList.Add(i);
						_heavierList.Remove(i);
						_lighterList.Remove(i);
					}
				}
			}

			_leftList.Clear();
			_rightList.Clear();

			_count++;
			if (_count == 3)
			{
				GiveAnswer();
			}
		}

		private void GiveAnswer()
		{
			// The lighter set is checked first. When neither suspect set holds exactly one ball,
			// the readings are reported as incompatible.
			if (_lighterList.Count == 1)
			{
				_answer = $"This is ball number {_lighterList.Get(0)} and it is lighter than others";
			}
			else if (_heavierList.Count == 1)
			{
				_answer = $"This is ball number {_heavierList.Get(0)} and it is heavier than others";
			}
			else
			{
				_answer = $"Be careful, you gave incompatible answers";
			}
		}

		/// <summary>
		/// The sets are shuffled so that the balls taken from fixed positions vary between games.
		/// The returned tuple holds the same list objects that SetResult later clears.
		/// </summary>
		internal Tuple<List<int>, List<int>> GetBalls()
		{
			_unknownList.Randomize();
			_etalonList.Randomize();
			_lighterList.Randomize();
			_heavierList.Randomize();

			if (_count == 0)
			{
				// The first weighing puts four untested balls against four untested balls.
				_leftList.Add(_unknownList.Pop());
				_leftList.Add(_unknownList.Pop());
				_leftList.Add(_unknownList.Pop());
				_leftList.Add(_unknownList.Pop());

				_rightList.Add(_unknownList.Pop());
				_rightList.Add(_unknownList.Pop());
				_rightList.Add(_unknownList.Pop());
				_rightList.Add(_unknownList.Pop());
			}
			else if (_count == 1)
			{
				// Eight normal balls mean the first weighing balanced, so three of the four
				// untested balls go against three normal ones.
				if (_etalonList.Count == 8)
				{
					_leftList.Add(_unknownList.Pop());
					_leftList.Add(_unknownList.Pop());
					_leftList.Add(_unknownList.Pop());

					_rightList.Add(_etalonList.Get(0));
					_rightList.Add(_etalonList.Get(1));
					_rightList.Add(_etalonList.Get(2));
				}
				else if (_etalonList.Count == 4)
				{
					// Four normal balls mean the first weighing tipped. Three heavier and two
					// lighter suspects go against one heavier suspect and four normal balls, so
					// any reading leaves at most three suspects.
					_leftList.Add(_heavierList.Get(0));
					_leftList.Add(_heavierList.Get(1));
					_leftList.Add(_heavierList.Get(2));
					_leftList.Add(_lighterList.Get(0));
					_leftList.Add(_lighterList.Get(1));

					_rightList.Add(_heavierList.Get(3));
					_rightList.Add(_etalonList.Get(0));
					_rightList.Add(_etalonList.Get(1));
					_rightList.Add(_etalonList.Get(2));
					_rightList.Add(_etalonList.Get(3));
				}
			}
			else if (_count == 2)
			{
				// Eleven normal balls leave one untested ball, which is weighed against a normal
				// one to learn its direction.
				if (_etalonList.Count == 11)
				{
					_leftList.Add(_unknownList.Pop());
					_rightList.Add(_etalonList.Get(0));
				}
				else if (_etalonList.Count == 9)
				{
					// With three suspects, two of the same direction are weighed against each
					// other. The side that tips holds the odd ball, and a balance points to the
					// third suspect.
					if (_lighterList.Count == 3)
					{
						_leftList.Add(_lighterList.Get(0));
						_rightList.Add(_lighterList.Get(1));
					}
					else if (_heavierList.Count == 3)
					{
						_leftList.Add(_heavierList.Get(0));
						_rightList.Add(_heavierList.Get(1));
					}
					else if (_lighterList.Count == 2 && _heavierList.Count == 1)
					{
						_leftList.Add(_lighterList.Get(0));
						_rightList.Add(_lighterList.Get(1));
					}
					else if (_heavierList.Count == 2 && _lighterList.Count == 1)
					{
						_leftList.Add(_heavierList.Get(0));
						_rightList.Add(_heavierList.Get(1));
					}
				}
				else if (_etalonList.Count == 10)
				{
					// Ten normal balls leave two suspects of one direction, which are weighed one
					// against one.
					if (_lighterList.Count == 2)
					{
						_leftList.Add(_lighterList.Get(0));
						_rightList.Add(_lighterList.Get(1));
					}
					else if (_heavierList.Count == 2)
					{
						_leftList.Add(_heavierList.Get(0));
						_rightList.Add(_heavierList.Get(1));
					}
				}
			}

			return new Tuple<List<int>, List<int>>(_leftList, _rightList);
		}

		internal string GetDescription()
		{
			if (_answer != null)
			{
				return _answer;
			}

			// All twelve balls are untested only until the first GetBalls, which pops from
			// _unknownList.
			if (_unknownList.Count == 12)
			{
				return "Choose one of the balls. Choose is it heavier or lighter than others.";
			}
			else
			{
				return "Act accordingly to the ball location pressing [<], [=] or [>] buttons.";
			}
		}
	}
}
