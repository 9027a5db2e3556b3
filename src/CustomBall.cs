/*
 * Keeps one ball's look and handling settings: main and decal textures, UV tiling, colours,
 * specular and reflection values, speed, spin, bounciness and two attached effect prefabs. It
 * stores them in PlayerPrefs under keys prefixed with BallID and applies them to the renderer,
 * where material 1 carries the main texture and material 0 the decal. InitCustomBall reads the
 * stored values, snapshots them into the Temp fields and applies them; SaveCustomBall writes the
 * live values back and refreshes the snapshot, and ResetCustomBall restores it. Player-chosen
 * images live in six static slots shared by every ball, loaded asynchronously from file paths
 * stored under TextureSlot_n and DecalSlot_n. A load reaches the ball that asked for it through
 * the static CurrentContext.
 */
using UnityEngine;
using System.Collections;

public class CustomBall : MonoBehaviour 
{
	public string CustomName = "Custom_1";

	/// <summary>
	/// A Resource value above zero means the texture is the Resources path in MainTex; zero means
	/// the shared player slot at BallIDIndex.
	/// </summary>
	public int MainResource = 1;
	public string MainTex = "None";
	/// <summary>
	/// 1 selects Repeat wrapping for the main texture; any other value selects Clamp.
	/// </summary>
	public int MainRepeat = 1;
	public float MainSpec =.5f;
	public float MainReflection =.5f;
	public Vector2 MainTile = new Vector2(1,1);
	public Vector2 MainOffset = new Vector2(0,0);
	public Color MainColor = Color.gray;
	
	public int DecalResource =1 ;
	public string DecalTex = "None";
	
	public string DecalMask = "None";
	/// <summary>
	/// 1 selects the DecalRepeat* tile and offsets with Repeat wrapping; any other value selects
	/// DecalTile, DecalOffset and DecalMaskOffset with Clamp.
	/// </summary>
	public int DecalRepeat = 1;
	public float DecalSpec = .5f;
	public float DecalAlpha =1f;
	public float DecalReflection =.5f;
	public Vector2 DecalTile = new Vector2(5,2.6f);
	public Vector2 DecalOffset = new Vector2(-2, -.8f);
	public Vector2 DecalMaskOffset = new Vector2(0, 0);
	public Vector2 DecalRepeatTile = new Vector2(6,3);
	public Vector2 DecalRepeatOffset = new Vector2(0, 0);
	public Vector2 DecalRepeatMaskOffset = new Vector2(0, 0);
	public Color DecalColor = Color.gray;
	
	public int Speed = 3;
	public int Spin = 3;
	
	public string Bling = "None";
	public string FX = "None";
	
	/// <summary>
	/// Snapshot of the live settings, refreshed by SaveToTemp and SaveCustomBall and copied back by
	/// ResetCustomBall, so unsaved edits can be dropped.
	/// </summary>
	public string TempCustomName = "Custom_1";
	
	public int TempMainResource = 1;
	public string TempMainTex = "None";
	public int TempMainRepeat = 1;
	public float TempMainSpec =.5f;
	public float TempMainReflection =.5f;
	public Vector2 TempMainTile = new Vector2(1,1);
	public Vector2 TempMainOffset = new Vector2(0,0);
	public Color TempMainColor = Color.gray;
	
	public int TempDecalResource = 1;
	public string TempDecalMask = "None";
	public string TempDecalTex = "None";
	public int TempDecalRepeat = 1;
	public float TempDecalAlpha=1;
	public Vector2 TempDecalTile = new Vector2(5,2.6f);
	public Vector2 TempDecalOffset = new Vector2(-2, -.8f);
	public Vector2 TempDecalMaskOffset = new Vector2(-2, -.8f);
	public Vector2 TempDecalRepeatTile = new Vector2(6,3);
	public Vector2 TempDecalRepeatOffset = new Vector2(0, 0);
	public Vector2 TempDecalRepeatMaskOffset = new Vector2(0, 0);
	public Color TempDecalColor = Color.gray;
	
	public int TempSpeed = 3;
	public int TempSpin = 3;
	
	public string TempBling = "None";
	public string TempFX = "None";

	public int Bouncy = 0;
	public float TempDecalSpec = 0;
	public float TempDecalReflection = 0;
	public int TempBouncy = 0;
	
	public string BallID;
	/// <summary>
	/// Picks the shared slot in DecalSlots and TextureSlots and the suffix of the TextureSlot_ and
	/// DecalSlot_ keys, so it must stay below 6.
	/// </summary>
	public int BallIDIndex = 0;
	
	/// <summary>
	/// Given to the collider only when Bouncy is above zero.
	/// </summary>
	public PhysicMaterial BouncyRef;
	
	public Texture2D ImgHolder;

	/// <summary>
	/// Shared by all balls; slot n is filled from the path stored under the key with suffix n.
	/// </summary>
	public static Texture2D[] DecalSlots = new Texture2D[6];
	public static Texture2D[] TextureSlots = new Texture2D[6];
	/// <summary>
	/// Ball waiting for a slot load. It is set just before a load starts, read by the loader before
	/// its first yield, and cleared when the load ends.
	/// </summary>
	public static CustomBall CurrentContext = null;
	
