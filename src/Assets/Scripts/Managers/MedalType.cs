// None must stay 0: the medal sprites are indexed with (int)medal - 1
public enum MedalType
{
    None,
    Bronze,
    Silver,
    Gold
}
