// Shot of a canon: a fire ball or a ghost ball
public enum ShootType
{
    /// <summary>
    /// FIRE is 0, the value of an unset ShootType field.
    /// </summary>
    FIRE,
    GHOST
}
