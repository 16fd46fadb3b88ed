/*
 * Base component for DOTween animations configured in the Inspector. A subclass's PlayTween builds
 * the tweener toward "to" when playing forward or toward "from" when playing backwards. It then
 * calls the base PlayTween, which applies loops, delay, ease or curve, speed basis and the
 * completion hook. Play stores the completion action and starts the tween. Enabling the object
 * plays forward when TriggerType is OnEnable, and disabling or destroying it kills the tween.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Tween
{
    public class TweenBase : MonoBehaviour
    {
        /// <summary>
        /// 执行时间
        /// </summary>
        public float duration = 1; //执行时间
        /// <summary>
        /// 延迟时间
        /// </summary>
        public float delay = 0;//延迟时间
        /// <summary>
        /// 执行样式
        /// </summary>
        public PlayStyle PlayStyle;//执行样式
        /// <summary>
        /// 触发条件
        /// </summary>
        public TriggerType TriggerType;//触发条件
        public int TriggerGroup;//触发条件标记组
        /// <summary>
        /// 是否使用自定义曲线
        /// </summary>
        public bool isUseAnimationCurve;//是否使用自定义曲线
        public Ease ease = Ease.Linear;
        public AnimationCurve AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        /// <summary>
        /// 速度恒定
        /// </summary>
        public bool isSpeedBased;//速度恒定
        protected Action onComplete;
        protected Tweener _tweener;
        protected virtual void Start() { }
        protected virtual void OnEnable()
        {
            if (TriggerType == TriggerType.OnEnable)
            {
                PlayForward();
            }
        }
        protected virtual void OnDisable()
        {
            OnStop();
        }
        public virtual void OnReset() { }
        public virtual void PlayForward(Action onComplete = null)
        {
            Play(true, onComplete);
        }
        public virtual void PlayBackwards(Action onComplete = null)
        {
            Play(false, onComplete);
        }
        protected virtual void Play(bool isForward, Action onComplete = null)
        {
            // Each play replaces the previous completion action, so only the latest caller is
            // notified.
            this.onComplete = onComplete;
            PlayTween(isForward).PlayForward();
        }
        protected virtual Tweener PlayTween(bool isForward)
        {
            GetData(out int loops, out LoopType loopType);
            // GetData maps PlayStyle: Loop gives -1 loops restarting, and PingPong gives -1 loops
            // going back and forth. Once and any other value give 0. DOTween treats -1 as endless,
            // so OnComplete never fires for Loop or PingPong.
            _tweener = _tweener.SetLoops(loops, loopType).SetDelay(delay);
            if (isUseAnimationCurve)
            {
                _tweener = _tweener.SetEase(AnimationCurve);
            }
            else
            {
                _tweener = _tweener.SetEase(ease);
            }
            // With isSpeedBased set, DOTween reads duration as units per second instead of
            // seconds.
            _tweener = _tweener.SetSpeedBased(isSpeedBased).OnComplete(OnComplete);
            return _tweener;
        }
        public bool IsPlaying
        {
            get
            {
                // No tween exists before the first play or after OnStop.
                if (_tweener == null)
                {
                    return false;
                }
                return _tweener.IsPlaying();
            }
        }
        public void OnPause()
        {
            if (_tweener != null)
            {
                _tweener.Pause();
            }
        }
        public void OnContinue()
        {
            if (_tweener != null)
            {
                _tweener.Play();
            }
        }
        public void OnStop()
        {
            if (_tweener != null)
            {
                // Kill discards the tween; clearing the field makes IsPlaying report false and
                // turns pause and continue into no-ops.
                _tweener.Kill();
            }
            _tweener = null;
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="loop">执行循环次数 -1 表示无限循环 0 表示一次</param>
        /// <param name="loopType"></param>
        protected void GetData(out int loop, out LoopType loopType)
        {
            switch (PlayStyle)
            {
                case PlayStyle.Loop:
                    loop = -1;
                    loopType = LoopType.Restart;
                    break;
                case PlayStyle.Once:
                    loop = 0;
                    loopType = LoopType.Restart;
                    break;
                case PlayStyle.PingPong:
                    loop = -1;
                    loopType = LoopType.Yoyo;
                    break;
                default:
                    loop = 0;
                    loopType = LoopType.Restart;
                    break;
            }
        }
        protected void OnComplete()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
        private void OnDestroy()
        {
            OnStop();
        }
    }
}
