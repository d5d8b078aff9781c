// Stand-in for the engine's AI module (UnityEngine.AI): an agent that walks straight to its destination
// on the ground plane.
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8;
        public float stoppingDistance;
        public Vector3 destination { get; private set; }
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public float remainingDistance => hasDestination ? Flat(destination - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>Moves toward the destination at speed, facing the way it goes, and stops within stoppingDistance or on it.</summary>
        private void Update()
        {
            Vector3 offset = Flat(destination - transform.position);
            float distance = offset.magnitude;
            if (!hasDestination || distance <= stoppingDistance) return;
            float step = speed * Time.deltaTime;
            transform.position = step < distance ? transform.position + offset * (step / distance) : new Vector3(destination.x, transform.position.y, destination.z);
            transform.rotation = Quaternion.LookRotation(offset);
        }
    }
}
