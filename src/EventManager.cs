/*
 * Connects senders and listeners by event name through two dictionaries, one of parameterless
 * UnityEvents and one of events carrying an Int32. The static instance property finds the
 * EventManager in the scene on first use and creates its dictionaries, and every static method
 * goes through it. StartListening adds a listener, creating the event on first use, StopListening
 * removes one, and TriggerEvent invokes all listeners of a name. The same name in the two overload
 * families refers to two separate events. Triggering a name with no listeners does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Gives the one-argument generic event a concrete type that the second dictionary can store.
/// </summary>
public class OneArgUnityEvent : UnityEvent<Int32> { }

public class EventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;
    private Dictionary<string, OneArgUnityEvent> OneArgUnityEventDictionary;
    /// <summary>
    /// Cached after the first scene search, so later calls skip FindObjectOfType.
    /// </summary>
    static EventManager eventManager;

    public static EventManager instance
    {
        get
        {
            if (!eventManager)
            {
                // If no active EventManager exists, an error is logged and null is returned to the
                // static methods.
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be one active EventManger script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    void Init()
    {
        // Only missing dictionaries are created, so a repeated Init keeps the listeners already
        // registered.
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
        if (OneArgUnityEventDictionary == null)
        {
            OneArgUnityEventDictionary = new Dictionary<string, OneArgUnityEvent>();
        }
    }
    

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }
    public static void StopListening(string eventName, UnityAction listener)
    {
        // The cached field is checked instead of instance, so stopping after the manager is gone
        // returns early without searching the scene or logging the error.
        if (eventManager == null)
            return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }

    public static void StartListening(string eventName, UnityAction<Int32> listener)
    {
        OneArgUnityEvent thisEvent = null;
        if (instance.OneArgUnityEventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new OneArgUnityEvent();
            thisEvent.AddListener(listener);
            instance.OneArgUnityEventDictionary.Add(eventName, thisEvent);
        }
    }
    public static void StopListening(string eventName, UnityAction<Int32> listener)
    {
        // Same early return as the parameterless StopListening.
        if (eventManager == null)
            return;
        OneArgUnityEvent thisEvent = null;
        if (instance.OneArgUnityEventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName, Int32 value)
    {
        OneArgUnityEvent thisEvent = null;
        if (instance.OneArgUnityEventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // The one value is passed to every listener registered under this name.
            thisEvent.Invoke(value);
        }
    }
}
