/*
 * Playback direction, with Reverse as -1, Toggle as 0 and Forward as 1.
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
