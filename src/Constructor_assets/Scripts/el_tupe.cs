/// <summary>
/// Enumerates five element kinds: body, wheel and three weapon kinds.
/// </summary>
public enum el_tupe{body, wheel, liteweapon, medweapon, specweapon}
