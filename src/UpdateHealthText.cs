/*
 * Copies a slider's value into this object's text each frame, rounded to a whole number, so 54.6
 * shows as "55".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpdateHealthText : MonoBehaviour
{
    public Slider slider;
    TextMeshProUGUI text;
    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
    // Update is called once per frame
    void Update()
    {
        text.SetText(slider.value.ToString("F0"));
    }
}
