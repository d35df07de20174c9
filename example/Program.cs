/*
 * Records an order span holding a payment span, writing them as log lines or, given a "jaeger"
 * argument, exporting them.
 */
using CyneRex.Diagnostic.Tracing;
using NLog;
using NLog.Config;
using NLog.Targets;
using System.Diagnostics;
using System.Linq;

LoggingConfiguration config = new();
// Lines carry the provider's first argument as fileName, so they go to example.log.
config.AddRuleForAllLevels(new FileTarget { FileName = "${event-properties:fileName}.log", Layout = "${message}" });
LogManager.Configuration = config;
ActivitySource source = new("Example");

using (OpenTelemetryManager.CreateTraceProvider("example", "Example", args.Contains("jaeger")))
using (var parent = source.StartActivity("order"))
{
    parent?.SetTag("customer", "ann");
    parent?.AddEvent(new("accepted"));
    using (source.StartActivity("payment"))
    {
    }
}
LogManager.Shutdown();
