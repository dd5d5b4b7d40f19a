/// <summary>
/// Lists language codes, with NONE first so it is the default zero value.
/// </summary>
public enum Language {
    NONE,
	DE,
	EN,
	ES,
	FR,
	IT,
	PT_BR,
	RU,
	TR
}
