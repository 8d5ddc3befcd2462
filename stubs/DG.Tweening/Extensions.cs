// Stand-in for DOTween's extension methods that the game calls: the Transform shortcut tweens
// (ShortcutExtensions: DOMove, DOLocalMoveX, DOLocalMoveY) and the tween settings
// (TweenSettingsExtensions: OnComplete, SetDelay). See Tween.cs for how the tweens run.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => target.position, v => target.position = v, start => endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v, start => new Vector3(endValue, start.y, start.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v, start => new Vector3(start.x, endValue, start.z));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }
    }
}
