// Stand-in for the in-game log viewer component Reporter: not that library. The boot scene removes it.
using UnityEngine;

public class Reporter : MonoBehaviour { }
