/*
 * Tracks two sources of sales, a private sale that the game starts from the player's progress and
 * a sale pushed by the web service, and merges them into one current sale that listeners hear
 * about through SaleChanged. Awake restores both parts from the "SaleManager" game storage
 * dictionary, where expiry times are kept as UTC ticks. Start then hooks the web service pull
 * event and level changes, and starts a once-a-minute private sale check. Update recombines the
 * parts when the merged sale's expiry is reached. Sale turns comma-separated type strings into
 * flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using IXBERO.Storage;
using IXBERO.Core;
using LanvoRix;

/// <summary>
/// The sale manager keeps track of sales and takes care of turning them off and on by name
/// </summary>
public class CIGSaleManager: IXBERO.Core.SingletonMonobehaviour<CIGSaleManager> 
{
	#region public operations
	public event SaleChangedHandler SaleChanged;
	#endregion
	
	#region private constants
	private const string PrivateSaleExpirationKey = "PrivateSaleExpiration";
	private const string PrivateSaleLevelKey = "PrivateSaleLevel";
	private const string PrivateSalePlayTimeKey = "PrivateSalePlayTime";
	private const string PrivateSaleLongAmountKey = "PrivateSaleLongAmount";
	private const string PrivateSaleTimestampKey = "PrivateSaleTimestamp";
	
	private const string WebserviceSaleExpirationKey = "WebserviceSaleExpiration";
	private const string WebserviceSaletypeKey = "WebserviceSaletype";
	#endregion
	
	#region private storage
	private Dictionary<string, object> state;
	private Sale webserviceSale;
	private Sale currentPrivateSale;
	private Sale currentSale;
	#endregion
	
	#region public properties
	public Sale CurrentSale { get { return currentSale; } }
	#endregion
	
	#region monobehaviour
	protected override void Awake()
	{
		base.Awake();
		object value;
		object saleTypeValue;

		this.state = Storage.Get(StorageLifecycle.Game).GetDictionary("SaleManager");

		// At launch, set the sale to the most-up-to-date data.
		if (state.TryGetValue(WebserviceSaleExpirationKey, out value) && (long)value > DateTime.UtcNow.Ticks && state.TryGetValue(WebserviceSaletypeKey, out saleTypeValue)) {
			webserviceSale = new Sale(new DateTime((long)value, DateTimeKind.Utc), (string)saleTypeValue);
		} else {
			webserviceSale = new Sale();
		}

		if (state.TryGetValue(PrivateSaleExpirationKey, out value) && (long)value > DateTime.UtcNow.Ticks) {
			currentPrivateSale = new Sale(new DateTime((long)value, DateTimeKind.Utc), Sale.PrivateSaleType);
		} else {
			currentPrivateSale = new Sale();
		}

		// Combine returns the private sale object itself when the web service sale has no types,
		// so two empty parts give an empty current sale with a MaxValue expiry.
		currentSale = currentPrivateSale.Combine(webserviceSale);
	}

	void Start()
	{
		CIGWebService.Instance.PullRequestCompleted += PullRequestCompleted;		
		// The private sale is checked once right away because the routine waits 60 seconds before
		// its first check.
		CheckPrivateSale();
		StartCoroutine(CheckPrivateSaleRoutine());
		IsometricIsland.Current(this).gameState.ValueChangedEvent += GameStateValueChanged;
	}

	private void GameStateValueChanged(string key, object oldValue, object newValue) {
		if (key.Equals("Level")) {
			CheckPrivateSale();
		}
	}

	private IEnumerator CheckPrivateSaleRoutine() {
		// Check once every minute. This could be more optimized.
		while (true) {
			yield return new WaitForSeconds(60f);
			CheckPrivateSale();
		}
	}

	void Update()
	{
		var now = DateTime.UtcNow;

		// The merged expiry is the earlier of the two parts, so reaching it means at least one
		// part has ended. Each part is tested on its own so that a part still running survives the
		// recombination. An empty merged sale expires at MaxValue and never reaches this branch.
		if (currentSale != null && now.Ticks >= currentSale.Expiration.Ticks)
		{
			if (now.Ticks >= currentPrivateSale.Expiration.Ticks)
			{
				currentPrivateSale = new Sale();
				state.Remove(PrivateSaleExpirationKey);
			}
			if (now.Ticks >= webserviceSale.Expiration.Ticks)
			{
				webserviceSale = new Sale();
			}

			var oldSale = currentSale;
			currentSale = currentPrivateSale.Combine(webserviceSale);

			OnSaleChanged(oldSale, currentSale);
		}
	}

	private void CheckPrivateSale() {
		// Only one private sale runs at a time, so no new one is considered while it lasts.
		if (currentPrivateSale.Private) {
			return;
		}
		var gameState = IsometricIsland.Current(this).gameState;
		int currentLevel = gameState.Level;
		long currentTotalMinutesPlayed = gameState.TotalMinutesPlayed;
		int lastPrivateSaleLevel = 0;
		if (state.ContainsKey(PrivateSaleLevelKey)) {
			lastPrivateSaleLevel = (int)state[PrivateSaleLevelKey];
		}
		long lastPrivateSalePlayTime = 0;
		if (state.ContainsKey(PrivateSalePlayTimeKey)) {
			lastPrivateSalePlayTime = (long)state[PrivateSalePlayTimeKey];
		}
		int longSaleAmount = 0;
		if (state.ContainsKey(PrivateSaleLongAmountKey)) {
			longSaleAmount = (int)state[PrivateSaleLongAmountKey];
		}
		DateTime lastPrivateSaleTimestamp = DateTime.MinValue;
		if (state.ContainsKey(PrivateSaleTimestampKey)) {
			lastPrivateSaleTimestamp = new DateTime((long)state[PrivateSaleTimestampKey], DateTimeKind.Utc);
		}
		DateTime now = DateTime.UtcNow;
		bool finishedTutorial = IsometricIsland.Current(this).GetComponent<CIGTutorialManager>().IsFinished;
		// The long sale is the first private sale ever: no timestamp is stored, the tutorial is
		// finished, the level is 12 or more and no long sale has run before. After that, a short
		// sale also needs 3 days since the last sale started, 2 more levels and 60 more minutes
		// played. Example: the last sale ran at level 14 and 300 minutes, four days ago; at level
		// 16 and 360 minutes a 2-hour sale starts.
		bool longPrivateSale = lastPrivateSaleTimestamp == DateTime.MinValue && finishedTutorial && currentLevel >= 12 && longSaleAmount == 0;
		if (longPrivateSale || (longSaleAmount > 0 && now.Subtract(lastPrivateSaleTimestamp).TotalDays >= 3 && currentLevel >= 12 && currentLevel - lastPrivateSaleLevel >= 2 && currentTotalMinutesPlayed - lastPrivateSalePlayTime >= 60)) {
			state[PrivateSaleLevelKey] = currentLevel;
			state[PrivateSalePlayTimeKey] = currentTotalMinutesPlayed;
			if (longPrivateSale) {
				++longSaleAmount;
				state[PrivateSaleLongAmountKey] = longSaleAmount;
			}
			state[PrivateSaleTimestampKey] = now.Ticks;
			// A long sale lasts 36 hours and a short sale lasts 2 hours.
			int saleTimeHours = longPrivateSale ? 36 : 2;
			DateTime endTime = now.AddHours(saleTimeHours);
			// The end time is stored so that Awake can bring the sale back after a restart while
			// it is still running.
			state[PrivateSaleExpirationKey] = endTime.Ticks;
			currentPrivateSale = new Sale(endTime, Sale.PrivateSaleType);
			Debug.Log("Started a private sale! Ending in: " + endTime.Subtract(now).TotalSeconds.TimeLeftString());

			var oldSale = currentSale;
			currentSale = currentPrivateSale.Combine(webserviceSale);

			OnSaleChanged(oldSale, currentSale);
		}
	}

	private void PullRequestCompleted()
	{
		Debug.Log("Received PullRequestCompleted event");
		var ws = CIGWebService.Instance;
		var saleType = ws.Sale;
		var saleExpiry = ws.SaleExpiry;

		// Both values are stored so this sale survives a restart; Awake restores it only while its
		// expiry lies ahead.
		state[WebserviceSaletypeKey] = saleType;
		state[WebserviceSaleExpirationKey] = saleExpiry.Ticks;

		webserviceSale = new Sale(saleExpiry, saleType);

		var oldSale = currentSale;
		// The web service sale comes first in this Combine, so it becomes the current sale object
		// itself when the private sale has no types. Otherwise the merged type order only affects
		// ToString.
		currentSale = webserviceSale.Combine(currentPrivateSale);

		OnSaleChanged(oldSale, currentSale);
	}
	#endregion
	
	#region private operations
	
	protected virtual void OnSaleChanged(Sale oldSale, Sale newSale) {		
		if (SaleChanged!=null) {			
			SaleChanged(oldSale, newSale);
		}
	}

	/// <summary>
	/// This replaces the current sale without touching the two stored parts. The next recombination
	/// overwrites it: a pull, a new private sale, or Update once the new sale's expiry is reached.
	/// </summary>
	public void CheaterSetSale(Sale newSale) {
		var oldSale = currentSale;
		currentSale = newSale;
		OnSaleChanged(oldSale, currentSale);
	}
	#endregion
	
	#region public nested classes/structs
	public delegate void SaleChangedHandler(Sale oldSale, Sale newSale);
	
	public class Sale
	{
		#region public constants
		public const string PrivateSaleType = "private";
		public const string CashSaleType = "cash";
		public const string GoldSaleType = "gold";
		public const string OfferwallSaleType = "offerwall";
		public const string ExpansionsSaleType = "expansions";
		public const string ItemSalePrefix = "unit.";
		#endregion
		
		#region private storage
		private string[] saleTypes;
		private DateTime expiration;
		private bool privateSale;
		private bool cash;
		private bool gold;
		private bool offerwall;
		private bool expansions;
		private bool items;
		#endregion
		
		#region constructors
		public Sale()
			: this(DateTime.MaxValue)
		{
		}

		public Sale(params string[] saleTypes)
			: this(DateTime.MaxValue, saleTypes)
		{
		}

		/// <summary>
		/// Each argument may hold several comma-separated types, and null entries are skipped. For
		/// example, "cash,gold" and "unit.x" give three types with Cash, Gold and Items set. The
		/// private type also turns on Cash and Gold.
		/// </summary>
		public Sale(DateTime expiration, params string[] saleTypes)
		{
			this.expiration = expiration;
			if(saleTypes==null || saleTypes.Length==0) {
				this.saleTypes = new string[0];
			} else {				
				var st = new List<string>();
				foreach(var saleType in saleTypes) {
					if (saleType != null) {
						st.AddRange(saleType.Split(','));
					}
				}
								
				this.saleTypes = st.ToArray();
			}
			
			this.privateSale = false;
			this.cash = false;
			this.gold = false;
			this.offerwall = false;
			this.expansions = false;
			this.items = false;
			
			foreach (var type in this.saleTypes) {
				if (type.Equals(PrivateSaleType)) {
					privateSale = true;
					cash = true;
					gold = true;
				} else if (type.Equals(CashSaleType)) {
					cash = true;
				} else if (type.Equals(GoldSaleType)) {
					gold = true;
				} else if (type.Equals(OfferwallSaleType)) {
					offerwall = true;
				} else if (type.Equals(ExpansionsSaleType)) {
					expansions = true;
				} else if (type.StartsWith(ItemSalePrefix)) {
					items = true;
				}
			}
		}
		#endregion
		
		#region public properties
		public DateTime Expiration { get { return this.expiration; } }
		
		public bool Private { get { return this.privateSale; } }
		
		public bool Cash { get { return this.cash; } }
		
		public bool Gold { get { return this.gold; } }
		
		public bool Offerwall { get { return this.offerwall; } }
		
		public bool Expansions { get { return this.expansions; } }
		
		public bool Items { get { return this.items; } }
		
		/// <summary>
		/// Items is not counted here, so a sale made only of "unit." types reports HasSale as
		/// false.
		/// </summary>
		public bool HasSale { get { return this.Private || this.Cash || this.Gold || this.Offerwall || this.Expansions; } }
		#endregion
		
		#region public operations
		/// <summary>
		/// This returns the same object when the other sale has no types. Otherwise it joins both
		/// type lists, keeping any duplicates, and takes the earlier expiry. Because an empty Sale
		/// expires at MaxValue, the other sale's expiry wins when this one has no types.
		/// </summary>
		public Sale Combine(Sale other)
		{
			if (other.saleTypes == null || other.saleTypes.Length == 0) {
				return this;
			}
			
			string[] combined =  new string[this.saleTypes.Length + other.saleTypes.Length];
			Array.Copy(this.saleTypes, 0, combined, 0, this.saleTypes.Length);
			Array.Copy(other.saleTypes, 0, combined, this.saleTypes.Length, other.saleTypes.Length);

			return new Sale(this.expiration.Ticks < other.expiration.Ticks ? this.expiration : other.expiration, combined);
		}
		
		public override string ToString()
		{
			string types = string.Empty;
			foreach (var type in this.saleTypes) {
				if (types.Length > 0) {
					types += ",";
				}
				types += type;
			}
			// An expiry of DateTime.MaxValue prints as "never", and an empty type list prints as
			// "empty".
			return string.Format("[Sale: {0} (Expires in: {1})]",
									(types.Length == 0 ? "empty" : types),
									(this.expiration == DateTime.MaxValue ? "never" : this.expiration.Subtract(DateTime.UtcNow).TotalSeconds.TimeLeftString()));
		}
		#endregion
	}
	#endregion
}
