// Stand-in for UnityEngine.AI (no Unity here): the whole world is walkable; agents walk straight to their destination.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance,
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
        public int mask { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static readonly List<string> s_Areas = new List<string> { "Walkable", "Not Walkable", "Jump" };

        // Built-in areas first, then each new name gets the next free index (32 areas like Unity; -1 after that).
        public static int GetAreaFromName(string areaName)
        {
            // Unity returns -1 for any name not set up in the project's areas, while this stub
            // adds unknown names as new areas.
            int i = s_Areas.IndexOf(areaName);
            if (i >= 0) return i;
            if (s_Areas.Count >= 32) return -1;
            s_Areas.Add(areaName);
            return s_Areas.Count - 1;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored, and the hit is the source position itself;
            // Unity returns false when no mesh point lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true, mask = areaMask };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        private bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        private void OnDisable() => ResetPath();

        private void Update()
        {
            if (isStopped || !m_HasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            Vector3 toTarget = destination - pos;
            float dist = toTarget.magnitude;
            float step = speed * Time.deltaTime;
            if (dist <= stoppingDistance || dist < 1e-4f || step <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = toTarget * (1f / dist);
            // autoBraking and obstacleAvoidanceType have no effect: the agent keeps full speed up
            // to stoppingDistance and has no acceleration, where Unity's agent slows down with
            // autoBraking on.
            float move = System.Math.Min(step, dist - stoppingDistance);
            transform.position = pos + dir * move;
            velocity = dir * speed;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
