// Stand-in for Unity's navigation module (UnityEngine.AI): a plain agent with no navmesh that
// walks straight to its destination.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathInvalid
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        private bool has_destination, stopped;
        private Vector3 destination;

        public float remainingDistance => has_destination ? Vector3.Distance(transform.position, destination) : Mathf.Infinity;
        // Paths are straight lines found at once, so none is ever pending.
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus => has_destination ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            has_destination = true;
            return true;
        }

        // Moves the agent there; the destination stays.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        public void Stop()
        {
            stopped = true;
        }

        public void Resume()
        {
            stopped = false;
        }

        // Each frame: straight toward the destination by speed, facing its way, until within stoppingDistance.
        internal override void Tick()
        {
            Vector3 way = destination - transform.position;
            float distance = way.magnitude;
            if (!has_destination || stopped || distance <= stoppingDistance)
            {
                return;
            }
            var flat = new Vector3(way.x, 0f, way.z);
            if (flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
            float step = speed * Time.deltaTime;
            transform.position = step >= distance ? destination : transform.position + way / distance * step;
        }
    }
}
