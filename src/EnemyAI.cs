/*
 * Chases the player with the Pathfinding Seeker: after wakeUpTime it requests a new path every
 * waypointUpdate seconds, and each physics step it heads for the current waypoint only while the
 * player is within seekRange, farther than keepDistance, and stop is clear. Each frame it also
 * records the angle to the player, which flips the graphics and which BossController reads through
 * GetRotZ.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public Transform enemyGFX;
    public float wakeUpTime = 1f;
    public float waypointUpdate = 0.5f;
    public float seekRange = 5;
    public float keepDistance = 2f;
    public bool stop;
    private Path path;
    private float nextWaypointDistance = 0.25f;
    private int currentWaypoint = 0;
    private Transform target;
    private Seeker seeker;
    private Rigidbody2D rb;
    private Stats stats;
    private float speed;
    private float rotZ;
    private Timer timer;

    void Start()
    {
        timer = GameObject.FindWithTag("GameController").GetComponent<Timer>();
        target = GameObject.FindGameObjectWithTag("Player").transform;
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        stats = GetComponent<Stats>();
        // Speed is fixed at spawn and grows with time, e.g. baseMov 200 at time 20 gives 203.
        speed = stats.baseMov + (timer.GetTime() * 0.15f);
        StartCoroutine(DelayedStart(wakeUpTime));
    }

    void Update()
    {
        Vector3 dir = target.position - transform.position;
        rotZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        float flip = rotZ + 90;

        // Adding 90 maps a player on the right (angles -90 to 90) to 0 to 180, which leaves the
        // graphics unflipped; otherwise they turn 180 degrees.
        enemyGFX.rotation = Quaternion.Euler(0f, (flip > 0 && flip < 180) ? 0 : 180, 0f);
    }

    IEnumerator DelayedStart(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        InvokeRepeating("UpdatePath", 0, waypointUpdate);
    }

    void UpdatePath()
    {
        // A new request is made only when the last one has finished, so searches do not overlap.
        if (seeker.IsDone())
        {
            seeker.StartPath(rb.position, target.position, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
        // A failed search keeps the previous path.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    void FixedUpdate()
    {
        // Cleared first, so that the early returns below hold the enemy in place.
        rb.velocity = Vector2.zero;
        if (path == null || stop || Vector3.Distance(transform.position, target.position) > seekRange)
            return;
        if (currentWaypoint >= path.vectorPath.Count || Vector3.Distance(transform.position, target.position) < keepDistance)
        {
            return;
        }

        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Inside FixedUpdate deltaTime is the fixed step, so speed is scaled by it, e.g. 200 at
        // 0.02 gives 4 units per second.
        rb.velocity = speed * Time.deltaTime * direction;
        
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);
        // Within 0.25 units the next waypoint is taken; past the last one the earlier check holds
        // the enemy until a new path arrives.
        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }

    public float GetRotZ() {
        return rotZ;
    }
}
