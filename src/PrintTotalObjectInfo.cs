/*
 * Takes a census of every object the engine has loaded, once per second, and shows it as a column
 * of black labels. Update throttles on real time and calls UpdateObjectsReport. That method scans
 * one snapshot of all objects, sorts them into buckets by type, estimates memory, raises
 * per-category high marks and rebuilds the label strings that OnGUI draws. A direct call with true
 * also writes a text file listing every named Texture2D. Counts, high marks and strings live in
 * fields, so they carry over between scans.
 */
using UnityEngine;

public class PrintTotalObjectInfo : MonoBehaviour 
{
	/// <summary>
	/// Turns off both the periodic scan and the on-screen labels; a direct UpdateObjectsReport call
	/// still runs.
	/// </summary>
	public bool isActive = true;
	
	/// <summary>
	/// When true, the object is not kept across scene loads and OnGUI draws nothing, though the
	/// periodic scan still runs.
	/// </summary>
	public bool LetDestroy;
	
	public bool DeltaSaveTextures;
	
	[HideInInspector]
	public string ReportName;
	
	/// <summary>
	/// Seconds of real time, not scaled game time, between automatic scans.
	/// </summary>
	const float TimeBetweenUpdates = 1.0f;

	string mAll = string.Empty;
	string mTextures = string.Empty;
	string mAdvTextures = string.Empty;
	string mAudioClips = string.Empty;
	string mMeshes = string.Empty;
	string mMaterial = string.Empty;
	string mGameObject = string.Empty;
	string mComponents = string.Empty;
	string mArray = string.Empty;

	string mHeapSize = string.Empty;
	string mGCSize = string.Empty;

	/// <summary>
	/// Highest count seen for each category since this component was created; they are only ever
	/// raised, never lowered.
	/// </summary>
	int mAllHigh;
	int mTexturesHigh;
	int mAdvTexturesHigh;
	int mAudioClipsHigh;
	int mMeshesHigh;
	int mMaterialHigh;
	int mGOHigh;
	int mComponentsHigh;
	int mArrayHigh;
    float mLastTime = 0.0f;

	// Use this for initialization
	void Awake () 
	{
		if( !LetDestroy)
			DontDestroyOnLoad(this.gameObject);
        // Seeding the timer here puts the first automatic scan about one second after Awake rather
        // than on the first frame.
        mLastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isActive)
			return;
		
		float t = Time.realtimeSinceStartup;
		// Strict greater-than: with frames every 0.5 s after a scan at 0, the frame at 1.0 s is
		// skipped and the next scan runs at 1.5 s.
		if(t - mLastTime > TimeBetweenUpdates)
		{
			mLastTime = Time.realtimeSinceStartup;
			
			UpdateObjectsReport(false);
		}
		
	}
	
	public void UpdateObjectsReport(bool generateReportFiles)
	{
		// One snapshot of every loaded object, assets and inactive objects included, feeds both
		// the file writer and the counting pass.
		Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Object));
		int count = objs.Length;
		if(count > mAllHigh)
			mAllHigh = count;
		
		mAll = "All: " + count + " : High: " +mAllHigh;
		
		System.Type texbase = typeof(Texture);
		System.Type tex2d = typeof(Texture2D);
		System.Type audio = typeof(AudioClip);
		System.Type mesh = typeof(Mesh);
		System.Type mat = typeof(Material);
		System.Type go = typeof(GameObject);
		System.Type component = typeof(Component);
		
		int texAdvCount = 0;
		int textureCount = 0;
		int texMemory = 0;
		int audioCount = 0;
		int audioMemory = 0;

		int meshCount = 0;
		int meshMemory = 0;
		int matCount = 0;
		int matMemory = 0;
		int goCount = 0;
		int goMemory = 0;
		int componentCount = 0;
		int arrayCount = 0;
		
		if(generateReportFiles)
		{
			
			// A null ReportName gives no prefix, while an empty one still gives a leading
			// underscore.
			string reportListName = ReportName != null ? ReportName + "_" : string.Empty;
			MTools.MBinaryWriter writer = new MTools.MBinaryWriter();
			writer.Open(ResourceUtils.GetVersionedWritePath(reportListName + "Reports_" + MTools.MTime.ConstantTimeStamp() + ".txt","Reports"),false,true);
			// If the file can't be opened the method returns before counting, so the labels and
			// high marks keep their previous values.
			if(writer.isOpen() == false)
				return ; 
			
			//Textures
			writer.Write("Textures\n");
			for(int i = 0; i<count; ++i)
			{
				System.Type t=objs[i].GetType();

				// Only objects whose exact type is Texture2D are listed, and unnamed ones are
				// skipped because the name is the only identifier written.
				if(t.IsSubclassOf(texbase) && t == tex2d)
				{
					Texture2D texture = (Texture2D)objs[i];

					if( string.IsNullOrEmpty(texture.name))
						continue;

					writer.Write( texture.name + " : " + texture.width + "x" + texture.height + " : " + texture.format.ToString() +"\n");
				}
			}
					
			writer.Close();
			writer = null;
					
		}
		
