// Stand-in for Unity's UI, events and event systems (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): plain records of graphics and buttons, listeners, and the pointer
// events the host sends on a click. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    /// <summary>
    /// Runs the callbacks of its entries for the pointer events it receives.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Unity's EventTrigger also has handlers for enter, exit, click and the other event types.
        /// This stub has only down and up, so other entries never run.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Unity's Selectable.image returns its target graphic as an Image. This stub looks up the
        /// Image component on the same object instead.
        /// </summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Clicks only while the button is active, enabled and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores clicks that are not from the left pointer button, and it
            // respects blocking canvas groups. This stub checks only these two flags.
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }
}
