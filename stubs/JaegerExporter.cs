// Stand-in for OpenTelemetry.Exporter.Jaeger, which no registry here serves: it hands spans on
// to the OTLP exporter, which a Jaeger collector takes (set OTEL_EXPORTER_OTLP_ENDPOINT and _PROTOCOL).
namespace OpenTelemetry.Trace
{
    public static class JaegerExporterExtensions
    {
        public static TracerProviderBuilder AddJaegerExporter(this TracerProviderBuilder builder) =>
            builder.AddOtlpExporter();
    }
}
