// Stand-in for the Unity engine (not Unity's code): a navigation agent that goes straight to its
// destination at a fixed speed while it is enabled and not stopped. There is no navigation mesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 destination;
        bool hasDestination, stopped;

        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public void Stop() => stopped = true;

        public void Resume() => stopped = false;

        internal override void EnabledChanged(bool value)
        {
            if (!value) { hasDestination = false; velocity = Vector3.zero; }
        }

        internal override void EngineUpdate()
        {
            Vector3 toTarget = destination - transform.position;
            if (!hasDestination || stopped || toTarget.sqrMagnitude < 1e-6f)
            {
                velocity = Vector3.zero;
                return;
            }
            velocity = toTarget.normalized * speed;
            transform.rotation = Quaternion.LookRotation(toTarget);
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
