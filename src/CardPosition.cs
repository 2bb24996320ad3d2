/// <summary>
/// Where the dragged card is tilted, and so which answer a release validates.
/// </summary>
public enum CardPosition
{
    NEUTRAL_POS,
    LEFT_POS,
    RIGHT_POS
}
