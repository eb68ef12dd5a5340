/*
 * A single shared bus keeps a list of listeners and passes each named event, with an optional
 * argument, to every listener in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace NUtility
{
    public class EventBus
    {
        private static EventBus singleton = new EventBus();

        private List<IEventNotification> listeners = new List<IEventNotification>();
        private EventBus() { }

        public static EventBus GetInstance()
        {
            return singleton;
        }

        public void AddListener(IEventNotification listener)
        {
            // Duplicates are kept, so a listener added twice is notified twice; RemoveListener
            // takes out one entry per call.
            listeners.Add(listener);
        }

        public void RemoveListener(IEventNotification listener)
        {
            listeners.Remove(listener);
        }


        public void Notify(string eventName, Object eventArg)
        {
            if (eventName == "ACTIVATE_PLUGIN")
            {
                Logger.Debug("ACTIVATE_PLUGIN: " + (string)eventArg);
            }

            // Iterating a copy lets a listener add or remove listeners while it is being notified;
            // such changes apply from the next Notify.
            List<IEventNotification> listenersToNotify = new List<IEventNotification>();
            listenersToNotify.AddRange(listeners);

            foreach (IEventNotification plugin in listenersToNotify)
            {
                plugin.Notify(eventName, eventArg);
            }
        }

        public void Notify(string eventName)
        {
            Notify(eventName, null);
        }

    }
}
