using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppsFlyerIntegration : MonoBehaviour
{
    private const string KEY = "YOUR_APPSFLYER_DEV_KEY";
    private const string PACKAGE_NAME = "com.telletro.DinoPeople";

    void Start()
    {
        //Set Your Key and App Id
        AppsFlyer.setAppsFlyerKey(KEY);
        AppsFlyer.setAppID(PACKAGE_NAME);
        // The second argument is the name of the GameObject that receives the tracker callbacks.
        AppsFlyer.init(KEY, "AppsFlyerTrackerCallbacks");

        // Purchaser and AdManager must already be reachable through Instance when this Start runs.
        Purchaser.Instance.onPurchase += TrackIAP;
        AdManager.Instance.onShowVideoSuccess += AdWatched;
    }

    public static void TrackIAP(PurchaseEventArgs args)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_content_id", args.purchasedProduct.definition.id);
        // Revenue is sent as the localized price in invariant text (a dot before the decimals,
        // whatever the device's culture), in the currency given under af_currency, and quantity is
        // always 1.
        eventValue.Add("af_revenue", args.purchasedProduct.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture));
        eventValue.Add("af_currency", args.purchasedProduct.metadata.isoCurrencyCode);
        eventValue.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent("af_purchase", eventValue);
    }

    public static void AdWatched(string adProviderName)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("ad_provider", adProviderName);
        AppsFlyer.trackRichEvent("ad_watched", eventValue);
    }

}
