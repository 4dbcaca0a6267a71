using System;
using IXBERO.Core;
using UnityEngine;

public sealed class CIGVariables : SingletonMonobehaviour<CIGVariables>
{
	/******
	 * IGP Progression Configuration
	 */
	
	//Factor for expansion costs in cash
	public decimal FactorForExpansionCostsCash {get {return 1.25m;}}

	//Whether or not different timewarp settings are allowed
	public bool AllowDifferentTimewarpSettings {get {return true;}}
	
	//Gold penalty
	public decimal ConstructionCostGoldPenalty {get {return 2m;}}
	
	//Ratio between gold and cash
	public decimal GoldToCashRatio {get {return 20000m;}}

	//Turns a value of "cash" into a gold currency
	public decimal TranslateCashToGold(decimal cash)
	{
		// Zero is handled first because the one-gold minimum below would otherwise apply.
		if(cash == 0m)
		{
			return 0m;
		}

		// Any nonzero cash costs at least one gold: 50000 gives 2 (2.5 floored), and 5000 gives 1
		// rather than 0.
		return Math.Max(1m, Math.Floor(cash / GoldToCashRatio));
	}
	
	//Citizen costs in cash
	public decimal CitizenCostCash {get {return 1000m;}}

	//Happiness costs in cash
	public decimal HappinessCostCash {get {return 750m;}}
	
	//Determines the speed for leveling up
	public double FactorForUpLevellingSpeed {get {return 1;}}

	//Speedup cost factor, read from the "succf" API property
	public float FactorForSpeedupCostCash()
	{
		var factor = CIGWebService.Instance.GetApiProperty("succf");
		if(string.IsNullOrEmpty(factor))
		{
			return 1;
		}

		// Only the exact strings "50%" and "150%" are recognised; any other value keeps the factor
		// at 1.
		if(factor == "50%")
		{
			return 0.5f;
		}
		
		if(factor == "150%")
		{
			return 1.5f;
		}

		return 1;
	}

	//Configurable commercial ROI per level to the original value
	private static float[] UPGRADE_COMMERCIAL_ROI = new float[] {7.5f, 8.25f, 9.38f, 11.06f, 13.59f, 17.39f, 23.09f, 31.63f, 44.44f, 63.67f, 92.5f, 135.75f, 200.62f};
	public float UpgradeCommercialROI(int level)
	{
		// Levels wrap modulo the 13 entries, so level 13 reads the level 0 value 7.5 again.
		return UPGRADE_COMMERCIAL_ROI[level % UPGRADE_COMMERCIAL_ROI.Length];
	}
	
	//Configurable residential multipliers per level to the original value
	private static float[] UPGRADE_RESIDENTIAL_MULTIPLIER = new float[] {1.5f, 2.25f, 3.38f, 5.06f, 7.59f, 11.39f, 17.09f, 25.63f, 38.44f, 57.67f, 86.5f, 129.75f, 194.62f};
	/// <summary>
	/// Entries grow by about 1.5 per level, and each commercial value is this value plus 6, e.g.
	/// 1.5 + 6 = 7.5.
	/// </summary>
	public float UpgradeResidentialMultiplier(int level)
	{
		return UPGRADE_RESIDENTIAL_MULTIPLIER[level % UPGRADE_RESIDENTIAL_MULTIPLIER.Length];
	}
	
	//Configurable environmenal multipliers per level to the original value
	private static float[] UPGRADE_ENVIRONMENTAL_MULTIPLIER = new float[] {1.3f, 1.69f, 2.20f, 2.86f, 3.71f, 4.83f, 6.27f, 8.16f, 10.60f, 13.79f, 17.92f, 23.30f, 30.29f};
	/// <summary>
	/// Entries grow by about 1.3 per level: 1.3, 1.69, 2.20.
	/// </summary>
	public float UpgradeEnvironmentalMultiplier(int level)
	{
		return UPGRADE_ENVIRONMENTAL_MULTIPLIER[level % UPGRADE_ENVIRONMENTAL_MULTIPLIER.Length];
	}

	//Configurable upgrade cost factor per level for power buildings
	private static float[] UPGRADE_POWER_BUILDING = new float[] {1.1f, 1.20f, 1.30f, 1.45f, 1.60f, 1.75f, 1.90f, 2.10f, 2.30f, 2.50f, 2.70f, 2.80f, 3.0f};
	public float UpgradeCostFactorPowerBuilding(int level)
	{
		return UPGRADE_POWER_BUILDING[level % UPGRADE_POWER_BUILDING.Length];
	}

	//Configurable upgrade cost factor for Gold buildings
	public float UpgradeCostFactorGoldBuildings {get {return 0.55f;}}
	
	//Configurable upgrade costs per citizen
	public float UpgradeCostPerCitizen {get {return 1000;}}
	
	//Configurable upgrade costs for happiness
	public float UpgradeCostPerHappiness {get {return 1000;}}
}
