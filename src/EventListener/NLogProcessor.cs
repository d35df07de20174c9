/*
 * An OpenTelemetry processor that runs as each activity ends: it serializes the activity's
 * NLogActivity snapshot to single-line JSON and writes it at Trace level through an NLog logger
 * carrying a fileName property.
 */
using Newtonsoft.Json;
using NLog;
using OpenTelemetry;
using System.Diagnostics;

namespace CyneRex.Diagnostic.Tracing
{
    internal class NLogProcessor : BaseProcessor<Activity>
    {
        readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public NLogProcessor(string name) 
        {
            _logger.SetProperty("fileName", name);
        }

        public override void OnEnd(Activity data)
        {
            _logger.Trace(JsonConvert.SerializeObject(NLogActivity.FromActivity(data), Formatting.None));
        }
    }
}
