/*
 * Moves a ghost on the navmesh: it wanders while the player is far, walks away when the player is
 * seen, and sprints away when the player is close. Each Update picks one behaviour from two sphere
 * checks, and all three behaviours share walkPointSet and the agent's speed settings. A touch from
 * the player while gameCycle reports the lights on shows the win screen and freezes the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GhostIA : MonoBehaviour
{
    public NavMeshAgent agent;
    public GameObject player;
    public gameCycle gC;
    public GameObject winText;
    public GameObject credits;

    public LayerMask whatIsGround;
    public LayerMask whatIsPlayer;

    public Vector3 walkPoint;
    bool walkPointSet;
    public float walkPointRange;

    public float timeBeetweenFlee;
    bool alreadyFleeing;

    public float sightRange;
    public float fleeRange;
    public bool playerInSightRange; 
    public bool playerInFleeRange;

    public float speedNormal;
    public float speedBoost;

    public float accelNormal;
    public float accelBoost;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        
        agent.speed = speedNormal;
        agent.acceleration = accelNormal;
    }

    private void Update()
    {
        // Both checks look for any collider on whatIsPlayer inside a sphere around the ghost. If
        // the player is in flee range but not in sight range, none of the three branches runs and
        // the agent keeps its last destination.
        playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
        playerInFleeRange = Physics.CheckSphere(transform.position, fleeRange, whatIsPlayer);

        if (!playerInSightRange && !playerInFleeRange) Roaming();
        if (playerInSightRange && !playerInFleeRange) AvoidPlayer();
        if(playerInSightRange && playerInFleeRange) FleePlayer();

    }

    private void Roaming()
    {
        agent.speed = speedNormal;
        agent.acceleration = accelNormal;

        if (!walkPointSet) SearchWalkPoint();

        if(walkPointSet)
        {
            agent.SetDestination(walkPoint);
        }

        // Coming within 1 unit of the point clears it, so the next Roaming call picks a new one.
        if((transform.position - walkPoint).magnitude < 1f)
        {
            walkPointSet = false;
            StartCoroutine(Wait());
        }
    }

    private void SearchWalkPoint()
    {
        float randomZ = Random.Range(-walkPointRange, walkPointRange);
        float randomX = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

        // A candidate only counts if there is ground within 2 units below it. Otherwise
        // walkPointSet stays false and Roaming tries again on the next frame.
        if(Physics.Raycast(walkPoint, -transform.up, 2f, whatIsGround))
        {
            walkPointSet = true;
        }
    }

    private void AvoidPlayer()
    {
        agent.speed = speedNormal;
        agent.acceleration = accelNormal;

        agent.SetDestination(RunAway());
        // Clearing the point makes roaming pick a fresh one once the player leaves range.
        walkPointSet = false;
    }

    private void FleePlayer()
    {
        agent.speed = speedBoost;
        agent.acceleration = accelBoost;

        agent.SetDestination(RunAway());
        walkPointSet = false;

        // One ResetFlee is queued at a time, so the sprint holds while the player stays in flee range.
        if (!alreadyFleeing) Invoke(nameof(ResetFlee), timeBeetweenFlee);
        alreadyFleeing = true;
    }

    private void ResetFlee()
    {
        alreadyFleeing = false;
        agent.speed = speedNormal;
        agent.acceleration = accelNormal;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, fleeRange);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }

    public IEnumerator Wait()
    {
        yield return new WaitForSeconds(1);
    }

    public Vector3 RunAway()
    {
        // The destination mirrors the player's position through the ghost: with the ghost at
        // (0,0,0) and the player at (3,0,4), it is (-3,0,-4), as far from the ghost as the player
        // is.
        Vector3 runToVec = transform.position - player.transform.position;

        return transform.position + runToVec;
    }

    void OnTriggerEnter(Collider playerC)
    {
        // Only a touch while the lights are on wins. A timeScale of 0 stops physics steps and
        // scaled time, which includes gameCycle's timer.
        if (playerC == player.GetComponent<Collider>() && gC.lightOn)
        {
            winText.SetActive(true);
            credits.SetActive(true);
            Time.timeScale = 0f;
        }
    }

}
