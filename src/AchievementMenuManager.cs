using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The achievement menu held by UIGeneral; its panels come with the achievement screens.
    /// </summary>
    public class AchievementMenuManager : MonoBehaviour
    {
    }
}
