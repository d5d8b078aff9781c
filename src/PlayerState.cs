/// <summary>
/// Enumerates the player's two states, Movement and Photo; Movement is the default value 0.
/// </summary>
public enum PlayerState
{
    Movement, Photo
}