	BallExtras FXExtras;
	
	/// <summary>
	/// Guards UpdateCustomBallNoExtra against re-entry while it runs.
	/// </summary>
	bool Updating = false;
	
	/// <summary>
	/// Constraints of the effect objects that have one; those objects are left unparented, and
	/// ScaleBling, ScaleFX and ForceUpdate act on them.
	/// </summary>
	PositionConstraint BlingPS;
	PositionConstraint PS;
	
	void Awake()
	{
		FXExtras = GetComponent<BallExtras>();
	}
	
	/// <summary>
	/// Fills all six texture slots, then all six decal slots. CurrentContext is cleared first so
	/// these loads fill the slots without being applied to any ball. Loop value i maps to key
	/// suffix i - 1 and slot i - 1.
	/// </summary>
	public static void InitCamTextures(MonoBehaviour behaviour)
	{
		Debug.Log("InitCamTextures");
		CurrentContext = null;
		for(int i=1;i< 7;i++)
		{ 
			if(behaviour)
			{
				LoadCamTexture(behaviour, i);
			}
		}
		
		for(int i=1;i< 7;i++)
		{ 
			if(behaviour)
			{
				LoadCamDecal(behaviour, i);
			}
		}
	}
	
	/// <summary>
	/// Runs LoadCamDecal only if the host behaviour still exists, then yields once.
	/// </summary>
	static IEnumerator InitCamDecalTexture(MonoBehaviour behaviour, int i)
	{
		Debug.Log("InitCamDecal " + i + " " + behaviour);
		if(behaviour)
		{
			LoadCamDecal(behaviour, i);
			yield return 0;
		}
	}

	static IEnumerator InitCamMainTexture(MonoBehaviour behaviour, int i)
	{
		Debug.Log("InitCamTextures " + i + " " + behaviour);
		if(behaviour)
		{
			LoadCamTexture(behaviour, i);
			yield return 0;
		}
	} 
	
	/// <summary>
	/// Destroys every slot texture and empties the slots; a ball showing one loses it.
	/// </summary>
	public static void CleanUpTextures()
	{
		for(int i=0;i< DecalSlots.Length;i++)
		{
			Destroy(DecalSlots[i]);
			DecalSlots[i] = null;
		}
		
		for(int i=0;i< TextureSlots.Length;i++)
		{
			Destroy(TextureSlots[i]);
			TextureSlots[i] = null;
		}
	}
	
	public static void DebugCamTexture(MonoBehaviour behaviour, string path, int i)
	{
		Debug.Log("DebugCamTexture " + i);
		behaviour.StartCoroutine(initTextureLoaded(path, i));
	}
	
	public static void LoadCamTexture(MonoBehaviour behaviour, int i)
	{
		string key = "TextureSlot_" + (i - 1);
		string path = PlayerPrefs.GetString(key);
		string newPath = "file://" + path;
		behaviour.StartCoroutine(initTextureLoaded(newPath, i));
	}
	
	public static void LoadCamDecal(MonoBehaviour behaviour, int i)
	{
		Debug.Log("LoadCamDecal " + i + " " + behaviour);
		string key = "DecalSlot_" + (i - 1);
		string path = PlayerPrefs.GetString(key);
		string newPath = "file://" + path;
		
		Debug.Log("path : " + newPath);
		behaviour.StartCoroutine(initDecalLoaded(newPath, i));
	}
	
	/// <summary>
	/// Decal slots are searched first, so a name found there wins over a main-texture slot with the
	/// same name; null when nothing matches.
	/// </summary>
	static Texture2D GetCustomTexture(string name)
	{
		for(int i=0;i< DecalSlots.Length;i++)
		{
			if(DecalSlots[i] != null && DecalSlots[i].name == name) return DecalSlots[i];
		}
		for(int i=0;i< TextureSlots.Length;i++)
		{
			if(TextureSlots[i] != null && TextureSlots[i].name == name) return TextureSlots[i];
		}
		
		return null;
		
	}
	
	/// <summary>
	/// The context is captured before the yield. Because StartCoroutine runs up to the first yield
	/// at once, the caller must set CurrentContext before starting the load. On failure the error
	/// is logged, the slot keeps its old texture and the context is cleared.
	/// </summary>
	static IEnumerator initTextureLoaded(string ImageURL, int index)
	{
		CustomBall context = CurrentContext;
		WWW www = new WWW(ImageURL);
		yield return www;
		
		if(www.error == null || www.error.Length == 0)
		{
			TextureSlots[index - 1] = new Texture2D(256,256,TextureFormat.PVRTC_RGBA2,true);
			// LoadImage replaces the 256x256 placeholder size with the decoded image's own size.
			TextureSlots[index - 1].LoadImage(www.bytes);
			TextureSlots[index - 1].anisoLevel = 5;
			TextureSlots[index - 1].filterMode = FilterMode.Bilinear;
			TextureSlots[index - 1].Compress(false);
			
			if(context != null)
			{
				// After the texture is set, colour and UV are reapplied so the wrap mode is set on
				// the new texture.
				context.renderer.materials[1].mainTexture = TextureSlots[index - 1];
				context.UpdateMainColor();
				context.UpdateUV();
				CurrentContext = null;
			}
		}else
		{
			initFailed(www.error);
			CurrentContext = null;
		}
	}
	
