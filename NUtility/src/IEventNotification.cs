/*
 * Contract for receiving a named event with an arbitrary object argument.
 */
using System;

namespace NUtility {
    public interface IEventNotification {
        void Notify(String eventName, Object eventArg);
    }
}
