/*
 * Holds a snapshot of an ActivityEvent in public fields so it serializes as plain data.
 * FromActivityEvent copies the event's tags into an array, and ToActivityEvent builds a new
 * ActivityEvent from the stored fields.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace CyneRex.Diagnostic.Tracing
{
    public struct NLogActivityEvent
    {
        public string Name;
        public DateTimeOffset Timestamp;
        public IEnumerable<KeyValuePair<string, object>> Tags;

        public static NLogActivityEvent FromActivityEvent(ActivityEvent activityEvent) =>
           new()
           {
               Name = activityEvent.Name,
               Timestamp = activityEvent.Timestamp,
               Tags = activityEvent.Tags.ToArray()
           };

        public ActivityEvent ToActivityEvent() =>
            new ActivityEvent(Name, Timestamp, new ActivityTagsCollection(Tags));
    }
}
