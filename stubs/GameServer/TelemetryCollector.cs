// Stand-in for the telemetry backend the game posts to beside the game server: the director
// service (names the user, tracking and s2s hosts), the user service (hands out a device id and an
// anonymous user id), the tracking service (takes batches of events) and the s2s service (posting
// rules: none disabled; takes batches of ad events). All answer under the path /telemetry of the
// game server stand-in; each batch received is logged on the console and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

public static class TelemetryCollector
{
    public const string PathPrefix = "/telemetry";

    private static readonly List<JsonObject> _batches = new List<JsonObject>();

    /// <summary>
    /// The batches received so far, oldest first (each the posted JSON body, events under "events",
    /// or "adEvents" for the s2s service).
    /// </summary>
    public static JsonObject[] Batches
    {
        get { lock (_batches) { return _batches.ToArray(); } }
    }

    /// <summary>
    /// Answers a request under /telemetry and returns true; returns false for any other path.
    /// </summary>
    public static bool TryHandle(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath;
        if (!path.StartsWith(PathPrefix + "/", StringComparison.Ordinal))
        {
            return false;
        }
        string route = path.Substring(PathPrefix.Length);
        string self = ctx.Request.Url.GetLeftPart(UriPartial.Authority) + PathPrefix;

        JsonObject answer;
        if (route == "/director/api/core/getDirectionBySellId")
        {
            answer = new JsonObject
            {
                ["resultCode"] = 0,
                ["hwId"] = 1,
                ["serverData"] = new JsonArray(
                    new JsonObject { ["key"] = "synergy.user", ["value"] = self },
                    new JsonObject { ["key"] = "synergy.tracking", ["value"] = self },
                    new JsonObject { ["key"] = "synergy.s2s", ["value"] = self }),
            };
        }
        else if (route == "/user/api/android/getDeviceID")
        {
            answer = new JsonObject { ["resultCode"] = 0, ["deviceId"] = "local-device" };
        }
        else if (route == "/user/api/android/getAnonUid")
        {
            answer = new JsonObject { ["resultCode"] = 0, ["uid"] = 1 };
        }
        else if (route == "/s2s/api/core/getEventPostingRules")
        {
            answer = new JsonObject { ["resultCode"] = 0, ["adEventsDisabled"] = 0, ["disabledAdEvents"] = new JsonArray() };
        }
        else if ((route == "/tracking/api/core/logEvent" || route == "/s2s/api/core/postEvents") && ctx.Request.HttpMethod == "POST")
        {
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JsonObject batch;
            try
            {
                batch = JsonNode.Parse(body) as JsonObject;
            }
            catch (System.Text.Json.JsonException)
            {
                batch = null;
            }
            if (batch == null)
            {
                Reply(ctx, 400, new JsonObject { ["resultCode"] = -1 });
                return true;
            }
            lock (_batches)
            {
                _batches.Add(batch);
            }
            JsonArray events = (batch["events"] ?? batch["adEvents"]) as JsonArray;
            StringBuilder types = new StringBuilder();
            if (events != null)
            {
                foreach (JsonNode e in events)
                {
                    types.Append(' ').Append(e?["eventType"]);
                }
            }
            Console.WriteLine("telemetry: batch of " + (events == null ? 0 : events.Count) + " event(s), types:" + types);
            answer = new JsonObject { ["resultCode"] = 0 };
        }
        else
        {
            Reply(ctx, 404, new JsonObject { ["resultCode"] = -1 });
            return true;
        }
        Reply(ctx, 200, answer);
        return true;
    }

    private static void Reply(HttpListenerContext ctx, int status, JsonObject body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.OutputStream.Close();
    }
}
