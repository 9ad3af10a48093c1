/*
 * Drives the visuals of two cars, the player car and the AI car. Each car has sprite frame, wheel,
 * shadow and reflection parts, plus 3D wheel objects. Start caches a "pfx" anchor transform for
 * each wheel. The wheel particle methods create prefab instances under those anchors, keep one
 * instance per car and wheel, and destroy them on stop. The nitro effect follows the same
 * one-per-car pattern, parented to the car body. ApplyColorMask reads two sprite rects from the
 * frame's atlas and writes their UV corners into the material's vector properties.
 */
using UnityEngine;

public class CarBigController : MonoBehaviour
{
	public GameObject PlayerCar;
	public GameObject AICar;
	
	public UISprite PlayerCarShadow;
	public UISprite AICarShadow;
	
	public UISprite PlayerCarReflection;
	public UISprite AICarReflection;
	
	public UISprite AICarLeftWheel;
	public UISprite AICarRightWheel;
	public UISprite AICarFrame;
	
	public UISprite PlayerLeftWheel;
	public UISprite PlayerRightWheel;
	public UISprite PlayerCarFrame;
	
	public UISprite ReflectionGarage;
	
	public float 				isRefMapRotatedY;
	public float 				isRefMapRotatedX = 1.0f;
	
	public GameObject 			PlayerLeftWheel3D;
	public GameObject 			PlayerRightWheel3D;
	public GameObject 			AILeftWheel3D;
	public GameObject 			AIRightWheel3D;
	
	/// <summary>
	/// Holds the one live nitro effect per car. While it is non-null, StartNitroPFX discards any
	/// new instance, until StopNitroPFX clears the slot.
	/// </summary>
	private GameObject 			PlayerNitroPFX;
	private GameObject 			AINitroPFX;
				
	/// <summary>
	/// Index 0 is the left wheel's "pfx" anchor and index 1 the right one. Start fills them once,
	/// and PFXLeftTire and PFXRightTire read them.
	/// </summary>
	private Transform[] 		PlayerPFXTransforms = new Transform[2];
	private Transform[] 		AIPFXTransforms = new Transform[2];
	/// <summary>
	/// Cached wheel particle systems, indexed by wheelID (0 left, 1 right). The public start and
	/// stop methods only pass 0 or 1, so index 2 is never written here.
	/// </summary>
	private ParticleSystem[]  	PlayerPFXEmitter	= new ParticleSystem[3];
	private ParticleSystem[]  	AIPFXEmitter		= new ParticleSystem[3];
	
	/// <summary>
	/// Anchors are resolved only for cars that are assigned at this point. A car that is null here
	/// keeps null anchors, so its wheel effects later return null even if the car is assigned
	/// afterwards.
	/// </summary>
	private void Start()
	{		
		if (PlayerCar != null)
		{
			PlayerPFXTransforms[0] 				= FindPFXTransform(PlayerLeftWheel3D);
			PlayerPFXTransforms[1] 				= FindPFXTransform(PlayerRightWheel3D);
		}
		if (AICar != null)
		{
			AIPFXTransforms[0] 						= FindPFXTransform(AILeftWheel3D);
			AIPFXTransforms[1] 						= FindPFXTransform(AIRightWheel3D);
		}
	}
	
	/// <summary>
	/// Looks for a child named "pfx" on the wheel first, then on the wheel's parent. Returns null
	/// when the wheel is null or neither object has such a child.
	/// </summary>
	private Transform FindPFXTransform(GameObject obj)
	{
		Transform rTran = null;
		if (obj != null)
		{
			rTran = obj.transform.FindChild("pfx");
			if (rTran == null) rTran = obj.transform.parent.transform.FindChild("pfx");
		}
		return rTran;
	}
	
