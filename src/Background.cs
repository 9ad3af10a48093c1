/*
 * Keeps the child tk2dSprite found by Init and rescales it on request.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    private tk2dSprite sprite;

    public void Start()
    {
	}

    public void Init()
    {
        sprite = this.gameObject.GetComponentInChildren<tk2dSprite>();
    }

    public void SetBackground(string filename)
    {
        
    }

    public void SetScale(float x, float y, float z)
    {
        // Until Init has found a child sprite, sprite is null and the scale request is dropped
        // without a message.
        if (sprite != null)
        {
            sprite.transform.localScale = new Vector3(x, y, z);
            Debug.Log("Background scale set");
        }
    }
}
