/*
 * Tests the trace provider three ways: logging of ended spans through NLog, OTLP export when the
 * Jaeger flag is set, and the round trip of activity events through the logged record. NLog
 * configuration and OTLP environment variables are set process-wide and left in place.
 */
using Newtonsoft.Json;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace CyneRex.Diagnostic.Tracing.Tests
{
    public class TracingTests
    {
        [Fact]
        public void ProviderWritesOneJsonLinePerEndedActivityOfItsSource()
        {
            // The fileName|message layout lets each line be split back into the provider's file
            // name and the JSON body.
            MemoryTarget target = new() { Layout = "${event-properties:fileName}|${message}" };
            LoggingConfiguration config = new();
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;
            ActivitySource source = new("Tests.Source");

            using (OpenTelemetryManager.CreateTraceProvider("tests", "Tests.Source", false))
            using (var parent = source.StartActivity("parent"))
            {
                parent.AddEvent(new("started"));
                source.StartActivity("child").Dispose();
                // Neither this other source nor the activity started after the provider is
                // disposed may add a line.
                new ActivitySource("Tests.Other").StartActivity("other")?.Dispose();
            }
            source.StartActivity("late")?.Dispose();

            // The child ends first, so Logs[1] is the parent; a count of 2 means one line per
            // ended activity of the source.
            Assert.Equal(2, target.Logs.Count);
            // The lookahead requires the JSON to contain no Childs or "Parent" member.
            Assert.Matches(@"^tests\|\{(?!.*(Childs|""Parent""))", target.Logs[1]);
            var span = JsonConvert.DeserializeObject<NLogActivity>(target.Logs[1].Substring("tests|".Length));
            Assert.Equal("parent", span.OperationName);
            Assert.Equal("started", span.Events.Single().Name);
        }

        [Fact]
        public async Task JaegerProviderDeliversSpansToTheOtlpEndpoint()
        {
            // Binding to port 0 lets the OS pick a free port, which is released again for the
            // HttpListener.
            TcpListener freePort = new(IPAddress.Loopback, 0);
            freePort.Start();
            var endpoint = $"http://127.0.0.1:{((IPEndPoint)freePort.LocalEndpoint).Port}";
            freePort.Stop();
            using HttpListener collector = new();
            collector.Prefixes.Add(endpoint + "/");
            collector.Start();
            // Handles only the first request, returning its path followed by its body; disposing
            // the response sends the reply.
            var received = collector.GetContextAsync().ContinueWith(task =>
            {
                using var response = task.Result.Response;
                return task.Result.Request.Url.AbsolutePath + new StreamReader(task.Result.Request.InputStream).ReadToEnd();
            });
            Environment.SetEnvironmentVariable("OTEL_EXPORTER_OTLP_ENDPOINT", endpoint);
            Environment.SetEnvironmentVariable("OTEL_EXPORTER_OTLP_PROTOCOL", "http/protobuf");

            using (OpenTelemetryManager.CreateTraceProvider("tests", "Tests.Jaeger", true))
            {
                new ActivitySource("Tests.Jaeger").StartActivity("exported").Dispose();
            }

            // The ten-second bound keeps the test from hanging if no export arrives.
            var request = await received.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.StartsWith("/v1/traces", request);
            Assert.Contains("exported", request);
        }

        [Fact]
        public void ActivityEventRoundTripsThroughTheRecord()
        {
            ActivityEvent original = new("saved", DateTimeOffset.UtcNow, new() { ["rows"] = 3 });

            var back = NLogActivityEvent.FromActivityEvent(original).ToActivityEvent();

            Assert.Equal(original.Name, back.Name);
            Assert.Equal(original.Timestamp, back.Timestamp);
            // Compares the tags as one ordered sequence of key/value pairs.
            Assert.Equal(new[] { new KeyValuePair<string, object>("rows", 3) }, back.Tags);
        }
    }
}
