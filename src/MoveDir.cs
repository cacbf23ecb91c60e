public enum MoveDir
{
    None,
    /// <summary>
    /// Background spells the unset value this way; it is the same value as None.
    /// </summary>
    none = None,
    Left,
    Right,
    Auto,
}
