// Stand-in for DOTween (DG.Tweening): controlling a tween once made (play, jump, kill) and reading its clock.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active)
                t.isPlaying = true;
            return t;
        }

        // Jumps to the given time (past any delay); the tween stays paused there unless andPlay.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (!t.active)
                return;
            t.elapsedDelay = t.delay;
            t.GotoPosition(to);
            if (t.active)
                t.isPlaying = andPlay;
        }

        // complete: jumps to the end first, so the end values are set and OnComplete is called.
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t.active ? t.duration : 0f;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return t.active ? t.position : 0f;
        }
    }
}
