using LanvoRix;
using UnityEngine;

public static class CIGUtilities
{
	//Wheter or not the passed currency contains gold in its rawCurrencies
	public static bool HasGold(Currencies currency)
	{
		return currency.ContainsApproximate("Gold");
	}

	//Wheter or not the passed currency contains cash in its rawCurrencies
	public static bool HasCash(Currencies currency)
	{
		return currency.ContainsApproximate("Cash");
	}
	
	//Returns the localization key for one ("$1") or for more ("$n")
	public static string QuantityKey(float quantity, string baseKey)
	{
		if(CIGUtilities.IsSingular(quantity))
		{
			return baseKey + "$1";
		}
		return baseKey + "$n";
	}

	public static bool IsSingular(float value)
	{
		// Zero and any fraction below one count as singular, so 0 and 0.5 take "$1", while 2 and
		// negatives such as -1 take "$n".
		return Mathf.Approximately(value, 0) || Mathf.Approximately(value, 1) || (value > 0 && value < 1);
	}
	
	public static bool IsSingular(int value)
	{
		return IsSingular((float) value);
	}

	public static bool IsPlural(float value)
	{
		return !CIGUtilities.IsSingular(value);
	}

	public static bool IsPlural(int value)
	{
		return !CIGUtilities.IsSingular(value);
	}

	//Localized and user-friendly string representation of the currencies with their keys, etc.
	public static string LocalizedString(this Currencies rawCurrencies)
	{
		var currenciesToUse = rawCurrencies.Round();

		var fullLocalizedString = string.Empty;

		// Entries always appear as cash, gold, experience; a comma goes only before an entry that
		// follows another.
		if(currenciesToUse.ContainsApproximate("Cash"))
		{
			fullLocalizedString += string.Format("{0}{1} {2}", 
			                                     (fullLocalizedString.Length > 0 ? ", " : string.Empty),
			                                     Formatter.Instance.GameCurrency(currenciesToUse.GetValue("Cash")),
			                                     Localization.Get("cash"));
		}
		if(currenciesToUse.ContainsApproximate("Gold"))
		{
			fullLocalizedString += string.Format("{0}{1} {2}",
			                                     (fullLocalizedString.Length > 0 ? ", " : string.Empty),
			                                     Formatter.Instance.GameCurrency(currenciesToUse.GetValue("Gold")),
			                                     Localization.Get("diamonds"));
		}
		if(currenciesToUse.ContainsApproximate("XP"))
		{
			fullLocalizedString += string.Format("{0}{1} {2}", 
			                                     (fullLocalizedString.Length > 0 ? ", " : string.Empty),
			                                     Formatter.Instance.GameCurrency(currenciesToUse.GetValue("XP")),
			                                     Localization.Get("experience"));
		}

		// With no cash, gold or XP present the result is "0", never an empty string.
		return fullLocalizedString.Length > 0 ? fullLocalizedString : "0";
	}

	//Returns a new copy of the original currencies without any XP (as we cannot spend XP in most cases)
	public static Currencies WithoutXPCurrency(this Currencies currencies)
	{
		var copy = new Currencies(currencies);
		// Subtracting the full XP amount zeroes XP in the copy and leaves the other entries as
		// they were.
		copy -= new Currencies("XP", currencies.GetValue("XP"));
		return copy;
	}
	
	//Keeps a sprite inside a rectangle without changing its aspect ratio
	public static Rect ScaleSprite(Rect bounds, Sprite sprite)
	{
		// A missing sprite yields a zero-size rect at the bounds origin.
		return sprite != null ? KeepRectInsideBoundsWhileKeepingAspectRatio(bounds, sprite.rect)
		                      : new Rect(bounds.x, bounds.y, 0f, 0f);
	}

	//Scales a rect to fit inside the bounds while keeping its aspect ratio
	public static Rect KeepRectInsideBoundsWhileKeepingAspectRatio(Rect bounds, Rect r)
	{
		float spriteWidth = r.width;
		float spriteHeight = r.height;
		float scaleFactor = 0;
		float widthScale = 0;
		float heightScale = 0;

		widthScale = bounds.width / spriteWidth;
		heightScale = bounds.height / spriteHeight;

		//compare
		if(heightScale < widthScale)
		{
			scaleFactor = heightScale;
		}
		else
		{
			scaleFactor = widthScale;
		}

		float width = spriteWidth * scaleFactor;
		float height = spriteHeight * scaleFactor;

		return new Rect(bounds.x, bounds.y, width, height);
	}

	public static int SortByUnlockASC(CIGBuilding a, CIGBuilding b)
	{
		if(a.unlockLevel > b.unlockLevel)
		{
			return 1;
		}
		
		if(a.unlockLevel < b.unlockLevel)
		{
			return -1;
		}
		
		// Ties on unlock level sort by gold price, highest first and floored to whole gold, then
		// by name; a 3.7 gold building sorts before a 2 gold one.
		var goldA = Mathf.FloorToInt((float)a.PurchasePrice.GetValue("Gold"));
		var goldB = Mathf.FloorToInt((float)b.PurchasePrice.GetValue("Gold"));
		
		if(goldA < goldB)
		{
			return 1;
		}
		
		if(goldA > goldB)
		{
			return -1;
		}

		return a.name.CompareTo(b.name);
	}
}
