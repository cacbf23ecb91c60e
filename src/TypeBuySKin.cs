public enum TypeBuySKin
{
    /// <summary>
    /// Unlocked by a rewarded ad; the skin screen spells it Ads and SkinOb none.
    /// </summary>
    None,
    Ads = None,
    none = None,
    money,
    gem,
}
