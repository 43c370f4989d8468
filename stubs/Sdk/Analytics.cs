// Stand-ins for the Google Analytics v4 plugin and the AppsFlyer SDK (outside analytics
// services, not rebuilt): each hit prints one line with its fields.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventHitBuilder
{
    internal readonly List<string> fields = new List<string>();
    EventHitBuilder Add(string field, object value) { fields.Add(field + "=" + value); return this; }
    public EventHitBuilder SetEventCategory(string value) { return Add("category", value); }
    public EventHitBuilder SetEventAction(string value) { return Add("action", value); }
    public EventHitBuilder SetEventLabel(string value) { return Add("label", value); }
    public EventHitBuilder SetEventValue(long value) { return Add("value", value); }
    public EventHitBuilder SetCustomMetric(int index, string value) { return Add("metric" + index, value); }
}

public class ItemHitBuilder
{
    internal readonly List<string> fields = new List<string>();
    ItemHitBuilder Add(string field, object value) { fields.Add(field + "=" + value); return this; }
    public ItemHitBuilder SetTransactionID(string value) { return Add("transaction", value); }
    public ItemHitBuilder SetName(string value) { return Add("name", value); }
    public ItemHitBuilder SetSKU(string value) { return Add("sku", value); }
    public ItemHitBuilder SetCategory(string value) { return Add("category", value); }
    public ItemHitBuilder SetPrice(double value) { return Add("price", value); }
    public ItemHitBuilder SetQuantity(long value) { return Add("quantity", value); }
    public ItemHitBuilder SetCurrencyCode(string value) { return Add("currency", value); }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder) { Engine.Log("Analytics event " + string.Join(", ", builder.fields)); }
    public void LogItem(ItemHitBuilder builder) { Engine.Log("Analytics item " + string.Join(", ", builder.fields)); }
    /// <summary>
    /// Sends nothing, since each hit was already printed when it was logged and no queue is kept.
    /// </summary>
    public void DispatchHits() { }
}

public static class AppsFlyer
{
    /// <summary>
    /// The dev key, app ID and debug flag are all dropped, and launches and rich events print
    /// whether or not these were called.
    /// </summary>
    public static void init(string devKey) { }
    public static void setAppID(string appId) { }
    public static void setIsDebug(bool debug) { }
    public static void trackAppLaunch() { Engine.Log("AppsFlyer launch"); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Engine.Log("AppsFlyer " + eventName + " " + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)));
    }
}
