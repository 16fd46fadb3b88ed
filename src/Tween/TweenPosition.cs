/*
 * Moves the object between from and to, in world space when isWorld is set and in local space
 * otherwise. The same choice applies to the snap on enable, to the reset and to the tween itself.
 */
using DG.Tweening;
using UnityEngine;

namespace Tween
{
    public class TweenPosition : TweenBase, ITween
    {
        /// <summary>
        /// 起始位置
        /// </summary>
        public Vector3 from;
        /// <summary>
        /// 结束位置
        /// </summary>
        public Vector3 to;
        /// <summary>
        /// 是否世界坐标
        /// </summary>
        public bool isWorld;
        protected override void OnEnable()
        {
            if (TriggerType == TriggerType.OnEnable)
            {
                // On each enable the position jumps to from, so the forward move always starts
                // there.
                if (isWorld)
                {
                    transform.position = from;
                }
                else
                {
                    transform.localPosition = from;
                }
            }
            base.OnEnable();
        }
        public override void OnReset()
        {
            base.OnReset();
            if (isWorld)
            {
                transform.position = from;
            }
            else
            {
                transform.localPosition = from;
            }
        }
        protected override Tweener PlayTween(bool isForward)
        {
            if (_tweener != null)
            {
                // The old tween is killed without completing, so its callback does not run; a
                // backwards play then moves from wherever the object is now to from.
                _tweener.Kill(false);
            }
            if (isWorld)
            {
                if (isForward)
                {
                    _tweener = transform.DOMove(to, duration);
                }
                else
                {
                    _tweener = transform.DOMove(from, duration);
                }
            }
            else
            {
                if (isForward)
                {
                    _tweener = transform.DOLocalMove(to, duration);
                }
                else
                {
                    _tweener = transform.DOLocalMove(from, duration);
                }
            }
            return base.PlayTween(isForward);
        }
    }
}
