// Stand-in for the Path Creator asset's PathCreator (PathCreation API): a polyline path; no asset code.
using System;
using UnityEngine;

namespace PathCreation
{
    public class PathCreator : MonoBehaviour
    {
        // The path's points, relative to this object's transform.
        public Vector3[] points;
        public bool isClosedLoop;

        // Raised by the editor when the path is edited; nothing edits a path while the game runs.
        public event Action pathUpdated;

        private VertexPath cachedPath;

        public VertexPath path
        {
            get
            {
                if (cachedPath == null || !cachedPath.IsBuiltFrom(points, transform, isClosedLoop))
                {
                    cachedPath = new VertexPath(points, transform, isClosedLoop);
                }
                return cachedPath;
            }
        }

    }
}
