namespace selnero.sdk
{
    /// <summary>
    /// One of the maker's other games, as shown by ItemOtherGameControl: its title, its store
    /// link and the address of its avatar image.
    /// </summary>
    public class OtherGameModel
    {
        public string name;
        public string link;
        public string avatar;
    }
}
