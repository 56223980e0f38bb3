// Stand-in for the native bridge plug-in: ads, billing, game services and messages. Callbacks
// arrive on a later frame through the engine's loop, never inside the call that asked for them.
// The store answers unpaid; only a test's own call marks a product paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace LabCave
{
    public static class BillingManager
    {
        public const string ON_PRODUCT_PURCHASED = "ON_PRODUCT_PURCHASED";
        public const string ON_PRODUCT_CONSUMED = "ON_PRODUCT_CONSUMED";
        public const string ON_BILLING_SETUP_FINISHED = "ON_BILLING_SETUP_FINISHED";
        public const string ON_RETRIEVE_PRODUC_FINISHED = "ON_RETRIEVE_PRODUC_FINISHED";
        public const string BILLINGHELPERR_USER_CANCELLED = "BILLINGHELPERR_USER_CANCELLED";
        public const string BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
        public const string BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
        public const string BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
        public const string BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
        public const string BILLING_RESPONSE_RESULT_ERROR = "BILLING_RESPONSE_RESULT_ERROR";
        public const string BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";
    }

    public static class GameServicesManager
    {
        public const string GAME_CENTER_PLAYER_AUTHENTICATED = "GAME_CENTER_PLAYER_AUTHENTICATED";
    }

    public class ProductTemplate
    {
        readonly double _price;
        readonly string _currencyCode;
        internal bool paid;

        internal ProductTemplate(double price, string currencyCode) { _price = price; _currencyCode = currencyCode; }
        public double GetPrice() { return _price; }
        public string GetCurrencyCode() { return _currencyCode; }
    }

    public static class Bridge
    {
        /// <summary>Seconds of unscaled frames that an ad stays on screen.</summary>
        public const float AdSeconds = 2;

        public static Action<string, string> InterstitialAdDisplayListenerDelegate;
        public static Action<string, string> IncentivizedAdDisplayListenerDelegate;

        public static event Action<bool> OnBillingConnected;
        public static event Action<bool> OnRetrieveProductFinished;
        public static event Action<string, string, string, bool> OnTransactionComplete;
        public static event Action<bool, string, string> OnProductConsumed;
        public static event Action<bool> OnGameCenterAuth;
        public static event Action<bool, int> OnScoreLoaded;

        /// <summary>Calls that only register something with the native side, in order.</summary>
        public static readonly List<string> Calls = new List<string>();

        static readonly HashSet<string> _fetched = new HashSet<string>();
        static readonly Dictionary<string, ProductTemplate> _products = new Dictionary<string, ProductTemplate>();
        static readonly Dictionary<string, int> _bestScores = new Dictionary<string, int>();
        static readonly HashSet<string> _achievements = new HashSet<string>();
        static bool _signedIn, _failFetches, _incompleteVideos, _refuseSignIn;

        internal static void Reset()
        {
            InterstitialAdDisplayListenerDelegate = null; IncentivizedAdDisplayListenerDelegate = null;
            OnBillingConnected = null; OnRetrieveProductFinished = null; OnTransactionComplete = null;
            OnProductConsumed = null; OnGameCenterAuth = null; OnScoreLoaded = null;
            Calls.Clear(); _fetched.Clear(); _products.Clear(); _bestScores.Clear(); _achievements.Clear();
            _signedIn = _failFetches = _incompleteVideos = _refuseSignIn = false;
        }

        static void Later(float seconds, Action action) { Host.Schedule(seconds, action); }

        // ----- test-only calls -----

        public static void FailAdFetchesForTest() { _failFetches = true; }
        public static void EndVideosIncompleteForTest() { _incompleteVideos = true; }
        public static void RefuseSignInForTest() { _refuseSignIn = true; }
        public static void SetProductPaidForTest(string productId) { _products[productId].paid = true; }

        // ----- ads -----

        public static void startHeyzapAds(string publisherId, string options) { Calls.Add("startHeyzapAds " + options); }
        public static void setDisplayListenerHeyzapAds(string listener) { Calls.Add("setDisplayListenerHeyzapAds " + listener); }
        public static void showMediationTestSuiteHeyzapAds() { Host.Print("Ads: mediation test suite"); }

        public static void fetchHZInterstitialAd(string tag) { Fetch(tag, false); }
        public static void fetchHZIncentivizedAd(string tag) { Fetch(tag, true); }

        static void Fetch(string tag, bool incentivized)
        {
            if (!_failFetches) _fetched.Add(tag);
            Report(0, incentivized, _failFetches ? "fetch_failed" : "available", tag);
        }

        public static void showHZInterstitialAd(string tag)
        {
            if (!Show(tag, false)) return;
            Report(AdSeconds, false, "hide", tag);
        }

        public static void showHZIncentivizedAd(string tag)
        {
            if (!Show(tag, true)) return;
            Report(AdSeconds, true, _incompleteVideos ? "incentivized_result_incomplete" : "incentivized_result_complete", tag);
            Report(AdSeconds, true, "hide", tag);
        }

        static bool Show(string tag, bool incentivized)
        {
            bool ready = _fetched.Contains(tag);
            if (ready) Host.Print("Ads: showing " + (incentivized ? "rewarded video " : "interstitial ") + tag);
            Report(0, incentivized, ready ? "show" : "failed", tag);
            return ready;
        }

        static void Report(float seconds, bool incentivized, string state, string tag)
        {
            Later(seconds, () =>
            {
                Action<string, string> listener = incentivized ? IncentivizedAdDisplayListenerDelegate : InterstitialAdDisplayListenerDelegate;
                if (listener != null) listener(state, tag);
            });
        }

        // ----- billing -----

        public static void addEventListener(string eventName) { Calls.Add("addEventListener " + eventName); }
        public static void EnableImmersiveMode() { Calls.Add("EnableImmersiveMode"); }
        public static void SubscribeInAppPurchases() { Calls.Add("SubscribeInAppPurchases"); }

        /// <summary>Every product of this store sells at 0,99 EUR.</summary>
        public static void addProduct(string productId) { _products[productId] = new ProductTemplate(0.99, "EUR"); }

        public static void loadStore() { Later(0, () => { if (OnBillingConnected != null) OnBillingConnected(true); }); }
        public static void RetrieveProducDetails() { Later(0, () => { if (OnRetrieveProductFinished != null) OnRetrieveProductFinished(true); }); }

        public static ProductTemplate GetProductById(string productId)
        {
            ProductTemplate product;
            return _products.TryGetValue(productId, out product) ? product : null;
        }

        public static string getProductLocalizedPrice(string productId)
        {
            ProductTemplate product = GetProductById(productId);
            if (product == null) return null;
            return product.GetPrice().ToString("0.00", CultureInfo.GetCultureInfo("es-ES")) + " " + (product.GetCurrencyCode() == "EUR" ? "€" : product.GetCurrencyCode());
        }

        public static bool IsProductPurchased(string productId)
        {
            ProductTemplate product = GetProductById(productId);
            return product != null && product.paid;
        }

        public static void buyProduct(string productId)
        {
            bool paid = IsProductPurchased(productId);
            Host.Print("Store: buy " + productId + (paid ? " - paid" : " - billing unavailable"));
            Later(0, () =>
            {
                if (OnTransactionComplete == null) return;
                if (paid) OnTransactionComplete("purchased", productId, "", true);
                else OnTransactionComplete("failed", productId, BillingManager.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, false);
            });
        }

        public static void logRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode, object properties)
        {
            Host.Print(string.Format(CultureInfo.InvariantCulture, "Revenue: {0} x{1} {2} {3} {4}", productId, quantity, affiliation, price, currencyCode));
        }

        // ----- game services -----

        public static bool IsPlayerConnected { get { return _signedIn; } }

        /// <summary>Signs a local player in, unless a test made it refuse.</summary>
        public static void initGameCenterManager()
        {
            Later(0, () =>
            {
                _signedIn = !_refuseSignIn;
                Host.Print(_signedIn ? "Game services: local player signed in" : "Game services: sign-in refused");
                if (OnGameCenterAuth != null) OnGameCenterAuth(_signedIn);
            });
        }

        public static void reportScore(int score, string leaderboard)
        {
            if (!_signedIn) return;
            int best;
            if (!_bestScores.TryGetValue(leaderboard, out best) || score > best) _bestScores[leaderboard] = score;
            Host.Print("Game services: score " + score + " reported to " + leaderboard);
        }

        public static void loadCurrentPlayerScore(string leaderboard)
        {
            Later(0, () =>
            {
                int best;
                _bestScores.TryGetValue(leaderboard, out best);
                if (OnScoreLoaded != null) OnScoreLoaded(_signedIn, best);
            });
        }

        public static void showLeaderboard(string leaderboard)
        {
            int best;
            _bestScores.TryGetValue(leaderboard, out best);
            Host.Print("Game services: leaderboard " + leaderboard + ", best score " + best);
        }

        public static void UnlockAchievement(string id)
        {
            if (_achievements.Add(id)) Host.Print("Game services: achievement unlocked " + id);
        }

        // ----- messages -----

        public static void showMessage(string title, string text) { Host.Print("Message: " + title + " - " + text); }
    }

    /// <summary>A native yes/no dialog; it waits until the host answers it.</summary>
    public class Dialog
    {
        static readonly List<Dialog> _open = new List<Dialog>();

        public event Action<bool> OnComplete;

        public static Dialog Create(string title, string message, string yes, string no)
        {
            Host.Print("Dialog: " + title + " - " + message + " [" + yes + "/" + no + "]");
            Dialog dialog = new Dialog();
            _open.Add(dialog);
            return dialog;
        }

        /// <summary>Host side: answers the oldest open dialog; false when none is open.</summary>
        public static bool Answer(bool yes)
        {
            if (_open.Count == 0) return false;
            Dialog dialog = _open[0];
            _open.RemoveAt(0);
            if (dialog.OnComplete != null) dialog.OnComplete(yes);
            return true;
        }

        internal static void Reset() { _open.Clear(); }
    }
}
