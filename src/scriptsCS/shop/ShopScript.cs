/*
 * Runs the in-game shop screen. init_shop builds a second 2D camera, the sprite renderers, the
 * four robot, chest and weapon models and the 18-line item list, and saves the light and time
 * scale it changes. update_shop is called once per frame: it draws the list, the hero's bars and
 * super-weapon counters, animates the upgrade press, the scrolling and the fades, and then reads
 * pad and touch input. Each item is a ShopSprites value stored in BuyListIds; CanBuyItemAtIndex
 * derives a line's state from GameController's hero fields, and BuyCurrentItem writes a purchase
 * back to them. All state is static, so init_shop must run before update_shop, and free_shop
 * destroys what init_shop created and restores the saved settings.
 */
using UnityEngine;

public static class ShopScript
{	
	/// <summary>
	/// Each value is passed straight to Insert2DSprite as a sprite index, and the item entries
	/// double as item ids in BuyListIds and in the price, increment and purchase switches.
	/// EMImpulse, ZeusWrath and Cannons reuse 109, 110 and 111, the same numbers as
	/// JetPackLevel4DescEN, GunLevel2DescEN and GunLevel3DescEN, so a case label written with
	/// either name matches the same super-weapon item.
	/// </summary>
	private enum ShopSprites
	{
		HeartContainer = 83,
		LockContainer = 84,
		ShieldContainer = 85,
		HeartExtention = 86,
		LockExtention = 87,
		ShieldExtention = 88,
		GunLevel2 = 89,
		GunLevel3 = 90,
		GunLevel4 = 91,
		ArmorLevel2 = 92,
		ArmorLevel3 = 93,
		ArmorLevel4 = 94,
		JetPackLevel2 = 95,
		JetPackLevel3 = 96,
		JetPackLevel4 = 97,
		HeartContainerDescEN = 98,
		LockContainerDescEN = 99,
		ShieldContainerDescEN = 100,
		HeartExtentionDescEN = 101,
		LockExtentionDescEN = 102,
		ShieldExtentionDescEN = 103,
		ArmorLevel2DescEN = 104,
		ArmorLevel3DescEN = 105,
		ArmorLevel4DescEN = 106,
		JetPackLevel2DescEN = 107,
		JetPackLevel3DescEN = 108,
		JetPackLevel4DescEN = 109,
		GunLevel2DescEN = 110,
		GunLevel3DescEN = 111,
		GunLevel4DescEN = 112,
		EMImpulseDescEN = 113,
		ZeusWrathDescEN = 114,
		TwinCannonDescEN = 115,
		PriceTextEN = 116,
		HeartContainerDescJA = 117,
		LockContainerDescJA = 118,
		ShieldContainerDescJA = 119,
		HeartExtentionDescJA = 120,
		LockExtentionDescJA = 121,
		ShieldExtentionDescJA = 122,
		ArmorLevel2DescJA = 123,
		ArmorLevel3DescJA = 124,
		ArmorLevel4DescJA = 125,
		JetPackLevel2DescJA = 126,
		JetPackLevel3DescJA = 127,
		JetPackLevel4DescJA = 128,
		GunLevel2DescJA = 129,
		GunLevel3DescJA = 130,
		GunLevel4DescJA = 131,
		TwinCannonDescJA = 132,
		ZeusWrathDescJA = 133,
		EMImpulseDescJA = 134,
		BlueArrow = 135,
		EnergiesTextEN = 136,
		EnergiesTextJA = 137,
		ExtentionsTextEN = 138,
		ExtentionsTextJA = 139, 
		UpgradesTextEN = 140,
		UpgradesTextJA = 141,
		SuperWeaponsTextEN = 142,
		SuperWeaponsTextJA = 143, 
		ItemListWindow = 144,
		BuyCancelWindow = 145,
		BuyButton = 146,
		CancelButton = 147,
		NotAvailableButtonEN = 148,
		TooExpensiveButtonEN = 149,
		NotAvailableButtonJP = 150,
		TooExpensiveButtonJP = 151,
		EMImpulse = 109,
		ZeusWrath = 110,
		Cannons = 111
		
	};
	
	private static bool Rebond;
	/// <summary>
	/// Holds the time scale found on entry, because init_shop forces it to 1.0; free_shop writes it
	/// back to Time.timeScale and GameController.TimeSpeed.
	/// </summary>
	private static float CopySpeed;
	
	/// <summary>
	/// Centre of the exit button in 2D screen units: ButtonX is 1280-90 = 1190 and ButtonY is 52.
	/// ManageButton draws the sprite here and tests a 96x96 touch square centred on it.
	/// </summary>
	private static int ButtonX,ButtonY;
	/// <summary>
	/// Opacity of the exit button, eased up from 0 by ManageButton; the button accepts touches only
	/// once this reaches 0.5.
	/// </summary>
	private static float ButtonAlpha;
	/// <summary>
	/// ButtonEnable goes false once an exit has been requested, which stops ManageButton from being
	/// called. ButtonRebond starts true so that a finger already on the button when the shop opens
	/// must lift before a press counts.
	/// </summary>
	private static bool ButtonEnable,ButtonRebond;
	
	// Lumiere
	private static Color CopyLightColor;
	/// <summary>
	/// Together with the colour above and the intensity below, this records the main light as found
	/// on entry; free_shop restores all three.
	/// </summary>
	private static Quaternion CopyLightDir;
	private static float CopyLightIntensity;
	/// <summary>
	/// World-space offsets between the spawn points of weapon 0 and chest 0 and robot 0's Rifle and
	/// Chest bones, measured in init_shop. BuildRobot feeds them through the bone's TransformPoint
	/// to place whichever attachment is current.
	/// </summary>
	private static Vector3 WeaponOffset;
	private static Vector3 ChestOffset;
	/// <summary>
	/// Press model that swings in when a skin upgrade is bought. It is shown only while
	/// pressRotationLerpIncrement is non-zero.
	/// </summary>
	private static GameObject ThePress;
	
	/// <summary>
	/// Extra camera created by init_shop that renders only layer 21 through Sprite2.
	/// </summary>
	private static GameObject Camera2D2=null;
	private static SpriteRenderer Sprite = null;
	private static SpriteRenderer Sprite2 = null;
	/// <summary>
	/// Borrowed from GameController.SpriteOverlay rather than created here, so free_shop only drops
	/// the reference. It draws the super-weapon icons, price digits, gold and bars.
	/// </summary>
	private static SpriteRenderer SpriteUI = null;
	/// <summary>
	/// Indexed by skin level 0..3: Robot by Heros_Skin_Defense, Weapon by Heros_Skin_Weapon and
	/// Chest by Heros_Skin_Speed, so those fields must stay within 0..3.
	/// </summary>
	private static GameObject[] Robot = new GameObject[4];
	private static GameObject[] Chest = new GameObject[4];
	private static GameObject[] Weapon = new GameObject[4];
	/// <summary>
	/// Base origin for the item page; the draw and input methods add their offsets to a copy of it.
	/// </summary>
	private static Vector3 ShopPagePosition = new Vector3(0.0f, 0.0f, 1.0f);
	
	/// <summary>
	/// Scratch buffers shared by DrawShopPage and DrawItemLine and overwritten on every call.
	/// free_shop sets colors to null, so nothing may draw again until init_shop runs.
	/// </summary>
	private static Color[] colors;
	private static Vector3[] boxCorners;
	
	/// <summary>
	/// Index into BuyListIds of the highlighted line, kept within 0..17 by both the pad and the
	/// touch code.
	/// </summary>
	private static int CurrentSelectedItem=0;
	private static Color CurrentSelectedIndexColor;
	private static float colorFadeIncrement;
	
	/// <summary>
	/// Set after a touch purchase and cleared only when neither the buy zone nor the list is
	/// touched, so holding a finger down buys one item, not one per frame.
	/// </summary>
	private static bool touchRebound=false;
	
	/// <summary>
	/// Digit buffer filled by conv_number; three places are enough for the gold value, which is
	/// capped at 999.
	/// </summary>
	private static int[] sc = new int[8];
	
	private static int currentDisplayItem=0;
	private static int wantToDisplayItem=0;
	
	/// <summary>
	/// Gold figure as displayed, moving 35% of the way toward Heros_Gold each frame so that a
	/// purchase counts down visibly.
	/// </summary>
	private static float showingGold;
	
	/// <summary>
	/// Maps each list line to its item id; the same id selects the line's icon sprite and its
	/// price.
	/// </summary>
	private static int[] BuyListIds;
	private static Vector3[] itemLinePosition;
	
	private static Texture2D shopscr,tex0,tex1,tex2; 
	
	/// <summary>
	/// Current scroll offset of the list in screen units, never below 0.
	/// </summary>
	private static float currentYPos = 0.0f;
	/// <summary>
	/// Scroll target that currentYPos eases toward. It is set by pad steps of 93, by drag deltas,
	/// and by snapping when a touch is released.
	/// </summary>
	private static float lerpToYPos = 0.0f;
	/// <summary>
	/// Fraction of the remaining distance covered each frame: 0.3 after a pad step and 0.15 while
	/// dragging.
	/// </summary>
	private static float lerpToRate = 0.0f;
	/// <summary>
	/// One-shot flag: the first frame the scroll comes within 50 units of its target, it halves
	/// lerpToRate so the list settles gently.
	/// </summary>
	private static bool lerpToRateReset = false;
	
	/// <summary>
	/// Finger index of the drag in progress, or -1 when no drag is active. Going from a finger to
	/// -1 triggers the snap to the nearest line.
	/// </summary>
	private static int touchIndex;
	/// <summary>
	/// Only the y of this is used once a drag is running; it is updated every frame, so dragDelta
	/// measures per-frame movement.
	/// </summary>
	private static Vector3 startTouchPos;
	
	private static int noTouchCounter = 0;
	
	/// <summary>
	/// Scroll position at the last drag sample, used as the base for that frame's new scroll
	/// target.
	/// </summary>
	private static float yPositionAtStart;
	
	/// <summary>
	/// Together with pressStartRotation, these are the two ends of the press swing, a 90 degree
	/// turn about Y.
	/// </summary>
	private static Quaternion pressFinalRotation = Quaternion.Euler(0.0f,180.0f,0.0f);
	private static Quaternion pressStartRotation = Quaternion.Euler(0.0f,90.0f,0.0f);
	/// <summary>
	/// Animation progress from 0 to 1 and back, advanced by pressRotationLerpIncrement per second.
	/// </summary>
	private static float pressRotationLerpValue = 0.0f;
	private static float pressRotationLerpIncrement = 0.0f;
	
	private static bool roundLerpToValue = false;
	/// <summary>
	/// Press speed in progress units per second, so each half of the press animation takes about
	/// 1/3 s.
	/// </summary>
	private const float ROTATION_LERP_INC = 3.0f;
	
	private static float maxYPos;
	
	/// <summary>
	/// Brightness of the scroll arrows, bounced between 0.6 and 1.0 at 1 unit per second by
	/// update_shop. The two pairs below follow the same pattern for super-weapon icons and the
	/// selected line.
	/// </summary>
	private static float arrowFadeColor = 1.0f;
	private static float arrowFadeColorIncrement = 1.0f;
	
	private static float superWeaponFadeColor = 1.0f;
	private static float superWeaponFadeColorIncrement = 1.0f;
	
	private static float selectedLineFadeColor = 1.0f;
	private static float selectedLineFadeColorIncrement = 1.0f;
	
	/// <summary>
	/// Seconds left during which input is ignored after a purchase. While it is positive, lines are
	/// drawn dimmed and the selected line pulses twelve times faster.
	/// </summary>
	private static float disallowInputTime = 0.0f;
	
	private static bool strokeIsDownward = false;
	
	/// <summary>
	/// Animation clip name that BuildRobot loops on the displayed robot.
	/// </summary>
	private const string ANIME_static = "run";
	
