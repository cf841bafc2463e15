/*
 * Provides a global event bus keyed by name. Listeners register per name through StartListening,
 * and TriggerEvent invokes every listener of that name with one EventData. Instance creates the
 * single manager lazily and, at the same time, allocates a ring of ten reusable EventData objects
 * that GetEventData hands out in turn. StopListening does nothing until some other call has
 * created the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventData
{
    public Human human;
    public GamePlayer gamePlayer;
    public Transform transform;
    public int intData;
    public Vector3 vector3Data;
    public string stringData;
    public float floatData;
}

public class EventDataConstruct : UnityEvent<EventData>{}

public class EventManager{

    private Dictionary<string, UnityEvent<EventData>> eventDictionary;

    private static EventManager eventManager;
    private static EventData[] eventData;
    /// <summary>
    /// Size of the ring: an object returned by GetEventData is overwritten by the tenth call after
    /// it, so listeners should not keep it.
    /// </summary>
    private static int maxFields = 10;
    private static int counter;

    public EventManager()
    {
        if (eventDictionary == null)
            eventDictionary = new Dictionary<string, UnityEvent<EventData>>();
    }

    public EventData GetEventData(GamePlayer gamePlayer=null, int intData=0, Vector3 vector3Data=default(Vector3), Transform transform=null, string stringData="", float floatdata = 0.0f, Human humanData=null)
    {
        // The counter advances before writing, so the first call fills slot 1, and after slot 9 it
        // wraps because (9 + 1) % 10 = 0. Every field is rewritten, so no value carries over from
        // the slot's earlier use.
        counter = (counter + 1) % maxFields;
        eventData[counter].gamePlayer = gamePlayer;
        eventData[counter].transform = transform;
        eventData[counter].intData = intData;
        eventData[counter].stringData = stringData;
        eventData[counter].vector3Data = vector3Data;
        eventData[counter].floatData = floatdata;
        eventData[counter].human = humanData;

        return eventData[counter];
    }

    public static EventManager Instance
    {
        get
        {
            if (eventManager == null)
            {
                eventManager = new EventManager();
                // The ring is allocated only here, together with the first instance, so
                // GetEventData needs Instance to have been read at least once.
                eventData = new EventData[maxFields];
                for (int i=0;i< maxFields;i++)
                    eventData[i] = new EventData();
            }
            return eventManager;
        }
    }

    public static void StartListening(string eventName, UnityAction<EventData> listener)
    {
        UnityEvent<EventData> thisEvent = null;
        // The first registration under a name creates that name's event object. Later
        // registrations for the same name add to it.
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
             thisEvent = new EventDataConstruct(); 
            thisEvent.AddListener(listener);
            Instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction<EventData> listener)
    {
        // Checks the static field rather than Instance, so that unregistering never creates the
        // manager.
        if (eventManager == null) return;
        UnityEvent<EventData> thisEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName, EventData eventData)
    {
        UnityEvent<EventData> thisEvent = null;
        // Names with no registered listeners are ignored. The data is passed on exactly as given,
        // including null.
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke(eventData);
        }
    }

}
