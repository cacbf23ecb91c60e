/// <summary>
/// What killed a character; BaseEnemy and BaseObstances parse their class name into it.
/// </summary>
public enum ObstanceType
{
    None,
    Bomb,
    Bullet,
    ClampTrap,
    Dumbbell,
    ElectricBaton,
    GunFire,
    LavaPit,
    Spike,
    ThumbHand,
    WaterLake,
    Dog,
    Dragon,
    PoliceMan,
    Soldier,
}
