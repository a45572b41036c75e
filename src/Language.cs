/// <summary>
/// Translations for SelectLanguage; no language tables ship, so a key reads as itself.
/// </summary>
public class Language {

	public string getString(string key)
	{
		return key;
	}
}
