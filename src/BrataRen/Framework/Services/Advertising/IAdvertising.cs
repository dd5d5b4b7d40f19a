/*
 * Declares the contract for an ad provider keyed by a struct ad-unit type T. Banners,
 * interstitials and rewarded videos each get prepare, show and state queries, and callers
 * subscribe per AdEvent. As an IProvider it follows the Awake/Start/Destroy lifecycle, and through
 * IHasOPDependency it receives an IAnalytics provider.
 */
using System;
using BrataRen.Framework.Services.Analytics;
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising {
    /// <summary>
    /// The struct constraint on T lets an enum of ad units act as the key for every per-unit call.
    /// </summary>
    public interface IAdvertising<T>: IProvider, IHasOPDependency<IAnalytics> where T: struct {

        #region Banner Methods

        bool IsBannerShown();
        void ShowBanner();
        void HideBanner();

        #endregion

        #region Interstitial Methods

        /// <summary>
        /// Shows the Interstitial Ad
        /// 
        /// <param name="adUnitType">ID of the ad unit to show</param>
        /// <param name="reloadAfterDismiss">should the ad automatically load after ad is dismissed</param>
        /// </summary>
        void ShowInterstitial(T unitType, bool reloadAfterDismiss = false);

        void PrepareInterstitial(T unitType);

		bool IsInterstitialLoaded(T unitType);

		bool IsInterstitialLoading(T unitType);

		bool CanShowInterstitial(T unitType);

        #endregion

		#region VideoAd Methods

        void EnableRewardedVideo();

        void PrepareRewardedVideo(T adUnitId);

		void ShowRewardedVideo(T adUnitId, bool reloadAfterDismiss = false);

		bool IsRewardedVideoLoaded(T unitType);

		bool IsRewardedVideoLoading(T unitType);

		bool CanShowRewardedVideo(T unitType);

		#endregion

        # region Listeners

        /// <summary>
        /// Each callback receives both the event that fired and the ad unit it concerns.
        /// </summary>
        void AddListener(AdEvent eventType, Action<AdEvent, T> callBack, bool singleFire = false);

        void RemoveListener(AdEvent eventType, Action<AdEvent, T> callBack);

        void ResetListeners();

        #endregion
    }
}
