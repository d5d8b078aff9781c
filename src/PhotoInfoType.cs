/// <summary>
/// Used to set appropriate color and name to the infobox
/// </summary>
public enum PhotoInfoType : byte
{
    /// <summary>
    /// None stays first so a default value means no subject.
    /// </summary>
    None,
    Target,
    Trash,
    UglyBuilding,
    Tourist,
    Homeless,
    Buisnessman
}
