// Stand-in for DOTween (DG.Tweening.RotateMode): how a rotation tween turns (Fast: the shortest way).
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
