// Stand-in for Unity's navigation agent (UnityEngine.AI). No nav mesh is baked here: while enabled
// and not stopped, the agent walks its object straight to its destination. Not Unity's code.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasDestination;

        public bool isOnNavMesh
        {
            get { return enabled; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        void Update()
        {
            if (hasDestination && !isStopped)
            {
                Vector3 d = destination - transform.position;
                d.y = 0;
                if (d.sqrMagnitude > 0)
                {
                    transform.rotation = Quaternion.LookRotation(d);
                }
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            }
        }
    }
}
