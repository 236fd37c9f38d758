// Stand-in for DOTween (DG.Tweening.Ease): the ease curves the game names (OutQuad is the default of a tweener).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InOutQuad,
        InExpo,
        OutExpo,
        InOutExpo,
        OutBack,
        InOutBack,
        InOutBounce
    }
}
