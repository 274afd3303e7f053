/*
 * Three outcomes of comparing two sides: equal, left heavier, right heavier.
 */
namespace Balls.Behavior
{
	public enum ScaleResult
	{
		Equal,
		LeftIsHeavier,
		RightIsHeavier
	}
}