	/// <summary>
	/// Returned by CanBuyItemAtIndex. Only CanBuy allows a purchase; the other three choose the
	/// line's button sprite and colour.
	/// </summary>
	public enum CanBuyEnum
	{
		NotEnoughGold = 0,
		NotYetAvailable = 1,
		CanBuy = 2,
		Full = 3
	}
	
	#region robot
	
	/// <summary>
	/// Shows the robot, weapon and chest matching the hero's current skin levels. It is called once
	/// at start and again at the peak of the press animation after an upgrade.
	/// </summary>
	static void BuildRobot(){
		
		int i, j;
		
		// Detaches and hides every attachment before picking new ones, so an attachment chosen
		// earlier does not stay parented to a robot that is now hidden.
		for(i=0;i<4;i++)
		{
			if( i == GameController.Heros_Skin_Defense ) Robot[ i ].SetActive( true ); else Robot[ i ].SetActive( false );
			
			Weapon[i].transform.parent=null;
			Chest[i].transform.parent=null;
			Weapon[i].SetActive( false );
			Chest[i].SetActive( false );
		}
		
		// The bones are looked up on the newly active robot, because each robot prefab has its own
		// Chest and Rifle children.
		GameObject ChestTr = GameController.GetChild( Robot[ GameController.Heros_Skin_Defense ], "Chest" );
		GameObject RifleTr = GameController.GetChild( Robot[ GameController.Heros_Skin_Defense ], "Rifle" );
		
		// Places the weapon at the measured offset in the bone's space and copies its rotation
		// before parenting, so the attachment then follows the bone's animation.
		Weapon[GameController.Heros_Skin_Weapon].transform.position = RifleTr.transform.TransformPoint(WeaponOffset);
		Weapon[GameController.Heros_Skin_Weapon].transform.rotation = RifleTr.transform.rotation;
		Weapon[GameController.Heros_Skin_Weapon].transform.parent = RifleTr.transform;
		Weapon[GameController.Heros_Skin_Weapon].SetActive(true);
		 
		Chest[GameController.Heros_Skin_Speed].transform.position = ChestTr.transform.TransformPoint(ChestOffset);
		Chest[GameController.Heros_Skin_Speed].transform.rotation = ChestTr.transform.rotation;
		Chest[GameController.Heros_Skin_Speed].transform.parent = ChestTr.transform;
		Chest[GameController.Heros_Skin_Speed].SetActive(true);
		
		// Fixed display spot in front of the shop camera, which init_shop places at the origin
		// facing forward.
		Robot[ GameController.Heros_Skin_Defense ].transform.position = new Vector3( 22.0f, 0.0f, 60.0f );
		Robot[ GameController.Heros_Skin_Defense ].transform.rotation = Quaternion.Euler( 0.0f, 180.0f, 0.0f );
		
		// Stop, Play and Sample apply the first frame of the looped clip at once, so the new robot
		// does not show its bind pose for a frame.
		Animation Anim = Robot[ GameController.Heros_Skin_Defense ].GetComponentInChildren<Animation>();
		AnimationState State = Anim[ ANIME_static ];
		State.wrapMode = WrapMode.Loop;
		State.speed = 1.0f;

		Anim.Stop();
		Anim.Play( ANIME_static );
		Anim.Sample();	
	}

	#endregion
	
	#region init
	
