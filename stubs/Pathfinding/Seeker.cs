// Stand-in for the A* Pathfinding Project's Seeker and Path (Pathfinding), written from its callers in src: not that library.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public delegate void OnPathDelegate(Path p);

    /// <summary>Finds paths for its object: the straight line from start to end, answered on the next frame (no graph, nothing in the way).</summary>
    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path { vectorPath = new List<Vector3> { start, end } };
            StartCoroutine(Answer(path, callback));
            return path;
        }

        private IEnumerator Answer(Path path, OnPathDelegate callback)
        {
            yield return null;
            if (callback != null) callback(path);
        }
    }
}
