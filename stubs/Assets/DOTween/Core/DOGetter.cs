// Stand-in for DOTween's DG.Tweening.Core.DOGetter: reads the value that a tween changes.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
