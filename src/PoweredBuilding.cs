using System;
using System.Collections.Generic;


namespace LanvoRix
{
	/// <summary>
	/// A building that is switched on once it is constructed and off when it is demolished, and that can be
	/// upgraded up to its maximum level, each upgrade taking its time.
	/// </summary>
	public class PoweredBuilding : Building
	{
		public int maximumLevel;

		public float upgradeDuration = 120f;

		private DateTime upgradeEndUtc;

		public bool Activated { get; private set; }

		public int CurrentLevel { get; private set; }

		public bool IsUpgrading { get; private set; }

		public bool CanUpgrade
		{
			get { return Activated && !IsUpgrading && CurrentLevel < maximumLevel; }
		}

		public double UpgradeTimeLeft
		{
			get { return IsUpgrading ? Math.Max(0.0, (upgradeEndUtc - DateTime.UtcNow).TotalSeconds) : 0.0; }
		}

		/// <summary>
		/// Switches on a constructed building that is off.
		/// </summary>
		public void Activate()
		{
			if (State == BuildingState.Normal)
			{
				Activated = true;
			}
		}

		public void StartUpgrade()
		{
			IsUpgrading = true;
			upgradeEndUtc = DateTime.UtcNow.AddSeconds(upgradeDuration);
		}

		public override void SpeedUp(double seconds)
		{
			base.SpeedUp(seconds);
			if (IsUpgrading)
			{
				upgradeEndUtc = upgradeEndUtc.AddSeconds(-seconds);
			}
		}

		protected override void Update()
		{
			base.Update();
			if (IsUpgrading && DateTime.UtcNow >= upgradeEndUtc)
			{
				IsUpgrading = false;
				CurrentLevel++;
				OnUpgradeCompleted((upgradeEndUtc - DateTime.UnixEpoch).TotalSeconds);
			}
		}

		protected override void OnConstructionCompleted()
		{
			base.OnConstructionCompleted();
			Activated = true;
		}

		protected override void OnDemolishStarted()
		{
			base.OnDemolishStarted();
			Activated = false;
		}

		/// <summary>
		/// Runs when an upgrade is done, with the time it was done at in seconds since 1970 (UTC).
		/// </summary>
		protected virtual void OnUpgradeCompleted(double upgradedTime)
		{
		}

		protected override void OnSerialize(Dictionary<string, object> values)
		{
			base.OnSerialize(values);
			values["activated"] = Activated;
			values["level"] = CurrentLevel;
			values["upgrading"] = IsUpgrading;
			values["upgradeEnd"] = upgradeEndUtc;
		}

		protected override void OnDeserialize(Dictionary<string, object> values)
		{
			base.OnDeserialize(values);
			Activated = (bool)values["activated"];
			CurrentLevel = (int)values["level"];
			IsUpgrading = (bool)values["upgrading"];
			upgradeEndUtc = (DateTime)values["upgradeEnd"];
		}
	}
}
