/*
 * Animates the color of the UI Graphic on the same object between from and to, using the playback
 * and loop settings of TweenBase. The Graphic is looked up once and cached.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Tween
{
    public class TweenColor : TweenBase, ITween
    {
        private Graphic graphic;
        public Color from = Color.white;
        public Color to = Color.white;

        protected override void OnEnable()
        {
            if (TriggerType == TriggerType.OnEnable)
            {
                // Snapping to from before the base plays forward makes every enable replay the
                // full from-to fade.
                Graphic.color = from;
            }
            base.OnEnable();
        }

        private Graphic Graphic
        {
            get
            {
                if (graphic == null)
                {
                    graphic = transform.GetComponent<Graphic>();
                }
                return graphic;
            }
        }
        public override void OnReset()
        {
            base.OnReset();
            Graphic.color = from;
        }
        protected override void Play(bool isForward, System.Action onComplete = null)
        {
            // Without a Graphic nothing plays, and the completion action is neither stored nor
            // called.
            if (Graphic == null)
            {
                return;
            }
            base.Play(isForward, onComplete);
        }
        protected override Tweener PlayTween(bool isForward)
        {
            if (_tweener != null)
            {
                // Killing without completing drops the old tween without running its OnComplete,
                // and the new tween starts from the current color.
                _tweener.Kill(false);
            }

            if (isForward)
            {
                _tweener = Graphic.DOColor(to, duration);
            }
            else
            {
                _tweener = Graphic.DOColor(from, duration);
            }
            return base.PlayTween(isForward);
        }
    }
}
