/*
 * Turns a finished System.Diagnostics Activity into a plain data object that Newtonsoft.Json can
 * serialize. FromActivity copies the activity's identifiers, timing, status, tags, baggage and
 * events, and converts each event through NLogActivityEvent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CyneRex.Diagnostic.Tracing
{
    public class NLogActivity
    {
        [JsonIgnore]
        public NLogActivity Parent { get; set; }

        /// <summary>
        /// Like Parent, this is left out of the JSON, so serialization does not follow tree links.
        /// SortedList keys children by DateTime and throws if a second child is added with an equal
        /// key.
        /// </summary>
        [JsonIgnore]
        public SortedList<DateTime, NLogActivity> Childs { get; } = new();

        public string Id { get; set; }
        public string ParentId { get; set; }
        public string RootId { get; set; }
        public string OperationName { get; set; }
        public string ActivitySourceName { get; set; }
        public TimeSpan Duration { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public ActivityStatusCode Status { get; set; }
        public ActivityKind Kind { get; set; }
        public IEnumerable<KeyValuePair<string, object>> Tags { get; set; }
        public IEnumerable<KeyValuePair<string, string>> Baggs { get; set; }
        public IEnumerable<NLogActivityEvent> Events { get; set; }

        /// <summary>
        /// Tags and baggage are copied into arrays when this runs. Events stays a deferred query
        /// over the activity's events and is only enumerated when the object is serialized.
        /// </summary>
        public static NLogActivity FromActivity(Activity activity) =>
            new()
            {
                Id = activity.Id,
                ParentId = activity.ParentId,
                RootId = activity.RootId,
                OperationName = activity.OperationName,
                ActivitySourceName = activity.Source.Name,
                Duration = activity.Duration,
                StartTimeUtc = activity.StartTimeUtc,
                Status = activity.Status,
                Kind = activity.Kind,
                Tags = activity.TagObjects.ToArray(),
                Baggs = activity.Baggage.ToArray(),
                Events = activity.Events.Select(NLogActivityEvent.FromActivityEvent)
            };
    }
}
