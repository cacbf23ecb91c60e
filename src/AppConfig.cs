/// <summary>
/// Holds a version number, package id and two store link format strings with a {0} slot.
/// </summary>
public class AppConfig
{
    public const int verapp = 100;
    public const string appid = "com.rescue.cut.save.girl";
    public const string urlstore = "market://details?id={0}";
    public const string urlstorehttp = "https://play.google.com/store/apps/details?id={0}";
}
