/*
 * Builds the level in code: a ground box, two lights, the player, the ghost and a gameCycle
 * object, then links the scripts to these objects and to each other and sets their tuning values.
 * Load clears the engine before construction, so only this level's objects are registered, and
 * wakes the scripts afterwards, so Awake and Start find every field already set.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The level as its scene holds it.
/// </summary>
public class Level
{
    public GameObject player = new GameObject { layer = 7 };
    public GameObject ghost = new GameObject { transform = { position = new Vector3(10, 0, 10) } };
    public PlayerControls controls;
    public GhostIA ghostIA;
    public gameCycle cycle;

    public static Level Load()
    {
        Engine.Reset();
        var level = new Level();
        Engine.Load();
        return level;
    }

    Level()
    {
        // Centred half a unit down with size 100 by 1 by 100, the ground's top face lies at y 0
        // and it spans -50 to 50 on x and z.
        var ground = new GameObject { layer = 6, transform = { position = new Vector3(0, -0.5f, 0) } };
        ground.AddComponent<Collider>().size = new Vector3(100, 1, 100);
        new GameObject { tag = "Lights" }.AddComponent<Light>();
        new GameObject { tag = "Lights" }.AddComponent<Light>();

        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        controls = player.AddComponent<PlayerControls>();
        controls.ghostCam = new GameObject();
        controls.an = player.AddComponent<Animator>();
        controls.tuto = new GameObject { activeSelf = false };
        controls.scanCharges = 3;
        controls.scanCount = new GameObject().AddComponent<Text>();

        ghost.AddComponent<Collider>();
        ghost.AddComponent<NavMeshAgent>();
        ghostIA = ghost.AddComponent<GhostIA>();
        cycle = new GameObject().AddComponent<gameCycle>();
        ghostIA.player = cycle.player = player;
        ghostIA.gC = cycle;
        ghostIA.winText = new GameObject { activeSelf = false };
        ghostIA.credits = cycle.credits = new GameObject();
        // 1 << 6 is 64 and 1 << 7 is 128, the bits for the ground's layer 6 and the player's layer
        // 7 that Physics tests.
        ghostIA.whatIsGround = new LayerMask(1 << 6);
        ghostIA.whatIsPlayer = new LayerMask(1 << 7);
        ghostIA.walkPointRange = 5;
        ghostIA.timeBeetweenFlee = 2;
        ghostIA.sightRange = 6;
        ghostIA.fleeRange = 3;
        ghostIA.speedNormal = 1;
        ghostIA.speedBoost = 1.5f;
        ghostIA.accelNormal = 8;
        ghostIA.accelBoost = 12;

        cycle.cycleTime = 10;
        cycle.cycleMax = 3;
        cycle.ghost = ghost;
        cycle.looseText = new GameObject();
        cycle.indicator = new GameObject();
        cycle.fusesNumber = new GameObject().AddComponent<Text>();
    }
}
