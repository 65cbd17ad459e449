/*
 * Shows a full-screen image, chosen by language, while Shader.WarmupAllShaders runs once per frame
 * after the fade speed has reached exactly 0. After 31 such frames it requests an exit with a
 * positive fade speed. init_shader saves the main light's colour, rotation and intensity before
 * overriding them, enables black fog, and creates a sky sphere plus a 2D sprite renderer with its
 * textures. free_shader must run after init_shader, because it restores the saved light values and
 * the GameController ambient and fog colours and releases everything init created.
 */
using UnityEngine;

public static class WarmShaderScript{
	
	static GameObject SkySphere;
	static Vector2 SkySphereUV;
	static Color SkySphereAjoutColor;
	
	static Color SkyColor=new Color(Color.black.r,Color.black.g,Color.black.b,0f);
	static Color SkyColorDest=new Color(4.5176468f/15f,07.451372f/15f,14.470589f/15f,1f);
	
	/// <summary>
	/// Main light settings saved by init_shader and written back by free_shader.
	/// </summary>
	static Color CopyLightColor;
	static Quaternion CopyLightDir;
	static float CopyLightIntensity;
	
	static Texture2D tex0;
	static Texture2D tex1;
	static Texture2D tex2;
	static Texture2D tex3;
	static Texture2D tex4;
	static Texture2D warn;
	
	static bool Rebond;
	
	static SpriteRenderer Sprite;
	static SpriteRenderer SpriteUI;
	
	/// <summary>
	/// Number of frames in which shader warm-up has run.
	/// </summary>
	static int Cpt;
	
