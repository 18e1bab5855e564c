/*
 * Base for story steps that run as coroutines through ExecuteEvent.
 */
using System.Collections;
using UnityEngine;

namespace GARRETRA.Story
{
    public abstract class BaseStoryEvent : MonoBehaviour
    {
        public abstract IEnumerator ExecuteEvent();
    }
}
