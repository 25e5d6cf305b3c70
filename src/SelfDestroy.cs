/*
 * Offers public methods to destroy or deactivate this object, and to hide the shared StatText
 * label and stop its Animator, undoing what Stats.IncreaseStats turns on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelfDestroy : MonoBehaviour
{
    TextMeshProUGUI statUpgradeText;
    void Start()
    {
        statUpgradeText =
            GameObject.FindWithTag("StatText")
            .GetComponent<TextMeshProUGUI>();
    }
    public void SelfDestroyMe()
    {
        Destroy(gameObject);
    }

    public void DisableMe()
    {
        gameObject.SetActive(false);
    }

    public void DisableText()
    {
        statUpgradeText.GetComponent<Animator>().enabled = false;
        statUpgradeText.enabled = false;
    }
}
