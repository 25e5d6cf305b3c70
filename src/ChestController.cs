/*
 * Runs a purchasable chest: half of chests are removed on load, the price rises with game time,
 * and pressing Submit inside the trigger with enough gold charges the player, shows the empty
 * chest and a random potion icon, and sends that potion's index to IncreaseStats on the player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestController : MonoBehaviour
{
    public Sprite[] potions;
    public Sprite emptyChest;
    public int goldCost = 100;
    public TextMeshProUGUI costText;
    public Image potion;

    private Animator animator;
    private SpriteRenderer chestSprite;
    private GameController gameController;
    private Timer timer;

	private void Awake()
	{
        // Integer Random.Range excludes the upper bound, so this is a 50% chance.
        if (Random.Range(0,2) == 0)
        { 
            Destroy(gameObject);
        }
	}
	void Start()
    {
        animator = GetComponent<Animator>();
        chestSprite = GetComponent<SpriteRenderer>();
        gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        timer = gameController.GetComponent<Timer>();

        // E.g. a base of 100 at time 50 costs 100 + 60 = 160 gp.
        goldCost = Mathf.RoundToInt(goldCost + (timer.GetTime() * 1.2f));

        costText.text = $"{goldCost} gp";
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any collider entering opens the chest, not only the player.
        animator.SetTrigger("Open");
        costText.gameObject.SetActive(true);
    }

	private void OnTriggerStay2D(Collider2D other)
	{
		// Gold must exceed the cost, so holding exactly goldCost is not enough.
		if ((Input.GetButtonDown("Submit")) && other.CompareTag("Player") && (gameController.GetGold() > goldCost))
        {
            gameController.DecreaseGold(goldCost);
            chestSprite.sprite = emptyChest;
            GetComponent<Collider2D>().enabled = false;
            costText.gameObject.SetActive(false); 
            // One index picks both the icon and the value sent to IncreaseStats, so the order of
            // potions pairs them.
            int randomIndex = Random.Range(0, potions.Length);
            potion.sprite = potions[randomIndex];
            potion.gameObject.SetActive(true);
            other.SendMessage("IncreaseStats", randomIndex);
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
        costText.gameObject.SetActive(false); 
	}

    public void StopAnimation()
    {
        // Disabling the animator holds the chest on its current frame.
        animator.enabled = false;
    }
}
