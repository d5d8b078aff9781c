/*
 * Drives the city level through the text commands that GameTest sends to Program. Each test first
 * loads the city with "press F1" and five seconds of waiting. It then clicks world points, which
 * Click turns into screen pixels through the main camera, and advances time with "wait". Finally
 * it checks positions, agent speeds, printed bubble texts and whether objects were destroyed. The
 * tests cover walking, camera switching, the homeless man's reaction, picking up trash, the two
 * click rays, waypoint walkers, deterministic spawns, the message bubble and mouse look.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CityTests : GameTest
{
    /// <summary>
    /// The GameTest base constructor has already started Program, so these commands run on a fresh
    /// menu.
    /// </summary>
    public CityTests() => Run("press F1", "wait 5");

    /// <summary>
    /// Distance on the ground plane only, so an agent standing above the clicked floor point still
    /// counts as arrived: (4, 1, -3) against (4, 0, -3) gives 0.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));

    [Fact]
    public void WalkToTheClickedFloorWithTheViewCameraFollowing()
    {
        GameObject player = Find("Player");
        Click(new Vector3(4, 0, -3));
        Run("wait 3");
        Assert.True(Flat(player.transform.position, new Vector3(4, 0, -3)) < 0.1f);
        Transform view = Camera.main.transform;
        // The view camera must sit exactly 20 units back along its own forward direction from the
        // player, within 0.01.
        Assert.True(Vector3.Distance(view.position, player.transform.position - view.forward * 20) < 0.01f);

        // Program.Run skips the Show output that Run returns, because only the switch to the free
        // camera is needed here.
        Program.Run("press C");
        Transform free = Find("FreeCamera").transform;
        Vector3 before = free.position;
        // With the cursor at x 5 the free camera must move more than 4 units in one second, while
        // at 960 540 its position must stay exactly equal.
        Run("mouse 5 540", "wait 1");
        Assert.True(Vector3.Distance(before, free.position) > 4);
        before = free.position;
        Run("mouse 960 540", "wait 1");
        Assert.Equal(before, free.position);
    }

    [Fact]
    public void ClickedHomelessManIsToldToGetOutAndFleesFasterThenWandersAgain()
    {
        GameObject homeless = Find("Homeless");
        NavMeshAgent agent = homeless.GetComponent<NavMeshAgent>();
        Click(homeless.transform.position);
        // The reply must be printed within 2 seconds, the fleeing speed is 3, and after 10 more
        // seconds the speed is back to the wandering 1.5.
        Assert.Contains("text BubbleText (54): Get out!", Run("wait 2"));
        Assert.Equal(3f, agent.speed);
        Run("wait 10");
        Assert.Equal(1.5f, agent.speed);
    }

    [Fact]
    public void ClickedTrashIsPickedUpUnlessAnotherClickCancelsIt()
    {
        GameObject trash = Find("Trash");
        Click(trash.transform.position);
        // This floor click comes before the pickup finishes, so the trash must still exist 4
        // seconds later.
        Click(new Vector3(0, 0, -3));
        Run("wait 4");
        Assert.True(trash != null);
        Click(trash.transform.position);
        Run("wait 4");
        // The test relies on a destroyed object comparing equal to null, so this checks that the
        // second click's pickup went through.
        Assert.True(trash == null);
    }

    [Fact]
    public void TheFirstRayPassesAMissOrAnUnknownHitToTheSecond()
    {
        // The blocker is a 3 by 2 by 3 collider covering the clicked spot. With the default masks
        // the click hits it and the player stays at the origin.
        var blocker = new GameObject("Blocker") { layer = LayerMask.NameToLayer("Blocker") };
        blocker.transform.position = new Vector3(4, 1, -3);
        blocker.AddComponent<Collider>().size = new Vector3(3, 2, 3);
        GameObject player = Find("Player");
        Click(new Vector3(4, 0, -3));
        Run("wait 3");
        Assert.True(Flat(player.transform.position, Vector3.zero) < 0.1f);

        // With Blocker removed from the click mask the ray reaches the floor, and the player must
        // end within 2 units of the spot.
        player.GetComponent<PlayerControl>().clickRayMask = ~LayerMask.GetMask("Blocker");
        Click(new Vector3(4, 0, -3));
        Run("wait 3");
        Assert.True(Flat(player.transform.position, new Vector3(4, 0, -3)) < 2);

        // With the first ray limited to the NPC layer, a click on bare floor misses it, and the
        // second ray must still walk the player exactly there.
        player.GetComponent<PlayerControl>().clickRayNpcMask = LayerMask.GetMask("NPC");
        Click(new Vector3(0, 0, -3));
        Run("wait 3");
        Assert.True(Flat(player.transform.position, new Vector3(0, 0, -3)) < 0.1f);
    }

    [Fact]
    public void CSwitchesTheActiveCameraAndItsListener()
    {
        // After the switch the view camera is no longer found and the free camera's FMOD listener
        // is enabled. Switching back must leave exactly one Camera.
        Assert.Contains("cameras: FreeCamera at", Run("press C"));
        Assert.False(Find("ViewCamera") != null);
        Assert.True(Find("FreeCamera").GetComponent<FMODUnity.StudioListener>().enabled);
        Assert.Contains("cameras: ViewCamera at", Run("press C"));
        Assert.Single(All<Camera>());
    }

    [Fact]
    public void WalkersHideWithoutLitteringAndDieAtTheEndOfTheirRoute()
    {
        // Frames are stepped one at a time until the tourist's renderer turns off, which is its
        // hidden state. The litter count near that spot is kept so the test can check that coming
        // out of hiding drops nothing.
        WaypointAI tourist = All<WaypointAI>().First(w => w.name == "Tourist");
        MeshRenderer body = tourist.GetComponent<MeshRenderer>();
        while (body.enabled) Engine.Frame();
        Vector3 at = tourist.transform.position;
        // Counts litter within 0.3 ground units of the hiding spot.
        int LitterThere() => All<GameObject>().Count(g => g.name == "Litter" && Flat(g.transform.position, at) < 0.3f);
        int before = LitterThere();
        GameObject oldLitter = All<GameObject>().First(g => g.name == "Litter");
        while (!body.enabled) Engine.Frame();
        Assert.Equal(before, LitterThere());
        // On reappearing, the collider and the agent must both be enabled again.
        Assert.True(tourist.GetComponent<Collider>().enabled && tourist.GetComponent<NavMeshAgent>().enabled);
        Run("wait 15");
        Assert.True(tourist == null);
        Assert.True(oldLitter == null);

        // For 20 one-second checks the homeless man must stay within 4 ground units of (6, 1, 4).
        for (int i = 0; i < 20; i++)
        {
            Run("wait 1");
            Assert.True(Flat(Find("Homeless").transform.position, new Vector3(6, 1, 4)) < 4);
        }

        // Builds a waypoint target at height 1 on the line z = -10.
        Transform Point(float x) => new GameObject("Point") { transform = { position = new Vector3(x, 1, -10) } }.transform;
        var walker = new GameObject("Walker") { transform = { position = new Vector3(0, 1, -10) } };
        walker.AddComponent<NavMeshAgent>();
        WaypointAI ai = walker.AddComponent<WaypointAI>();
        // The walker starts at x 0, goes to x 2 and then to x 2.1, which is marked die, so within
        // 3 seconds the WaypointAI must be destroyed.
        ai.waypoints = new[] { new Waypoint { destination = Point(2) }, new Waypoint { destination = Point(2.1f), die = true } };
        Run("wait 3");
        Assert.True(ai == null);
    }

    [Fact]
    public void DeterministicSpawnsFixOneWaitEachAndLeaveTheRouteRandom()
    {
        // After 12 seconds exactly two businessmen exist. The deterministic spawner keeps its own
        // random wait of 1, while each spawned route's first waypoint has a random wait of 0 and a
        // constant in 2 to 4 that differs between the two spawns.
        Run("wait 12");
        WaypointAiSpawner spawner = All<WaypointAiSpawner>().First(s => s.makeWaypointsDeterministic);
        Waypoint[][] routes = All<WaypointAI>().Where(w => w.name == "Businessman").Select(w => w.waypoints).ToArray();
        Assert.Equal(2, routes.Length);
        Assert.Equal(1f, spawner.waypoints[0].waitTimeRandom);
        Assert.All(routes, r => Assert.Equal(0f, r[0].waitTimeRandom));
        Assert.All(routes, r => Assert.InRange(r[0].waitTimeConstant, 2f, 4f));
        Assert.NotEqual(routes[0][0].waitTimeConstant, routes[1][0].waitTimeConstant);
    }

    [Fact]
    public void BubbleFacesAlongTheViewCameraAndHidesWhileItIsOff()
    {
        // After the homeless man is clicked, his bubble must face along the view camera's forward
        // direction within 1e-3.
        Click(Find("Homeless").transform.position);
        Run("wait 1");
        Transform bubble = Find("MessageBubble").transform;
        Assert.True(Vector3.Distance(bubble.forward, Camera.main.transform.forward) < 1e-3f);
        // While the free camera is on, no bubble text is printed.
        Assert.DoesNotContain("BubbleText", Run("press C"));
        // The player's own bubble is found with inactive children included. The test expects a 1.5
        // second message to outlast 3 seconds of aiming, to remain 1 second after unaim, and to be
        // gone 2.5 seconds after unaim.
        Run("press C", "wait 3", "aim");
        Find("Player").GetComponentInChildren<MessageBubble>(true).ShowMessage("Hi", 1.5f);
        Run("wait 3");
        Assert.True(Find("MessageBubble") != null);
        Run("unaim", "wait 1");
        Assert.True(Find("MessageBubble") != null);
        Run("wait 1.5");
        Assert.True(Find("MessageBubble") == null);
    }

    [Fact]
    public void MouseLookYawsTheBodyAndPitchesTheCameraWithinAQuarterTurn()
    {
        // In the free camera, "look" turns the rig about y and pitches only the camera's local x,
        // and it locks the cursor.
        Program.Run("press C");
        Transform camera = Find("FreeCamera").transform, rig = Find("FreeCameraRig").transform;
        Run("look 5 -3");
        Assert.Equal(55f, rig.eulerAngles.y, 2);
        Assert.Equal(6f, camera.localRotation.eulerAngles.x, 2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // A large downward look must clamp the pitch at 90 degrees, a quarter turn.
        Run("look 0 -100");
        Assert.Equal(90f, camera.localRotation.eulerAngles.x, 1);
    }
}
