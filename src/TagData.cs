/// <summary>
/// Tag names the code compares against.
/// </summary>
public static class TagData
{
    /// <summary>
    /// Each value is its field's own name, matched exactly as written, case included. Because these
    /// are const strings, they are compiled into every place that uses them, so changing one means
    /// rebuilding that code.
    /// </summary>
    public const string Player = "Player";
    public const string Dog = "Dog";
    public const string Soldier = "Soldier";
    public const string Boss = "Boss";
    public const string PoliceMan = "PoliceMan";
    public const string Water = "Water";
    public const string Chipboard = "Chipboard";
    public const string BrokenLand = "BrokenLand";
    public const string Bouns = "Bouns";
    public const string Springs = "Springs";
    public const string Bone = "Bone";
    public const string Dumbbell = "Dumbbell";
    public const string Balloons = "Balloons";
    public const string Bomb = "Bomb";
    public const string Obstances = "Obstances";
}
