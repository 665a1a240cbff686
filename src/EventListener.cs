/*
 * A process-wide, string-keyed event bus. AddEventListener keeps one EventArg per event name and
 * combines further listeners into its delegate, while RemoveEventListener detaches a listener and
 * drops the entry once none remain. DispatchEvent invokes the delegate synchronously with an
 * optional sender, and ADManager uses it to deliver native and simulated ad results.
 */
using System;
using System.Collections.Generic;

public delegate void Event_CallBack(object sender);
public class EventArg : EventArgs
{
    public string ArgName;
    public Event_CallBack CallBack;
}
public class EventManager
{
    private List<EventArg> callbackList = new List<EventArg>();
    private static EventManager eventManager = new EventManager();
    private EventManager() { }
    public static EventManager GetInstance
    {
        get
        {
            return eventManager;
        }
    }
    public void AddEventListener(string eventName, Event_CallBack listener)
    {
        EventArg e = callbackList.Find(a => a.ArgName == eventName);
        if (e == null)
        {
            e = new EventArg();
            e.ArgName = eventName;
            e.CallBack = listener;
            callbackList.Add(e);
        }
        else
        {
            e.CallBack += listener;
        }
    }
    public void RemoveEventListener(string eventName, Event_CallBack listener)
    {
        EventArg e = callbackList.Find(a => a.ArgName == eventName);
        if (e != null)
        {
            e.CallBack -= listener;
            if (e.CallBack == null)
            {
                callbackList.Remove(e);
            }
        }
    }
    public void DispatchEvent(string eventName, object sender = null)
    {
        EventArg e = callbackList.Find(a => a.ArgName == eventName);
        if (e != null)
        {
            // Unknown names are ignored; the combined listeners run in the order they were added.
            e.CallBack(sender);
        }
    }
}