	/// <summary>
	/// Returns the cached left anchor's GameObject for the chosen car, or null when Start stored no
	/// anchor.
	/// </summary>
	public GameObject PFXLeftTire(bool isPlayer)
	{
		GameObject robj = null;
		
		if (isPlayer == true)
		{
			if (PlayerPFXTransforms[0] != null) robj = PlayerPFXTransforms[0].gameObject;
		}
		else
		{
			if (AIPFXTransforms[0] != null) robj  = AIPFXTransforms[0].gameObject;
		}
		
		return robj;
	}	
	
	public GameObject PFXRightTire(bool isPlayer)
	{
		GameObject robj = null;
		
		if (isPlayer == true)
		{
			if (PlayerPFXTransforms[1] != null) robj = PlayerPFXTransforms[1].gameObject;
		}
		else
		{
			if (AIPFXTransforms[1] != null) robj  = AIPFXTransforms[1].gameObject;
		}
		
		return robj;
	}
		
	//NITRO PFX Instantiate Nitro PFX ------------
	public void StartNitroPFX(bool isPlayer, GameObject prefab)
	{		
		// The prefab is instantiated before the checks. If the car already has a nitro effect or
		// its car object is missing, the new copy is destroyed at once, so a second start is
		// ignored rather than replacing the first.
		if (prefab == null) return;
		GameObject gobj = (GameObject) Instantiate(prefab);
		
		if (isPlayer == true)
		{
			if (PlayerNitroPFX != null || PlayerCar == null) 
			{
				Destroy(gobj);
				return;
			}
			
			PlayerNitroPFX = gobj;
			
			gobj.transform.parent = PlayerCar.transform;
			// Fixed local offset inside the car's transform; the AI branch uses the same value.
			gobj.transform.localPosition = new Vector3(-265,-50,0.5f);
		}
		else
		{
			if (AINitroPFX != null || AICar == null)
			{
				Destroy(gobj);
				return;
			}
			AINitroPFX = gobj;
			
			gobj.transform.parent = AICar.transform;
			gobj.transform.localPosition = new Vector3(-265,-50,0.5f);
		}
	}
	
	/// <summary>
	/// Reparents the label under the chosen car at a fixed local offset, (0,150,-10) for both cars.
	/// Only the label is null-checked, so the chosen car object must be assigned.
	/// </summary>
	public void ShowName(bool isPlayer, UILabel nameLabel)
	{
		if(nameLabel == null)
		{
			return;
		}
		
		if (isPlayer)
		{
			nameLabel.transform.parent = PlayerCar.transform;
			nameLabel.transform.localPosition = new Vector3(0,150,-10);
		}
		else
		{
			nameLabel.transform.parent = AICar.transform;
			nameLabel.transform.localPosition = new Vector3(0,150,-10);
		}
	}
	