	/// <summary>
	/// Works like initTextureLoaded but for material 0, with a 128x128 placeholder and the
	/// DecalSlots array.
	/// </summary>
	static IEnumerator initDecalLoaded(string ImageURL, int index)
	{
		CustomBall context = CurrentContext;
		WWW www = new WWW(ImageURL);
		yield return www;
		
		if(www.error == null || www.error.Length == 0)
		{
			DecalSlots[index - 1] = new Texture2D(128,128,TextureFormat.PVRTC_RGBA2,true);
			DecalSlots[index - 1].LoadImage(www.bytes);
			DecalSlots[index - 1].anisoLevel = 5;
			DecalSlots[index - 1].filterMode = FilterMode.Bilinear;
			DecalSlots[index - 1].Compress(false);
			
			if(context != null)
			{
				context.renderer.materials[0].mainTexture = DecalSlots[index - 1];
				// UpdateDecalColor must follow the assignment, because the decal alpha is only
				// kept when a texture is present.
				context.UpdateDecalColor();
				context.UpdateMask();
				context.UpdateUV();
				CurrentContext = null;
			}
		}else
		{
			initFailed(www.error);
			CurrentContext = null;
		}
	}
	
	public static void initFailed(string error)
	{
		Debug.Log("textureLoadFailed: " + error);
	}
	
	/// <summary>
	/// Each PlayerPrefs read uses the current field value as its default, so a missing key leaves
	/// the field as it was. Numbers are stored as strings and parsed, so a stored string that does
	/// not parse throws here. BallExtras is fetched again so the effect updates at the end have it.
	/// </summary>
	public void InitCustomBall()
	{
		FXExtras = GetComponent<BallExtras>();
		
		CustomName = PlayerPrefs.GetString(BallID + "Name", CustomName);
		Speed = int.Parse(PlayerPrefs.GetString(BallID + "Speed",Speed+""));
		Spin = int.Parse(PlayerPrefs.GetString(BallID + "Spin",Spin+""));
		Bouncy = int.Parse(PlayerPrefs.GetString(BallID + "Bouncy",Bouncy+""));
		
		MainResource = PlayerPrefs.GetInt(BallID + "MainResource", MainResource);
		MainRepeat = PlayerPrefs.GetInt(BallID + "MainRepeat", MainRepeat);
		MainTex = PlayerPrefs.GetString(BallID + "MainTex", MainTex);
		MainSpec = float.Parse(PlayerPrefs.GetString(BallID + "MainSpec",MainSpec+""));
		MainReflection = float.Parse(PlayerPrefs.GetString(BallID + "MainReflection",MainReflection+""));
		
		// Vector and colour components are stored under separate X/Y or R/G/B keys; colour alpha
		// is not stored.
		MainTile.x = float.Parse(PlayerPrefs.GetString(BallID + "MainTileX",MainTile.x+""));
		MainTile.y = float.Parse(PlayerPrefs.GetString(BallID + "MainTileY",MainTile.y+""));
		MainOffset.x = float.Parse(PlayerPrefs.GetString(BallID + "MainOffsetX",MainOffset.x+""));
		MainOffset.y = float.Parse(PlayerPrefs.GetString(BallID + "MainOffsetY",MainOffset.y+""));
		
		MainColor.r = float.Parse(PlayerPrefs.GetString(BallID + "MainColorR",MainColor.r+""));
		MainColor.g = float.Parse(PlayerPrefs.GetString(BallID + "MainColorG",MainColor.g+""));
		MainColor.b = float.Parse(PlayerPrefs.GetString(BallID + "MainColorB",MainColor.b+""));
		
		Bling = PlayerPrefs.GetString(BallID + "Bling", Bling);
		FX = PlayerPrefs.GetString(BallID + "FX", FX);
		
		DecalResource = PlayerPrefs.GetInt(BallID + "DecalResource", DecalResource);
		DecalRepeat = PlayerPrefs.GetInt(BallID + "DecalRepeat", DecalRepeat);
		DecalTex = PlayerPrefs.GetString(BallID + "DecalTex", DecalTex);
		
		DecalMask = PlayerPrefs.GetString(BallID + "DecalMask", DecalMask);
		DecalSpec = float.Parse(PlayerPrefs.GetString(BallID + "DecalSpec",DecalSpec+""));
		DecalAlpha = float.Parse(PlayerPrefs.GetString(BallID + "DecalAlpha",DecalAlpha+""));
		DecalReflection = float.Parse(PlayerPrefs.GetString(BallID + "DecalReflection",DecalReflection+""));
	
		DecalTile.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalTileX",DecalTile.x+""));
		DecalTile.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalTileY",DecalTile.y+""));
		DecalOffset.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalOffsetX",DecalOffset.x+""));
		DecalOffset.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalOffsetY",DecalOffset.y+""));
		
		DecalMaskOffset.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalMaskOffsetX",DecalMaskOffset.x+""));
		DecalMaskOffset.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalMaskOffsetY",DecalMaskOffset.y+""));
		
		DecalRepeatTile.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatTileX",DecalRepeatTile.x+""));
		DecalRepeatTile.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatTileY",DecalRepeatTile.y+""));
		DecalRepeatOffset.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatOffsetX",DecalRepeatOffset.x+""));
		DecalRepeatOffset.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatOffsetY",DecalRepeatOffset.y+""));
		
		DecalRepeatMaskOffset.x = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatMaskOffsetX",DecalRepeatMaskOffset.x+""));
		DecalRepeatMaskOffset.y = float.Parse(PlayerPrefs.GetString(BallID + "DecalRepeatMaskOffsetY",DecalRepeatMaskOffset.y+""));
		
		DecalColor.r = float.Parse(PlayerPrefs.GetString(BallID + "DecalColorR",DecalColor.r+""));
		DecalColor.g = float.Parse(PlayerPrefs.GetString(BallID + "DecalColorG",DecalColor.g+""));
		DecalColor.b = float.Parse(PlayerPrefs.GetString(BallID + "DecalColorB",DecalColor.b+""));
		
		// The snapshot is taken before anything is applied, so a later ResetCustomBall returns to
		// the values just loaded.
		SaveToTemp();
		
		UpdateCustomBall();
		
		
	}
	
