/*
 * Sets up a car sprite's material so its shader can read color, reflection mask and reflection map
 * regions from one tk2d atlas. In Start it looks up three sprites named after the collection, with
 * suffixes for the two reflection sprites, and takes their UV arrays. From the map's UV bounding
 * box it infers whether the map is stored rotated. It then writes the UV corners and a rotation
 * flag into whichever shader vectors the material declares.
 */
using UnityEngine;

public class CarBlender : MonoBehaviour
{
	#region members
	public CarWheels wheels;
    /// <summary>
    /// These act as 0/1 flags for _RotationMod; Start overwrites both unless it returns early for a
    /// missing sprite.
    /// </summary>
    public float isRefMapRotatedY = 0.0f;
    public float isRefMapRotatedX = 1.0f;

    private Vector2[] uvColor;
    private Vector2[] uvReflectionMask;
    private Vector2[] uvReflectionMap;
    private tk2dSprite sprite;
    #endregion
    #region methods
    private void DebugUVCoord(Vector2[] uv)
    {
        string str = string.Empty;
        for(int n = 0; n < uv.Length; ++n)
        {
            str += "(" + uv[n].ToString() + ") , ";
        }
        Debug.Log(str);
    }
    #region unityCalls
    void Start()
    {
        sprite = GetComponent<tk2dSprite>();



        if(sprite == null)
        {
            Debug.LogError("CarBlender: this game object doesn't contain a tk2dSprite.");
            return;
        }
        // The color sprite must carry the collection's own name, and the reflection sprites append
        // suffixes to it.
        string sName = sprite.collection.spriteCollectionName;

        int id = sprite.collection.GetSpriteIdByName(sName);  // color
        uvColor = sprite.collection.spriteDefinitions[id].uvs;
        Debug.Log("Car Color: " + id.ToString() + " id");

        id = sprite.collection.GetSpriteIdByName(sName+"_reflection_mask");  // mask
        uvReflectionMask = sprite.collection.spriteDefinitions[id].uvs;
        Debug.Log("Reflection Mask: " + id.ToString() + " id");

        id = sprite.collection.GetSpriteIdByName(sName + "_reflection_map");  // map
        uvReflectionMap = sprite.collection.spriteDefinitions[id].uvs;
        Debug.Log("Reflection Map: " + id.ToString() + " id");

        // Example: map UVs spanning x 0.1 to 0.2 and y 0.3 to 0.7 give xDiff 0.1 and yDiff 0.4, so
        // the map counts as rotated (X flag 0, Y flag 1).
        Vector2 min = uvReflectionMap[0], max = uvReflectionMap[0];
        for (int i = 1; i < uvReflectionMap.Length; ++i)
        {
            if (min.x > uvReflectionMap[i].x)
                min.x = uvReflectionMap[i].x;
            if (min.y > uvReflectionMap[i].y)
                min.y = uvReflectionMap[i].y;

            if (max.x < uvReflectionMap[i].x)
                max.x = uvReflectionMap[i].x;
            if (max.y < uvReflectionMap[i].y)
                max.y = uvReflectionMap[i].y;
        }
        float yDiff = max.y - min.y;
        float xDiff = max.x - min.x;
        if (yDiff > xDiff)
        {
            isRefMapRotatedX = 0.0f;
            isRefMapRotatedY = 1.0f;
        }
        else
        {
            isRefMapRotatedX = 1.0f;
            isRefMapRotatedY = 0.0f;
        }

        // The arrays are passed by reference, so ValidateVector may replace them before the
        // corners are read below.
        Constants.ValidateVector(ref uvColor);
        Constants.ValidateVector(ref uvReflectionMask);
        Constants.ValidateVector(ref uvReflectionMap);
        DebugUVCoord(uvColor);
        DebugUVCoord(uvReflectionMask);
        DebugUVCoord(uvReflectionMap);
        Renderer ren = renderer;
        Material mat = renderer.material;
        Debug.Log("CarBlender: " + mat.shader.name);


        // Corners 0 and 1 pack into each _1 vector and corners 2 and 3 into each _2 vector;
        // properties the shader lacks are skipped rather than set.
        if (mat.HasProperty("_MainUV_1"))
            mat.SetVector("_MainUV_1", new Vector4(uvColor[0].x, uvColor[0].y, uvColor[1].x, uvColor[1].y));
        if (mat.HasProperty("_MainUV_2"))
            mat.SetVector("_MainUV_2", new Vector4(uvColor[2].x, uvColor[2].y, uvColor[3].x, uvColor[3].y));

        if (mat.HasProperty("_RefMaskUV_1"))
            mat.SetVector("_RefMaskUV_1", new Vector4(uvReflectionMask[0].x, uvReflectionMask[0].y, uvReflectionMask[1].x, uvReflectionMask[1].y));
        if (mat.HasProperty("_RefMaskUV_2"))
            mat.SetVector("_RefMaskUV_2", new Vector4(uvReflectionMask[2].x, uvReflectionMask[2].y, uvReflectionMask[3].x, uvReflectionMask[3].y));

        if (mat.HasProperty("_RefMapUV_1"))
            mat.SetVector("_RefMapUV_1", new Vector4(uvReflectionMap[0].x, uvReflectionMap[0].y, uvReflectionMap[1].x, uvReflectionMap[1].y));
        if (mat.HasProperty("_RefMapUV_2"))
            mat.SetVector("_RefMapUV_2", new Vector4(uvReflectionMap[2].x, uvReflectionMap[2].y, uvReflectionMap[3].x, uvReflectionMap[3].y));

        if (mat.HasProperty("_RotationMod"))
            mat.SetVector("_RotationMod", new Vector4(isRefMapRotatedX, isRefMapRotatedY, 0.0f, 0.0f));

        ren.material = mat;
    }
    #endregion
    #endregion

}
