/// <summary>
/// The country whose monster map is chosen on the world map.
/// </summary>
public enum MonsterMapClick
{
    Japan,
    France,
    UK,
    Russia,
    USA
}

public delegate void StateChangeHandler(MonsterMapClick state);