	/// <summary>
	/// Copies every live setting into its Temp twin; ResetCustomBall does the reverse.
	/// </summary>
	public void SaveToTemp()
	{
		TempCustomName = CustomName;
		
		TempMainResource = MainResource;
		TempMainTex = MainTex;
		TempMainRepeat = MainRepeat;
		TempMainSpec = MainSpec;
		TempMainReflection = MainReflection;
		
		TempMainTile = MainTile;
		TempMainOffset = MainOffset;
		
		TempMainColor = MainColor;
		
		TempDecalResource = DecalResource;
		TempDecalMask = DecalMask;
		TempDecalTex = DecalTex;
		TempDecalRepeat = DecalRepeat;
		TempDecalSpec = DecalSpec;
		TempDecalAlpha = DecalAlpha;
		TempDecalReflection = DecalReflection;
		TempDecalTile = DecalTile;
		TempDecalOffset =DecalOffset;
		TempDecalMaskOffset = DecalMaskOffset;
		TempDecalRepeatTile = DecalRepeatTile;
		TempDecalRepeatOffset = DecalRepeatOffset;
		TempDecalRepeatMaskOffset = DecalRepeatMaskOffset;
		
		TempDecalColor = DecalColor;
		
		TempSpeed = Speed;
		TempSpin = Spin;
		TempBouncy  = Bouncy;
		
		TempBling = Bling;
		TempFX = FX;
	}
	
	
	/// <summary>
	/// Chooses the main texture from four cases: a Resources path or none, an already loaded slot,
	/// an empty stored path, or a stored path still to be loaded.
	/// </summary>
	public void UpdateMainTexture()
	{
		if(MainResource > 0)
		{
			if(MainTex == "None")
			{
				renderer.materials[1].mainTexture = null;
				// Clears this slot's stored path, so a later switch to slot mode falls into the
				// empty-path case.
				PlayerPrefs.SetString("TextureSlot_" + BallIDIndex, string.Empty);
			}else
			{
				renderer.materials[1].mainTexture =  Instantiate(Resources.Load(MainTex)) as Texture;
			}
			
		}else if(TextureSlots != null && TextureSlots[BallIDIndex] != null)
		{
			// A slot loaded earlier, by InitCamTextures or another ball, is reused without
			// reloading.
			renderer.materials[1].mainTexture = TextureSlots[BallIDIndex];
		}else if(PlayerPrefs.GetString("TextureSlot_" + BallIDIndex) == string.Empty)
		{
			
			// No loaded slot and no stored path: falls back to no texture.
			MainResource = 0;
			MainTex = "None";
							
			renderer.materials[1].mainTexture = null;
			
			PlayerPrefs.SetString("TextureSlot_" + BallIDIndex, string.Empty);
		}else
		{
			Debug.Log(BallIDIndex + " " +  PlayerPrefs.GetString("TextureSlot_" + BallIDIndex));
			// For BallIDIndex 2 this passes 3, so the loader reads TextureSlot_2 and fills
			// TextureSlots[2], then applies it to this ball.
			CurrentContext = this;
			StartCoroutine(InitCamMainTexture(this, BallIDIndex+1));
		}
		
		// Runs in every case, including while an asynchronous load is still pending.
		UpdateMainReflections();
		
		
	}
	
	public void UpdateMainReflections()
	{
		// MainSpec becomes an opaque grey specular colour; _Blend takes the reflection amount.
		renderer.materials[1].SetColor("_SpecColor",new Color(MainSpec,MainSpec,MainSpec,1));
		renderer.materials[1].SetFloat("_Blend",MainReflection);
	}
	public void UpdateMainOffset()
	{
		// The wrap mode is set on the texture object itself, so every material using that texture
		// sees the change.
		renderer.materials[1].mainTextureScale = MainTile;
		renderer.materials[1].mainTextureOffset = MainOffset;
		if(renderer.materials[1].mainTexture != null)
		{
			if(MainRepeat  == 1)
			{
				renderer.materials[1].mainTexture.wrapMode = TextureWrapMode.Repeat;
			}
			else
			{
				renderer.materials[1].mainTexture.wrapMode = TextureWrapMode.Clamp;
			}
		}
	}
	
