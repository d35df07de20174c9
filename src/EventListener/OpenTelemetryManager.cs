/*
 * Builds a tracer provider for one activity source. resourceName is used both as the service
 * resource and as the NLogProcessor's fileName, and a Jaeger exporter is added only when useJaeger
 * is true. The caller keeps the returned provider and disposes it to shut tracing down.
 */
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using System;

namespace CyneRex.Diagnostic.Tracing
{
    public static class OpenTelemetryManager
    {
        public static IDisposable CreateTraceProvider(string resourceName,
            string source,
            bool useJaeger)
        {
            var builder = Sdk.CreateTracerProviderBuilder()
                                .SetResourceBuilder(ResourceBuilder.CreateDefault()
                                    .AddService(resourceName))
                                .AddSource(source)
                                .AddProcessor(new NLogProcessor(resourceName));

            if (useJaeger)
            {
                builder.AddJaegerExporter();
            }

            return builder.Build();
        }
    }
}