	/// <summary>
	/// Must run before the first update_shop: it creates every object and buffer that update_shop
	/// and the draw methods dereference, and it resets all scroll, touch and fade state to its
	/// start values.
	/// </summary>
	public static void init_shop()
	{
		
		// Sauvegarde gold
		showingGold = GameController.Heros_Gold;
		
		PauseScript.BackHasBeenPressed = false;
		
		// On dit que l'on a initialisé le jeu
		GameController.InitPhaseGameDone=true;
		
		// A second camera that copies the 2D camera's settings and renders only layer 21 (1<<21),
		// drawing the shop background through Sprite2.
		Camera2D2=new GameObject();
		Camera2D2.AddComponent<Camera>();
		Camera2D2.camera.CopyFrom(GameController.TheCamera2D.camera);
		// Depth -4 puts this camera before the others; the 3D camera below clears only depth, so
		// this background stays visible behind the robot.
		Camera2D2.camera.depth=-4;
		Camera2D2.camera.clearFlags = CameraClearFlags.SolidColor;
		Camera2D2.camera.cullingMask = 1<<21;
		 
		// Compteur de boucle without changements de dask sinon ininitulisable
		GameController.VblCounter_Display=0;
		GameController.VblCounterFloat=0;
		
		GameController.SpeedFade=-0.8f;
		
		MaterialManager.ResetMaterialManager();		
		
		// Gestion de la camera 3D
		GameController.TheCamera.transform.position=Vector3.zero;
		GameController.TheCamera.transform.rotation=Quaternion.Euler(0, 0,0);
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.Depth;
		GameController.TheCamera.camera.backgroundColor=new Color(0.0f,0.0f,0.0f);
	
		// Gestion de la lumiere
		CopyLightColor=GameController.MainLight.light.color;
		CopyLightDir=GameController.MainLight.light.transform.rotation;
		CopyLightIntensity=GameController.MainLight.light.intensity;
		
		GameController.MainLight.light.color=Color.white;
		GameController.MainLight.light.transform.rotation=Quaternion.Euler(17,96,10);
		GameController.MainLight.light.intensity=1.0f;
		RenderSettings.ambientLight=Color.black;
		
		// Black fog from 0 to 300 units, enabled only for the shop; free_shop switches it off
		// again.
		RenderSettings.fogColor=Color.black;
		RenderSettings.fogStartDistance = 0;
		RenderSettings.fogEndDistance = 300;
		RenderSettings.fog = true;
		
		// Textures loaded from Resources: shopscr is the full-screen background for Sprite2, and
		// tex0..tex2 are the pages registered with shopsprSpriteInfo.
		shopscr = (Texture2D)Resources.Load("shop", typeof(Texture2D));
		tex0 = (Texture2D)Resources.Load("shopsprTexture0", typeof(Texture2D));
		tex1 = (Texture2D)Resources.Load("shopsprTexture1", typeof(Texture2D));
		tex2 = (Texture2D)Resources.Load("shopsprTexture2", typeof(Texture2D));
		
		// Initialisation rendu 2D
		SpriteRenderer.RenderingParameters[] rPar1=new SpriteRenderer.RenderingParameters[10];
		
		// Layers used through SetRenderingParametersIndex. Indices 0-3 are textured at queues
		// 3996-3999 and 4 is untextured at 4000. Indices 5-7 are untextured at 3995-3997, which is
		// why DrawItemLine draws its boxes on 5 to put them under the text on 1 and 2. Indices 8-9
		// are textured at 4003-4004.
		rPar1[0].blending=SpriteRenderer.Blending.Alpha;
		rPar1[0].renderQueue=3996;
		rPar1[0].autoResetList=true;
		
		rPar1[1].blending=SpriteRenderer.Blending.Alpha;
		rPar1[1].renderQueue=3997;
		rPar1[1].autoResetList=true;
		
		rPar1[2].blending=SpriteRenderer.Blending.Alpha;
		rPar1[2].renderQueue=3998;
		rPar1[2].autoResetList=true;

		rPar1[3].blending=SpriteRenderer.Blending.Alpha;
		rPar1[3].renderQueue=3999;
		rPar1[3].autoResetList=true;
		
		rPar1[4].blending=SpriteRenderer.Blending.NoTextureAlpha;
		rPar1[4].renderQueue=4000;
		rPar1[4].autoResetList=true;
		
		rPar1[5].blending=SpriteRenderer.Blending.NoTextureAlpha;
		rPar1[5].renderQueue=3995;
		rPar1[5].autoResetList=true;		
		
		rPar1[6].blending=SpriteRenderer.Blending.NoTextureAlpha;
		rPar1[6].renderQueue=3996;
		rPar1[6].autoResetList=true;
		
		rPar1[7].blending=SpriteRenderer.Blending.NoTextureAlpha;
		rPar1[7].renderQueue=3997;
		rPar1[7].autoResetList=true;
		
		rPar1[8].blending=SpriteRenderer.Blending.Alpha;
		rPar1[8].renderQueue=4003;
		rPar1[8].autoResetList=true;
		
		rPar1[9].blending=SpriteRenderer.Blending.Alpha;
		rPar1[9].renderQueue=4004;
		rPar1[9].autoResetList=true;
		
		Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		// 256 is passed as the renderer's capacity argument; it is initialised before the two
		// AddInfo calls that register the stat and shop sprite sheets.
		Sprite.Initialize(SpriteRenderer.CameraType.CameraType2D, 256, rPar1, 2);
		Sprite.AddInfo(statSpriteInfo.spriteInfo, new Texture2D[3] {
			GameController.GCO.stattex0,
			GameController.GCO.stattex1,
			GameController.GCO.stattex2
		});
		
		Sprite.AddInfo(shopsprSpriteInfo.spriteInfo, new Texture2D[3] {
			tex0,
			tex1,
			tex2
		});
		
		// Layers for the background renderer. update_shop uses index 0, queue 3997, for the
		// full-screen shop image.
		SpriteRenderer.RenderingParameters[] rPar2=new SpriteRenderer.RenderingParameters[5];
		
		rPar2[0].blending=SpriteRenderer.Blending.Alpha;
		rPar2[0].renderQueue=3997;
		rPar2[0].autoResetList=true;
		
		rPar2[1].blending=SpriteRenderer.Blending.Alpha;
		rPar2[1].renderQueue=3998;
		rPar2[1].autoResetList=true;
		
		rPar2[2].blending=SpriteRenderer.Blending.Alpha;
		rPar2[2].renderQueue=3999;
		rPar2[2].autoResetList=true;

		rPar2[3].blending=SpriteRenderer.Blending.Alpha;
		rPar2[3].renderQueue=4000;
		rPar2[3].autoResetList=true;
		
		rPar2[4].blending=SpriteRenderer.Blending.NoTextureAlpha;
		rPar2[4].renderQueue=4001;
		rPar2[4].autoResetList=true;
		
		Sprite2 = Camera2D2.AddComponent<SpriteRenderer>();
		Sprite2.Initialize(SpriteRenderer.CameraType.CameraType2DBefore, 256, rPar2, 2);
		Sprite2.AddInfo(shopTextureInfo.textureInfo, new Texture2D[1] { shopscr } );
		
		// Gestion des sprites
		GameController.GCO.PreInstallSpriteOverlay(1000);
		
		SpriteUI = GameController.SpriteOverlay;
		
		// Four variants of each model are instantiated up front; BuildRobot only toggles and
		// re-parents them, so upgrades never instantiate anything.
		Robot[0]=(GameObject)Object.Instantiate(GameController.GCO.Robot0ShopPrefab,new Vector3(0,0,0),Quaternion.identity);
		Robot[1]=(GameObject)Object.Instantiate(GameController.GCO.Robot1ShopPrefab,new Vector3(0,0,0),Quaternion.identity);
		Robot[2]=(GameObject)Object.Instantiate(GameController.GCO.Robot2ShopPrefab,new Vector3(0,0,0),Quaternion.identity);
		Robot[3]=(GameObject)Object.Instantiate(GameController.GCO.Robot3ShopPrefab,new Vector3(0,0,0),Quaternion.identity);

		Chest[0]=(GameObject)Object.Instantiate(GameController.GCO.Chest0Prefab,new Vector3(0,1.29f,-0.71f),Quaternion.identity);
		Chest[1]=(GameObject)Object.Instantiate(GameController.GCO.Chest1Prefab,new Vector3(0,1.29f,-0.71f),Quaternion.identity);
		Chest[2]=(GameObject)Object.Instantiate(GameController.GCO.Chest2Prefab,new Vector3(0,1.29f,-0.71f),Quaternion.identity);
		Chest[3]=(GameObject)Object.Instantiate(GameController.GCO.Chest3Prefab,new Vector3(0,1.29f,-0.71f),Quaternion.identity);
		
		Weapon[0]=(GameObject)Object.Instantiate(GameController.GCO.Riffle0Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		Weapon[1]=(GameObject)Object.Instantiate(GameController.GCO.Riffle1Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		Weapon[2]=(GameObject)Object.Instantiate(GameController.GCO.Riffle2Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		Weapon[3]=(GameObject)Object.Instantiate(GameController.GCO.Riffle3Prefab,new Vector3(4.25f,-3.17f,1.06f),Quaternion.identity);
		
		// Offsets are measured on robot 0 with the attachments still at their spawn positions; the
		// parenting is undone right after, leaving all attachments free for BuildRobot.
		GameObject RTr=GameController.GetChild(Robot[0],"Chest");
		GameObject RUr=GameController.GetChild(Robot[0],"Rifle");
		
		Chest[0].transform.parent=RTr.transform;
		Weapon[0].transform.parent=RUr.transform;
		
		WeaponOffset= Weapon[0].transform.position- RUr.transform.position;
		ChestOffset = Chest[0].transform.position -RTr.transform.position;
		
		Chest[0].transform.parent=null;
		Weapon[0].transform.parent=null;
		
		touchRebound=false;
		touchIndex = -1;
		startTouchPos.x = 0;
		startTouchPos.y = 0;
		startTouchPos.z = 0;
		
		arrowFadeColor = 1.0f;
		arrowFadeColorIncrement = 1.0f;
		
		superWeaponFadeColor = 1.0f;
		superWeaponFadeColorIncrement = 1.0f;
		
		selectedLineFadeColor = 1.0f;
		selectedLineFadeColorIncrement = 1.0f;
		
		disallowInputTime = 0.0f;
	
		// Must follow the offset measurement above, because BuildRobot reads WeaponOffset and
		// ChestOffset.
		BuildRobot();
		
		// The press starts at pressStartRotation and hidden; update_shop activates it only while
		// its animation runs.
		ThePress=(GameObject)GameObject.Instantiate(Resources.Load("ShopPressPrefab"), new Vector3(30.0f, -1.0f, 50.0f), pressStartRotation);
		ThePress.SetActive(false);
		
		Rebond=true;
		GameController.Joy=0;
		// The rebound mask starts with all 32 bits set.
		GameController.JoyRebond=0xFFFFFFFF;
		
		// on construit la page shop:
		
		BuyListIds = new int[18];
		// Line order of the list: three refills, three extensions, three tiers each of gun, armour
		// and jetpack, then the three super weapons. The 18 entries fix the ranges used elsewhere:
		// selection 0..17, arrow limits 2 and 15, maxYPos 93*17.
		BuyListIds[0] = (int)ShopSprites.HeartContainer;
		BuyListIds[1] = (int)ShopSprites.LockContainer;
		BuyListIds[2] = (int)ShopSprites.ShieldContainer;
		BuyListIds[3] =	(int)ShopSprites.HeartExtention;
		BuyListIds[4] = (int)ShopSprites.LockExtention;
		BuyListIds[5] = (int)ShopSprites.ShieldExtention;
		BuyListIds[6] =	(int)ShopSprites.GunLevel2;
		BuyListIds[7] = (int)ShopSprites.GunLevel3;
		BuyListIds[8] = (int)ShopSprites.GunLevel4;
		BuyListIds[9] =	(int)ShopSprites.ArmorLevel2;
		BuyListIds[10] = (int)ShopSprites.ArmorLevel3;
		BuyListIds[11] = (int)ShopSprites.ArmorLevel4;
		BuyListIds[12] =	(int)ShopSprites.JetPackLevel2;
		BuyListIds[13] = (int)ShopSprites.JetPackLevel3;
		BuyListIds[14] = (int)ShopSprites.JetPackLevel4;
		BuyListIds[15] =	(int)ShopSprites.EMImpulse;
		BuyListIds[16] = (int)ShopSprites.ZeusWrath;
		BuyListIds[17] = (int)ShopSprites.Cannons;

		itemLinePosition = new Vector3[18];
		
		// Lines are 93 units apart and start two rows down; DrawShopPage adds 138 and subtracts
		// the scroll to get screen y.
		for (int i = 0; i < 18; i++)
		{
			itemLinePosition[i].x = 0;
			itemLinePosition[i].y = 93 * (i + 2);
			itemLinePosition[i].z = 1;
		}
		
		maxYPos=93*17;
		
		currentYPos = 0;
		lerpToYPos = 0;
		lerpToRate = 0.0f;
		lerpToRateReset = false;
		
		noTouchCounter = 0;
		
		strokeIsDownward = false;
		
		yPositionAtStart = 0.0f;
		
		// All four entries start white; DrawItemLine rewrites them before each use.
		colors = new Color[4];
		
		colors[0]=Color.white;
		colors[1]=colors[0];
		colors[2]=colors[0];	
		colors[3]=colors[0];
		
		// Only the z = 1 of these starting values survives: DrawItemLine sets all corners from its
		// position each call.
		boxCorners = new Vector3[4];
		
		boxCorners[0].x = 0;
		boxCorners[0].y = 0;
		boxCorners[0].z = 1;
		
		boxCorners[1] = boxCorners[0];
		boxCorners[2] = boxCorners[0];
		boxCorners[3] = boxCorners[0];
		

		CurrentSelectedItem=0;
		CurrentSelectedIndexColor = Color.white;
		
		colorFadeIncrement = -1.0f;
		
		currentDisplayItem = -1;
		wantToDisplayItem = -1;
		
		roundLerpToValue = false;
		
		ButtonEnable=true;
		ButtonAlpha=0.0f;
		ButtonRebond=true;
		// 90 units in from the right edge of a 1280-wide layout and 52 down.
		ButtonX=1280-90;
		ButtonY=52;
		
		
		// The shop always runs at normal time scale; the previous value is kept in CopySpeed.
		CopySpeed=GameController.TimeSpeed;
		float BsT=1.0f;
		Time.timeScale=BsT;
		GameController.TimeSpeed=BsT;
		GameController.TimeScaleHasChanged=true;
	}
	
	#endregion
	
	#region ManageButton
	
	/// <summary>
	/// Fades the exit button in, draws it pulsing on layer `layer` with sprite `spr`, and reports a
	/// press. A press is reported only when the button is at least half visible and a touch is seen
	/// in its square after a frame with no touch there.
	/// </summary>
	static bool ManageButton(SpriteRenderer S,int layer,int spr,float tf)
	{
		bool HasBeenButtonPressed=false;
		
		// Aims past 1.0 so the exponential ease reaches full opacity in finite time; the clamp
		// below then holds it at exactly 1. With tf = 0.016, the first frame gives about 0.035.
		ButtonAlpha=Mathf.Lerp(ButtonAlpha,1.1f,tf*2.0f);
		
		// Builds a triangle wave from the frame counter: the low 6 bits give 0..63, folded to
		// 0..31..0, then mapped to brightness 0.5..about 0.98. Example: counter 40 gives 40, folds
		// to 23, 23/32 = 0.72, brightness 0.86.
		float BCol=(GameController.VblCounter_Display&0x3F);
		if(BCol>31.0f) BCol=63.0f-BCol;
		BCol=(BCol/32.0f);
		BCol=0.5f+0.5f*BCol;
		
		if(ButtonAlpha>=1.0f) ButtonAlpha=1.0f;
		
		// Below half opacity the button ignores touches entirely, so a tap during the fade-in is
		// not treated as an exit.
		if(ButtonAlpha>=0.5f)
		{
			// While the rebound flag is set, a touch only counts once the finger has left the
			// square; after that, any touch inside the square is a press.
			if(ButtonRebond)
			{
				if(!TheJoyScript.TouchZone(ButtonX-48,ButtonY-48,96,96)) 
					ButtonRebond=false;
			}
			else
			{
				if(TheJoyScript.TouchZone(ButtonX-48,ButtonY-48,96,96)) 
				{
					HasBeenButtonPressed=true;
				}
			}
		}
		
		// The button is drawn every call, pressed or not, because the caller evaluates
		// ManageButton first in its condition.
		S.SetRenderingParametersIndex(layer);
		S.Insert2DSprite(new Vector3(ButtonX,ButtonY,1), new Color(1,1,1,ButtonAlpha*BCol), spr);
		
		return HasBeenButtonPressed;
	}
	
	#endregion

	#region update_shop
	// Boucle de rendu du shop
	public static void update_shop()
	{
		// Order matters here: drawing uses the selection and scroll from the previous frame, the
		// fades, press and scroll are then advanced, and input is read last so its changes show
		// next frame.
		float dT = GameController.DeltaTimeFloat;
		
		uint Joystick=GameController.runjoy();
		
		// gestion de l'intensité de la lumiere
		GameController.MainLight.light.intensity=Mathf.Lerp(GameController.MainLight.light.intensity,1.0f,dT*2.0f);
		
		// init bufferisation sprites 2D
		Sprite.SetRenderingParametersIndex(0);
		// Draws the background image over the whole screen through the extra camera every frame.
		Sprite2.SetRenderingParametersIndex(0);
		Sprite2.InsertSCRFullScreen(0);
		
		// The last argument dims the page during the input lock that follows a purchase.
		DrawShopPage(ShopPagePosition, CurrentSelectedItem, arrowFadeColor, selectedLineFadeColor, disallowInputTime > 0.0f );
		DrawHeroEnergyBar();
		DrawSuperWeapons();
		
		// Triangle pulse: the value rises at 1 per second to 1.0, reverses, falls to 0.6 and
		// reverses again, so a full cycle takes 0.8 s.
		arrowFadeColor += arrowFadeColorIncrement * dT;
		if (arrowFadeColor >= 1.0f)
		{
			arrowFadeColor = 1.0f;
			arrowFadeColorIncrement = -arrowFadeColorIncrement;
		}
		if (arrowFadeColor <= 0.6f)
		{
			arrowFadeColor = 0.6f;
			arrowFadeColorIncrement = -arrowFadeColorIncrement;
		}
		 
		// The super-weapon icon pulse runs only while a super weapon line is selected; otherwise
		// it is parked at full brightness with a rising increment.
		if ((int)ShopSprites.ZeusWrath == BuyListIds[CurrentSelectedItem]
			|| (int)ShopSprites.Cannons == BuyListIds[CurrentSelectedItem]
			|| (int)ShopSprites.EMImpulse == BuyListIds[CurrentSelectedItem])
		{
			superWeaponFadeColor += superWeaponFadeColorIncrement * dT;
			if (superWeaponFadeColor >= 1.0f)
			{
				superWeaponFadeColor = 1.0f;
				superWeaponFadeColorIncrement = -superWeaponFadeColorIncrement;
			}
			if (superWeaponFadeColor <= 0.6f)
			{
				superWeaponFadeColor = 0.6f;
				superWeaponFadeColorIncrement = -superWeaponFadeColorIncrement;
			}			 
		} 
		else {
			superWeaponFadeColor = 1.0f;
			superWeaponFadeColorIncrement = 1.0f;
		}
		
		// During the input lock the selected line pulses twelve times faster, a cycle of about
		// 0.07 s, as purchase feedback.
		float fadeSpeedMult = 1.0f;
		if (disallowInputTime > 0.0f)
			fadeSpeedMult = 12.0f;
		
		selectedLineFadeColor += fadeSpeedMult * selectedLineFadeColorIncrement * dT;
		if (selectedLineFadeColor >= 1.0f)
		{
			selectedLineFadeColor = 1.0f;
			selectedLineFadeColorIncrement = -selectedLineFadeColorIncrement;
		}
		if (selectedLineFadeColor <= 0.6f)
		{
			selectedLineFadeColor = 0.6f;
			selectedLineFadeColorIncrement = -selectedLineFadeColorIncrement;
		}
		
		// Open press if want shop gold!
		if(Mathf.Abs(pressRotationLerpIncrement) > 0.0f)
		{
			float pressLerpValue = pressRotationLerpValue;
			if(pressLerpValue > 1.0f) pressLerpValue = 1.0f;
			
			if(ThePress.activeSelf == false)
			{
				ThePress.SetActive(true);
				GameController.PlayExtra3D(ThePress.transform.position, GameController.GCO.SOUND_door,1.0f,1.0f);
			}
			// 30 + 30 - 30*v puts the press at x 60 when v = 0, at 45 when v = 0.5 and at 30 when
			// v = 1.
			ThePress.transform.position = new Vector3(30 + 30 - (30*pressLerpValue), -1.0f, 50.0f);
		}
		else
		{
			ThePress.SetActive(false);	
		}
		
		// With the increment at 3.0, v reaches 1 after about 0.33 s; Quaternion.Lerp clamps its t,
		// so overshoot does not over-rotate.
		pressRotationLerpValue += pressRotationLerpIncrement * dT;
		ThePress.transform.localRotation = Quaternion.Lerp(pressStartRotation, pressFinalRotation, pressRotationLerpValue);
		// At full close the robot is rebuilt with the new skin levels, the light flashes to 3.0
		// with an impact sound, and the increment is reversed so the press swings back open.
		if(pressRotationLerpValue >= 1.0f)
		{
			pressRotationLerpValue = 1.0f;
			BuildRobot();
			GameController.MainLight.light.intensity=(3.0f);
			GameController.PlayExtra3D(ThePress.transform.position, GameController.GCO.SOUND_choc,0.8f,1.0f);
				
			pressRotationLerpIncrement = -pressRotationLerpIncrement;
		}
		// Reaching 0 on the way back stops the animation; the next frame's check above then hides
		// the press.
		if(pressRotationLerpValue <= 0.0f)
		{
			pressRotationLerpValue = 0.0f;
			pressRotationLerpIncrement = 0.0f;
		}
		// Open press if want shop gold! ------------------------
		 
		currentYPos = Mathf.Lerp(currentYPos, lerpToYPos, lerpToRate);
		 
		// Snaps the last half unit, since an exponential ease would otherwise never land exactly.
		// Example: from 0 toward 93 at rate 0.3 the scroll reaches 27.9 and then 47.4, at which
		// point 45.6 remains and the rate is halved to 0.15.
		float deleteMe = Mathf.Abs(currentYPos-lerpToYPos);
		if(deleteMe < 0.5) currentYPos = lerpToYPos;
		if(deleteMe < 50.0f && lerpToRateReset == true)
		{
			lerpToRateReset = false;
			lerpToRate *= 0.5f;
		}
		// Keeps the scroll from going negative even if the target was set below 0.
		if(currentYPos<0.0f) currentYPos=0.0f;
		 
		// Make robot turn around!
		Robot[GameController.Heros_Skin_Defense].transform.RotateAround(Vector3.up, dT*0.5f);
		 
		// Exit shop if got button pressed!
		if(ButtonEnable)
		{
			// ManageButton comes first in the condition so the button is still drawn on frames
			// when joystick bit 32 is set. The WantExit check ensures the exit fade, sounds and
			// music stop are triggered only once.
			if(ManageButton(Sprite,3,52,dT)||
					(Joystick&32u)!=0)
			{
				if(GameController.WantExit==false)
				{
					GameController.WantExit=true;
					GameController.SpeedFade=1.0f;
					ButtonEnable=false;
					
					GameController.PlayExtra2D( 0,GameController.GCO.SOUND_get_bonus2, 0.5f, 1.0f );
					GameController.PlayExtra2D( 1,GameController.GCO.SOUND_get_bonus2, 0.5f, 0.7f );
					GameController.PlayMusic( GameController.MUSIC.MUSIC_none, false );
				}
			}
		}
		
		// send previous lines (energy bar + logo)
		Sprite.SetRenderingParametersIndex(4);
		
		// Manage diable timer and rebound timers
		disallowInputTime -= dT;
		if (disallowInputTime < 0.0f)
			disallowInputTime = 0.0f;
		
		// Input is read only once the post-purchase lock has run out; the lock is counted down by
		// dT above and floored at 0.
		if (disallowInputTime == 0.0f)
			 CheckInputShopPage(ShopPagePosition, Joystick, ref GameController.JoyRebond);
	}
	#endregion
	
	#region DrawShopPage
  // Dessine la nouvelle page de shop
	public static void DrawShopPage(Vector3 atPosition, int currSelectedItem, float arrowFadeColor, float selectedLineColor, bool midPurchase)
     {
		// Draws the rows that fall within the visible band, fading rows at the top and bottom
		// edges, then draws the up and down scroll arrows. atPosition is a copy, and each offset
		// is added and then removed so the next row starts from the same origin.
		for (int i=0; i<BuyListIds.Length; i++)
		{
			// Distance of row i below the top of the visible band. Rows are drawn only when it
			// lies in (-70, 443), which is five rows of 93 plus a margin.
			float deltaPos = itemLinePosition[i].y - currentYPos;
			
			if(deltaPos > -70.0f && deltaPos < 443.0f)
			{
				// Screen y is 138 + deltaPos, so a row scrolled exactly to the top slot is drawn
				// at y 138.
				atPosition.x += 25;
	            atPosition.y += 138 + (itemLinePosition[i].y - currentYPos);
	            if (i>=0 && i<18)
	            {
	                // The selected row uses the pulsing brightness, its two neighbours 0.6 and all
	                // other rows 0.3; during a purchase, every row except the selected one drops
	                // to 0.15.
	                if (i == currSelectedItem)
	                {
	                    colors[0].b=colors[0].g=colors[0].r= selectedLineColor; colors[0].a=1;
	                }
	                else if (i == (currSelectedItem - 1) || i == (currSelectedItem + 1))
	                {
	                    if (midPurchase)
	                    {
	                        colors[0].b=colors[0].g=colors[0].r=0.15f; colors[0].a=1;
	                    }
	                    else
	                    {
	                        colors[0].b=colors[0].g=colors[0].r=0.6f; colors[0].a=1;
	                    }
	                }
	                else
	                {
	                    if (midPurchase)
	                    {
	                        colors[0].b=colors[0].g=colors[0].r=0.15f; colors[0].a=1;
	                    }
	                    else
	                    {
	                        colors[0].b=colors[0].g=colors[0].r=0.3f; colors[0].a=1;
	                    }
	                }
					
					// Edge fade: above -15 the alpha is (93 + deltaPos)/93, so -50 gives 0.46.
					// Below the band, past 372, it is (465 - deltaPos)/93, so 420 gives 0.48. The
					// extremes -70 and 443 give about 0.25 and 0.24.
					if(deltaPos < -15.0f || deltaPos > 372.0f)
					{
						if(deltaPos < 0.0f)
						{
							deltaPos = 93.0f + deltaPos;
							deltaPos /= 93.0f;
						}
						
						if(deltaPos > 372.0f)
						{
							deltaPos = (93.0f*5.0f) - deltaPos;
							deltaPos /= 93.0f;
						}
						
						colors[0].a = deltaPos;
					}
	
	                DrawItemLine(atPosition, i, colors[0], midPurchase);
	            }
	            atPosition.x -=25;;
	            atPosition.y -= (138 + (itemLinePosition[i].y - currentYPos));
			}
		}
               
                // Draw arrows
        Sprite.SetRenderingParametersIndex(0);
        if (currSelectedItem > 2)
        {
            atPosition.x += 640;
            atPosition.y += 120;
            colors[0].r = colors[0].g = colors[0].b = arrowFadeColor; colors[0].a=1;
            Vector3 scale = new Vector3(1, 1, 1);
            Sprite.Insert2DSprite(atPosition, scale, colors[0], -90, 135);
            atPosition.x -= 640;
            atPosition.y -= 120;
        }
       if (currSelectedItem < 15)
       {
           atPosition.x += 640;
           atPosition.y += 600;
           colors[0].r = colors[0].g = colors[0].b = arrowFadeColor; colors[0].a=1;
            Vector3 scale = new Vector3(1, 1, 1);
            Sprite.Insert2DSprite(atPosition, scale, colors[0], 90, 135);
           atPosition.x -= 640;
           atPosition.y -= 600;
       }
     }
     /// <summary>
     /// Draws one list row: a gradient box coloured by the item's buy state, the item icon, its
     /// description and price label, the price digits and a state button. Every text element is
     /// drawn twice, a black copy offset by 3 units on layer 1 and then the bright copy on layer 2,
     /// and all colours are multiplied by withColor for the row fade.
     /// </summary>
     public static void DrawItemLine(Vector3 atPosition, int index, Color withColor, bool midPurchase)
     {
        // Computed once per row per frame, so the box colour and the button always reflect the
        // current gold and skin levels.
        CanBuyEnum CanBuy=CanBuyItemAtIndex(index);
		
		for(int i = 0; i < 4; i++)
		{
			colors[i].r = colors[i].g = colors[i].b = colors[i].a = 1.0f;
			boxCorners[i] = atPosition;
		}
		// Corners 0..3 are top-left, top-right, bottom-left and bottom-right of an 865x75 box.
		// Corners 1 and 3 get alpha 0.4 below, so the box fades toward its right side.
		boxCorners[1].x += 865;
		boxCorners[2].y += (25 * 3);
		boxCorners[3].x += 865;
		boxCorners[3].y += (25 * 3);
		
		// Draw box with non textured!!!
		switch(CanBuy)
        {
            // Only NotEnoughGold gives a red box; every other state, and every row during a
            // purchase, uses the same blue.
            case CanBuyEnum.NotEnoughGold:
				for(int i = 0; i < 4; i++)
				{
					colors[i].r=1;
		            colors[i].g=0;
		            colors[i].b=0;
				}
                break;
            case CanBuyEnum.NotYetAvailable:
                for(int i = 0; i < 4; i++)
				{
					colors[i].r=32.0f/255.0f;
		            colors[i].g=59.0f/255.0f;
		            colors[i].b=255.0f/255.0f;
				}
                break;
            case CanBuyEnum.Full:
                for(int i = 0; i < 4; i++)
				{
					colors[i].r=32.0f/255.0f;
		            colors[i].g=59.0f/255.0f;
		            colors[i].b=255.0f/255.0f;
				}
                break;
            case CanBuyEnum.CanBuy:
                for(int i = 0; i < 4; i++)
				{
					colors[i].r=32.0f/255.0f;
		            colors[i].g=59.0f/255.0f;
		            colors[i].b=255.0f/255.0f;
				}
                break;
        }
		
		if(midPurchase == true)
		{
			for(int i = 0; i < 4; i++)
				{
					colors[i].r=32.0f/255.0f;
		            colors[i].g=59.0f/255.0f;
		            colors[i].b=255.0f/255.0f;
				}
		}
		
		colors[1].a = 0.4f;
		colors[3].a = 0.4f;
		
		// Applying the row's fade after the state colour keeps the red/blue hue while dimming and
		// edge-fading it together with the row.
		for(int i = 0; i < 4; i++)
			colors[i] *= withColor;
		       
		// Layer 5 is untextured at queue 3995, behind the text layers 1 and 2, so the box sits
		// under the icon and labels.
		Sprite.SetRenderingParametersIndex(5);
		Sprite.Insert2DBox(boxCorners, colors);
 
        Sprite.SetRenderingParametersIndex(1);
		SpriteUI.SetRenderingParametersIndex(1);
        
		colors[0].r=colors[0].g=colors[0].b=0.0f; colors[0].a=1;
		colors[0] *= withColor;
		
		atPosition.x+=53;
		atPosition.y+=40;
		Vector3 s = new Vector3(1, 1, 1);
		
		// Super-weapon ids are drawn from the overlay renderer at 0.28 scale; these are the same
		// ids 109..111 that draw_icon_weapon draws there as 0x6d + n.
		if( (int)ShopSprites.EMImpulse == BuyListIds[index]
			|| (int)ShopSprites.ZeusWrath == BuyListIds[index]
			|| (int)ShopSprites.Cannons == BuyListIds[index])
		{
			s.y = s.x = 0.28f;
			SpriteUI.Insert2DSprite(atPosition, s, colors[0], BuyListIds[index]);
		}
		else {
			Sprite.Insert2DSprite(atPosition, s, colors[0], BuyListIds[index]);
		}
		atPosition.x-=53;
		atPosition.y-=40;
		
		// Bright copy of the icon, 3 units up and left of the shadow drawn above.
		Sprite.SetRenderingParametersIndex(2);
		SpriteUI.SetRenderingParametersIndex(2);

		
		colors[0].r=colors[0].g=colors[0].b=colors[0].a=1;
		colors[0] *= withColor;
		
		atPosition.x+=50;
		atPosition.y+=37;
		s.x = 1.0f;
		s.y = 1.0f;
		
		if( (int)ShopSprites.EMImpulse == BuyListIds[index]
			|| (int)ShopSprites.ZeusWrath == BuyListIds[index]
			|| (int)ShopSprites.Cannons == BuyListIds[index])
		{
			s.y = s.x = 0.28f;
			SpriteUI.Insert2DSprite(atPosition, s, colors[0], BuyListIds[index]);
		}
		else {
			Sprite.Insert2DSprite(atPosition, s, colors[0], BuyListIds[index]);
		}
		atPosition.x-=50;
		atPosition.y-=37;
		
		Sprite.SetRenderingParametersIndex(1);
		
		// The description sprite is drawn at 0.6 scale, shadow first at +243/+46 and then the
		// bright copy at +240/+43.
		int itemDescId=GetDescTextSpriteId(index);
		
		atPosition.x+=243;
		atPosition.y+=38+8;
		 s = new Vector3 (0.6f, 0.6f, 1.0f);
		 colors[0].r=colors[0].g=colors[0].b=0.0f; colors[0].a=1;
		colors[0] *= withColor;
        Sprite.Insert2DSprite(atPosition, s, colors[0], itemDescId);
		atPosition.x-=243;
		atPosition.y-=38+8;
		
		Sprite.SetRenderingParametersIndex(2);
		
		atPosition.x+=240;
		atPosition.y+=35+8;
		 s = new Vector3 (0.6f, 0.6f, 1.0f);
		colors[0].r=colors[0].g=colors[0].b=colors[0].a=1;
		colors[0] *= withColor;
        Sprite.Insert2DSprite(atPosition, s, colors[0], itemDescId);
		atPosition.x-=240;
		atPosition.y-=35+8;
		
		Sprite.SetRenderingParametersIndex(1);
		
		s = new Vector3 (1, 1, 1);

		atPosition.x+=433;
		atPosition.y+=38;
		
		colors[0].r=colors[0].g=colors[0].b=0.0f; colors[0].a=1;
		colors[0] *= withColor;
        Sprite.Insert2DSprite(atPosition, s, colors[0], (int)ShopSprites.PriceTextEN);
		
		atPosition.x-=433;
		atPosition.y-=38;
		
		Sprite.SetRenderingParametersIndex(2);
		
		s = new Vector3 (1, 1, 1);
		
		atPosition.x+=430;
		atPosition.y+=35;
		
		colors[0].r=colors[0].g=colors[0].b=colors[0].a=1;
		colors[0] *= withColor;
        Sprite.Insert2DSprite(atPosition, s, colors[0], (int)ShopSprites.PriceTextEN);
		
		atPosition.x-=430;
		atPosition.y-=35;
		
		// Prints the price digit by digit from the billions place down, skipping leading zeros.
		// Each printed digit moves 28 units right, and each is drawn as a black shadow offset by 3
		// units and then in white, using sprite 0xA5 + digit. Example: price 250 prints 2 at +0, 5
		// at +28 and 0 at +56; a price of 0 prints nothing.
		int price=getPriceForItem(BuyListIds[index]);
		uint Power=1000000000;
		int DigitCount=0;
		bool pad0=false;
		
		atPosition.x+=500;
		atPosition.y+=50;
		s.x = s.y = 1.25f;
		
		for(; Power>=1; Power/=10)
		{
			atPosition.x+=(28*DigitCount);
			// The cast applies to the quotient before % 10, so for price 250 and Power 100 the
			// quotient is 2 and the digit is 2.
			int Digit = (int)(price/Power)%10;
			if(Digit>0||pad0)
			{
	            colors[0].r=colors[0].g=colors[0].b=0.0f; colors[0].a=1;
				colors[0] *= withColor;
				
				atPosition.x+=3;
				atPosition.y+=3;
	            SpriteUI.Insert2DSprite(atPosition, s, colors[0], 0xA5+Digit);
				atPosition.x-=3;
				atPosition.y-=3;
				pad0=true;				
			}
			if(Digit>0||pad0)
			{
	            colors[0].r=colors[0].g=colors[0].b=colors[0].a=1;
				colors[0] *= withColor;
				
	            SpriteUI.Insert2DSprite(atPosition, s, colors[0], 0xA5+Digit);
				pad0=true;				
			}
			
			atPosition.x-=(28*DigitCount);
			if(Digit>0||pad0)
			{
				DigitCount++;
			}
		}
		
		atPosition.x-=500;
		atPosition.y-=50;
		
 		// Picks the state button: Buy (146) at x +805 when affordable; otherwise a grey "too
 		// expensive" or "not available" button at x +765, the latter also used for Full.
 		int spriteIndex = -1;
 		float xAdjustment = 0.0f;
 		switch(CanBuy)
		{
			case CanBuyEnum.NotEnoughGold:
				spriteIndex = (int)ShopSprites.TooExpensiveButtonEN;
				// Language * 2 steps from an EN button sprite to the JP one two ids later; for
				// example, with Language 1, TooExpensiveButtonEN (149) becomes 151,
				// TooExpensiveButtonJP.
				spriteIndex += GameController.DataOption.Language * 2;
				colors[0].b=colors[0].g=colors[0].r=0.75f; colors[0].a=1;
				xAdjustment= 765;
	            break;
	        case CanBuyEnum.NotYetAvailable:
	            spriteIndex = (int)ShopSprites.NotAvailableButtonEN;
				spriteIndex += GameController.DataOption.Language * 2;
				colors[0].b=colors[0].g=colors[0].r=0.75f; colors[0].a=1;
				xAdjustment= 765;
	            break;
	        case CanBuyEnum.Full:
				spriteIndex = (int)ShopSprites.NotAvailableButtonEN;
				spriteIndex += GameController.DataOption.Language * 2;
				colors[0].b=colors[0].g=colors[0].r=0.75f; colors[0].a=1;
				xAdjustment= 765;
	            break;
	        case CanBuyEnum.CanBuy:
				spriteIndex = (int)ShopSprites.BuyButton;	
				colors[0].b=colors[0].g=colors[0].r=1; colors[0].a=1;
				xAdjustment=805;
	            break;
		}
		
		// Shadow copy 3 units right and 3 down of the button drawn next, in black scaled by the
		// row fade.
		atPosition.x+=(xAdjustment+3);
		atPosition.y+=39;
		colors[1].r=colors[1].g=colors[1].b=0.0f; colors[1].a=1;
		colors[1] *= withColor;
        Sprite.Insert2DSprite(atPosition, colors[1], spriteIndex);
		atPosition.x-=(xAdjustment+3);
		atPosition.y-=39;
		
		atPosition.x+=xAdjustment;
		atPosition.y+=36;
		colors[0] *= withColor;
        Sprite.Insert2DSprite(atPosition, colors[0], spriteIndex);
		atPosition.x-=xAdjustment;
		atPosition.y-=36;
     }
     /// <summary>
     /// Maps a row index to its description sprite. An id with no case returns -1.
     /// </summary>
     public static int GetDescTextSpriteId(int index)
     {
        int itemDescId = -1;
         switch ((ShopSprites)BuyListIds[index])
         {
             case ShopSprites.HeartContainer:
                 itemDescId = (int)ShopSprites.HeartContainerDescEN;
                 // Each case starts from the EN description and switches to the matching DescJA
                 // sprite only when DataOption.Language equals LanguageType.French; any other
                 // language value keeps the EN sprite.
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.HeartContainerDescJA;
                 break;
             case ShopSprites.LockContainer:
                 itemDescId = (int)ShopSprites.LockContainerDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.LockContainerDescJA;
                 break;
             case ShopSprites.ShieldContainer:
                 itemDescId = (int)ShopSprites.ShieldContainerDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.ShieldContainerDescJA;
                 break;
             case ShopSprites.HeartExtention:
                 itemDescId = (int)ShopSprites.HeartExtentionDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.HeartExtentionDescJA;
                 break;
             case ShopSprites.LockExtention:
                 itemDescId = (int)ShopSprites.LockExtentionDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.LockExtentionDescJA;
                 break;
             case ShopSprites.ShieldExtention:
                 itemDescId = (int)ShopSprites.ShieldExtentionDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.ShieldExtentionDescJA;
                 break;
             case ShopSprites.GunLevel2:
                 itemDescId = (int)ShopSprites.GunLevel2DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.GunLevel2DescJA;
                 break;
             case ShopSprites.GunLevel3:
                 itemDescId = (int)ShopSprites.GunLevel3DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.GunLevel3DescJA;
                 break;
             case ShopSprites.GunLevel4:
                 itemDescId = (int)ShopSprites.GunLevel4DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.GunLevel4DescJA;
                 break;
             case ShopSprites.ArmorLevel2:
                 itemDescId = (int)ShopSprites.ArmorLevel2DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.ArmorLevel2DescJA;
                 break;
             case ShopSprites.ArmorLevel3:
                 itemDescId = (int)ShopSprites.ArmorLevel3DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.ArmorLevel3DescJA;
                 break;
             case ShopSprites.ArmorLevel4:
                 itemDescId = (int)ShopSprites.ArmorLevel4DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.ArmorLevel4DescJA;
                 break;
             case ShopSprites.JetPackLevel2:
                 itemDescId = (int)ShopSprites.JetPackLevel2DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French) 
                     itemDescId = (int)ShopSprites.JetPackLevel2DescJA;
                 break;
             case ShopSprites.JetPackLevel3:
                 itemDescId = (int)ShopSprites.JetPackLevel3DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.JetPackLevel3DescJA;
                 break;
             case ShopSprites.JetPackLevel4 :
                 itemDescId = (int)ShopSprites.JetPackLevel4DescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French)
                     itemDescId = (int)ShopSprites.JetPackLevel4DescJA;
                 break;
             // These three labels carry the values 109, 110 and 111, so they match the EMImpulse,
             // ZeusWrath and Cannons entries of BuyListIds.
             case ShopSprites.JetPackLevel4DescEN :
                 itemDescId = (int)ShopSprites.EMImpulseDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French) 
                     itemDescId = (int)ShopSprites.EMImpulseDescJA;
                 break;
             case ShopSprites.GunLevel2DescEN :
                 itemDescId = (int)ShopSprites.ZeusWrathDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French) 
                     itemDescId = (int)ShopSprites.ZeusWrathDescJA;
                 break;
             case ShopSprites.GunLevel3DescEN :
                 itemDescId = (int)ShopSprites.TwinCannonDescEN;
                 if (GameController.DataOption.Language == (int)GameController.LanguageType.French) 
                     itemDescId = (int)ShopSprites.TwinCannonDescJA;
                 break;
         }
         
