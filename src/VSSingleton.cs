/// <summary>
/// Remembers for the whole run whether the start-up check found wrong visual settings.
/// </summary>
public class VSSingleton
{
    private static VSSingleton instance;

    public static VSSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VSSingleton();
            }
            return instance;
        }
    }

    public bool wrongSettings;
}
