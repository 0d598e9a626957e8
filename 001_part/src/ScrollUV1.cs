/*
 * Sets the renderer's main texture offset from elapsed time every frame, with a third speed and an
 * integer switch choosing which assignment runs.
 */
using UnityEngine;

public class ScrollUV1 : MonoBehaviour
{
    public float scrollSpeed_X;
    public float scrollSpeed_Y;
    public float scrollSpeed_Z;
    /// <summary>
    /// Only the value 1 takes the first branch in Update; 0, the default, and any other value use
    /// the two-component offset.
    /// </summary>
    public int z;
    
    public ScrollUV1()
    {
        this.scrollSpeed_X = 0.5F;
        this.scrollSpeed_Y = 0.5F;
        this.scrollSpeed_Z = 0.5F;
    }
    
    public virtual void Update()
    {
        float x = (Time.time * this.scrollSpeed_X);
        float y = (Time.time * this.scrollSpeed_Y);
        float offsetZ = (Time.time * this.scrollSpeed_Z);
        if (this.z == 1) {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector3(x, y, offsetZ);
        }
        else {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
        }
    }
}
