/*
 * Options for a disabled target before playback: do nothing, enable it and then play, or ignore
 * its state.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
