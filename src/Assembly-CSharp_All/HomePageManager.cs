/// <summary>
/// The home page: records that the player came through it (the map plays its welcome voice once).
/// </summary>
public class HomePageManager : GamePageManager
{
    public static bool m_isEnteredHome;

    protected override void OnLoadingRemoved()
    {
        m_isEnteredHome = true;
    }
}
