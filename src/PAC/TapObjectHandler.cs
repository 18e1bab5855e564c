/*
 * Holds a single public callback field and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    public class TapObjectHandler : MonoBehaviour
    {
        public UnityAction OnObjectTapped;
    }
}
