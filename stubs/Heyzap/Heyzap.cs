// Stand-in for the Heyzap ads SDK (Heyzap): no ad network here, so each call is printed as
// "[ad] ...". A fetch completes the next frame (the display listener then hears "available");
// a fetched ad stays available, as the SDK fetches the next one after a show. A shown rewarded
// video reports "show", then "incentivized_result_complete" with its tag, then "hide".
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options) =>
            Engine.Output.WriteLine("[ad] start " + publisherId + " options " + options);
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions showOptions) =>
            Engine.Output.WriteLine("[ad] banner show " + showOptions.Position);
        public static void Hide() => Engine.Output.WriteLine("[ad] banner hide");
        public static void Destroy() => Engine.Output.WriteLine("[ad] banner destroy");
    }

    /// <summary>One kind of ad: a fetch completes the next frame, and the ad then stays available.</summary>
    internal sealed class AdFetch
    {
        private readonly string kind;
        private readonly System.Action loaded;
        private bool fetching;
        internal bool fetched;

        internal AdFetch(string kind, System.Action loaded = null)
        {
            this.kind = kind;
            this.loaded = loaded;
            Engine.ResetStatics += () => fetching = fetched = false;
        }

        internal void Fetch()
        {
            Engine.Output.WriteLine("[ad] " + kind + " fetch");
            fetching = true;
            Engine.LateTick -= Loaded;
            Engine.LateTick += Loaded;
        }

        private void Loaded(float deltaTime, float unscaledDeltaTime)
        {
            Engine.LateTick -= Loaded;
            if (!fetching) return;
            fetching = false;
            fetched = true;
            Engine.Output.WriteLine("[ad] " + kind + " available");
            loaded?.Invoke();
        }
    }

    public static class HZInterstitialAd
    {
        private static readonly AdFetch ad = new AdFetch("interstitial");

        public static void Fetch() => ad.Fetch();

        public static bool IsAvailable()
        {
            Engine.Output.WriteLine("[ad] interstitial is available: " + (ad.fetched ? "yes" : "no"));
            return ad.fetched;
        }

        public static void Show() =>
            Engine.Output.WriteLine(ad.fetched ? "[ad] interstitial show" : "[ad] interstitial show failed: none fetched");
    }

    public class HZIncentivizedShowOptions
    {
        public string Tag = "default";
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string DefaultTag = "default";
        private static AdDisplayListener listener;
        private static readonly AdFetch ad = new AdFetch("rewarded", () => listener?.Invoke("available", DefaultTag));

        static HZIncentivizedAd()
        {
            Engine.ResetStatics += () => listener = null;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Fetch() => ad.Fetch();

        /// <summary>The fetched video is not bound to a tag: the tag names where it is shown.</summary>
        public static bool IsAvailable(string tag)
        {
            Engine.Output.WriteLine("[ad] rewarded is available (" + tag + "): " + (ad.fetched ? "yes" : "no"));
            return ad.fetched;
        }

        public static void ShowWithOptions(HZIncentivizedShowOptions showOptions)
        {
            string tag = showOptions.Tag;
            if (!ad.fetched)
            {
                Engine.Output.WriteLine("[ad] rewarded show failed (" + tag + "): none fetched");
                listener?.Invoke("failed", tag);
                return;
            }
            Engine.Output.WriteLine("[ad] rewarded show (" + tag + ")");
            listener?.Invoke("show", tag);
            listener?.Invoke("incentivized_result_complete", tag);
            listener?.Invoke("hide", tag);
        }
    }
}