	public void UpdateMainColor()
	{
		renderer.materials[1].color = MainColor;
	}
	
	/// <summary>
	/// The colour is assigned and read back, then its alpha is set to DecalAlpha when a decal
	/// texture is present and to 0 when it is not.
	/// </summary>
	public void UpdateDecalColor()
	{
		renderer.materials[0].color = DecalColor;
		Color tempColor = renderer.materials[0].color;
		if(renderer.materials[0].mainTexture)
		{
			tempColor.a = DecalAlpha;
		}else
		{
			tempColor.a =0;
		}
		
		renderer.materials[0].color = tempColor;
		
	}
	
	/// <summary>
	/// Replaces the effect in ExtraObjects[0]: any existing one is destroyed, and a new one is made
	/// from the Resources path in FX unless FX is "None" or empty.
	/// </summary>
	public void UpdateFX()
	{
		if(FXExtras.ExtraObjects[0])
		{
			Destroy(FXExtras.ExtraObjects[0]);
			FXExtras.ExtraObjects[0] = null;
		}
		if(FXExtras.ExtraObjects[0] == null && FX != "None" && FX != string.Empty)
		{
			FXExtras.ExtraObjects[0] = Instantiate(Resources.Load(FX)) as GameObject;
			// Objects with a PositionConstraint are scaled by 32 and left at the top of the
			// hierarchy.
			if(FXExtras.ExtraObjects[0].GetComponent<PositionConstraint>())
			{
				PS = FXExtras.ExtraObjects[0].GetComponent<PositionConstraint>();
				PS.gameObject.transform.localScale = Vector3.one*32;
				
			}
			else
			{
				// Others are parented to the ball with their world scale kept as local scale; for
				// example, a lossyScale of (2,2,2) becomes localScale 2 under the ball. Rotation
				// is cleared before parenting and restored after, so the prefab's own rotation
				// becomes the local one.
				Vector3 worldScale = FXExtras.ExtraObjects[0].transform.lossyScale;
				Quaternion q = FXExtras.ExtraObjects[0].transform.localRotation;
				
				FXExtras.ExtraObjects[0].transform.localRotation = Quaternion.identity;
	
				FXExtras.ExtraObjects[0].transform.parent = transform;
				FXExtras.ExtraObjects[0].transform.localScale = worldScale;
				FXExtras.ExtraObjects[0].transform.localPosition = Vector3.zero;
				FXExtras.ExtraObjects[0].transform.localRotation = q;
			}
		}
	}
	
	
	/// <summary>
	/// Same as UpdateFX for ExtraObjects[1], except the bling is also moved to the ball's layer and
	/// its rotation is not preserved.
	/// </summary>
	public void UpdateBling()
	{
		if(FXExtras.ExtraObjects[1])
		{
			Destroy(FXExtras.ExtraObjects[1]);
			FXExtras.ExtraObjects[1] = null;
		}
		if(FXExtras.ExtraObjects[1] == null && Bling != "None" && Bling != string.Empty)
		{
			FXExtras.ExtraObjects[1] = Instantiate(Resources.Load(Bling)) as GameObject;
			MoveToLayer(FXExtras.ExtraObjects[1].transform,gameObject.layer);
			
			if(FXExtras.ExtraObjects[1].GetComponent<PositionConstraint>())
			{
				BlingPS = FXExtras.ExtraObjects[1].GetComponent<PositionConstraint>();
				BlingPS.gameObject.transform.localScale = Vector3.one*32;
				
			}
			else
			{
				Vector3 worldScale = FXExtras.ExtraObjects[1].transform.lossyScale;
				
				FXExtras.ExtraObjects[1].transform.parent = transform;
				FXExtras.ExtraObjects[1].transform.localScale = worldScale;
				FXExtras.ExtraObjects[1].transform.localPosition = Vector3.zero;
				
			}
			
		}
	}
	