	/// <summary>
	/// Only blanks the label text; the label stays parented where ShowName put it. isPlayer does
	/// not change the result.
	/// </summary>
	public void RemoveName(bool isPlayer, UILabel nameLabel)
	{
		if(nameLabel == null)
		{
			return;
		}
		else
		{
			nameLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Destroys the car's nitro instance if present and always clears the slot, so the next
	/// StartNitroPFX can create a fresh one. The prefab argument is not read.
	/// </summary>
	public void StopNitroPFX(bool isPlayer, GameObject prefab)
	{					
		if (isPlayer == true)
		{
			if (PlayerNitroPFX != null) Destroy(PlayerNitroPFX);
			PlayerNitroPFX = null;
		}
		else
		{
			if (AINitroPFX != null) Destroy(AINitroPFX);
			AINitroPFX = null;
		}
	}
		
	//Start Wheel or tire PFX 
	public ParticleSystem StartLeftWheelPFX(bool isPlayer, GameObject prefab)
	{
		return StartWheelPFX(isPlayer, prefab, 0);
	}
		
	public ParticleSystem StartRightWheelPFX(bool isPlayer, GameObject prefab)
	{
		return StartWheelPFX(isPlayer, prefab, 1);
	}
	
	/// <summary>
	/// If an emitter is already cached for this car and wheel, it is returned and nothing is
	/// created, so repeated calls keep at most one tracked emitter per slot. Without an anchor the
	/// method returns null, because pfx is still null at that point. Example:
	/// StartRightWheelPFX(true, smoke) checks PlayerPFXEmitter[1], gets the anchor through
	/// PFXRightTire(true), instantiates smoke at that anchor's local origin and caches the
	/// instance's ParticleSystem.
	/// </summary>
	private ParticleSystem StartWheelPFX(bool isPlayer, GameObject prefab, int wheelID)
	{
		if (prefab == null) return null;
		ParticleSystem pfx = isPlayer ? PlayerPFXEmitter[wheelID] : AIPFXEmitter[wheelID];
		if(pfx != null) return pfx;		//already created it
		
		GameObject wheelTran = null;
		if (wheelID == 1)
		{
			wheelTran = PFXRightTire(isPlayer);
		}
		else
		{
			wheelTran = PFXLeftTire(isPlayer);
		}
		
		if (wheelTran == null) return pfx;
		
		GameObject gobj = (GameObject) 	Instantiate(prefab);
		if (gobj == null) return null;
		if (isPlayer == true)
		{
			PlayerPFXEmitter[wheelID] = gobj.GetComponent<ParticleSystem>();
			pfx = PlayerPFXEmitter[wheelID];
		}
		else
		{
			AIPFXEmitter[wheelID] = gobj.GetComponent<ParticleSystem>();
			pfx = AIPFXEmitter[wheelID];
		}
		
		gobj.transform.parent = wheelTran.transform;
		gobj.transform.localPosition = new Vector3(0,0,0);
		
		return pfx;
	}
	
	//Stop!!!!!
	public void StopRightWheelPFX(bool isPlayer)
	{
		StopWheelPFX(isPlayer, 1);
	}
	
	public void StopLeftWheelPFX(bool isPlayer)
	{
		StopWheelPFX(isPlayer, 0);
	}
	
	/// <summary>
	/// Destroys the whole instantiated GameObject, not just the component, then nulls the slot so
	/// that StartWheelPFX creates a new instance next time.
	/// </summary>
	private void StopWheelPFX(bool isPlayer, int wheelID)
	{				
		if (isPlayer == true)
		{
			if (PlayerPFXEmitter[wheelID] != null) Destroy(PlayerPFXEmitter[wheelID].gameObject);
			PlayerPFXEmitter[wheelID] = null;
		}
		else
		{
			if (AIPFXEmitter[wheelID] != null) Destroy(AIPFXEmitter[wheelID].gameObject);
			AIPFXEmitter[wheelID] = null;
		}
	}
	//end Wheel or tire PFX
	
	public void ApplyPlayerCarScale()
	{
		// The player default scale is 0.75, against 0.65 for the AI car in ApplyAICarScale.
		// SetPlayerCarScale overwrites it with any vector.
		if (PlayerCar == null) return;
		PlayerCar.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
	}
	
	public void SetPlayerCarScale(Vector3 vec)
	{
		if (PlayerCar == null) return;
		PlayerCar.transform.localScale = vec;
	}
	
	public void ApplyAICarScale()
	{
		if (AICar == null) return;
		AICar.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
	}
	
	public void SetAICarScale(Vector3 vec)
	{
		if (AICar == null) return;
		AICar.transform.localScale = vec;
	}
	
	/// <summary>
	/// Because of the early returns, a missing frame sprite also skips the reflection. The player
	/// reflection gets the colour through _EmisColor and the AI reflection through _Color. Each
	/// property is set only if the material has it.
	/// </summary>
	public void SetFrameColor(Color col, bool playerCar)
	{
		if (playerCar == true)
		{
			if (PlayerCarFrame == null) return;
			if (PlayerCarFrame.material.HasProperty("_Color")) 
				PlayerCarFrame.material.SetColor("_Color", col);
			if (PlayerCarReflection == null) return;
			if (PlayerCarReflection.material.HasProperty("_EmisColor")) 
				PlayerCarReflection.material.SetColor("_EmisColor", col);
		}
		else
		{
			if (AICarFrame == null) return;
			if (AICarFrame.material.HasProperty("_Color") == true) 
				AICarFrame.material.SetColor("_Color", col);
			if (AICarReflection == null) return;
			if (AICarReflection.material.HasProperty("_Color") == true) 
				AICarReflection.material.SetColor("_Color", col);
		}
	}
	
	/// <summary>
	/// Each part is null-checked, so a car with only some references assigned is still switched.
	/// The car object is toggled together with all its children, and its shadow and reflection
	/// sprites are switched as well.
	/// </summary>
	public void SetCarActive(bool e, bool isPlayerCar)
	{
		if (isPlayerCar == false)
		{
			if (AILeftWheel3D != null) AILeftWheel3D.SetActiveRecursively(e);
			if (AIRightWheel3D != null) AIRightWheel3D.SetActiveRecursively(e);
			
			if (AICarLeftWheel != null) AICarLeftWheel.enabled = e;
			if (AICarRightWheel != null) AICarRightWheel.enabled = e;
			if (AICarFrame != null) AICarFrame.enabled = e;
			
			
			if (AICar != null) AICar.gameObject.SetActiveRecursively(e);
			
			if (AICarShadow != null) AICarShadow.enabled = e;
			if (AICarReflection != null) AICarReflection.enabled = e;
		}
		else
		{
			if (PlayerLeftWheel3D != null) PlayerLeftWheel3D.SetActiveRecursively(e);
			if (PlayerRightWheel3D != null) PlayerRightWheel3D.SetActiveRecursively(e);
			
			if (PlayerLeftWheel != null) 	PlayerLeftWheel.enabled = e;
			if (PlayerRightWheel != null)	PlayerRightWheel.enabled = e;
			if (PlayerCarFrame != null) 	PlayerCarFrame.enabled = e;
			
			if (PlayerCar != null) PlayerCar.gameObject.SetActiveRecursively(e);
			
			if (PlayerCarShadow != null) PlayerCarShadow.enabled = e;
			if (PlayerCarReflection != null) PlayerCarReflection.enabled = e;		
		}
	}
	
	public void EnableShadow(bool e, bool isPlayerCar)
	{
		if (isPlayerCar == true)
		{
			if (PlayerCarShadow != null) PlayerCarShadow.enabled = e;
		}
		else
		{
			if (AICarShadow != null) AICarShadow.enabled = e;
		}
	}
	
	public void EnableReflection(bool e, bool isPlayerCar)
	{
		if (isPlayerCar == true)
		{
			if (PlayerCarReflection != null) PlayerCarReflection.enabled = e;
		}
		else
		{
			if (AICarReflection != null) AICarReflection.enabled = e;
		}
	}
	
	/// <summary>
	/// Replaces only the world z and keeps x and y. AICar must be assigned, since it is not
	/// checked.
	/// </summary>
	public void SetAICarZ(float z)
	{
		Vector3 vec = AICar.transform.position;
		vec.z = z;
		AICar.transform.position = vec;
	}
	
	/// <summary>
	/// First sets world z to 0, then writes the same vector with the new z as localPosition.
	/// Example: world (10,5,3) and z=2 first give world (10,5,0), then local (10,5,2).
	/// </summary>
	public void SetPlayerCarZ(float z)
	{
		Vector3 vec = PlayerCar.transform.position;
		vec.z = 0; //reset cert first... so we can update it correctly
		PlayerCar.transform.position = vec;
		
		vec.z = z;
		PlayerCar.transform.localPosition = vec; //setting position after car setting aiscript -z fucks up car choose
	}
	
	/// <summary>
	/// ///////////////////////// end of public function ////////////////////////
	/// </summary>
	
	// CarBlender for Nitro shader + reflection mask, to flash, to change color entirely
	Vector2[] uvColor;
	/// <summary>
	/// Four UV corners each, filled by ApplyColorMask through ConvertRectToVect and read back when
	/// the shader vectors are built.
	/// </summary>
	Vector2[] uvReflectionMask;
		
	/// <summary>
	/// Writes every entry to the log on one line, as "(x, y) , " pairs.
	/// </summary>
	void DebugUVCoord(Vector2[] uv)
	{
		string s = string.Empty;
		for (int i = 0; i < uv.Length; i++)
		{
			s = s + "(" + uv[i].ToString() + ") , "; 
		}
		Debug.Log(s);
	}
	
	/// <summary>
	/// Replaces v with a new array holding the corners (xMin,yMin), (xMin,yMax), (xMax,yMin),
	/// (xMax,yMax). Example: a rect with x from 0.1 to 0.3 and y from 0.5 to 0.9 gives (0.1,0.5),
	/// (0.1,0.9), (0.3,0.5), (0.3,0.9).
	/// </summary>
	void ConvertRectToVect(Rect rect, ref Vector2[] v)
	{
		v = new Vector2[4];
		v[0].x = rect.xMin; v[0].y = rect.yMin;
		v[1].x = rect.xMin; v[1].y = rect.yMax;
		v[2].x = rect.xMax; v[2].y = rect.yMin;
		v[3].x = rect.xMax; v[3].y = rect.yMax;
	}
	
	/// <summary>
	/// Swaps the sprite material's shader for the one found by name. An empty or null name looks up
	/// the shader by the material's current shader name.
	/// </summary>
	void ResetShader(string shaderName, UISprite sprite)
	{
		if(sprite == null) return;
		
		Material material = sprite.material;
			
		if (string.IsNullOrEmpty(shaderName)) 
			shaderName = material.shader.name;
		
		Shader shader = Shader.Find(shaderName);
		
		material.shader = shader;
		sprite.material = material;
	}
	
	/// <summary>
	/// The atlas name, with "(ai)" removed, serves as the sprite name, so the atlas must contain a
	/// sprite with that name and one with "_reflection_mask" appended. Example: atlas "Car3(ai)"
	/// looks up "Car3" and "Car3_reflection_mask".
	/// </summary>
	public void ApplyColorMask(bool playerCar)
	{
		UISprite sprite = AICarFrame;
		if (playerCar) sprite = PlayerCarFrame;
		
		if (sprite == null)
		{
			Debug.LogError("CarBlender: this game object doesn't contain a UISprite.");
			return;
		}
		string spritename = sprite.atlas.name;
		spritename = spritename.Replace("(ai)", string.Empty);
		
		Rect rect;
		// For pixel-space atlases the inner rects are converted to 0..1 texture coordinates first.
		// Otherwise the rects are used as they are.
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
		shaderName = "Custom/ShaderWheel";
		
		// Each pair of corners becomes one vector: _MainUV_1 holds (xMin,yMin,xMin,yMax) and
		// _MainUV_2 holds (xMax,yMin,xMax,yMax). Any property the shader lacks is skipped.
		if (material.HasProperty("_MainUV_1")) 
			material.SetVector("_MainUV_1", new Vector4(uvColor[0].x, uvColor[0].y, uvColor[1].x, uvColor[1].y));
		
		if (material.HasProperty("_MainUV_2")) 
			material.SetVector("_MainUV_2", new Vector4(uvColor[2].x, uvColor[2].y, uvColor[3].x, uvColor[3].y));
	
		if (material.HasProperty("_RefMaskUV_1")) 
			material.SetVector("_RefMaskUV_1", new Vector4(uvReflectionMask[0].x, uvReflectionMask[0].y, uvReflectionMask[1].x, uvReflectionMask[1].y));
			
		if (material.HasProperty("_RefMaskUV_2")) 
			material.SetVector("_RefMaskUV_2", new Vector4(uvReflectionMask[2].x, uvReflectionMask[2].y, uvReflectionMask[3].x, uvReflectionMask[3].y));
	}
}