	public static void init_shader(){
		
		PauseScript.BackHasBeenPressed=false;
		
		GameController.InitPhaseGameDone=true;
		
		GameController.VblCounter_Display=0;
		GameController.VblCounterFloat=0f;
		
		GameController.SpeedFade=-0.8f;
		
		MaterialManager.ResetMaterialManager();
		
		GameController.TheCamera.transform.position=Vector3.zero;
		GameController.TheCamera.transform.rotation=Quaternion.Euler(0f,0f,0f);
		
		GameController.TheCamera.camera.clearFlags=CameraClearFlags.Skybox;
		
		// The light is copied before being overwritten, so free_shader can restore it.
		CopyLightColor=GameController.MainLight.light.color;
		CopyLightDir=GameController.MainLight.light.transform.rotation;
		CopyLightIntensity=GameController.MainLight.light.intensity;
		
		GameController.MainLight.light.color = new Color32(255, 255, 255, 255);
		GameController.MainLight.light.transform.rotation = Quaternion.Euler(17, 96, 10);
		GameController.MainLight.light.intensity = 1;
		
		// Black fog from 0 to 4000 units; free_shader turns fog off and restores the fog colour.
		RenderSettings.ambientLight=Color.black;
		RenderSettings.fogColor=Color.black;
		RenderSettings.fogStartDistance=0f;
		RenderSettings.fogEndDistance=4000f;
		RenderSettings.fog=true;
		
		tex0=(Texture2D)Resources.Load("OptionsTexture0",typeof(Texture2D));
		tex1=(Texture2D)Resources.Load("OptionsTexture1",typeof(Texture2D));
		tex2=(Texture2D)Resources.Load("OptionsTexture2",typeof(Texture2D));
		tex3=(Texture2D)Resources.Load("OptionsTexture3",typeof(Texture2D));
		tex4=(Texture2D)Resources.Load("OptionsTexture4",typeof(Texture2D));
		
		// Language 1 selects the "shaderj" texture, and any other value selects "shader".
		if(GameController.DataOption.Language==1){
			warn=(Texture2D)Resources.Load("shaderj",typeof(Texture2D));
		}else{
			warn=(Texture2D)Resources.Load("shader",typeof(Texture2D));
		}
		
		SkySphere=((GameObject)Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0f,0f,0f), Quaternion.identity));
		
		SkySphereUV=SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		Color AmbientColor=new Color(97f/255f,152f/255f,245f/255f,1f);
		SkySphere.renderer.material.color=AmbientColor;
		SkySphereAjoutColor=AmbientColor;
		
		// Ten parameter sets are declared, but update_shader selects only set 0.
		SpriteRenderer.RenderingParameters[] tabRenderingParameters=new SpriteRenderer.RenderingParameters[10];
		tabRenderingParameters[0].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[0].renderQueue=3996; tabRenderingParameters[0].autoResetList=true;
		tabRenderingParameters[1].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[1].renderQueue=3997; tabRenderingParameters[1].autoResetList=true;
		tabRenderingParameters[2].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[2].renderQueue=3998; tabRenderingParameters[2].autoResetList=true;
		tabRenderingParameters[3].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[3].renderQueue=3999; tabRenderingParameters[3].autoResetList=true;
		tabRenderingParameters[4].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[4].renderQueue=4000; tabRenderingParameters[4].autoResetList=true;
		tabRenderingParameters[5].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[5].renderQueue=3995; tabRenderingParameters[5].autoResetList=true;
		tabRenderingParameters[6].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[6].renderQueue=3996; tabRenderingParameters[6].autoResetList=true;
		tabRenderingParameters[7].blending=SpriteRenderer.Blending.NoTextureAlpha; tabRenderingParameters[7].renderQueue=3997; tabRenderingParameters[7].autoResetList=true;
		tabRenderingParameters[8].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[8].renderQueue=4003; tabRenderingParameters[8].autoResetList=true;
		tabRenderingParameters[9].blending=SpriteRenderer.Blending.Alpha; tabRenderingParameters[9].renderQueue=4004; tabRenderingParameters[9].autoResetList=true;
		Sprite=GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D,256,tabRenderingParameters,2);
		// The textures are loaded above because AddInfo receives them here. The warning sheet is
		// added first.
		Sprite.AddInfo(shaderTextureInfo.textureInfo,new Texture2D[1]{warn});
		Sprite.AddInfo(statSpriteInfo.spriteInfo,new Texture2D[3]{GameController.GCO.stattex0,GameController.GCO.stattex1,GameController.GCO.stattex2});
		Sprite.AddInfo(OptionsSpriteInfo.spriteInfo,new Texture2D[5]{tex0,tex1,tex2,tex3,tex4});
		
		// Paired with PreInstallSpriteOverlay(-1) in free_shader.
		GameController.GCO.PreInstallSpriteOverlay(1000);
		
		SpriteUI=GameController.SpriteOverlay;
		
		Rebond=true;
		
		// Sets every bit of JoyRebond, as the title screen does on entry.
		GameController.Joy=0; GameController.JoyRebond=uint.MaxValue;
		
		Cpt=0;
	}
	
	public static void update_shader(){
		
		// The full-screen image is inserted every frame, whatever the fade state.
		Sprite.SetRenderingParametersIndex(0);
			Sprite.InsertSCRFullScreen(0);
		
		// Warm-up waits until SpeedFade is exactly 0. init_shader sets it to -0.8 and the exit
		// sets it to 1, so it never runs during the exit fade.
		if(GameController.SpeedFade==0f){ 
			Shader.WarmupAllShaders();
			Cpt++;
			// Cpt>30 triggers the exit on the 31st warm-up frame. The WantExit test requests it
			// only once.
			if((Cpt>30)&&(GameController.WantExit==false)){
				GameController.WantExit=true;
				GameController.SpeedFade=1f;
			}
		}
	}
	
	
	public static void free_shader(){
		
		PauseScript.BackHasBeenPressed=false;
		
		GameController.TheCamera.camera.clearFlags=CameraClearFlags.SolidColor;
		
		// Object.Destroy is deferred to the end of the frame, unlike the immediate destruction
		// used by the title screen.
		Object.Destroy(SkySphere);
		SkySphere=null;
		
		GameController.StopMusicNow();
		
		Object.Destroy(Sprite);
		Sprite=null;
		
		SpriteUI=null;
		
		GameController.GCO.PreInstallSpriteOverlay(-1);
		
		
		// Restores the light values saved in init_shader.
		GameController.MainLight.light.color=CopyLightColor;
		GameController.MainLight.light.transform.rotation=CopyLightDir;
		GameController.MainLight.light.intensity=CopyLightIntensity;
		
		RenderSettings.ambientLight=GameController.OriginalAmbient;
		RenderSettings.fog=false;
		RenderSettings.fogColor=GameController.OriginalFog;
		// References are dropped before UnloadUnusedAssets so these textures can be released. The
		// returned operation is kept in FreeAsync.
		warn=null;
		tex4=null;
		tex3=null;
		tex2=null;
		tex1=null;
		tex0=null;
		
		GameController.StopAllSFX();
		
		GameController.FreeAsync=Resources.UnloadUnusedAssets();
	}
	
}
