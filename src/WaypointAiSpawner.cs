/*
 * Spawns copies of a prefab at jittered intervals, optionally one at once, and hands each copy
 * this spawner's waypoint array. With makeWaypointsDeterministic, each copy gets its own array
 * whose wait times are drawn once. That copy then repeats the same waits on every loop. Otherwise
 * every copy shares one array and draws new waits at each stop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaypointAiSpawner : MonoBehaviour
{
	public Waypoint[] waypoints;
	public float spawnTimeConstant = 1.0f;
	public float spawnTimeRandom;
	public GameObject spawnPrefab;
    public bool spawnAtStart = true;
    public bool makeWaypointsDeterministic;

    public void Start()
    {
        StartCoroutine(SpawnGenerator());
    }

    private IEnumerator SpawnGenerator()
    {
        if (spawnAtStart)
        {
            Spawn();
        }

        while (true)
        {
            float time = spawnTimeConstant;
            if (spawnTimeRandom > 0)
            {
                // For example, 1.0 and 0.5 give 0.5 to 1.5 s between spawns.
                time += Random.Range(-spawnTimeRandom, spawnTimeRandom);
            }
            yield return new WaitForSeconds(time);
            Spawn();
        }
    }

    private void Spawn()
    {
        Waypoint[] useableWaypoints = waypoints;

        if (makeWaypointsDeterministic)
        {
            // Waypoint is a struct, so the cloned array holds separate copies, and
            // MakeDeterministic leaves the serialized array unchanged.
            useableWaypoints = (Waypoint[])waypoints.Clone();
            for(int i = 0; i < useableWaypoints.Length; i++)
            {
                useableWaypoints[i].MakeDeterministic();
            }
        }
        
        //Make sure they are in the correct scene
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(1));

        Transform spawnerTransform = transform;
        // The spawned object is parented to the spawner's parent and must have a WaypointAI for
        // the waypoints to be assigned. Its Start begins the route after this assignment.
        Instantiate(spawnPrefab, spawnerTransform.position, spawnerTransform.rotation, gameObject.transform.parent).GetComponent<WaypointAI>().waypoints = useableWaypoints;
    }
}
