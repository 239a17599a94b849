/// <summary>
/// The game's name for the loading screen: Loading.current is LoadingStudio.current.
/// </summary>
public class Loading : LoadingStudio
{
    public static LoadingStudio Create(string nextScene, float delay = 0)
    {
        return CreateStudio(nextScene, delay);
    }
}
