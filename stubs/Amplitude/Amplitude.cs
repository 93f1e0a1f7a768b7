// Stands in for the Amplitude analytics SDK: each event and user property is written to the console.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class Amplitude
{
    static readonly Amplitude instance = new Amplitude();

    static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Converters = { new StringEnumConverter() }
    };

    public static Amplitude Instance => instance;

    static string Json(object value)
    {
        try
        {
            return JsonConvert.SerializeObject(value, Settings);
        }
        catch (Exception)
        {
            return value is IDictionary<string, object> d ? "{" + string.Join(", ", d) + "}" : Convert.ToString(value);
        }
    }

    /// <summary>
    /// Nothing is queued or uploaded here, whereas the Amplitude SDK stores events and sends them
    /// to its servers.
    /// </summary>
    public void logEvent(string eventName)
    {
        Console.WriteLine("[Amplitude] event " + eventName);
    }

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        Console.WriteLine("[Amplitude] event " + eventName + " " + Json(eventProperties));
    }

    public void setUserProperty(string property, bool value) { WriteUserProperty(property, value); }
    public void setUserProperty(string property, string value) { WriteUserProperty(property, value); }
    public void setUserProperty(string property, int value) { WriteUserProperty(property, value); }
    public void setUserProperty(string property, long value) { WriteUserProperty(property, value); }
    public void setUserProperty(string property, float value) { WriteUserProperty(property, value); }
    public void setUserProperty(string property, double value) { WriteUserProperty(property, value); }

    void WriteUserProperty(string property, object value)
    {
        Console.WriteLine("[Amplitude] user property " + property + " = " + Json(value));
    }

    public void setUserProperties(IDictionary<string, object> properties)
    {
        Console.WriteLine("[Amplitude] user properties " + Json(properties));
    }
}
