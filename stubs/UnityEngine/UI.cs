// Stand-in for Unity's UI (UnityEngine.UI Text, Image, Button) and UnityEngine.Events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        [SerializeField] float _fillAmount = 1;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>Pointer-click listeners, as an EventTrigger on the button: they hear locked clicks too.</summary>
        public UnityEvent onPointerClick = new UnityEvent();
        public bool interactable = true;
        public Image image => GetComponent<Image>();

        /// <summary>A click from the host.</summary>
        public void Click()
        {
            onPointerClick.Invoke();
            if (interactable) onClick.Invoke();
        }
    }
}
