/// <summary>
/// Layer names the code looks up.
/// </summary>
public static class LayerData
{
    public const string Ground = "Ground";
    public const string Wall = "Wall";
}
