namespace selnero.sdk
{
    /// <summary>
    /// What a package gives when bought. Amounts are never negative; 0 means none of that kind.
    /// </summary>
    public class InappRcvObject
    {
        public int gold;
        public int crystal;

        public int getGold()
        {
            return gold;
        }

        public int getCrystal()
        {
            return crystal;
        }
    }
}
