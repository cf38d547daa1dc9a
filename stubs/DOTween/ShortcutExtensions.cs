// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens the game starts on materials, transforms and
// images. Each starts playing at once and reads its start value when it starts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return TweenRunner.Play(new Tweener(target, () => new Vector3(target.GetColor(property).a, 0, 0), v =>
            {
                Color c = target.GetColor(property);
                c.a = v.x;
                target.SetColor(property, c);
            }, new Vector3(endValue, 0, 0), duration));
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return TweenRunner.Play(new Tweener(target, () => new Vector3(target.GetFloat(property), 0, 0),
                                                v => target.SetFloat(property, v.x), new Vector3(endValue, 0, 0), duration));
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the tweened
        /// values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            return TweenRunner.Play(new Tweener(target, () => target.position, v => target.position = v, endValue, duration));
        }

        /// <summary>
        /// As in DOMove, snapping is ignored here.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping)
        {
            return TweenRunner.Play(new Tweener(target, () => new Vector3(target.position.y, 0, 0), v =>
            {
                Vector3 p = target.position;
                p.y = v.x;
                target.position = p;
            }, new Vector3(endValue, 0, 0), duration));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return TweenRunner.Play(new Tweener(target, () => new Vector3(target.fillAmount, 0, 0),
                                                v => target.fillAmount = v.x, new Vector3(endValue, 0, 0), duration));
        }
    }
}
