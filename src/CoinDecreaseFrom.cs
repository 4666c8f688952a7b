/// <summary>
/// Names the two reasons for taking coins away, hint and unlockmode.
/// </summary>
public enum CoinDecreaseFrom
{
    hint,
    unlockmode
}
