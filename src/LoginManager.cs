using com.kleberswf.lib.core;

namespace GARRETRA
{
    /// <summary>
    /// Account session of the player; the boot scene makes it exist before anything reads it.
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
    }
}
