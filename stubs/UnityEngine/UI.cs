// Stand-in for the Unity engine: the UI (UnityEngine.UI), EventSystem (UnityEngine.EventSystems), UnityEvent
// (UnityEngine.Events) and CanvasGroup, as plain holders that keep what they are told. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        // The one the host set, else the first live EventSystem.
        public static EventSystem current
        {
            get => _current ? _current : (_current = FindObjectOfType<EventSystem>());
            set => _current = value;
        }
        /// <summary>
        /// Never set in this stub, so it is always null; Unity reports the object the EventSystem
        /// has selected.
        /// </summary>
        public GameObject currentSelectedGameObject { get; }
    }
}

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        public Color color { get; set; } = Color.White;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : UIBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : UIBehaviour
    {
        public string text { get; set; } = "";
        /// <summary>
        /// Does nothing here; in Unity it focuses the field for typing.
        /// </summary>
        public void ActivateInputField() { }
    }

    public class Slider : UIBehaviour
    {
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour { }
}
