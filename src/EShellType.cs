/// <summary>
/// Five shell kinds; Scenes.Arena builds one shell of each.
/// </summary>
public enum EShellType
{
    SKULL,
    CUP,
    BOTTLE,
    TENNIS,
    RUBBER
}
