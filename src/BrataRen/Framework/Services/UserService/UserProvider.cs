/*
 * Supplies a user ID that persists in an IDataStore under "userService_UserId". RegisterProvider
 * loads the stored ID, generates one when it is missing or empty, and writes it back with flush.
 * GetUserID returns the cached ID, generating one if none is set. New IDs come from the Android ID
 * through a Java utility class, or from a random GUID when that is empty, and are passed through
 * MD5Tool.CalculateMD5Hash.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.UserService
{
    public class UserProvider : IProvider, IUserService, IHasOPDependency<IDataStore>
    {
        private const string USERSERVICE_USERID_KEY = "userService_UserId";

        private string userId;

        public UserProvider() { }

        #region IProvider Methods
        public void Awake() { }

        public void Start() { }

        public void Destroy() { }
        #endregion

        #region IUserService Methods
        public void RegisterProvider(IDataStore provider) {
            // Get our UserId, if it exists
            if (provider.HasKey(USERSERVICE_USERID_KEY)) {
                userId = provider.GetString(USERSERVICE_USERID_KEY, string.Empty);
                Debug.Log("[UserService] Read userId from database: " + userId);
            }

            // If our userId is blank, we don't have one. Generate one
            if (string.IsNullOrEmpty(userId)) {
                userId = GenerateUserId();
            }

            // Save our userId
            provider.SetString(USERSERVICE_USERID_KEY, userId, true);
        }

        /// <summary>
        /// An ID generated here before RegisterProvider is not saved. Registration then replaces it
        /// with a stored ID if one exists; otherwise it keeps and saves this one.
        /// </summary>
        public string GetUserID() {
            if (string.IsNullOrEmpty(userId)) {
                userId = GenerateUserId();
            }

            return userId;
        }

        /// <summary>
        /// Only the Android lookup is used, whatever the platform.
        /// </summary>
        public string GetIDFA() {
            return GetAndroidIDFA();
        }
        #endregion

        #region Private Methods
        private string GetiOSIDFA() {
            return string.Empty;
        }

        /// <summary>
        /// Returns the advertising ID only when limited ad tracking is off. It returns empty when
        /// tracking is limited or when any Java call throws.
        /// </summary>
        private string GetAndroidIDFA() {
            try {
                AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activityObj = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass advertisingIdClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject adInfo = advertisingIdClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activityObj);

                string id = adInfo.Call<string>("getId").ToString();

                bool isLimitAdTrackingEnabled = adInfo.Call<bool>("isLimitAdTrackingEnabled");

                if (!isLimitAdTrackingEnabled) {
                    return id;
                }
            }
            catch (Exception e) {
                Debug.LogError("[UserProvider] Error getting Android IDFA: " + e.Message);
                return string.Empty;
            }
            return string.Empty;
        }

        private string GenerateUserId() {
            string id = null;

            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activityObj = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass utilityClass = new AndroidJavaClass("com.brataren.utilitylibrary.Utilities");
            id = utilityClass.CallStatic<string>("GetAndroidID", activityObj);

            // A null or empty Android ID falls back to a random GUID, so MD5Tool always gets
            // non-empty text.
            if (id == null || id == string.Empty) {
                id = Guid.NewGuid().ToString();
            }

            //Generate an hashed MD5 version
            string userId = MD5Tool.CalculateMD5Hash(id);

            Debug.Log("[UserService] Generated Id for user: " + userId);

            return userId;
        }
        #endregion
    }
}
