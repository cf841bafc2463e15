// Stand-in for Unity UI's Selectable, Button and InputField (UnityEngine.UI). onClick is a real UnityEvent
// (the host or a test calls onClick.Invoke()); select, deselect and submit only change the look, so plain.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Highlight on and off: visual only.
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // The pressed look: visual only (the callers run onClick themselves).
        public virtual void OnSubmit(BaseEventData eventData) { }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
