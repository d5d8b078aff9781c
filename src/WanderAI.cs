/*
 * Makes a NavMeshAgent wander around its starting point. Every positionGeneratorTime it picks a
 * random point within wanderRadius and steers toward the average of the last averageWindowSize
 * points, which smooths its path. GetOutFrom interrupts this: the agent heads getOutDistance away
 * from a given position at increased speed. After getOutWaitTime, normal speed returns and
 * wandering resumes around the original centre.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class WanderAI : MonoBehaviour
{
    public float wanderRadius = 4;
    public int averageWindowSize = 5;
    public float positionGeneratorTime = 0.5f;
    public float getOutDistance = 5;
    public float getOutWaitTime = 10;
    public float getOutSpeedMultiplier = 2;
    private NavMeshAgent agent;
    private Vector3 wanderCenter;
    private WindowedAverageVector3 average;
    private Coroutine generatorCoroutine;
    private float baseSpeed, baseAcceleration;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // The window size is read once here, so changing averageWindowSize later has no effect.
        average = new WindowedAverageVector3(averageWindowSize);
        baseSpeed = agent.speed;
        baseAcceleration = agent.acceleration;
    }

    private void Start()
    {
        // The centre is fixed at the start position and does not move, even after fleeing.
        wanderCenter = transform.position;
        generatorCoroutine = StartCoroutine(WanderGenerator());
    }

    public void GetOutFrom(Vector3 awarePosition)
    {
        Vector3 curPos = transform.position;
        // If awarePosition equals the current position, the direction is zero and the destination
        // is the agent's own position.
        Vector3 getOutDirection = (curPos - awarePosition).normalized;
        Debug.DrawRay(curPos, getOutDirection, Color.red, 15);
        // generatorCoroutine always holds the running loop, including the resumed one, so stopping
        // it cancels the wander or a pending resume.
        StopCoroutine(generatorCoroutine);
        average.Clear();
        // The window is reset and seeded with the flee target, so the next few wander targets are
        // averaged toward it instead of toward older points.
        average.InsertValue(curPos + getOutDirection * getOutDistance);
        agent.SetDestination(curPos + getOutDirection * getOutDistance);
        agent.speed = baseSpeed * getOutSpeedMultiplier;
        agent.acceleration = baseSpeed * getOutSpeedMultiplier;
        generatorCoroutine = StartCoroutine(WaitAndContinueGenerator(getOutWaitTime));
    }

    private IEnumerator WaitAndContinueGenerator(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        agent.speed = baseSpeed;
        agent.acceleration = baseAcceleration;
        // Yielding the enumerator runs the wander loop nested inside this coroutine, so the same
        // stored handle can still stop it.
        yield return WanderGenerator();
    }

    private IEnumerator WanderGenerator()
    {
        while (true)
        {
            Vector2 temp = Random.insideUnitCircle * wanderRadius;
            Vector3 pos = wanderCenter + new Vector3(temp.x, 0, temp.y);
            average.InsertValue(pos);
            agent.SetDestination(average.average);
            yield return new WaitForSeconds(positionGeneratorTime);
        }
    }
}
