/*
 * Plays a sprite-sheet animation by setting the renderer material's main texture offset and scale
 * every frame, choosing the cell from elapsed game time rather than a stored frame counter.
 */
using UnityEngine;

public class AnimateSprite : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;

    public int rowNumber;
    public int colNumber;
    public int totalCells = 4;
    public int fps = 10;

    Vector2 offset;

    void Update()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        // Picks a cell from 0 to totalCells-1; e.g. fps 10 at Time.time 1.25 gives 12 % 4 = 0.
        int index = (int)(Time.time * fps) % totalCells;
        Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);
  
        var uIndex = index % colCount;
        var vIndex = index / colCount;

        float offsetX = (uIndex + colNumber) * size.x;
        // Texture offsets count from the bottom, so with rowCount 4 the top row sits at 0.75.
        float offsetY = (1.0f - size.y) - (vIndex + rowNumber) * size.y;

        offset = new Vector2(offsetX, offsetY);

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
    }
}
