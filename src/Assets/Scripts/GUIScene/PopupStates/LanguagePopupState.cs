using IXBERO.Storage;
using LanvoRix;

/// <summary>
/// The language popup: the chosen language becomes the game's and is kept on the device.
/// </summary>
public class LanguagePopupState : PopupBaseState
{
	private const string LanguageKey = "language";

	public override void Init()
	{
		base.Init();
		object saved;
		if (Storage.Get(StorageLifecycle.Forever).Root.TryGetValue(LanguageKey, out saved))
		{
			Localization.language = (string)saved;
		}
	}

	public void SelectLanguage(Language language)
	{
		Localization.language = language.Name;
		Storage.Get(StorageLifecycle.Forever).Root[LanguageKey] = language.Name;
		ClosePopup();
	}
}
