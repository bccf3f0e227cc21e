// Stand-in for the Unity engine: navigation, with the flat ground (y = 0) and no obstacles as the nav mesh.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// The point on the ground under or over the source point, when it lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasPath;
        public Vector3 destination;

        /// <summary>
        /// Sets the destination, taken onto the ground.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            NavMesh.SamplePosition(target, out NavMeshHit hit, float.MaxValue, 1);
            destination = hit.position;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; }

        /// <summary>
        /// 0 with no path, exactly 0 on arrival.
        /// </summary>
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        // Straight toward the destination by speed × deltaTime, stopping exactly on it.
        internal void Move(float deltaTime)
        {
            if (!hasPath || isStopped) return;
            float distance = remainingDistance, step = speed * deltaTime;
            transform.position = distance <= step ? destination : transform.position + (destination - transform.position) * (step / distance);
        }
    }
}
