/*
 * Downloads the cross-sell game list as JSON, keeps the latest text in game storage, parses it
 * into CrossSellItem entries and loads each entry's icon, using one named WWWCache for both the
 * list and the icons. Load runs the sequence on the injected scheduler: settings first, then
 * SettingsLoaded, then the icons one by one, then IconsLoaded. Cached copies are used at once and
 * fetched again when expired, after 1 minute on debug builds and 7 days otherwise. Store opening
 * and installed checks go to the callbacks given to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Scheduling;
using UnityEngine;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;
using IXBERO.Storage.Web;

using IXBERO.Core;

namespace CrossSelling
{
    /// <summary>
    /// Loader for Other Games.
    /// This will contain the promo games and settings.
    /// </summary>
    [System.Obsolete]
	public class CrossSellLoader 
	{
		/// <summary>
		/// Campaign names passed to Referrer, where each fills both utm_medium and utm_campaign.
		/// </summary>
		public const string MoreGameCampaign = "quanotro_moregames";
		public const string InGamePromoCampaign = "quanotro_promo";
		public const string LoadingScreenCampaign = "quanotro_loadingscreen";

        private const string NewGameDayKey = "dayOfNewGame";
        private const string LastOtherGamesPopupKey = "LastOtherGamesPopup";
        private const string LastPromoPopupKey = "LastPromoPopup";
        /// <summary>
        /// Name of the storage dictionary that holds the settings text under SettingsKey.
        /// </summary>
        private const string StorageKey = "xSellingStorage";
        private const string SettingsKey = "xSellingSettings";
		
		private IScheduler _scheduler;
		private string _xSellingUrl;
		private WWWCache _xSellingCache;
		
		private string _thisAppId;
		private IsAppInstalled _isAppInstalled;
		private OpenAppInStore _openInStore;
		
		/// <summary>
		/// Replaced by a new list on each Load, so anyone holding an old reference keeps the
		/// previous entries.
		/// </summary>
		public List<CrossSellItem> Items = new List<CrossSellItem>();

		
		public CrossSellLoader(IScheduler scheduler, string thisApplicationId, string xSellingUrl, IsAppInstalled isAppInstalled, OpenAppInStore openInStore)
		{
			// Both checks only log an error; the values are stored regardless and construction
			// goes on.
			if (scheduler == null)
			{
				Debug.LogError("[CrossSellLoader] An IScheduler implementation is required to be registered at the ServiceLocator");
			}
			
			if (!Uri.IsWellFormedUriString(xSellingUrl, UriKind.Absolute)) {
				Debug.LogError("[CrossSellLoader] The xSellingUrl("+xSellingUrl+") is not valid URL!");
			}
			
			_scheduler = scheduler;
			
			_xSellingUrl = xSellingUrl;
			
			_thisAppId = thisApplicationId;
			_isAppInstalled = isAppInstalled;
			_openInStore = openInStore;
		}
		
		/// <summary>
		/// Both events carry the current Items list inside CrossSellLoadingEventArgs.
		/// </summary>
		public event CrossSellingLoadedEventHandler IconsLoaded;
		public event CrossSellingLoadedEventHandler SettingsLoaded;

		public String Settings
		{
			get 
			{ 
				// A missing key is first stored as an empty string, which Load reads as no
				// settings saved yet.
				if(!_storage.ContainsKey(SettingsKey)) 
				{
					_storage[SettingsKey] = string.Empty;
				}
				return (string)_storage[SettingsKey];
			}
			set { _storage[SettingsKey] = value; }
        }

        public string ThisApplicationId
		{
			get { return _thisAppId; }
		}


        private Dictionary<string, object> _storage
        {
            // Looked up on every access rather than kept, so each read and write goes to the
            // game-lifecycle storage.
            get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
        }

        private WWWCache _cache
        {
            get
            {
                // Created on first use and reused afterwards; the settings download and every icon
                // share it.
                if (_xSellingCache == null)
                {
                    _xSellingCache = WWWCache.Get("XSelling");

                }
                return _xSellingCache;
            }
        }

        private TimeSpan CacheExpireTime
        {
            get
            {
                // TimeSpan(days, hours, minutes, seconds) gives 1 minute in debug builds and 7
                // days otherwise.
                return Debug.isDebugBuild ? new TimeSpan(0, 0, 1, 0) : new TimeSpan(7, 0, 0, 0);
            }
        }

/// <summary>
/// Whether the loader has successfully finished loading and the icons downloaded for all the games.
/// </summary>
		public bool HasLoadedIconsAndSettingsAtleastOnce {get; private set;}

		/// <summary>
		/// Starts the load routine.
		/// </summary>
		public void StartLoadRoutine()
		{
			// The caller only learns that loading has finished through the two events.
			_scheduler.StartCoroutine(Load());
		}

        // Load Settings
        public IEnumerator<IYieldStatement> Load()
        {
            yield return CoYield.NextFrame();

            // With nothing stored, the routine waits for the download so the parse below has data.
            // With stored text, it refreshes in the background and parses the old text now, so a
            // newer list only takes effect on a later Load.
            if (string.IsNullOrEmpty(this.Settings))
            {
                yield return _scheduler.StartCoroutine(UpdateSettings());
            }
            else
            {
                _scheduler.StartCoroutine(UpdateSettings());
            }
      
            Items = ParseCrossSellingSettings(this.Settings);

            // Listeners get the items before any icon has been loaded.
            if (SettingsLoaded != null)
            {
                SettingsLoaded(this, new CrossSellLoadingEventArgs(Items));
            }

            // Icons load one after another, and IconsLoaded fires only after all have been tried;
            // items that failed are marked inactive, not removed.
            yield return _scheduler.StartCoroutine(LoadIcons(Items));

            if (IconsLoaded != null)
            {
                IconsLoaded(this, new CrossSellLoadingEventArgs(Items));
            }

            // An empty or unparsable list leaves the flag as it was, so it only becomes true once
            // some Load produced at least one entry.
            if (Items.Count > 0)
            {
                HasLoadedIconsAndSettingsAtleastOnce = true;
            }
        }

        public IEnumerator<IYieldStatement> UpdateSettings()
        {
            // The cache is keyed by the list URL; no cached copy means a network fetch.
            var cacheditem = _cache[_xSellingUrl];

            if (cacheditem != null)
            {
                var www = cacheditem.Load();
                yield return CoYield.On(www);
                // A failed cache read is only logged and leaves the stored settings unchanged.
                if (string.IsNullOrEmpty(www.error))
                {
                    Settings = www.text;
                }
                else 
                {
                    Debug.LogError("[Cross Sell Loader] Error in WWW while getting other SS games: " + www.error);
                }

                // An expired copy is still applied first, then fetched again and waited for.
                if (cacheditem.IsExpired)
                {
                    yield return _scheduler.StartCoroutine(FetchSettings());
                }
            }
            else
            {
                yield return _scheduler.StartCoroutine(FetchSettings());
            }
        }

        public IEnumerator<IYieldStatement> FetchSettings()
        {
            var www = new WWW(_xSellingUrl);
            yield return CoYield.On(www);

            // On success the text replaces Settings and the response is cached with
            // CacheExpireTime, then StoreIndex is called; on error only a log is written.
            if (string.IsNullOrEmpty(www.error))
            {
                Settings = www.text;
                _cache.StoreInCache(www, CacheExpireTime);
                _cache.StoreIndex();
            }
            else
            {
                Debug.LogError("[Cross Sell Loader] Error in WWW while getting other SS games: " + www.error);
            }
        }

        public string Referrer(string campaign)
        {
            // Builds a URL-encoded referrer in which %3D and %26 stand for = and &. For example,
            // app id "a" and campaign "c" give
            // "&referrer=utm_source%3Da%26utm_medium%3Dc%26utm_campaign%3Dc".
            return "&referrer=utm_source%3D" + _thisAppId + "%26utm_medium%3D" + campaign + "%26utm_campaign%3D" + campaign;
        }

        public void OpenInStore(string applicationId, string link, string referrer)
        {
            // Without a callback the call does nothing.
            if (_openInStore != null)
            {
                _openInStore(applicationId, link, referrer);
            }
        }

        public bool IsAppInstalled(string applicationId)
        {
            // Without a callback every app counts as not installed.
            if (_isAppInstalled != null)
            {
                return _isAppInstalled(applicationId);
            }
            return false;
        }

        // Parse Json data using Boomlagoon
        private JSONObject parseJsonData(string jsonText)
        {
            JSONObject jsonObject = null;
            try
            {
                // Empty text returns null without logging; any parse exception is logged and also
                // yields null.
                if (string.IsNullOrEmpty(jsonText))
                {
                    return null;
                }

                // The stored text is a bare array, so it is wrapped as the value of "data" after
                // trimming and removing every backslash; "[{...}]" becomes {"data": [{...}]}.
                jsonText = "{\"data\": " + jsonText.Trim().Replace("\\",string.Empty) + "}";

                jsonObject = JSONObject.Parse(jsonText);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return jsonObject;
        }

        // Parse the Downloaded Cross Sell Settings and Store them into List
        private List<CrossSellItem> ParseCrossSellingSettings(String jsonText)
        {
            List<CrossSellItem> items = new List<CrossSellItem>();


            JSONObject Json = parseJsonData(jsonText);
            if (Json != null)
            {
                var data = Json.GetValue("data").Array;
                // Only a non-null array is read; otherwise the returned list stays empty.
                if (data != null)
                {
                    foreach (var entry in data)
                    {
                        var o = entry.Obj;

                        // Each entry is read as an object with appId, packageName, downloadUrl,
                        // appIconUrl, displayName and factor taken as strings; factor is converted
                        // inside CrossSellItem.
                        var item = new CrossSellItem(this, o.GetValue("appId").Str, o.GetValue("packageName").Str, o.GetValue("downloadUrl").Str, o.GetValue("appIconUrl").Str, o.GetValue("displayName").Str, o.GetValue("factor").Str);

                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Loads the icon textures for all the cross selling items
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public IEnumerator<IYieldStatement> LoadIcons(List<CrossSellItem> items)
        {
            if (items != null)
            {
                foreach (CrossSellItem item in items)
                {
                    // Passes the current IconTexture, so items that already have an icon are
                    // skipped inside LoadTexture.
                    yield return _scheduler.StartCoroutine(LoadTexture(item, item.IconTexture, item.IconUrl, true));
                }

                // Called once after the loop, covering cache entries stored by fetches that were
                // awaited in it.
                _cache.StoreIndex();
            }
        }


        public IEnumerator<IYieldStatement> FetchTexture(CrossSellItem item, Texture2D textureToSet, string urlToLoad, bool setIcon)
        {
            // Success needs both no error and a non-null texture; the response is then cached and
            // the chosen property set, whose setter raises the matching event.
            var www = new WWW(urlToLoad);
            yield return CoYield.On(www);

            if (string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;

                if (texture != null)
                {
                    _cache.StoreInCache(www, CacheExpireTime);

                    if (setIcon)
                    {
                        item.IconTexture = texture;
                    }
                    else
                    {
                        item.ImageTexture = texture;
                    }
                    yield break;
                }
            }
            // Reached only on failure, because success leaves through yield break.
            item.Active = false;
        }

        /// <summary>
        /// Loads the texture from URL
        /// </summary>
        /// <param name="item">reface to the Cross selling item</param>
        /// <param name="textureToSet">TheTexture to Set after load</param>
        /// <param name="urlToLoad">The url of the texture to load</param>
        /// <param name="setIcon">whether it should set the Icon of image of the cross selling item</param>
        /// <returns>IYieldStatement</returns>
        public IEnumerator<IYieldStatement> LoadTexture(CrossSellItem item, Texture2D textureToSet, string urlToLoad, bool setIcon)
        {
            // Does nothing when the item already has a texture.
            if (textureToSet == null)
            {
                var cacheditem = _cache[urlToLoad];

                if (cacheditem != null)
                {
                    var www = cacheditem.Load();

                    // A cached copy is applied immediately; an unreadable copy, or one without a
                    // texture, marks the item inactive.
                    yield return CoYield.On(www);
                    if (string.IsNullOrEmpty(www.error))
                    {
                        var texture = www.texture;

                        if (texture != null)
                        {
                            if (setIcon)
                            {
                                item.IconTexture = texture;
                            }
                            else
                            {
                                item.ImageTexture = texture;
                            }
                        }
                        else
                        {
                            item.Active = false;
                        }
                    }
                    else
                    {
                        item.Active = false;
                    }

                    if (cacheditem.IsExpired)
                    {
                        // An expired copy is refreshed without waiting, so LoadIcons moves on and
                        // the new texture arrives later through the setter and its event.
                        _scheduler.StartCoroutine(FetchTexture(item, textureToSet, urlToLoad, setIcon));
                    }
                }
                else
                {
                    // With no cached copy the network fetch is awaited, which keeps icon loading
                    // sequential.
                    yield return _scheduler.StartCoroutine(FetchTexture(item, textureToSet, urlToLoad, setIcon));
                }
            }
        }

		/// <summary>
		/// Holds the method signature for the CrossSellLoader events.
		/// </summary>
		public delegate void CrossSellingLoadedEventHandler (object sender, CrossSellLoadingEventArgs e);
	}
}
