/*
 * Rotates the object's local rotation between the Euler angles from and to, snapping to from on
 * enable and reset.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace Tween
{
    public class TweenRotation : TweenBase
    {
        /// <summary>
        /// 起始角度
        /// </summary>
        public Vector3 from;
        /// <summary>
        /// 结束角度
        /// </summary>
        public Vector3 to;

        protected override void OnEnable()
        {
            if (TriggerType == TriggerType.OnEnable)
            {
                transform.localRotation = Quaternion.Euler(from);
            }
            base.OnEnable();
        }
        public override void OnReset()
        {
            base.OnReset();
            transform.localRotation = Quaternion.Euler(from);
        }

        protected override Tweener PlayTween(bool isForward)
        {
            if (_tweener != null)
            {
                // Killing without completing keeps the replaced tween's completion callback from
                // running.
                _tweener.Kill(false);
            }
            if (isForward)
            {
                // DOTween's default rotate mode takes the shortest way, so going from 0 to 350
                // degrees on y turns by -10.
                _tweener = transform.DOLocalRotate(to, duration);
            }
            else
            {
                _tweener = transform.DOLocalRotate(from, duration);
            }
            return base.PlayTween(isForward);
        }
    }

}
