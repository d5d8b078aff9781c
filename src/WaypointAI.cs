/*
 * Waypoint describes one stop on a route: its target, stopping distance, wait time and teleport,
 * hide and die flags. WaypointAI runs through its array in order and loops back to the start. For
 * each stop it either teleports or walks there with the NavMeshAgent, then waits. On a hide stop
 * it disables its renderers, colliders and agent for the wait and raises hideEvent and showEvent
 * around it. A die stop destroys the object on arrival.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[Serializable]
public struct Waypoint
{
    public Transform destination;
    public float stoppingDistance;
    public float waitTimeConstant;
    public float waitTimeRandom;
    public bool teleport;
    public bool hide;
    public bool die;

    public float ComputeWaitTime()
    {
        // For example, a constant of 3 and a random of 1 give 2 to 4 s. A result of 0 or below
        // means no wait.
        return waitTimeRandom <= 0.0f ? waitTimeConstant : (waitTimeConstant + UnityEngine.Random.Range(-waitTimeRandom, waitTimeRandom));
    }

    public void MakeDeterministic()
    {
        // The random wait is drawn once and kept. Because Waypoint is a struct, this changes only
        // the copy or array element it is called on.
        waitTimeConstant = ComputeWaitTime();
        waitTimeRandom = 0.0f;
    }
}

[RequireComponent(typeof(NavMeshAgent))]
public class WaypointAI : MonoBehaviour
{
    public event Action hideEvent;
    public event Action showEvent;
    public Waypoint[] waypoints;
    private int currentIndex;
    private NavMeshAgent agent;

    private void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
	}

    private void Start()
    {
        StartCoroutine(MoveGenerator());
    }

    private IEnumerator MoveGenerator()
    {
        while (true)
        {
            // curWaypoint is a struct copy, so the array is read but never changed here.
            Waypoint curWaypoint = waypoints[currentIndex];
            if (curWaypoint.teleport)
            {
                // The transform is set directly, without pathing, and arrival counts as immediate.
                this.transform.position = curWaypoint.destination.position;
            }
            else
            {
                Vector3 startPosition = this.transform.position;
                agent.SetDestination(curWaypoint.destination.position);
                agent.stoppingDistance = curWaypoint.stoppingDistance;
                // remainingDistance may still be stale right after SetDestination, so the loop
                // waits until the agent has moved 0.2 units on the ground plane, or is within 0.2
                // units of where it stops.
                while (Vector2.Distance(new Vector2(startPosition.x, startPosition.z), new Vector2(this.transform.position.x, this.transform.position.z)) < 0.2f
                    && Vector2.Distance(new Vector2(curWaypoint.destination.position.x, curWaypoint.destination.position.z), new Vector2(this.transform.position.x, this.transform.position.z)) > agent.stoppingDistance + 0.2f)
                    yield return new WaitForEndOfFrame();
                // This runs only after the first loop confirms movement has started, so
                // remainingDistance reflects the new path.
                while (agent.remainingDistance > agent.stoppingDistance)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // die is checked on arrival, so a dying agent skips hiding and waiting.
            if (curWaypoint.die)
            {
                break;
            }

            MeshRenderer[] renderers = null;
            Collider[] colliders = null;

            if (curWaypoint.hide)
            {
                // GetComponentsInChildren includes this object's own components. The arrays are
                // kept so the same components are re-enabled after the wait.
                renderers = GetComponentsInChildren<MeshRenderer>();
                foreach(var renderer in renderers)
                {
                    renderer.enabled = false;
                }
                colliders = GetComponentsInChildren<Collider>();
                foreach(var collider in colliders)
                {
                    collider.enabled = false;
                }
                // The agent is disabled while hidden, so it cannot be pushed or moved during the
                // wait.
                agent.enabled = false;
                hideEvent?.Invoke();
            }

            float waitTime = curWaypoint.ComputeWaitTime();
            if (waitTime > 0.0f)
            {
                yield return new WaitForSeconds(waitTime);
            }

            // renderers is set only when this waypoint hid the object, so each show pairs with a
            // hide.
            if(renderers != null)
            {
                foreach(var renderer in renderers)
                {
                    renderer.enabled = true;
                }
                foreach(var collider in colliders)
                {
                    collider.enabled = true;
                }
                agent.enabled = true;
                showEvent?.Invoke();
            }

            // The index wraps to 0 after the last waypoint, so the route repeats until it reaches
            // a die waypoint.
            currentIndex = (currentIndex + 1) % waypoints.Length;
        }

        Destroy(gameObject);
    }
}