        return itemDescId;
     }
     
	 // Change the StatusBar color
	 public static void ResetSuperWeaponFadeColor()
	 {
		// Starting at 1.0 with a positive increment makes the next update clamp at 1 and start
		// dimming, so each selection change begins the pulse at full brightness.
		superWeaponFadeColor = 1.0f;
		superWeaponFadeColorIncrement = 1.0f;
	 }
	 
	 // Make the line fade in and out
	 public static void ResetSelectedLineFadeColor()
	 {
		// Called on every pad move so the newly selected line starts its pulse from full
		// brightness rather than mid-fade.
		selectedLineFadeColor = 1.0f;
		selectedLineFadeColorIncrement = 1.0f;
	 }
    /// <summary>
    /// Reads input in priority order. Pad down (bit 2) and up (bit 1) move the selection one line
    /// and the scroll target by 93, and pad bit 16 buys the selected item if allowed. Touch is
    /// examined only when no pad bit fired this frame: dragging in the list area scrolls and
    /// reselects, releasing snaps to the nearest line, and tapping the selected row's buy zone
    /// purchases. joyRebound is GameController.JoyRebond passed by reference.
    /// </summary>
    public static void CheckInputShopPage(Vector3 atPosition, uint Joy, ref uint joyRebound)
    {
		// if both rebounds, let user swap quickly to avoid input buffer builduptype crap
		bool rebounded = false;
		
        // Check joypad first
        if ((Joy & 2u) != 0)
        {
            CurrentSelectedItem++;
			CurrentSelectedItem = Mathf.Clamp(CurrentSelectedItem, 0, 17);
			ResetSuperWeaponFadeColor();
			ResetSelectedLineFadeColor();
			
			lerpToYPos += 93;
			lerpToYPos = Mathf.Clamp(lerpToYPos,0,1581);
			lerpToRate = 0.3f;
			lerpToRateReset = true;
			
			GameController.PlayExtra2D( 0,GameController.GCO.SOUND_button, 0.5f, 1.0f );
			// Each handled pad bit is added to the caller's rebound mask.
			joyRebound += 2u;
			rebounded = true;
        }

        if ((Joy & 1u) != 0)
        {
            CurrentSelectedItem--;
			CurrentSelectedItem = Mathf.Clamp(CurrentSelectedItem, 0, 17);
			ResetSuperWeaponFadeColor();
			ResetSelectedLineFadeColor();
			
			lerpToYPos -= 93;
			lerpToYPos = Mathf.Clamp(lerpToYPos,0,1581);
			lerpToRate = 0.3f;
			lerpToRateReset = true;
			GameController.PlayExtra2D( 0,GameController.GCO.SOUND_button, 0.5f, 1.0f );
			joyRebound += 1u;
			rebounded = true;
        }
		
        // The buy press re-checks CanBuyCurrentItem, so pressing on a red, full or locked line
        // does nothing.
        if ((Joy & 16u) != 0)
        {
            joyRebound += 16u;
			rebounded = true;
            CanBuyEnum CanBuy = CanBuyCurrentItem();
            if (CanBuy == CanBuyEnum.CanBuy)
            {
                BuyCurrentItem();
            }
        }
		
		// Skipping touch on frames with pad input stops both from moving the list in the same
		// frame.
		if(rebounded == false)
		{
			
			// Check if item can be bought
			CanBuyEnum CanBuy = CanBuyItemAtIndex(CurrentSelectedItem);
			// Sampled before the drag code below may change CurrentSelectedItem.
			bool allowPurchase = false;
			if (CanBuy == CanBuyEnum.CanBuy) allowPurchase = true;		
			
			// Check touchscreen (pad is easy disable logic since it's modal presses, not held down audje)

			// test for swipe
			bool madeSwipeInput = false;
			
			Sprite.SetRenderingParametersIndex(4);
			
			// With ShopPagePosition at (0,0,1), the drag area is 765x460 starting at (25, 130),
			// which covers the visible rows.
			atPosition.x+=25;
			atPosition.y+=130;
			
			// Returns the finger index inside the area, or -1 when none is inside.
			int buttonPressed = TheJoyScript.TouchZoneIndex((int)atPosition.x, (int)atPosition.y, 765, 460);
			
			if(buttonPressed != -1)
			{
				madeSwipeInput = true;
				// On the first frame of a drag, the finger position and scroll are recorded;
				// scrolling starts on the following frame.
				if(touchIndex == -1)
				{
					startTouchPos.x = TheJoyScript.ListTouchFinger[buttonPressed].x;
					startTouchPos.y = TheJoyScript.ListTouchFinger[buttonPressed].y;
					touchIndex = buttonPressed;
					noTouchCounter = 100;
					yPositionAtStart = currentYPos;
				}
				else
				{
					float currentTouchPos = TheJoyScript.ListTouchFinger[buttonPressed].y;
					// Movement since the previous frame, positive when the finger's y decreases;
					// it is then scaled by 3.5 in both branches.
					float dragDelta= startTouchPos.y-currentTouchPos;
					startTouchPos.y = currentTouchPos;
					
					lerpToRate = 0.15f;
					lerpToRateReset = true;
					noTouchCounter = 100;
					yPositionAtStart = currentYPos;
					
					float absDragDelta = Mathf.Abs(dragDelta);
					if(dragDelta > 0)
					{
						strokeIsDownward = true;
					}
					else {
						strokeIsDownward = false;
					}
					if(absDragDelta > 50.0f)
					{
						dragDelta *= 3.5f;
						lerpToRate = 0.15f;
						lerpToRateReset = true;
						noTouchCounter = 100;
					}
					else
					{
						dragDelta *= 3.5f;
						roundLerpToValue = false;
					}
					
					float closestYDistance = float.MaxValue;
					
					int closestIndex = -1;
					
					for (int i=0; i<BuyListIds.Length; i++)
					{
						float y = Mathf.Abs(itemLinePosition[i].y  - 93  - 93 - currentYPos);
						
						if(y < closestYDistance)
						{
							closestYDistance = y;
							closestIndex = i;
						}	
					}
					CurrentSelectedItem = closestIndex;
					
					// Update current dispaly position
					lerpToYPos = yPositionAtStart + (dragDelta*2);
					
					if(roundLerpToValue)
					{
						closestYDistance = float.MaxValue;
					
						closestIndex = -1;
						
					for (int i=0; i<BuyListIds.Length; i++)
					{
						float y = Mathf.Abs(itemLinePosition[i].y  - lerpToYPos);
						
							if(y < closestYDistance)
							{
								closestYDistance = y;
								closestIndex = i;
							}	
					}
						lerpToYPos = itemLinePosition[closestIndex].y  - 25;
					}
					
					CurrentSelectedItem = closestIndex;
					// The target was set from yPositionAtStart + 2*dragDelta, which is seven times
					// the raw finger movement: a 20 unit move adds 140. This clamp keeps it within
					// 0..maxYPos.
					lerpToYPos = Mathf.Clamp(lerpToYPos,0,maxYPos);
				}
			
			}
			else {
				
				if(touchIndex != -1)
				{
					float closestYDistance = float.MaxValue;
					
					int closestIndex = -1;
					
					for (int i=0; i<BuyListIds.Length; i++)
					{
						float y = Mathf.Abs(itemLinePosition[i].y  - 93  - 93 - lerpToYPos);
						
						if(y < closestYDistance)
						{
							closestYDistance = y;
							closestIndex = i;
						}	
					}
					CurrentSelectedItem = closestIndex;
					lerpToYPos = itemLinePosition[closestIndex].y;
					
					// round up to closest line 
					int elementInt = (int)(lerpToYPos/  93 );
					lerpToYPos = elementInt * 93 - (93*2);
					lerpToYPos = Mathf.Clamp(lerpToYPos,0,maxYPos);
					
					// Selected item should be the one closest to the slot
				}
					
				// Clearing the index here means a new touch is treated as the start of a fresh
				// drag.
				touchIndex=-1;
				noTouchCounter--;
			}
			
			atPosition.x-=25;
			atPosition.y-=130;
			
			
			bool BuyButtonPressed=false;
			if(allowPurchase)
			{
				atPosition.x+=790;
				// The buy zone is 100x80 starting at x 790 and y 134 + (line y - scroll), beside
				// the Buy button drawn on the selected row.
				atPosition.y+=41 + (itemLinePosition[CurrentSelectedItem].y - currentYPos) + 93;
				
				BuyButtonPressed=TheJoyScript.TouchZone((int)atPosition.x,(int)atPosition.y,100,80);
				// touchRebound blocks repeat purchases while the finger stays down; BuyCurrentItem
				// itself then sets the input lock.
				if(BuyButtonPressed&&!touchRebound)
				{
					BuyCurrentItem();
					touchRebound=true;
				}
				
				atPosition.x-=790;
				atPosition.y-=41 + (itemLinePosition[CurrentSelectedItem].y - currentYPos) + 93;
			}
			
			// The rebound is cleared only when the finger is off both the buy zone and the list
			// area.
			if(touchRebound && !BuyButtonPressed && !madeSwipeInput) 
			{
				touchRebound=false;
			}
		}
     }
     /// <summary>
     /// Draws the three stat bars, the gold counter and, for each stat, a marker showing how many
     /// 35-unit extensions remain, all through the overlay renderer. Current values come from
     /// Heros_Energy, Heros_Shield and Heros_Lock, with the *_nb fields as their caps.
     /// </summary>
     public static void DrawHeroEnergyBar()
     {
        // Each bar is 16 units tall at x 170, with rows at y 675, 695 and 715; its outline is as
        // long as the cap and its fill as long as the current value.
        SpriteUI.SetRenderingParametersIndex(4);

        // Draw your energy
        // -----------------
         affiche_barre(GameController.Heros_Energy, GameController.Heros_Energy_nb, 170, 675, 1.0f, 0.0f, 0.25f);
         affiche_barre(GameController.Heros_Shield, GameController.Heros_Shield_nb, 170, 695, 0.0f, 0.6f, 1.0f);
         affiche_barre(GameController.Heros_Lock, GameController.Heros_Lock_nb, 170, 715, 0.0f, 1.0f, 0.25f);
         SpriteUI.SetRenderingParametersIndex(0);
		 SpriteUI.Insert2DSprite(new Vector3(16, 595+38, 0), 94);

        // Draw your gold
        // ---------------
        SpriteUI.SetRenderingParametersIndex(1);
		
		// The display moves 35% of the remaining gap per frame, not per second, so the count-down
		// speed depends on frame rate.
		showingGold=Mathf.Lerp(showingGold,GameController.Heros_Gold,0.35f);
		int gold=(int)showingGold;
		// Only three digit places are printed, so displayed gold is capped at 999 even if
		// Heros_Gold is higher.
		if(gold>999) gold=999;
		ushort Ns = conv_number(ref sc, 0, gold, 100, false);
        // conv_number writes nothing for 0, so a single 0 digit is added to show "0".
        if(Ns == 0) sc[Ns++] = 0;
		Vector3 Atpost = new Vector3(220, 755, 0);
		Color Colo = new Color(1, 0.8f, 0, 1);
		Vector3 sc2 = new Vector3 (0.5f, 0.7f, 1.0f);
        for (int i = 0; i < Ns; i++)
        {
			SpriteUI.Insert2DSprite(Atpost, sc2, Colo, sc[i] + 1 + 0x3C);
			Atpost.x += 28;
		}
		
        // Draw energy bar
        // ---------------
        SpriteUI.SetRenderingParametersIndex(2);
       	// Counts the 35-unit steps left before the 335 limit used by CanBuyItemAtIndex. Example: a
       	// cap of 160 gives 5 and sprite 0x65 + 0; a cap of 300 gives 1 and sprite 0x65 + 4; at 335
       	// no marker is drawn.
       	int value = (335 - GameController.Heros_Energy_nb) / 35;
        if (value > 0)
		{
			SpriteUI.Insert2DSprite(new Vector3(520,623+60,0), new Vector3(1, 1, 1), new Color(1, 1, 1, 0.8f), 0x65 + (5-value));
		}
		value = (335 - GameController.Heros_Shield_nb) / 35;
        if (value > 0)
		{
			SpriteUI.Insert2DSprite(new Vector3(520,643+60,0), new Vector3(1, 1, 1), new Color(1, 1, 1, 0.8f), 0x65+(5-value));
		}
        value = (335 - GameController.Heros_Lock_nb) / 35;
        if (value > 0)
		{
			SpriteUI.Insert2DSprite(new Vector3(520,663+60,0), new Vector3(1, 1, 1), new Color(1, 1, 1, 0.8f), 0x65+(5-value));
		}
		
     } 
     /// <summary>
     /// Writes the decimal digits of v into dest starting at index, from place value div downward,
     /// and returns the index after the last digit written. Unless pad0 is true, leading zeros are
     /// dropped. Example: v 57 with div 100 skips the hundreds, writes 5 and 7, and returns 2. dest
     /// must have room for every written digit.
     /// </summary>
     public static ushort conv_number(ref int[] dest, ushort index, int v, int div, bool pad0)
     {
        
         while (div > 0)
         {
             // Digits of v above div's place are not removed first, so div must be at least the
             // top place of v to get correct digits.
             int k = v / div;

             v -= k * div;
             // The first non-zero digit turns pad0 on, so later zeros are kept: 105 gives 1, 0, 5.
             if (k > 0 || pad0 == true)
             {
                 dest[index] = k;
                 index++;
                 pad0 = true;
             }
             div = div / 10;
         }
         return index;        
     }
	 
	/// <summary>
	/// Draws one stat bar as quads: corners 2 and 3 form the top edge at y and corners 0 and 1 the
	/// bottom at y + 16. The top edge is 8 units longer, which gives the end a slant. A faint
	/// full-length outline is drawn first, then, if nb &gt; 0, the fill and a 4-unit grey highlight
	/// strip.
	/// </summary>
	private static void affiche_barre(int nb,int max,float x,float y,float r,float g,float b)
	{
		Vector3[] Boxstat = new Vector3[4];
		Color[]Bcolor = new Color[4];
		// The outline uses the stat colour at alpha 0.25 on all four corners, spanning the full
		// cap width.
		Boxstat[2].x=x; Boxstat[2].y=y; Boxstat[2].z=0;
		Boxstat[3].x=x+max+8; Boxstat[3].y=y; Boxstat[3].z=0;
		Boxstat[0].x=x; Boxstat[0].y=y+16; Boxstat[0].z=0;
		Boxstat[1].x=x+max; Boxstat[1].y=y+16; Boxstat[1].z=0;
		Bcolor[0].r = r * 1; Bcolor[0].g=  g * 1; Bcolor[0].b=  b * 1; Bcolor[0].a=  0.25f;
        Bcolor[1]=Bcolor[0];
		Bcolor[2]=Bcolor[0];
		Bcolor[3]=Bcolor[0];

		SpriteUI.SetRenderingParametersIndex(4);
		SpriteUI.Insert2DBox(Boxstat, Bcolor);
		Color bcol;
		bcol.a=  0.5f;
		// The dominant colour channel is doubled for the fill's top-left corner; on a tie the blue
		// branch is taken. The shield colour (0, 0.6, 1) therefore gets blue 2.0.
		if(r>g && r>b)
		{
			bcol.r=r*2;
			bcol.g=g;
			bcol.b=b;
		}
		else if(g>r && g>b)
		{
			bcol.r=r;
			bcol.g=g*2;
			bcol.b=b;
		}
		else
		{
			bcol.r=r;
			bcol.g=g;
			bcol.b=b*2;
		}
		// A zero or negative value draws only the outline.
		if (nb>0)
		{
			Boxstat[2].x=x; Boxstat[2].y=y; Boxstat[2].z=0;
			Boxstat[3].x=x+nb+8; Boxstat[3].y=y; Boxstat[3].z=0;
			Boxstat[0].x=x; Boxstat[0].y=y+16; Boxstat[0].z=0;
			Boxstat[1].x=x+nb; Boxstat[1].y=y+16; Boxstat[1].z=0;
			Bcolor[2]=bcol;
			Bcolor[3].r=r; Bcolor[3].g=g; Bcolor[3].b=b; Bcolor[3].a=1.0f;
			Bcolor[0].r=r*0.3f; Bcolor[0].g=g*0.3f; Bcolor[0].b=b*0.3f; Bcolor[0].a=1.0f;
        	Bcolor[1].r=r*0.3f; Bcolor[1].g=g*0.3f; Bcolor[1].b=b*0.3f; Bcolor[1].a=1.0f;

			SpriteUI.SetRenderingParametersIndex(4);
			SpriteUI.Insert2DBox(Boxstat, Bcolor);
			
			// Layer 8 draws at queue 4003, above the fill on layer 4, for the highlight strip 4 to
			// 8 units below the top.
			SpriteUI.SetRenderingParametersIndex(8);
			Boxstat[2].x=x; Boxstat[2].y=y+4; Boxstat[2].z=0;
			Boxstat[3].x=x+nb+8-4; Boxstat[3].y=y+4; Boxstat[3].z=0;
			Boxstat[0].x=x; Boxstat[0].y=y+4+4; Boxstat[0].z=0;
			Boxstat[1].x=x+nb-4; Boxstat[1].y=y+4+4; Boxstat[1].z=0;						
			Bcolor[2]=new Color(0.5f,0.5f,0.5f,1f);
			Bcolor[3]=new Color(0.1f,0.1f,0.1f,1f);
			Bcolor[0]=new Color(0.2f,0.2f,0.2f,1f);
			Bcolor[1]=new Color(0.0f,0.0f,0.0f,1f);
			SpriteUI.Insert2DBox(Boxstat, Bcolor);
		}
	}
	
	/// <summary>
	/// Gold price of an item id. Any id without a case costs 0.
	/// </summary>
	public static int getPriceForItem(int itemId)
	{
		switch((ShopSprites)itemId)
		{
			case ShopSprites.HeartContainer:
				return 20;
			case ShopSprites.LockContainer:
				return 10;
			case ShopSprites.ShieldContainer:
				return 15;
			case ShopSprites.HeartExtention:
				return 200;
			case ShopSprites.LockExtention:
				return 100;
			case ShopSprites.ShieldExtention:
				return 150;
			case ShopSprites.GunLevel2:
				return 200;
			case ShopSprites.GunLevel3:
				return 250;
			case ShopSprites.GunLevel4:
				return 300;
			case ShopSprites.ArmorLevel2:
				return 250;
			case ShopSprites.ArmorLevel3:
				return 300;
			case ShopSprites.ArmorLevel4:
				return 350;
			case ShopSprites.JetPackLevel2:
				return 200;
			case ShopSprites.JetPackLevel3:
				return 250;
			case ShopSprites.JetPackLevel4:
				return 300;
			// These three labels are the super weapons, because of the shared enum values
			// 109..111.
			case ShopSprites.JetPackLevel4DescEN:
				return 75;
			case ShopSprites.GunLevel2DescEN:
				return 80;
			case ShopSprites.GunLevel3DescEN:
				return 50;
		}
		return 0;
	}
	
	// Gets an increment value for items that increase amounth of Container
	public static int GetIncrementValueForItem( int itemId)
	{
		// Amount a purchase adds: 20 to a current stat, 35 to a stat cap, and 1 to a skin level or
		// super-weapon count. Any unlisted id adds 0.
		switch( (ShopSprites)itemId)
		{
			case ShopSprites.HeartContainer:
				return 20;
			case ShopSprites.LockContainer:
				return 20;
			case ShopSprites.ShieldContainer:
				return 20;
			case ShopSprites.HeartExtention:
				return 35;
			case ShopSprites.LockExtention:
				return 35;
			case ShopSprites.ShieldExtention:
				return 35;
			case ShopSprites.GunLevel2:
				return 1;
			case ShopSprites.GunLevel3:
				return 1;
			case ShopSprites.GunLevel4:
				return 1;
			case ShopSprites.ArmorLevel2:
				return 1;
			case ShopSprites.ArmorLevel3:
				return 1;
			case ShopSprites.ArmorLevel4:
				return 1;
			case ShopSprites.JetPackLevel2:
				return 1;
			case ShopSprites.JetPackLevel3:
				return 1;
			case ShopSprites.JetPackLevel4:
				return 1;
			case ShopSprites.JetPackLevel4DescEN:
				return 1;
			case ShopSprites.GunLevel2DescEN:
				return 1;
			case ShopSprites.GunLevel3DescEN:
				return 1;
		}
		return 0;
	}

	
	// For this we could use metadata, but this is shitty but easy to read.
	public static CanBuyEnum CanBuyItemAtIndex(int index)
	{
        // The gold test comes before everything else, so an item that is also full or locked still
        // shows NotEnoughGold when the hero cannot pay for it.
        int itemId = BuyListIds[index];
        int price = getPriceForItem(BuyListIds[index]);

        if (GameController.Heros_Gold < price)
        {
            return CanBuyEnum.NotEnoughGold;
        }


		switch((ShopSprites)itemId)
		{
			// Refills are Full once the current value has reached its cap.
			case ShopSprites.HeartContainer:
				if(GameController.Heros_Energy >= GameController.Heros_Energy_nb)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.LockContainer:
				if(GameController.Heros_Lock >= GameController.Heros_Lock_nb)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.ShieldContainer:
				if(GameController.Heros_Shield >= GameController.Heros_Shield_nb)
				{
					return CanBuyEnum.Full;
				}
				break;
			// Extensions are Full once the cap reaches 335; each purchase raises it by 35.
			case ShopSprites.HeartExtention:
				if(GameController.Heros_Energy_nb >= 335)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.LockExtention:
				if(GameController.Heros_Lock_nb >= 335)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.ShieldExtention:
				if(GameController.Heros_Shield_nb >= 335)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.GunLevel2:
				if(GameController.Heros_Skin_Weapon >= 1)
				{
					return CanBuyEnum.Full;
				}
				break;
			// Tiers are sequential: level 3 needs skin level 1 or higher and level 4 needs 2 or
			// higher, and a tier is Full once the skin is at or past its level. Example: with
			// Heros_Skin_Weapon at 1, GunLevel2 is Full, GunLevel3 can be bought and GunLevel4 is
			// NotYetAvailable.
			case ShopSprites.GunLevel3:
				if (GameController.Heros_Skin_Weapon  < 1)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Weapon >= 2)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.GunLevel4:
				if (GameController.Heros_Skin_Weapon  < 2)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Weapon >= 3)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.ArmorLevel2:
				if(GameController.Heros_Skin_Defense >= 1)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.ArmorLevel3:
				if (GameController.Heros_Skin_Defense  < 1)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Defense >= 2)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.ArmorLevel4:
				if (GameController.Heros_Skin_Defense  < 2)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Defense >= 3)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.JetPackLevel2:
				if(GameController.Heros_Skin_Speed >= 1)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.JetPackLevel3:
				if (GameController.Heros_Skin_Speed  < 1)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Speed >= 2)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.JetPackLevel4:
				if (GameController.Heros_Skin_Speed  < 2)
				{
					return CanBuyEnum.NotYetAvailable;
				}
				if(GameController.Heros_Skin_Speed >= 3)
				{
					return CanBuyEnum.Full;
				}
				break;
			// Each super weapon stacks up to 9 in Heros_Super_Weapon[0..2].
			case ShopSprites.JetPackLevel4DescEN:
				if(GameController.Heros_Super_Weapon[0] >= 9)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.GunLevel2DescEN:
				if(GameController.Heros_Super_Weapon[1] >= 9)
				{
					return CanBuyEnum.Full;
				}
				break;
			case ShopSprites.GunLevel3DescEN:
				if(GameController.Heros_Super_Weapon[2] >= 9)
				{
					return CanBuyEnum.Full;
				}
				break;
		}

        // Reached when the hero has enough gold and no case returned earlier, including for ids
        // with no case.
        return CanBuyEnum.CanBuy;
	}

    /// <summary>
    /// Reads CurrentSelectedItem, so it reflects the latest pad or drag selection.
    /// </summary>
    public static CanBuyEnum CanBuyCurrentItem()
    {
        return CanBuyItemAtIndex(CurrentSelectedItem);
    }

    /// <summary>
    /// Applies the selected item to the hero's fields. Gold is not checked here; both callers buy
    /// only when CanBuyItemAtIndex returned CanBuy. Gold is charged, and the lock and sounds fire,
    /// only if a case actually changed a value.
    /// </summary>
    public static void BuyCurrentItem()
    {
        int itemId = BuyListIds[CurrentSelectedItem];
        int incrementValue = GetIncrementValueForItem(BuyListIds[CurrentSelectedItem]);
        int goldAmount = getPriceForItem(BuyListIds[CurrentSelectedItem]);

        bool didBuy = false;
		switch((ShopSprites)itemId)
		{
			case ShopSprites.HeartContainer:
				if(GameController.Heros_Energy < GameController.Heros_Energy_nb)
				{
					didBuy = true;
					GameController.Heros_Energy += incrementValue;
					GameController.Heros_Energy = Mathf.Clamp(GameController.Heros_Energy, 0, GameController.Heros_Energy_nb);
				}
				break;
			case ShopSprites.LockContainer:
				if(GameController.Heros_Lock < GameController.Heros_Lock_nb)
				{
					didBuy = true;
					GameController.Heros_Lock += incrementValue;
					GameController.Heros_Lock = Mathf.Clamp(GameController.Heros_Lock, 0, GameController.Heros_Lock_nb);

				}
				break;
			case ShopSprites.ShieldContainer:
				if(GameController.Heros_Shield < GameController.Heros_Shield_nb)
				{
					didBuy = true;
					GameController.Heros_Shield += incrementValue;
					GameController.Heros_Shield = Mathf.Clamp(GameController.Heros_Shield, 0, GameController.Heros_Shield_nb);
				}
				break;
			case ShopSprites.HeartExtention:
				if(GameController.Heros_Energy_nb < 335)
				{
					didBuy = true;
					GameController.Heros_Energy_nb += incrementValue;
					GameController.Heros_Energy_nb = Mathf.Clamp(GameController.Heros_Energy_nb, 0, 355);
				}
				break;
			case ShopSprites.LockExtention:
				if(GameController.Heros_Lock_nb < 335)
				{
					didBuy = true;
					GameController.Heros_Lock_nb += incrementValue;
					GameController.Heros_Lock_nb = Mathf.Clamp(GameController.Heros_Lock_nb, 0, 355);                    
				}
				break;
			case ShopSprites.ShieldExtention:
				if(GameController.Heros_Shield_nb < 335)
				{
					didBuy = true;
					GameController.Heros_Shield_nb += incrementValue;
					GameController.Heros_Shield_nb = Mathf.Clamp(GameController.Heros_Shield_nb, 0, 355); 
				}
				break;
			// All three tiers of a line add 1 to the same skin field; the tier gating in
			// CanBuyItemAtIndex keeps the levels going 0, 1, 2, 3 in order.
			case ShopSprites.GunLevel2:
				if(GameController.Heros_Skin_Weapon < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Weapon += incrementValue;
					GameController.Heros_Skin_Weapon = Mathf.Clamp(GameController.Heros_Skin_Weapon, 0, 3); 

					// Starts the press animation; update_shop calls BuildRobot when it closes, so
					// the new skin appears behind the press.
					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.GunLevel3:
				if(GameController.Heros_Skin_Weapon < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Weapon += incrementValue;
					GameController.Heros_Skin_Weapon = Mathf.Clamp(GameController.Heros_Skin_Weapon, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.GunLevel4:
				if(GameController.Heros_Skin_Weapon < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Weapon += incrementValue;
					GameController.Heros_Skin_Weapon = Mathf.Clamp(GameController.Heros_Skin_Weapon, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.ArmorLevel2:
				if(GameController.Heros_Skin_Defense < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Defense += incrementValue;
					GameController.Heros_Skin_Defense = Mathf.Clamp(GameController.Heros_Skin_Defense, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.ArmorLevel3:
				if(GameController.Heros_Skin_Defense < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Defense += incrementValue;
					GameController.Heros_Skin_Defense = Mathf.Clamp(GameController.Heros_Skin_Defense, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.ArmorLevel4:
				if(GameController.Heros_Skin_Defense < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Defense += incrementValue;
					GameController.Heros_Skin_Defense = Mathf.Clamp(GameController.Heros_Skin_Defense, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.JetPackLevel2:
				if(GameController.Heros_Skin_Speed < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Speed += incrementValue;
					GameController.Heros_Skin_Speed = Mathf.Clamp(GameController.Heros_Skin_Speed, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.JetPackLevel3:
				if(GameController.Heros_Skin_Speed < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Speed += incrementValue;
					GameController.Heros_Skin_Speed = Mathf.Clamp(GameController.Heros_Skin_Speed, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			case ShopSprites.JetPackLevel4:
				if(GameController.Heros_Skin_Speed < 3)
				{
					didBuy = true;
					GameController.Heros_Skin_Speed += incrementValue;
					GameController.Heros_Skin_Speed = Mathf.Clamp(GameController.Heros_Skin_Speed, 0, 3); 

					pressRotationLerpIncrement = ROTATION_LERP_INC;
				}
				break;
			// Super-weapon purchases add one charge, capped at 9, and do not start the press.
			case ShopSprites.JetPackLevel4DescEN:
				if(GameController.Heros_Super_Weapon[0] < 9)
				{
					didBuy = true;
					GameController.Heros_Super_Weapon[0] += incrementValue;
					GameController.Heros_Super_Weapon[0] = Mathf.Clamp(GameController.Heros_Super_Weapon[0], 0, 9); 
				}
				break;
			case ShopSprites.GunLevel2DescEN:
				if(GameController.Heros_Super_Weapon[1] < 9)
				{
					didBuy = true;
					GameController.Heros_Super_Weapon[1] += incrementValue;
					GameController.Heros_Super_Weapon[1] = Mathf.Clamp(GameController.Heros_Super_Weapon[1], 0, 9); 
				}
				break;
			case ShopSprites.GunLevel3DescEN:
				if(GameController.Heros_Super_Weapon[2] < 9)
				{
					didBuy = true;
					GameController.Heros_Super_Weapon[2] += incrementValue;
					GameController.Heros_Super_Weapon[2] = Mathf.Clamp(GameController.Heros_Super_Weapon[2], 0, 9); 
				}
				break;

		}
		
		if(didBuy == true)
		{
			GameController.Heros_Gold -= goldAmount;
			// Half a second of input lock, counted down by update_shop; during it rows are drawn
			// at 0.15 brightness.
			disallowInputTime = 0.5f;
			
			GameController.PlayExtra2D( GameController.GCO.SOUND_get_bonus, 0.5f, 1.5f );
			GameController.PlayExtra2D( GameController.GCO.SOUND_coin, 1.0f,1.0f );
		}

    }

    /// <summary>
    /// Draws the three super-weapon icons with their counts. The icon of the selected super weapon
    /// pulses, and the others are drawn at 0.3.
    /// </summary>
    private static void DrawSuperWeapons()
    {
        float clrFade = 1.0f;

		// Draw super weapons
        if (ShopSprites.EMImpulse == (ShopSprites)BuyListIds[CurrentSelectedItem])
        {
            clrFade = superWeaponFadeColor;
        }
        else
        {
            clrFade = 0.3f;
        }
        // Icons are placed 200 units apart at x 698, 898 and 1098; the second argument indexes
        // Heros_Super_Weapon.
        draw_icon_weapon(698, 0, clrFade);

        if (ShopSprites.ZeusWrath ==(ShopSprites)BuyListIds[CurrentSelectedItem])
        {
            clrFade = superWeaponFadeColor;
        }
        else
        {
            clrFade = 0.3f;
        }
        draw_icon_weapon(898, 1, clrFade);

        if (ShopSprites.Cannons == (ShopSprites)BuyListIds[CurrentSelectedItem])
        {
            clrFade = superWeaponFadeColor;
        }
        else
        {
            clrFade = 0.3f;
        }
        draw_icon_weapon(1098, 2, clrFade);
    }

    /// <summary>
    /// Draws icon sprite 0x6d + n at 0.61 scale with a half-transparent black shadow 8 units down
    /// and right, then the count digit sprite 61 + Heros_Super_Weapon[n] at half-width scale near
    /// the icon's bottom-right.
    /// </summary>
    private static void draw_icon_weapon(float x, int n, float clr)
    {
        Vector3 Store_Pos = new Vector3(x, 706, 1);
        Color Color_Arme = new Color(clr, clr, clr, 1);
        float Real_Scale = 0.61f;

        Vector3 S = new Vector3(Real_Scale, Real_Scale, 1);
        GameController.SpriteOverlay.SetRenderingParametersIndex(1);

        Store_Pos.x += 8;
        Store_Pos.y += 8;
        GameController.SpriteOverlay.Insert2DSprite(Store_Pos, S, new Color(0, 0, 0, 0.5f), 0x6d + n);
        Store_Pos.x -= 8;
        Store_Pos.y -= 8;
        GameController.SpriteOverlay.Insert2DSprite(Store_Pos, S, Color_Arme, 0x6d + n);

        GameController.SpriteOverlay.SetRenderingParametersIndex(2);

        if (n == 3)
        {
            Store_Pos.x += 80 * Real_Scale; 
        }
        else
        {
            Store_Pos.x += 90 * Real_Scale;
        }

        Store_Pos.y += 80 * Real_Scale; ;
		// The count is read straight from Heros_Super_Weapon, which BuyCurrentItem keeps within
		// 0..9.
		GameController.SpriteOverlay.Insert2DSprite(Store_Pos, new Vector3(0.5f*Real_Scale, 1.0f*Real_Scale, 1), Color_Arme, 61+GameController.Heros_Super_Weapon[n]);
    }
	
	#endregion
	
	#region freeshop
	
	/// <summary>
	/// Undoes init_shop: it restores camera clearing, time scale, lights, ambient and fog, and
	/// destroys the renderers, models, the press and the extra camera. After this, update_shop and
	/// the draw methods must not run until init_shop is called again, since they dereference the
	/// nulled objects.
	/// </summary>
	public static void free_shop()
	{
		PauseScript.BackHasBeenPressed=false;
		
		// The 3D camera goes back to clearing with solid black, since the background camera that
		// made depth-only clearing work is destroyed below.
		GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		GameController.TheCamera.camera.backgroundColor=Color.black;	
		
		Time.timeScale=CopySpeed;
		GameController.TimeSpeed=CopySpeed;
		GameController.TimeScaleHasChanged=true;
		GameController.StopMusicNow();
		
		// Sprite and Sprite2 were added by init_shop and are destroyed; SpriteUI is the shared
		// overlay, so only the reference is dropped.
		Object.Destroy(Sprite);
		Sprite = null;
		SpriteUI = null;
		
		Object.Destroy(Sprite2);
		Sprite2 = null;

		GameController.GCO.PreInstallSpriteOverlay(-1);		
		
		// On detruit le joueur
		for(int i=0;i<4;i++)
		{
			// Attachments are detached before destruction so each object is destroyed on its own
			// rather than through its parent robot.
			Chest[i].transform.parent=null;
			Weapon[i].transform.parent=null;
			Object.Destroy(Robot[i]);
			Robot[i]=null;
			Object.Destroy(Chest[i]);
			Object.Destroy(Weapon[i]);
			Chest[i]=null;
			Weapon[i]=null;
		}
		
		Object.Destroy(Camera2D2);
		Object.Destroy(ThePress);
		ThePress=null;
		// colors is dropped with the other shop objects; DrawItemLine would fail on it until
		// init_shop rebuilds it.
		colors = null;
		Camera2D2=null;
		
		// Restore lumieres
		GameController.MainLight.light.color=CopyLightColor;
		// Puts back the light state saved in init_shop; ambient and fog come from GameController's
		// originals instead.
		GameController.MainLight.light.transform.rotation=CopyLightDir;
		GameController.MainLight.light.intensity=(CopyLightIntensity);
		RenderSettings.ambientLight=GameController.OriginalAmbient;
		RenderSettings.fog=false;
		RenderSettings.fogColor=GameController.OriginalFog;
	
		shopscr=null;
		tex2=null;
		tex1=null;
		tex0=null;
		
		GameController.StopAllSFX();
		// Texture references are cleared above so UnloadUnusedAssets can free the shop sheets; the
		// returned operation is stored in GameController.FreeAsync.
		GameController.FreeAsync=Resources.UnloadUnusedAssets();
   }
	#endregion
}
