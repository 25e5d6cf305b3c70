// Stand-in for Unity's UI (Slider, Image), Tilemaps (Tilemap) and TextMeshPro (TextMeshProUGUI):
// holders of the values that the scripts set; nothing is drawn.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, maxValue);
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}
