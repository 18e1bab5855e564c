using System;
using UnityEngine;

namespace GARRETRA.Story
{
    /// <summary>
    /// Serialized choice of a scene by its name; the text of the choice is the scene name that
    /// GameStory loads.
    /// </summary>
    [Serializable]
    public class SceneDictionary
    {
        [SerializeField] private string _sceneName = string.Empty;

        public override string ToString()
        {
            return _sceneName;
        }
    }
}
