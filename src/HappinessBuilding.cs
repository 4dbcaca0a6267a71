/*
 * A powered building that contributes a happiness value, reported only while Activated. The value
 * is set to the base on construction, cleared when demolition starts, raised on each completed
 * upgrade by UpgradeHappiness, and saved and restored under the "happiness" key.
 */
using System;
using System.Collections.Generic;

namespace LanvoRix
{

	public class HappinessBuilding: PoweredBuilding
	{
		#region Fields

		public int baseHappinessValue;

		protected int currentHappiness;

		#endregion

		#region Properties

		public virtual int Happiness
		{
			get { return Activated ? currentHappiness : 0; }
			protected set { currentHappiness = value; }
		}

		#endregion

		#region Protected

		protected virtual int UpgradeHappiness(int toLevel)
		{
			if (maximumLevel != 0)
			{
				// Levels gained, never negative.
				var upgrade = Math.Max(0, toLevel - CurrentLevel);
				// Integer arithmetic: base 10, maximumLevel 5, toLevel 2 gives 10 + 20 / 5 = 14.
				var upgradedHappiness = baseHappinessValue + toLevel * baseHappinessValue / maximumLevel;
				// Measured against Happiness, which reads 0 while not Activated.
				var happinessDelta = upgradedHappiness - Happiness;
				if (baseHappinessValue < 0)
				{
					// Negative bases move down by at least one point per level gained.
					return Math.Min(-upgrade, happinessDelta);
				}
				else
				{
					// Example: target 14, Happiness 10, one level gained gives Max(1, 4) = 4.
					return Math.Max(upgrade, happinessDelta);
				}
			}
			// A zero maximumLevel would divide by zero, so no change is made.
			return 0;
		}

		protected override void OnConstructionCompleted()
		{
			base.OnConstructionCompleted();
			Happiness = baseHappinessValue;
		}

		protected override void OnDemolishStarted()
		{
			base.OnDemolishStarted();
			Happiness = 0;
		}

		protected override void OnUpgradeCompleted(double upgradedTime)
		{
			base.OnUpgradeCompleted(upgradedTime);
			Happiness += UpgradeHappiness(CurrentLevel);
		}

		protected override void OnSerialize(Dictionary<string, object> values)
		{
			base.OnSerialize(values);
			values["happiness"] = currentHappiness;
		}

		protected override void OnDeserialize(Dictionary<string, object> values)
		{
			base.OnDeserialize(values);
			if (values.ContainsKey("happiness"))
			{
				// The stored value must be a boxed int, or the cast throws.
				currentHappiness = (int)values["happiness"];
			}
		}

		#endregion

	}

}
