using System;
using System.Linq;
using System.Reflection;

namespace NLog
{
    /// <summary>
    /// Extension helpers that check whether a handler is already attached to an event, so a caller
    /// can avoid subscribing it twice.
    /// </summary>
    public static class EventExtender
    {
        /// <summary>
        /// Covers public and private, instance and static fields, because a field-like event keeps
        /// its delegate in a private field with the event's name.
        /// </summary>
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Matches by delegate equality (same target and method), so a fresh delegate built from
        /// the same method still counts as subscribed.
        /// </summary>
        public static bool IsSubscribed(this Delegate @event, Delegate eventHandler) => @event.GetInvocationList().Contains(eventHandler);

        /// <summary>
        /// Check if the delegate was previously subscribed to the event.
        /// </summary>
        /// <typeparam name="T">Type of event owner</typeparam>
        /// <param name="eventOwner">The owner of the event</param>
        /// <param name="eventName">The of the event</param>
        /// <param name="eventHandler">The delegate with eventHandler's method to find</param>
        /// <returns>Status of event and delegate</returns>
        public static bool IsSubscribed<T>(this T eventOwner, string eventName, Delegate eventHandler)
        {
            // A null owner searches the declared type T and reads a static field; otherwise the
            // runtime type is searched.
            var internalEvent = (eventOwner == null ? typeof(T) : eventOwner.GetType()).GetField(eventName, Flags);
            if (internalEvent == null) throw new ArgumentException("Invalid event name", eventName);
            // An event with no subscribers holds null, which the return below treats as not
            // subscribed.
            var @event = (Delegate)internalEvent.GetValue(eventOwner);

            return @event != null && @event.IsSubscribed(eventHandler);
        }
    }
}
