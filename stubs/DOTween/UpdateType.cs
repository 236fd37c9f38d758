// Stand-in for DOTween (DG.Tweening.UpdateType): which loop a tween is updated in.
namespace DG.Tweening
{
    public enum UpdateType
    {
        Normal
    }
}
