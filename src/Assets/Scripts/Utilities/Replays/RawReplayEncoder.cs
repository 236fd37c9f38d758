/*
 * Declares the memberless RawReplayEncoder class for replay code.
 */
namespace Assets.Scripts.Utilities.Replays
{
	public class RawReplayEncoder
	{
	}
}