#region Count up totals for this info
		for(int i = 0; i<count; ++i)
		{
			System.Type t=objs[i].GetType();
			
			// An object of exactly Texture2D goes to the AdvTexture bucket with a memory estimate;
			// any other Texture subclass is only counted as Texture.
			if(t.IsSubclassOf(texbase))
			{
				if(t == tex2d)
				{
					Texture2D texture = (Texture2D)objs[i];
					
					// Bytes per pixel; formats not named in the switch keep this default of 4.
					float bpp = 4.0f;
					
					switch(texture.format)
					{
						case TextureFormat.Alpha8:
							bpp = 1;
							break;
						
						case TextureFormat.ARGB32:
							bpp = 4;
							break;
												
						case TextureFormat.ARGB4444:
							bpp = 2.0f;
							break;
						
						case TextureFormat.ATF_RGBA_JPG:
							bpp = 4.0f;
							break;
						
						case TextureFormat.ATF_RGB_DXT1:
							bpp = 3.0f;
							break;
						
						case TextureFormat.ATF_RGB_JPG:
							bpp = 3.0f;
							break;
						
						case TextureFormat.BGRA32:
							bpp = 4.0f;
							break;
						
						case TextureFormat.DXT1:
							bpp = 1.0f/2.0f;
							break;
						
						case TextureFormat.DXT5:
							bpp = 1.0f;
							break;
						
						case TextureFormat.ETC_RGB4:
							bpp = 1.0f/2.0f;
							break;
						
						case TextureFormat.PVRTC_RGB2:
							bpp = 1.0f/4.0f;
							break;
						
						case TextureFormat.PVRTC_RGB4:
							bpp = 1.0f/2.0f;
							break;
						
						case TextureFormat.PVRTC_RGBA2:
							bpp = 0.35f;
							break;
						
						case TextureFormat.PVRTC_RGBA4:
							bpp = 1.0f/2.0f;
							break;
						
						case TextureFormat.RGB24:
							bpp = 3.0f;
							break;
						
						case TextureFormat.RGB565:
							bpp = 2.0f;
							break;
						
						case TextureFormat.RGBA32:
							bpp = 4.0f;
							break;
					}
					
					// The estimate is width times height times bpp only: a 1024x1024 DXT1 texture
					// adds 1048576 * 0.5 = 524288 bytes, which the label shows as 0.5mb.
					++texAdvCount;
					
					//Size of texture in bytes: pixel count * bytes per pixel (bpp)
					texMemory += (int)((texture.width * texture.height) * bpp);
						
					
				}
				else
				{
					++textureCount;
				}
				
			}else if(audio == t)
			{
				// The audio, mesh, material and GameObject buckets match the exact runtime type,
				// and their memory is the profiler's per-object runtime size in bytes rather than
				// an estimate.
				++audioCount;
				audioMemory += (Profiler.GetRuntimeMemorySize(objs[i]));//Memory in Bytes
				
			}else if(mesh == t)
			{
				++meshCount;
				meshMemory += (Profiler.GetRuntimeMemorySize(objs[i]));
				
			}else if(mat == t)
			{
				++matCount;
				matMemory += (Profiler.GetRuntimeMemorySize(objs[i]));
				
			}else if( go == t)
			{
				++goCount;
				goMemory += (Profiler.GetRuntimeMemorySize(objs[i]));
			}
			
			// Checked outside the else-if chain, so any Component subclass is counted here
			// whatever the branches above did.
			if(t.IsSubclassOf(component))
			{
				++componentCount;
			}
			
		}
