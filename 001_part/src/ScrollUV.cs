/*
 * Slides the renderer's main texture at a constant rate per axis by setting its offset every
 * frame.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
    public float scrollSpeed_X;
    public float scrollSpeed_Y;
    
    public ScrollUV()
    {
        this.scrollSpeed_X = 0.5F;
        this.scrollSpeed_Y = 0.5F;
    }
    
    public virtual void Update()
    {
        // The offset is computed from total elapsed time rather than added up each frame: at speed
        // 0.5 after 4 seconds, x is 2.
        float x = (Time.time * this.scrollSpeed_X);
        float y = (Time.time * this.scrollSpeed_Y);
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
    }
}
