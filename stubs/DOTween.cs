// Stand-in for DOTween (DG.Tweening, cannot be had here): the tweens that src/ plays.
// With no frame clock, a tween sets its end value at once.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween { }

    public class Sequence : Tween
    {
        public Sequence Append(Tween tween) => this;
        public Sequence Join(Tween tween) => this;
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Image target, Color endValue, float duration)
        {
            target.color = endValue;
            return new Tween();
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            target.localScale = new Vector3(endValue, endValue, endValue);
            return new Tween();
        }
    }
}
