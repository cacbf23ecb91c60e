/*
 * What each daily quest counts; QuestManager finds a quest by it.
 */
namespace Quest
{
    public enum MissionType
    {
        Play_count,
        Win,
        Kill_dog,
        Kill_solider,
        Kill_boss,
        Ads_day,
        Get_kind_in_play,
    }
}
