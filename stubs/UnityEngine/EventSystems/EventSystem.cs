// Stand-in for Unity's UIBehaviour, EventSystem and BaseEventData (UnityEngine.EventSystems). There is no
// pointer or raycasting here: IsPointerOverGameObject always answers false.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        static EventSystem() { EngineLoop.Resetting += () => current = null; }

        internal override void OnEngineEnable() { current = this; base.OnEngineEnable(); }
        internal override void OnEngineDisable() { base.OnEngineDisable(); if (current == this) current = null; }

        public bool IsPointerOverGameObject() { return false; }
    }
}
