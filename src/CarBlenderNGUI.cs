/*
 * Runs once in Start on the sprite of its own GameObject. It reads the sprite named after the
 * atlas and the matching "_reflection_mask" sprite, turns both inner rects into UV corners, and
 * writes them into the material's vector properties. It also switches both wheel sprites to the
 * Custom/ShaderWheel shader.
 */
using UnityEngine;

public class CarBlenderNGUI : MonoBehaviour
{
	/// <summary>
	/// The two wheel objects that receive the wheel shader in Start. Start reads it without a null
	/// check, so it must be assigned.
	/// </summary>
	public CarWheels wheels ;
	
	public float isRefMapRotatedY;
	public float isRefMapRotatedX = 1.0f;


	Vector2[] uvColor;
	Vector2[] uvReflectionMask;
	UISprite sprite;
	

	void DebugUVCoord(Vector2[] uv)
	{
		string s = string.Empty;
		for (int i = 0; i < uv.Length; i++)
		{
			s = s + "(" + uv[i].ToString() + ") , "; 
		}
		Debug.Log(s);
	}

	void ConvertRectToVect(Rect rect, ref Vector2[] v)
	{
		v = new Vector2[4];
		v[0].x = rect.xMin; v[0].y = rect.yMin;
		v[1].x = rect.xMin; v[1].y = rect.yMax;
		v[2].x = rect.xMax; v[2].y = rect.yMin;
		v[3].x = rect.xMax; v[3].y = rect.yMax;
	}

	/// <summary>
	/// Takes a GameObject and uses its UISprite. A null object or a missing sprite leaves
	/// everything unchanged.
	/// </summary>
	void ResetShader(string shaderName, GameObject obj)
	{
		if(obj == null)
			return;
		
		UISprite sprite = obj.GetComponent<UISprite>();
		
		if(sprite == null)
			return;
		
		Material material = sprite.material;
		
		if (string.IsNullOrEmpty(shaderName))
			shaderName = material.shader.name;
		
		Shader shader = Shader.Find(shaderName);
		
		material.shader = shader;
		sprite.material = material;
	}

	void Start()
	{
		sprite = GetComponent<UISprite>();
		if (sprite == null)
		{
			Debug.LogError("CarBlender: this game object doesn't contain a tk2dSprite.");
			return;
		}

		// The atlas name is used unchanged, so the body sprite must carry exactly its atlas's
		// name.
		string spritename = sprite.atlas.name;
		
		Rect rect;
		if (sprite.atlas.coordinates == UIAtlas.Coordinates.Pixels)
		{
			
			rect = sprite.atlas.GetSprite(spritename).inner;
			rect = NGUIMath.ConvertToTexCoords(rect, sprite.atlas.texture.width, sprite.atlas.texture.height);
			ConvertRectToVect(rect, ref uvColor);

			rect = sprite.atlas.GetSprite(spritename+"_reflection_mask").inner;
			rect = NGUIMath.ConvertToTexCoords(rect, sprite.atlas.texture.width, sprite.atlas.texture.height);
			ConvertRectToVect(rect, ref uvReflectionMask);
		}
		else
		{
			rect = sprite.atlas.GetSprite(spritename).inner;
			ConvertRectToVect(rect, ref uvColor);
			
			rect = sprite.atlas.GetSprite(spritename+"_reflection_mask").inner;
			ConvertRectToVect(rect, ref uvReflectionMask);
		}

		
		Material material = sprite.material;

		string shaderName = material.shader.name;
		
		Shader shader = Shader.Find(shaderName);
		material.shader = shader;
		sprite.material = material;
		
		
		// Only the wheel materials get the named shader. The body material keeps its own shader
		// and receives the UV vectors below.
		ResetShader("Custom/ShaderWheel",wheels.wheelLeft);

		ResetShader("Custom/ShaderWheel",wheels.wheelRight);

		
		if (material.HasProperty("_MainUV_1")) 
			material.SetVector("_MainUV_1", new Vector4(uvColor[0].x, uvColor[0].y, uvColor[1].x, uvColor[1].y));
		
		if (material.HasProperty("_MainUV_2")) 
			material.SetVector("_MainUV_2", new Vector4(uvColor[2].x, uvColor[2].y, uvColor[3].x, uvColor[3].y));
	
		if (material.HasProperty("_RefMaskUV_1")) 
			material.SetVector("_RefMaskUV_1", new Vector4(uvReflectionMask[0].x, uvReflectionMask[0].y, uvReflectionMask[1].x, uvReflectionMask[1].y));
			
		if (material.HasProperty("_RefMaskUV_2")) 
			material.SetVector("_RefMaskUV_2", new Vector4(uvReflectionMask[2].x, uvReflectionMask[2].y, uvReflectionMask[3].x, uvReflectionMask[3].y));

		
	}
	
	/// <summary>
	/// Serializable so that the two wheel references show and save as one group in the Inspector.
	/// </summary>
	[System.Serializable]
	public class CarWheels
	{
		public GameObject		wheelLeft;
		public GameObject 		wheelRight;
	}
}
