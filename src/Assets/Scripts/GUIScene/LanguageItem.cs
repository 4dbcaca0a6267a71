using UnityEngine;

/// <summary>
/// One language of the language popup.
/// </summary>
public class LanguageItem : MonoBehaviour
{
	public CIGEnums.ELanguage language;
}
