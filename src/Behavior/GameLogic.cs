/*
 * Runs the player's game: Start picks a hidden odd ball from 1 to 12 and whether it is heavy,
 * Scale answers each weighing and records it, and SetResult takes the final guess. A correct guess
 * after exactly three weighings goes to SolutionValidator, which replays the recorded weighings.
 * If those weighings alone single out one ball, a star count kept in the application properties
 * under "starsCount" grows by one.
 */
using Balls.Extensions;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Balls.Behavior
{
	public class WeighingResult
	{
		public List<int> LeftBalls { get; set; }
		public List<int> RightBalls { get; set; }
		public ScaleResult Result { get; set; }
	}

	public class GameLogic
	{
		public List<WeighingResult> WeighingResults { get; } = new List<WeighingResult>();

		public int DesiredBall { get; private set; }

		public bool IsDesiredBallHeavy { get; private set; }

		/// <summary>
		/// Zero means no answer yet, since balls are numbered 1 to 12.
		/// </summary>
		public int UserAnswer { get; private set; }

		public int Count => WeighingResults.Count;

		public int Stars { get; private set; }

		bool _isValidSolution;

		public event EventHandler<int> AnswerGiven;

		public GameLogic()
		{
			Start();
		}

		public void Start()
		{
			UserAnswer = 0;
			_isValidSolution = false;

			var ran = new Random();
			// Next's upper bound is exclusive, so this yields 1 to 12.
			DesiredBall = ran.Next(1, 13);
			IsDesiredBallHeavy = ran.NextBoolean();
			WeighingResults.Clear();
			Stars = ReadUserStars();
		}

		internal ScaleResult Scale(List<int> left, List<int> right)
		{
			var res = ScaleResult.Equal;

			// Pans holding different numbers of balls tip to the fuller side whatever the odd ball
			// is; for example, three against two reads LeftIsHeavier.
			if (left.Count != right.Count)
			{
				res = left.Count > right.Count ? ScaleResult.LeftIsHeavier : ScaleResult.RightIsHeavier;
			}
			else
			{
				// Equal counts balance unless the odd ball is on a pan. A heavy odd ball on the
				// left, or a light one on the right, tips the scale left.
				if (left.Contains(DesiredBall))
				{
					res = IsDesiredBallHeavy ? ScaleResult.LeftIsHeavier : ScaleResult.RightIsHeavier;
				}
				if (right.Contains(DesiredBall))
				{
					res = IsDesiredBallHeavy ? ScaleResult.RightIsHeavier : ScaleResult.LeftIsHeavier;
				}
			}

			// The caller's lists are stored by reference, so a record follows any later change to
			// them.
			WeighingResults.Add(new WeighingResult { LeftBalls = left, RightBalls = right, Result = res});

			return res;
		}

		internal void SetResult(int number)
		{
			UserAnswer = number;
			UpdateUserStars();
			AnswerGiven?.Invoke(this, number);
		}

		private void UpdateUserStars()
		{
			// Stars change only for a correct answer after exactly three weighings. The count is
			// read back from the properties, so it becomes the saved total plus one.
			if(UserAnswer != DesiredBall || WeighingResults.Count != 3)
			{
				return;
			}

			var validator = new SolutionValidator();
			_isValidSolution = validator.Validate(WeighingResults);
			if (_isValidSolution)
			{
				Stars = IncrementStarsCount();
			}
		}

		internal string GetDescription()
		{
			if (UserAnswer != 0)
			{
				return "Game Over";
			}

			if (WeighingResults.Count == 0)
			{
				return "Drop balls into the scale pans and press Compare.";
			}
			else if (WeighingResults.Count == 1)
			{
				return "You have 2 attempts left.";
			}
			else if(WeighingResults.Count == 2)
			{
				return "You have 1 attempt left.";
			}
			else if (WeighingResults.Count == 3)
			{
				return "Give your answer.";
			}
			else
			{
				return "Game Over";
			}
		}

		internal string GetAnswerDescription()
		{
			if(UserAnswer != DesiredBall)
			{
				var heavy = IsDesiredBallHeavy ? "heavy" : "light";
				return $"You are wrong. That is ball number {DesiredBall} and it is {heavy}";
			}
			else
			{
				if (_isValidSolution)
				{
					// Counts of 1 and 2 report progress, 3 gets the top message, and any other
					// count falls back to a plain confirmation.
					if (Stars > 3 || Stars < 1)
					{
						return "It's correct!";
					}
					else if (Stars == 3)
					{
						return $"Congratulations! You have solved one of the most complicated logical puzzles. You can be proud of your IQ!";
					}
					else
					{
						return $"Congratulations! You have {Stars} of 3 stars. Keep playing to get all stars.";
					}
				}
				else
				{
					return $"It's correct, but it looks like you guessed but not solved the puzzle.";
				}
			}
		}

		private int IncrementStarsCount()
		{
			var count = 0;

			// A missing key counts as zero, and the stored value is cast to int.
			if (Application.Current.Properties.ContainsKey("starsCount"))
			{
				count = (int)Application.Current.Properties["starsCount"];
			}

			count++;
			Application.Current.Properties["starsCount"] = count;

			return count;
		}

		private int ReadUserStars()
		{
			var count = 0;

			if (Application.Current.Properties.ContainsKey("starsCount"))
			{
				count = (int)Application.Current.Properties["starsCount"];
			}

			return count;
		}
	}

	/// <summary>
	/// Replays the recorded weighings and succeeds only when eleven balls are proven normal and
	/// none is untested. Each ball is always in exactly one of the four sets, so the twelfth ball
	/// is then a heavier or lighter suspect.
	/// </summary>
	public class SolutionValidator
	{
		readonly BallList _unknownList = new BallList();
		readonly BallList _heavierList = new BallList();
		readonly BallList _lighterList = new BallList();
		readonly BallList _etalonList = new BallList();

		public SolutionValidator()
		{
			_unknownList.AddRange(1, 12);
		}

		internal bool Validate(List<WeighingResult> weighingResults)
		{
			foreach (var item in weighingResults)
			{
				ValidateWeighing(item);
			}

			return _etalonList.Count == 11 && _unknownList.Count == 0;
		}

		private void ValidateWeighing(WeighingResult item)
		{
			// Pans with different counts tip to the fuller one whatever the odd ball is, so such a
			// weighing proves nothing.
			if (item.LeftBalls.Count != item.RightBalls.Count)
			{
				return;
			}

			if (item.Result == ScaleResult.Equal)
			{
				foreach (var ball in item.LeftBalls)
				{
					SetAsEtalon(ball);
				}
				foreach (var ball in item.RightBalls)
				{
					SetAsEtalon(ball);
				}
			}
			else if (item.Result == ScaleResult.LeftIsHeavier)
			{
				foreach (var ball in item.LeftBalls)
				{
					SetAsHeavier(ball);
				}
				foreach (var ball in item.RightBalls)
				{
					SetAsLighter(ball);
				}
				foreach (var ball in GetAllOthers(item.LeftBalls, item.RightBalls))
				{
					SetAsEtalon(ball);
				}
			}
			else if (item.Result == ScaleResult.RightIsHeavier)
			{
				foreach (var ball in item.RightBalls)
				{
					SetAsHeavier(ball);
				}
				foreach (var ball in item.LeftBalls)
				{
					SetAsLighter(ball);
				}
				foreach (var ball in GetAllOthers(item.LeftBalls, item.RightBalls))
				{
					SetAsEtalon(ball);
				}
			}
		}

		private BallList GetAllOthers(List<int> leftBalls, List<int> rightBalls)
		{
			var result = new BallList();

			for (int i = 1; i <= 12; i++)
			{
				if(!leftBalls.Contains(i) && !rightBalls.Contains(i))
				{
					result.Add(i);
				}
			}

			return result;
		}

		void SetAsHeavier(int ball)
		{
			// A ball already proven normal stays normal. A lighter suspect that now sits on the
			// heavier side can be neither, so it becomes normal.
			if (_etalonList.Contains(ball))
			{
				return;
			}
			else if (_lighterList.Contains(ball)) 
			{
				SetAsEtalon(ball);
			}
			else
			{
				_unknownList.Remove(ball);
				_heavierList.Add(ball);
			}
		}

		void SetAsLighter(int ball)
		{
			if (_etalonList.Contains(ball))
			{
				return;
			}
			else if (_heavierList.Contains(ball)) 
			{
				SetAsEtalon(ball);
			}
			else
			{
				_unknownList.Remove(ball);
				_lighterList.Add(ball);
			}
		}

		/// <summary>
		/// Moves a ball into the normal set and out of every other set, which keeps each ball in
		/// exactly one set.
		/// </summary>
		void SetAsEtalon(int ball)
		{
			_etalonList.Add(ball);
			_unknownList.Remove(ball);
			_heavierList.Remove(ball);
			_lighterList.Remove(ball);
		}
	}
}
