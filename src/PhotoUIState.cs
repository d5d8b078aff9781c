/// <summary>
/// Display states a photo card can be in.
/// </summary>
public enum PhotoUIState
{
    hidden,
    tucked,
    drawn,
    focused
}
