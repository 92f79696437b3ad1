// Stand-in for the AppsFlyer SDK's event names (the game's AppsFlyerPluginWrapper sends them nowhere).
public static class AFInAppEvents
{
    public const string PURCHASE = "af_purchase";
    public const string CONTENT_ID = "af_content_id";
    public const string CURRENCY = "af_currency";
    public const string REVENUE = "af_revenue";
}
