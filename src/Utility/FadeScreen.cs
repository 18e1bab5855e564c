using com.kleberswf.lib.core;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Full-screen fade between scenes and story steps.
    /// </summary>
    public class FadeScreen : Singleton<FadeScreen>
    {
    }
}
