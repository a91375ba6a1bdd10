/*
 * Playback direction values: Reverse is negative, Forward is positive, and Toggle is zero between
 * them.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
