using System;
using IXBERO.Core;
using IXBERO.Scheduling;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IXBERO.Storage;

namespace CrossSelling
{
	/// <summary>
	/// Decides when to show the cross-selling list and promo popups, spaced by whole UTC days kept
	/// in storage.
	/// </summary>
	[System.Obsolete]
	public abstract class CrossSellManager  
	{
        /// <summary>
        /// Defaults in days, applied by SetDefaultValues and changeable through the public
        /// properties.
        /// </summary>
        private const int DefaultDaysBetweenPromoPopup = 4;
        private const int DefaultDaysBetweenListPopup = 2;

        private const string NewGameDayKey = "dayOfNewGame";
        private const string LastOtherGamesPopupKey = "LastOtherGamesPopup";
        private const string LastPromoPopupKey = "LastPromoPopup";
        private const string StorageKey = "xSellingStorage";
        private const string SettingsKey = "xSellingSettings";

        private CrossSellLoader _loader;
		private Scheduler _scheduler;

		private bool listShown;
		private bool promoShown;

        private IEnumerator listRoutine;

		public CrossSellManager(CrossSellLoader loader, Scheduler scheduler)
		{
			_loader = loader;
			_scheduler = scheduler;
			
			SetDefaultValues();
		}
		/// <summary>
		/// Holds all the CrossSell items.
		/// </summary>
        public List<CrossSellItem> Items
		{
			get { return _loader.Items; }
		}

        public int DaysBetweenPromoPopup { get; set; }
        public int DaysBetweenListPopup { get; set; }

        // Number of days since 0001-01-01, in UTC.
        private int Today { get { return Mathf.FloorToInt((float)(System.DateTime.UtcNow.Ticks * 1e-7 / 86400.0)); } }

        private int NewGameDay
        {
            get
            {
                // The first read stores today, so the value is the day it was first asked for.
                if (!_storage.ContainsKey(NewGameDayKey))
                {
                    _storage[NewGameDayKey] = Today;
                }
                return (int)_storage[NewGameDayKey];
            }
            set { _storage[NewGameDayKey] = value;}
        }

		/// <summary>
		/// The last day the promo popup was shown
		/// </summary>
        private int LastPromoPopupDay
        {
            get 
            { 
				// A default of 0 means never shown. Today is far above any interval, so the first
				// check passes.
				if(!_storage.ContainsKey(LastPromoPopupKey)) 
				{
					_storage[LastPromoPopupKey] = 0;
				}
                return (int)_storage[LastPromoPopupKey];
            }
            set { _storage[LastPromoPopupKey] = value; }
        }

		/// <summary>
		/// The last day the list popup was shown
		/// </summary>
        private int LastListPopupDay
        {
            get {
				if(!_storage.ContainsKey(LastOtherGamesPopupKey)) 
				{
					_storage[LastOtherGamesPopupKey] = 0;
				}
                return (int)_storage[LastOtherGamesPopupKey];
            }
            set { _storage[LastOtherGamesPopupKey] = value; }
        }

		/// <summary>
		/// Holds the actual settings from the WWWCache.
		/// Contains an JsonString
		/// </summary>
        private String Settings
        {
            get { 
				if(!_storage.ContainsKey(SettingsKey)) 
				{
					_storage[SettingsKey] = string.Empty;
				}
				return (string)_storage[SettingsKey];
			}
            set { _storage[SettingsKey] = value; }
        }



        /// <summary>
        /// Uses the same lifecycle and keys as CrossSellLoader, so both read and write the same
        /// entries.
        /// </summary>
        private Dictionary<string, object> _storage
        {
            get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
        }

        private void SetDefaultValues()
        {
            DaysBetweenListPopup = DefaultDaysBetweenListPopup;
            DaysBetweenPromoPopup = DefaultDaysBetweenPromoPopup;
        }


		/// <summary>
		/// Initializes the manager. Should be done on a strategic point of time.
		/// Initializes the loading of the settings.
		/// Starts a routine to popup a the List after 5 seconds.
		/// </summary>
		public void Start()
        {
            // Both routines start together. The list routine keeps checking until the loader has
            // items.
            _scheduler.StartRoutine(_loader.Load());
            _scheduler.StartRoutine(listRoutine = InGameCrossSellingListRoutine());
        }

        /// <summary>
        /// Stops the list Routine if it is still running at that point
        /// </summary>
        ~CrossSellManager()
        {
            if (listRoutine != null)
            {
                _scheduler.StopRoutine(listRoutine);
            }
        }

		/// <summary>
		/// Routine to popup a the List after 5 seconds.
		/// </summary>
		/// <returns>The the CrossSellPromo List.</returns>
		public IEnumerator InGameCrossSellingListRoutine()
		{
			// Loops until the list has been shown once by this instance. Each pass yields
			// Timing.time + 5 to the scheduler before checking.
			while (!listShown)
			{
				yield return Timing.time + 5;
				
				if (IsListAllowed())
				{
					StartCrossSellingList();
                    // Recording today makes the next interval count from this showing, including
                    // across sessions.
                    LastListPopupDay = Today;
					listShown = true;
				}
			}
		}

		/// <summary>
		/// Starts the cross selling list.
		/// </summary>
		public abstract void StartCrossSellingList();

		/// <summary>
        /// Starts the cross selling promo.
		/// </summary>
		/// <param name="promoItem">The PromoItem</param>
		public abstract void StartCrossSellingPromo(CrossSellItem promoItem);

		/// <summary>
		/// Determines whether this instance of the list is allowed.
		/// </summary>
		/// <returns><c>true</c> if is list allowed; otherwise, <c>false</c>.</returns>
		public virtual bool IsListAllowed()
		{
			return EnoughTimeSinceLastListPopup() && Items.Count > 0 && !listShown;
		}
		
		/// <summary>
        /// Determines whether this instance of the promo is allowed.
		/// </summary>
		/// <returns><c>true</c> if is promo allowed; otherwise, <c>false</c>.</returns>
		public virtual bool IsPromoAllowed()
		{
			// promoShown is checked here, but no shown code sets it.
			return EnoughTimeSinceLastPromoPopup() && Items.Count > 0 && !promoShown;
		}

        private bool EnoughTimeSinceLastListPopup()
        {
            // Example: shown on day 100 with an interval of 2, the list is allowed again from day
            // 102. An interval of 0 allows it every day.
            return Today - LastListPopupDay >= DaysBetweenListPopup;
        }

        private bool EnoughTimeSinceLastPromoPopup()
        {
            return Today - LastPromoPopupDay >= DaysBetweenPromoPopup;
        }
    }
}
