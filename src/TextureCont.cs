/*
 * Sets up a UI texture for a shader that needs a colour sprite and its reflection mask from the
 * same atlas. On Start it gives its UITexture a private copy of its material. It then looks up the
 * sprite named after the atlas and the one with "_reflection_mask" appended and turns both
 * rectangles into four corner UVs. The corners are written into the shader vector properties the
 * material has. Update sets the material's colour every frame.
 */
using UnityEngine;

public class TextureCont : MonoBehaviour {



	[System.Serializable]
	public class CarWheels {
		public GameObject wheelLeft;
		public GameObject wheelRight;
	}
	public UIAtlas atlas;
	public CarWheels wheels;
	public float isRefMapRotatedX = 1.0f;
	public float isRefMapRotatedY;
	
	private Vector2[] 	uvColor;
	private Vector2[] 	uvReflectionMask;
	private UITexture 	textureObj;
	private Material	mat;
	
	private float time ;
	/// <summary>
	/// Logs each UV point in order on one line.
	/// </summary>
	void DebugUVCoord(Vector2[] uv)
	{
		string s = System.String.Empty;
		for (var i = 0; i<uv.Length; i++)
		{
			s = s + "(" + uv[i].ToString() + ") , " ;
		}
		
		Debug.Log(s);
	}
	void ConvertRectToVect(Rect rect, ref Vector2[] v)
	{
		// Corners are stored as (xMin,yMin), (xMin,yMax), (xMax,yMin), (xMax,yMax), and Start
		// packs them into shader vectors in pairs in that order.
		v = new Vector2[4];
		v[0].x = rect.xMin; v[0].y = rect.yMin; //x1 y1
		v[1].x = rect.xMin; v[1].y = rect.yMax; //x1 y2
		v[2].x = rect.xMax; v[2].y = rect.yMin; //x2 y1
		v[3].x = rect.xMax; v[3].y = rect.yMax; //x2 y2
		
	
	}
	void Update () {
		
		// Accumulates half of real frame time.
		time += Time.deltaTime * 0.5f;
		
		mat.SetColor("_Color", new Color( 1, 0, 0, 1 ));
		
	}

	void Start () {
		
		textureObj = GetComponent<UITexture>();
		
		// Copying the material keeps the per-object properties set below from changing other users
		// of the original material.
		mat 		= new Material(textureObj.material);
		mat.name	= "asdf";
		textureObj.material = mat;
		
		
		// The colour sprite is expected to carry the same name as the atlas.
		string spriteName = atlas.name ;
		if (atlas.coordinates == UIAtlas.Coordinates.Pixels)
		{
			Rect rect = atlas.GetSprite(spriteName).inner;
			
			// Pixel rectangles are turned into 0–1 texture coordinates; in the other branch the
			// atlas already uses them.
			rect = NGUIMath.ConvertToTexCoords(rect, atlas.texture.width, atlas.texture.height);
			ConvertRectToVect(rect, ref uvColor);
			
			textureObj.uvRect = rect;
			
			rect = atlas.GetSprite(spriteName + "_reflection_mask").inner;
			rect = NGUIMath.ConvertToTexCoords(rect, atlas.texture.width, atlas.texture.height);
			ConvertRectToVect(rect, ref uvReflectionMask);
		}
		else
		{
			Rect rect = atlas.GetSprite(spriteName).inner;
			
			ConvertRectToVect(rect, ref uvColor);
			
			textureObj.uvRect = rect;
			
			rect = atlas.GetSprite(spriteName + "_reflection_mask").inner;
			ConvertRectToVect(rect, ref uvReflectionMask);

		}
		
	
		
		
		textureObj.MakePixelPerfect();
		
		if (mat.HasProperty("_MainUV_1"))
		{
			// For example, a rect from x 0.25 to 0.5 and y 0 to 0.5 gives (0.25,0,0.25,0.5) here
			// and (0.5,0,0.5,0.5) for _MainUV_2.
			mat.SetVector("_MainUV_1", new Vector4(uvColor[0].x, uvColor[0].y, uvColor[1].x, uvColor[1].y) );
		}
		if (mat.HasProperty("_MainUV_2"))
		{
			mat.SetVector("_MainUV_2", new Vector4(uvColor[2].x, uvColor[2].y, uvColor[3].x, uvColor[3].y) );
		}
		
		if (mat.HasProperty("_RefMaskUV_1"))
		{
			mat.SetVector("_RefMaskUV_1", new Vector4(uvReflectionMask[0].x, uvReflectionMask[0].y, uvReflectionMask[1].x, uvReflectionMask[1].y) );
		}
		if (mat.HasProperty("_RefMaskUV_2"))
		{
			mat.SetVector("_RefMaskUV_2", new Vector4(uvReflectionMask[2].x, uvReflectionMask[2].y, uvReflectionMask[3].x, uvReflectionMask[3].y) );
		}
	}
}
