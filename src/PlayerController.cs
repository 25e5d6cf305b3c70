/*
 * Reads mouse, axes and buttons each frame to aim a pivot at the cursor, flip the sprite, swing
 * sword hitboxes on a cooldown and teleport onto Floor colliders under the cursor. Movement is
 * computed in Update and applied as Rigidbody2D velocity in FixedUpdate. Attack power and sword
 * look depend on GameController.currentUpgrade and the Stats bonuses.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public Transform playerGFX;
    public Transform rotationPoint;
    public Sprite[] swordSprites;

    public GameObject projectile;

    float nextFire = 0;

    GameController gameController;
    Rigidbody2D rb;
    Transform gunPoint;
    Animator anim;
    Stats stats;
    Vector2 movement;

    bool teleportReady = true;

    UnityEngine.Tilemaps.Tilemap floor;

    Timer timer;

    void Start()
    {
        gameController = GameObject.FindWithTag("GameController")
            .GetComponent<GameController>();
        timer = gameController.GetComponent<Timer>();
        gunPoint = rotationPoint.GetChild(0);
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        stats = GetComponent<Stats>();
    }

    void Update()
    {
        int currentUpgrade = gameController.currentUpgrade;
        // Upgrades bring attack toward its full value: with baseAtk 10 and bonusAtk 1, upgrade 0
        // gives 10·1/2 = 5, upgrade 1 gives 20/3 ≈ 6.7, and upgrade 2 gives 7.5.
        float atk = (stats.baseAtk * stats.bonusAtk * (currentUpgrade + 1f))
            / (currentUpgrade + 2);
        // spd is the cooldown in seconds between swings, so a lower bonusSpd swings faster.
        float spd = stats.baseSpd * stats.bonusSpd;
        float mov = stats.baseMov * stats.bonusMov;

        // Inputs
        movement = new Vector2(Input.GetAxisRaw("Horizontal"),
            Input.GetAxisRaw("Vertical")).normalized;

        // Player movement
        movement *= mov;
        // GetAxisRaw yields -1, 0 or 1, and normalizing keeps diagonals from being faster: (1,1)
        // becomes about (0.71, 0.71), so with mov 80 the speed stays 80.
        anim.SetBool("isWalking", !movement.Equals(Vector2.zero));

        Vector3 spritePosition = transform.position;
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 lookDirection = (mousePosition - spritePosition).normalized;
        // The +90 here and the -90 below cancel for the pivot, which takes the raw Atan2 angle;
        // lookAngle lies in (0, 180) exactly when the cursor is right of the player.
        float lookAngle = Mathf.Atan2(lookDirection.y,
            lookDirection.x) * Mathf.Rad2Deg + 90f;

        rotationPoint.rotation = Quaternion.Euler(0f,
            0f,
            lookAngle - 90f);

        // Turned 180 degrees about Y to mirror the sprite while the cursor is left of the player.
        playerGFX.rotation = Quaternion.Euler(0f,
            lookAngle > 0 && lookAngle < 180 ? 0 : 180,
            0f);

        if (Input.GetButtonDown("Fire1") &&
            timer.GetTime() > nextFire)
        {
            nextFire = timer.GetTime() + spd;
            GameObject swordHitBox =
                Instantiate(projectile, gunPoint.position, gunPoint.rotation);

            // Upgrade 0 keeps the prefab's sprite and collider; swordSprites needs an entry for
            // every level up to upgradeCosts.Length.
            if (currentUpgrade != 0)
            {
                swordHitBox.GetComponent<SpriteRenderer>().sprite =
                    swordSprites[currentUpgrade];
                swordHitBox.GetComponent<BoxCollider2D>().size =
                    new Vector2(0.5f, 1.3f);
            }

            swordHitBox.SendMessage("SetDamage", atk);
        }

        // A ray with zero direction reports only the collider lying under the cursor point.
        RaycastHit2D ray = Physics2D.Raycast(mousePosition, Vector2.zero);
        if (ray.collider != null)
        {
            if (Input.GetButtonDown("Jump") &&
                ray.collider.CompareTag("Floor") && 
                teleportReady)
            {
                rb.position = mousePosition;
                // Teleporting stays blocked until SetTeleportReady is called.
                teleportReady = false;
                anim.SetTrigger("teleport");
            }
        }
    }

    /// <summary>
    /// GameController.LoadWorld calls this after each new World1 load.
    /// </summary>
    public void GetNewFloor()
    {
        floor = GameObject.FindWithTag("Floor")
            .GetComponent<UnityEngine.Tilemaps.Tilemap>();
    }

    public void SetTeleportReady()
    {
        teleportReady = true;
    }

    void FixedUpdate()
    {
        rb.velocity = movement;
    }
}
