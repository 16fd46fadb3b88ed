/*
 * Scales the object's local scale between from and to, both one by default, snapping to from on
 * enable and reset.
 */
using DG.Tweening;
using UnityEngine;
namespace Tween
{
    public class TweenScale : TweenBase, ITween
    {
        /// <summary>
        /// 起始大小
        /// </summary>
        public Vector3 from = Vector3.one;
        /// <summary>
        /// 结束大小
        /// </summary>
        public Vector3 to = Vector3.one;

        protected override void OnEnable()
        {
            if (TriggerType == TriggerType.OnEnable)
            {
                // Every enable restarts the grow or shrink from the from size.
                transform.localScale = from;
            }
            base.OnEnable();
        }
        public override void OnReset()
        {
            base.OnReset();
            transform.localScale = from;
        }
        protected override Tweener PlayTween(bool isForward)
        {
            if (_tweener != null)
            {
                // The previous tween is killed without completing, so the new one starts from the
                // current scale.
                _tweener.Kill(false);
            }
            if (isForward)
            {
                _tweener = transform.DOScale(to, duration);
            }
            else
            {
                _tweener = transform.DOScale(from, duration);
            }
            return base.PlayTween(isForward);
        }
    }
}
