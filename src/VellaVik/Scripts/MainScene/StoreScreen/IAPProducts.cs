// Products of the store; the *_ITEM ones are bought once, the packages give skill points
public enum IAPProducts
{
    /// <summary>
    /// Order matters: (int)product indexes IAPManager's price list.
    /// </summary>
    TREASURER_ITEM,
    VISIONARY_ITEM,
    BOOK_OF_LEGENDS_ITEM,
    APPRENTICE_PACKAGE,
    SQUIRE_PACKAGE,
    EXPLORER_PACKAGE,
    KNIGHT_PACKAGE,
    GUARDIAN_PACKAGE,
    LEGEND_PACKAGE
}