#endregion	

		// High marks are compared only after the full pass, against that pass's totals.
		if(textureCount > mTexturesHigh)
			mTexturesHigh = textureCount;
		
		if(texAdvCount > mAdvTexturesHigh)
			mAdvTexturesHigh = texAdvCount;
		
		if(audioCount > mAudioClipsHigh)
			mAudioClipsHigh = audioCount;
		
		if(meshCount > mMeshesHigh)
			mMeshesHigh = meshCount;
		
		if(matCount > mMaterialHigh)
			mMaterialHigh = matCount;
		
		if(goCount > mGOHigh)
			mGOHigh = goCount;
		
		if(componentCount > mComponentsHigh)
			mComponentsHigh = componentCount;
		
		if(arrayCount > mArrayHigh)
			mArrayHigh = arrayCount;
		
		
		// These strings are the only output of a scan; OnGUI just draws whatever the latest scan
		// left in them.
		mAdvTextures = "AdvTexture: " + texAdvCount + " : High: " + mAdvTexturesHigh + " : Memory: " + ((float)texMemory)/1024.0f/1024.0f+"mb";
		mTextures = "Texture: " + textureCount + " : High: " +mTexturesHigh;
		mAudioClips = "AudioClips: " + audioCount + " : High: " +mAudioClipsHigh + " : Memory: " + ((float)audioMemory)/1024.0f/1024.0f+"mb";
		mMeshes = "Meshes: " + meshCount + " : High: " +  mMeshesHigh + " : Memory: " + ((float)meshMemory)/1024.0f/1024.0f+"mb";
		mMaterial = "Materials: " + matCount + " : High: " +  mMaterialHigh + " : Memory: " + ((float)matMemory)/1024.0f/1024.0f+"mb";
		mGameObject = "GameObjects: " + goCount + " : High: " +  mGOHigh + " : Memory: " + ((float)goMemory)/1024.0f/1024.0f+"mb";
		mComponents = "Components: " + componentCount + " : High: " + mComponentsHigh;
		mArray = "MArray: " + arrayCount + " : High: " + mArrayHigh;
		
		// Heap is the profiler's used heap size. GCManagedSize asks the garbage collector without
		// forcing a collection, so it can include garbage not yet freed.
		mHeapSize = "Heap: " + ((float)UnityEngine.Profiler.usedHeapSize/1024.0f/1024.0f) +"mb";
		mGCSize = "GCManagedSize: " + (((float)System.GC.GetTotalMemory(false))/1024.0f/1024.0f) +"mb";
	
	}
		
	void OnGUI()
	{
		if(LetDestroy)
			return;
		
		if (!isActive)
			return;
		
		// Labels are stacked by automatic layout in black, in the same order every frame.
		GUI.color=Color.black;
		GUILayout.Label(mAll);
		GUILayout.Label(mAdvTextures);
		GUILayout.Label(mTextures);
		GUILayout.Label(mAudioClips);
		GUILayout.Label(mMeshes);
		GUILayout.Label(mMaterial);
		GUILayout.Label(mGameObject);
		GUILayout.Label(mComponents);
		GUILayout.Label(mArray);
		GUILayout.Label(mHeapSize);
		GUILayout.Label(mGCSize);
	}
}
