/// <summary>
/// Four player slots; Scenes casts indices 0–3 to these values.
/// </summary>
public enum PlayerID
{
    player_1,
    player_2,
    player_3,
    player_4
}