	/// <summary>
	/// The three particle methods broadcast by SendMessage with DontRequireReceiver, so extras
	/// without a handler are skipped silently.
	/// </summary>
	public void ResetParticles()
	{
		if(FXExtras)
		{
			Debug.Log("******************** ResetParticles ");
			for(int i=0;i< FXExtras.ExtraObjects.Length;i++)
			{
				if(FXExtras.ExtraObjects[i])
				{
					FXExtras.ExtraObjects[i].SendMessage("ResetParticles",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	public void TurnOffParticles()
	{
		if(FXExtras)
		{
			for(int i=0;i< FXExtras.ExtraObjects.Length;i++)
			{
				if(FXExtras.ExtraObjects[i])
				{
					FXExtras.ExtraObjects[i].SendMessage("ParticlesTurnOff",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	public void TurnOnParticles()
	{
		if(FXExtras)
		{
			for(int i=0;i< FXExtras.ExtraObjects.Length;i++)
			{
				if(FXExtras.ExtraObjects[i])
				{
					FXExtras.ExtraObjects[i].SendMessage("ParticlesTurnOn",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the layer on root and recursively on every descendant.
	/// </summary>
	public void MoveToLayer(Transform root, int layer)
	{    
		root.gameObject.layer = layer;

		foreach (Transform child in root)
		{
			MoveToLayer(child, layer);
		}
	}
	
	
	/// <summary>
	/// "None" maps to Items/Decals/Decal_None so the shader always has a mask. Each call
	/// instantiates a new copy of the mask.
	/// </summary>
	public void UpdateMask()
	{
		if(DecalMask == "None")
		{
			renderer.materials[0].SetTexture("_Mask",Instantiate(Resources.Load("Items/Decals/Decal_None")) as Texture);
		}else
		{
			renderer.materials[0].SetTexture("_Mask",Instantiate(Resources.Load(DecalMask)) as Texture);
		}
	}
	
	/// <summary>
	/// The order matters. The main texture comes first, then the decal texture and mask. Decal
	/// colour follows the texture because its alpha depends on it, and UV comes last so wrap modes
	/// land on the textures just assigned. Effects are not touched here.
	/// </summary>
	public void UpdateCustomBallNoExtra()
	{
		if(Updating) return;
		Updating = true;
		
		UpdateMainTexture();
		UpdateMainOffset();
		UpdateMainColor();
		
		if(DecalResource > 0)
		{
			if(DecalTex == "None")
			{
				renderer.materials[0].mainTexture = null;
				PlayerPrefs.SetString("DecalSlot_" + BallIDIndex, string.Empty);
			}else
			{
				renderer.materials[0].mainTexture =  Instantiate(Resources.Load(DecalTex)) as Texture;
			}
			
		}else if(DecalSlots != null && DecalSlots[BallIDIndex] != null)
		{
			renderer.materials[0].mainTexture = DecalSlots[BallIDIndex];
		}else if(PlayerPrefs.GetString("DecalSlot_" + BallIDIndex) == string.Empty)
		{
			// Unlike the main-texture path, the empty stored key is not rewritten here.
			DecalResource = 0;
			DecalTex = "None";
							
			renderer.materials[0].mainTexture = null;
		}else
		{ 
			CurrentContext = this;
			// Same handoff as the main texture: CurrentContext is set, and BallIDIndex + 1 makes
			// the loader fill DecalSlots[BallIDIndex].
			StartCoroutine(InitCamDecalTexture(this, BallIDIndex+1));
		}
		
		if(DecalMask == "None")
		{
			renderer.materials[0].SetTexture("_Mask",Instantiate(Resources.Load("Items/Decals/Decal_None")) as Texture);
		}else
		{
			renderer.materials[0].SetTexture("_Mask",Instantiate(Resources.Load(DecalMask)) as Texture);
		}
		
		UpdateDecalColor();
		
		UpdateDecalReflections();

		
		UpdateUV();
		
		// Only sets the material when Bouncy is positive; zero leaves the collider's material as
		// it is.
		if(Bouncy > 0 && gameObject.collider != null)
		{
			gameObject.collider.material = BouncyRef;
		}
		
		Updating = false;
		
	}
	
	public void UpdateDecalReflections()
	{
		renderer.materials[0].SetColor("_SpecColor",new Color(DecalSpec,DecalSpec,DecalSpec,1));
		renderer.materials[0].SetFloat("_Blend",DecalReflection);
	}
	
	/// <summary>
	/// Applies main UVs, then decal UVs chosen by DecalRepeat. The mask always shares the decal's
	/// scale and only its offset differs.
	/// </summary>
	public void UpdateUV()
	{
		UpdateMainOffset();
		
		if( DecalRepeat == 1)
		{
					
			renderer.materials[0].mainTextureScale = DecalRepeatTile;
			renderer.materials[0].mainTextureOffset = DecalRepeatOffset;
			
			renderer.materials[0].SetTextureOffset("_Mask",DecalRepeatMaskOffset);
			renderer.materials[0].SetTextureScale("_Mask",DecalRepeatTile);
			
			if(renderer.materials[0].mainTexture != null)
			{
				renderer.materials[0].mainTexture.wrapMode = TextureWrapMode.Repeat;
			}
			
			if(renderer.materials[0].GetTexture("_Mask"))
			{

				renderer.materials[0].GetTexture("_Mask").wrapMode = TextureWrapMode.Repeat;
			}
			
		}else
		{
			renderer.materials[0].mainTextureScale = DecalTile;
			renderer.materials[0].mainTextureOffset = DecalOffset;
			
			renderer.materials[0].SetTextureOffset("_Mask",DecalMaskOffset);
			renderer.materials[0].SetTextureScale("_Mask",DecalTile);
			
			if(renderer.materials[0].mainTexture != null)
			{
				renderer.materials[0].mainTexture.wrapMode = TextureWrapMode.Clamp;
			}
			
			if(renderer.materials[0].GetTexture("_Mask"))
			{
				renderer.materials[0].GetTexture("_Mask").wrapMode = TextureWrapMode.Clamp;
			}
		}
	}
	
	/// <summary>
	/// Applies the texture settings, then rebuilds both effect objects.
	/// </summary>
	public void UpdateCustomBall()
	{ 
		UpdateCustomBallNoExtra();
		
		UpdateFX();
		
		UpdateBling();
	}
	 
	/// <summary>
	/// Forwards the state to the bling first, then to the FX, skipping whichever is absent.
	/// </summary>
	public void Play(string state)
	{
		if(!FXExtras) return;
		if(FXExtras.ExtraObjects[1])
		{
			FXExtras.ExtraObjects[1].SendMessage("Play",state, SendMessageOptions.DontRequireReceiver);
		}
		if(FXExtras.ExtraObjects[0])
		{
			FXExtras.ExtraObjects[0].SendMessage("Play", state,SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	public void ScaleParticles(float scale)
	{
		
		ScaleFX(scale);
		
		ScaleBling(scale);
		
	}
	
	
	/// <summary>
	/// The constraint is pointed at this ball, the object is detached and its scale multiplied.
	/// Calls compound: starting at 32, two calls with 0.5 give 16 and then 8.
	/// </summary>
	public void ScaleFX(float scale)
	{
		if(PS)
		{
			PS.Parent = gameObject;
			PS.gameObject.transform.parent = null;
			PS.gameObject.transform.localScale = PS.gameObject.transform.localScale * scale;
		}
	}
	
	public void ScaleBling(float scale)
	{
		if(BlingPS)
		{
			BlingPS.Parent = gameObject;
			BlingPS.gameObject.transform.parent = null;
			BlingPS.gameObject.transform.localScale = BlingPS.gameObject.transform.localScale * scale;
		}
	}
	
	/// <summary>
	/// Calls the constraints' LateUpdate directly, so they move at once instead of in the next
	/// frame.
	/// </summary>
	public void ForceUpdate()
	{
		if(PS)
		{
			PS.LateUpdate();
		}
		
		if(BlingPS)
		{
			BlingPS.LateUpdate();
		}
	}
	
	/// <summary>
	/// Writes the current settings once per BallID; the CustomInit1 key marks this as done.
	/// </summary>
	public void DoFirstTimeCheck()
	{
		if(!PlayerPrefs.HasKey(BallID + "CustomInit1"))
		{	
				SaveCustomBall();
				
				PlayerPrefs.SetInt(BallID + "CustomInit1",1);
		}
	}
	
	
	/// <summary>
	/// Keeps reapplying slot textures for slot-mode layers, so a ball shows a slot once its load
	/// finishes even without a context.
	/// </summary>
	void FixedUpdate()
	{
		if(DecalResource ==0 && renderer && renderer.materials.Length>0 && DecalSlots[BallIDIndex])
		{
			if(renderer.materials[0].mainTexture == null || renderer.materials[0].mainTexture != DecalSlots[BallIDIndex])
			{
				renderer.materials[0].mainTexture = DecalSlots[BallIDIndex];		
				// Returning here changes at most one material per step; the main texture is caught
				// up on the next step.
				return;
			}
		}
		
		if(MainResource ==0 && renderer && renderer.materials.Length>1 && TextureSlots[BallIDIndex])
		{
			if(renderer.materials[1].mainTexture == null || renderer.materials[1].mainTexture != TextureSlots[BallIDIndex])
			{
				renderer.materials[1].mainTexture = TextureSlots[BallIDIndex];		
			}
		}
	}
	
	/// <summary>
	/// Writes every setting under BallID-prefixed keys, then refreshes the Temp snapshot. Slot file
	/// paths are not written here.
	/// </summary>
	public void SaveCustomBall()
	{
		Debug.Log("Save Ball Settings");
		
		PlayerPrefs.SetString(BallID + "Name", CustomName);
		PlayerPrefs.SetString(BallID + "Speed", Speed+"");
		PlayerPrefs.SetString(BallID + "Spin", Spin+"");
		
		PlayerPrefs.SetInt(BallID + "MainResource", MainResource);
		PlayerPrefs.SetInt(BallID + "MainRepeat", MainRepeat);
		PlayerPrefs.SetInt(BallID + "DecalRepeat", DecalRepeat);
		PlayerPrefs.SetString(BallID + "MainTex", MainTex);
		PlayerPrefs.SetString(BallID + "MainSpec", MainSpec+"");
		PlayerPrefs.SetString(BallID + "MainReflection", MainReflection+"");
		
		PlayerPrefs.SetString(BallID + "MainTileX", MainTile.x+"");
		PlayerPrefs.SetString(BallID + "MainTileY", MainTile.y+"");
		PlayerPrefs.SetString(BallID + "MainOffsetX", MainOffset.x+"");
		PlayerPrefs.SetString(BallID + "MainOffsetY", MainOffset.y+"");
		
		PlayerPrefs.SetString(BallID + "MainColorR", MainColor.r+"");
		PlayerPrefs.SetString(BallID + "MainColorG", MainColor.g+"");
		PlayerPrefs.SetString(BallID + "MainColorB", MainColor.b+"");
		
		PlayerPrefs.SetString(BallID + "Bling", Bling);
		PlayerPrefs.SetString(BallID + "FX", FX);
		PlayerPrefs.SetString(BallID + "Bouncy", Bouncy+"");
		PlayerPrefs.SetString(BallID + "Speed", Speed+"");
		PlayerPrefs.SetString(BallID + "Spin", Spin+"");
		
		PlayerPrefs.SetInt(BallID + "DecalResource", DecalResource);
		PlayerPrefs.SetString(BallID + "DecalMask", DecalMask+"");
		PlayerPrefs.SetString(BallID + "DecalTex", DecalTex+"");
		PlayerPrefs.SetString(BallID + "DecalSpec", DecalSpec+"");
		PlayerPrefs.SetString(BallID + "DecalAlpha", DecalAlpha+"");
		PlayerPrefs.SetString(BallID + "DecalReflection", DecalReflection+"");
		
		PlayerPrefs.SetString(BallID + "DecalTileX", DecalTile.x+"");
		PlayerPrefs.SetString(BallID + "DecalTileY", DecalTile.y+"");
		PlayerPrefs.SetString(BallID + "DecalOffsetX", DecalOffset.x+"");
		PlayerPrefs.SetString(BallID + "DecalOffsetY", DecalOffset.y+"");
		
		PlayerPrefs.SetString(BallID + "DecalMaskOffsetX", DecalMaskOffset.x+"");
		PlayerPrefs.SetString(BallID + "DecalMaskOffsetY", DecalMaskOffset.y+"");
		
		PlayerPrefs.SetString(BallID + "DecalRepeatTileX", DecalRepeatTile.x+"");
		PlayerPrefs.SetString(BallID + "DecalRepeatTileY", DecalRepeatTile.y+"");
		PlayerPrefs.SetString(BallID + "DecalRepeatOffsetX", DecalRepeatOffset.x+"");
		PlayerPrefs.SetString(BallID + "DecalRepeatOffsetY", DecalRepeatOffset.y+"");
		
		PlayerPrefs.SetString(BallID + "DecalRepeatMaskOffsetX", DecalRepeatMaskOffset.x+"");
		PlayerPrefs.SetString(BallID + "DecalRepeatMaskOffsetY", DecalRepeatMaskOffset.y+"");
		
		PlayerPrefs.SetString(BallID + "DecalColorR", DecalColor.r+"");
		PlayerPrefs.SetString(BallID + "DecalColorG", DecalColor.g+"");
		PlayerPrefs.SetString(BallID + "DecalColorB", DecalColor.b+"");
		
		TempCustomName = CustomName;
		
		TempMainTex = MainTex;
		TempMainResource = MainResource;
		TempMainRepeat = MainRepeat;
		TempMainSpec = MainSpec;
		TempMainReflection = MainReflection;
		
		TempMainTile = MainTile;
		TempMainOffset = MainOffset;
		
		TempMainColor = MainColor;
		
		TempDecalResource = DecalResource;
		TempDecalMask = DecalMask;
		TempDecalTex = DecalTex;
		TempDecalRepeat = DecalRepeat;
		TempDecalSpec = DecalSpec;
		TempDecalAlpha = DecalAlpha;
		TempDecalReflection = DecalReflection;
		TempDecalTile = DecalTile;
		TempDecalOffset = DecalOffset;
		TempDecalMaskOffset = DecalMaskOffset;
		TempDecalRepeatTile = DecalRepeatTile;
		TempDecalRepeatOffset = DecalRepeatOffset;
		TempDecalRepeatMaskOffset = DecalRepeatMaskOffset;
		
		TempDecalColor = DecalColor;
		
		TempSpeed = Speed;
		TempSpin = Spin;
		TempBouncy = Bouncy;
		
		TempBling = Bling;
		TempFX = FX;
	}
	
	/// <summary>
	/// Restores the live fields from the snapshot without reapplying them; UpdateCustomBall must be
	/// called afterwards for the ball to change.
	/// </summary>
	public void ResetCustomBall()
	{
		CustomName = TempCustomName;
		
		MainTex = TempMainTex;
		MainRepeat = TempMainRepeat;
		MainResource = TempMainResource;
		MainSpec = TempMainSpec;
		MainReflection = TempMainReflection;
		
		MainTile = TempMainTile;
		MainOffset = TempMainOffset;
		
		MainColor = TempMainColor;
		
		DecalResource = TempDecalResource;
		DecalMask = TempDecalMask;
		DecalTex = TempDecalTex;
		DecalRepeat = TempDecalRepeat;
		DecalSpec = TempDecalSpec;
		DecalAlpha = TempDecalAlpha;
		DecalReflection = TempDecalReflection;
		DecalTile = TempDecalTile;
		DecalOffset = TempDecalOffset;
		DecalMaskOffset = TempDecalMaskOffset;
		DecalRepeatTile = TempDecalRepeatTile;
		DecalRepeatOffset = TempDecalRepeatOffset;
		DecalRepeatMaskOffset = TempDecalRepeatMaskOffset;
		
		DecalColor = TempDecalColor;
		
		Speed = TempSpeed;
		Spin = TempSpin;
		Bouncy = TempBouncy;
		
		Bling = TempBling;
		FX = TempFX;
	}
}
