using IXBERO.Storage;
using LanvoRix;

/// <summary>
/// The player's settings, kept on the device.
/// </summary>
public sealed class CIGSettings : StatefulSingleton<CIGSettings>
{
	private const string NotificationsEnabledKey = "NotificationsEnabled";

	public bool NotificationsEnabled
	{
		get { return (bool)GetValue(NotificationsEnabledKey, true); }
		set { SetValue(NotificationsEnabledKey, value); }
	}

	protected override void OnNewGameState()
	{
	}

	protected override string GetStorageKey()
	{
		return "settings";
	}

	protected override StorageLifecycle GetLifecycle()
	{
		return StorageLifecycle.Forever;
	}
}
