/*
 * Runs the options screen. init_option builds the sky sphere, the planets and the sprite
 * renderers. update_option, called every frame, draws the current page, routes touch and pad input
 * to it and animates the slides between pages. free_option tears it all down and saves. The five
 * pages (sound, controls, online, game options, misc) each keep a top-left offset in
 * statePositions. The Draw*Page and CheckInput*Page methods for a page add matching offsets to
 * that origin, so a drawn row and its touch zone line up, and they share the static selectedLine
 * and the colors scratch array. The settings in GameController.DataOption and the two high score
 * tables are saved to and loaded from a binary file in a fixed field order.
 */
using UnityEngine;
using System;
using System.IO;

#region Option Script

public static class OptionScript
{
	#region Country sprite index list

	/// <summary>
	/// Pairs a sprite index with a display name. The position of an entry in CountryName sets the
	/// order the country selector steps through, while sprIdx is the value kept in
	/// DataOption.Country and added to 245 to pick the flag sprite.
	/// </summary>
	public struct CountryListStruct
	{
		public int	sprIdx;
		public String	name;

		public CountryListStruct(int id, String n)
		{
			sprIdx = id;
			name = n;
		}
	}

	/// <summary>
	/// The sprIdx values do not follow array order (for example 63, 64, 62 come right after 12), so
	/// code that starts from a stored country value finds its entry with a linear search by sprIdx
	/// instead of indexing the array with it.
	/// </summary>
	public static CountryListStruct[] CountryName = new CountryListStruct[]
	{
		new CountryListStruct(0, "ARGENTINA"),
		new CountryListStruct(1, "AUSTRALIA"),
		new CountryListStruct(2, "BELGIE/BELGIQUE"),
		new CountryListStruct(3, "BRAZIL"),
		new CountryListStruct(4, "CANADA"),
		new CountryListStruct(5, "CHILE"),
		new CountryListStruct(6, "CHINA"),
		new CountryListStruct(7, "COLOMBIA"),
		new CountryListStruct(8, "COSTA RICA"),
		new CountryListStruct(9, "CROATIA"),
		new CountryListStruct(10, "CZECH REPUBLIC"),
		new CountryListStruct(11, "DENMARK"),
		new CountryListStruct(12, "DEUTSCHLAND"),
		new CountryListStruct(63, "DOMINICAN REPUBLIC"),
		new CountryListStruct(64, "ECUADOR"),
		new CountryListStruct(62, "EGYPT"),
		new CountryListStruct(13, "EL SALVADOR"),
		new CountryListStruct(14, "ESPANA"),
		new CountryListStruct(65, "ESTONIA"),
		new CountryListStruct(15, "FINLAND"),
		new CountryListStruct(16, "FRANCE"),
		new CountryListStruct(17, "GREECE"),
		new CountryListStruct(18, "GUATEMALA"),
		new CountryListStruct(66, "HONDURAS"),
		new CountryListStruct(19, "HONG KONG"),
		new CountryListStruct(20, "HUNGARY"),
		new CountryListStruct(21, "INDIA"),
		new CountryListStruct(22, "INDONESIA"),
		new CountryListStruct(23, "IRELAND"),
		new CountryListStruct(24, "ISRAEL"),
		new CountryListStruct(25, "ITALIA"),
		new CountryListStruct(67, "JAMAICA"),
		new CountryListStruct(26, "JAPAN"),
		new CountryListStruct(68, "KAZAKHSTAN"),
		new CountryListStruct(27, "KOREA"),
		new CountryListStruct(28, "KUWAIT"),
		new CountryListStruct(69, "LATVIA"),
		new CountryListStruct(29, "LEBANON"),
		new CountryListStruct(70, "LITHUANIA"),
		new CountryListStruct(30, "LUXEMBOURG"),
		new CountryListStruct(31, "MALAYSIA"),
		new CountryListStruct(32, "MEXICO"),
		new CountryListStruct(33, "NEDERLAND"),
		new CountryListStruct(34, "NEW ZEALAND"),
		new CountryListStruct(71, "NICARAGUA"),
		new CountryListStruct(35, "NORWAY"),
		new CountryListStruct(36, "OSTERREICH"),
		new CountryListStruct(37, "PAKISTAN"),
		new CountryListStruct(38, "PANAMA"),
		new CountryListStruct(72, "PARAGUAY"),
		new CountryListStruct(39, "PERU"),
		new CountryListStruct(40, "PHILIPPINES"),
		new CountryListStruct(41, "POLAND"),
		new CountryListStruct(42, "PORTUGAL"),
		new CountryListStruct(43, "QATAR"),
		new CountryListStruct(73, "REPUBLIC OF MALTA"),
		new CountryListStruct(74, "REPUBLIC OF MOLDOVA"),
		new CountryListStruct(44, "ROMANIA"),
		new CountryListStruct(45, "RUSSIA"),
		new CountryListStruct(46, "SAUDI ARABIA"),
		new CountryListStruct(47, "SINGAPORE"),
		new CountryListStruct(48, "SLOVAKIA"),
		new CountryListStruct(49, "SLOVENIA"),
		new CountryListStruct(50, "SOUTH AFRICA"),
		new CountryListStruct(51, "SRI LANKA"),
		new CountryListStruct(52, "SCHWEIZ/SUISSE"),
		new CountryListStruct(53, "SWEDEN"),
		new CountryListStruct(54, "TAIWAN"),
		new CountryListStruct(55, "THAILAND"),
		new CountryListStruct(56, "TURKEY"),
		new CountryListStruct(57, "UNITED ARAB EMIRATES"),
		new CountryListStruct(58, "UNITED KINGDOM"),
		new CountryListStruct(59, "UNITED STATES"),
		new CountryListStruct(75, "URUGUAY"),
		new CountryListStruct(60, "VENEZUELA"),
		new CountryListStruct(61, "VIETNAM"),
	};

	#endregion

	/// <summary>
	/// The even values are the five pages and each odd value is the slide between the page before
	/// it and the page after it. Navigation steps through the int value by +1 or -1, so the order
	/// here is the page order. The value divided by two gives the statePositions slot of a page,
	/// for example Online (4) uses slot 2.
	/// </summary>
	private enum OptionState
	{
		//Pages
		Sound = 0,
		SoundControls,
		Controls,
		ControlsOnline,
		Online,
		OnlineGameOptions,
		GameOptions,
		GameOptionsMisc,
		Misc,
	}

	// Sprite Constants
	public enum OptionSprites
	{
		/// <summary>
		/// These are sprite ids for the option sprite set added in init_option. English and
		/// Japanese labels are separate ids, and some groups rely on consecutive values because
		/// code adds a setting to the first id of the group.
		/// </summary>
		CalibrationHeaderEN = 83,
		CalibrateNowEN = 84,
		CalibrateInProgressEN = 85,
		CalibrateFinishedEN = 86,
		CalibrateHeaderJA = 87,
		CalibrateNowJA = 88,
		CalibrateInProgressJA = 89,
		CalibrateFinishedJA = 90,
		CalibrateHalfCircle = 91,
		CalibratePhone = 92,

		ControlsHeaderEN = 99,
		ControlModeEN = 100,
		InvertYAxisEN = 101,
		GyroAndVPadEN = 102,
		VPadOnlyEN = 103,
		ExternalControllerEN = 104,
		TiltSensitivityEN = 105,
		GyroCalibrateEN = 106,
		ConfigureKeysEN = 107,
		ControlsHeaderJA = 108,
		ControlModeJA = 109,
		InvertYAxisJA = 110,
		GyroAndVPadJA = 111,
		VPadOnlyJA = 112,
		ExternalControllerJA = 113,
		TiltSensitivityJA = 114,
		GyroCalibrateJA = 115,
		ConfigureKeysJA = 116,

		GameOptionsHeaderEN = 117,
		DifficultyEN = 118,
		/// <summary>
		/// EasyEN to FuryEN (119-122) and EasyJA to FuryJA (129-132) are consecutive, so
		/// DrawGameOptionsPage draws EasyEN or EasyJA plus DifficultyLevel, for example level 2
		/// gives HardEN (121).
		/// </summary>
		EasyEN = 119,
		NormalEN = 120,
		HardEN = 121,
		FuryEN = 122,
		LanguageEN = 123,
		/// <summary>
		/// EnglishEN and JapaneseEN are adjacent and have no JA twins, so the language row draws
		/// EnglishEN + Language in both languages: Language 1 gives 125, which is drawn at the
		/// Japanese scale.
		/// </summary>
		EnglishEN = 124,
		JapaneseEN = 125,
		ResetToDefaultsEN = 126,
		GameOptionsHeaderJA = 127,
		DifficultyJA = 128,
		EasyJA = 129,
		NormalJA = 130,
		HardJA = 131,
		FuryJA = 132,
		LanguageJA = 133,
		ResetToDefaultsJA = 134,

		MiscHeaderEN = 135,
		ScreenResolutionEN = 136,
		/// <summary>
		/// FullEN, MiddleEN and SmallEN (and the JA trio) are consecutive, so DrawMiscPage adds
		/// ScreenResolution 0-2 to the first id of the trio.
		/// </summary>
		FullEN = 137,
		MiddleEN = 138,
		SmallEN = 139,
		MiscHeaderJA = 140,
		ScreenResolutionJA = 141,
		FullJA = 142,
		MiddleJA = 143,
		SmallJA = 144,

		OnlineHeaderEN = 145,
		SplashScreenEN = 146,
		OnlineScoreEN = 147,
		CountryEN = 148,
		OnlineHeaderJA = 149,
		SplashScreenJA = 150,
		OnlineScoreJA = 151,
		CountryJA = 152,

		SoundHeaderEN = 153,
		MusicVolumeEN = 154,
		SFXVolumeEN = 155,
		TutorialSoundEN = 156,
		SoundHeaderJA = 157,
		MusicVolumeJA = 158,
		SFXVolumeJA = 159,
		TutorialSoundJA = 160,

		DigitalEN = 93,
		DigitalJA = 94,
		AnalogEN = 95,
		AnalogJA = 96,
		AlreadyMappedEN = 97,
		AlreadyMappedJA = 98,

		OnlineNetworkHeaderEN = 161,
		YesEN = 162,
		NoEN = 163,
		OnEN = 164,
		OffEN = 165,
		SyncingEN = 166,
		CannotConnectEN = 167,
		RetryEN = 168,
		CancelEN = 169,
		CheckingNewServersEN = 170,
		ValidatingEN = 171,
		NoRankingEN = 172,
		CongratsEN = 173,
		PlayLocalOnlyQuestionEN = 174,
		PendingResultsEN = 175,
		ActivateEN = 176,
		OnlineNetworkHeaderJA = 177,
		YesJA = 178,
		NoJA = 179,
		OnJA = 180,
		OffJA = 181,
		SyncingJA = 182,
		CannotConnectJA = 183,
		RetryJA = 184,
		CancelJA = 185,
		CheckingNewServersJA = 186,
		ValidatingJA = 187,
		NoRankingJA = 188,
		CongratsJA = 189,
		PlayLocalOnlyQuestionJA = 190,
		PendingResultsJA = 191,
		ActivateJA = 192,
	}

	/// <summary>
	/// These fields hold the state of the page-change arrow buttons. Enable decides whether
	/// DoPageChangeButtonInput handles a button at all. Rebound makes ManageButton ignore touches
	/// until the finger has left the button once.
	/// </summary>
	public static bool ButtonLeftEnable = false;
	public static bool ButtonRightEnable = false;
	public static bool ButtonLeftRebound = false;
	public static bool ButtonRightRebound = false;

	/// <summary>
	/// This is the fade-in level of each page button. ManageButton eases it toward 1 and only
	/// accepts touches once it reaches 0.5.
	/// </summary>
	public static float ButtonLeftAlpha = 0.0f;
	public static float ButtonRightAlpha = 0.0f;

	private const float CALIBRATE_LERP_PERCENTAGE = 100f / 100f;

	/// <summary>
	/// SkySphereUV is the scrolling offset of the sphere's _BlendTex texture and is kept inside
	/// (-1, 1). SkySphereAjoutColor is the material tint, which update_option eases toward a fixed
	/// blue.
	/// </summary>
	private static GameObject SkySphere;
	private static Vector2 SkySphereUV;
	private static Color SkySphereAjoutColor;

	private static Color SkyColor;
	private static Color SkyColorDest;

	/// <summary>
	/// These are option textures loaded from Resources in init_option and passed to Sprite as its
	/// second texture set. free_option nulls them before it starts Resources.UnloadUnusedAssets.
	/// </summary>
	private static Texture2D tex0;
	private static Texture2D tex1;
	private static Texture2D tex2;
	private static Texture2D tex3;
	private static Texture2D tex4;

	private static bool Rebond;

	/// <summary>
	/// PageMovement is +1 while sliding to the next page and -1 while sliding back. update_option
	/// reads it to choose which neighbouring state to land on, which way the two pages move and
	/// which way the sky texture scrolls.
	/// </summary>
	public static float PageMovement = 1.0f;
	/// <summary>
	/// These hold the camera rotation when a slide starts and that rotation turned 30 degrees about
	/// the vertical axis (-30 when going back). update_option interpolates between them with
	/// PageLerpValue.
	/// </summary>
	public static Quaternion LerpFromSkyRotation;
	public static Quaternion LerpToSkyRotation;
	/// <summary>
	/// PageLerpValue is the progress of the current slide from 0 to 1. It grows by 2 per second, so
	/// a slide takes about half a second.
	/// </summary>
	public static float PageLerpValue = 0.0f;

	/// <summary>
	/// Sprite is this screen's 2D renderer on the 2D camera and SpritePlanet draws the planets in
	/// 3D camera space; free_option destroys both. SpriteUI is GameController.SpriteOverlay, which
	/// free_option only stops referencing.
	/// </summary>
	static SpriteRenderer Sprite = null;
	static SpriteRenderer SpriteUI = null;
	static SpriteRenderer SpritePlanet = null;

	/// <summary>
	/// This is a smoothed copy of TheJoyScript.AnalogDir. Its z times 90 is the rotation of the
	/// phone sprite in degrees, so z = 0.5 draws the phone turned 45 degrees.
	/// </summary>
	static Vector3 showingCalibrationDirection = Vector3.zero;

	/// <summary>
	/// The index 0-7 of the UsbControllerRemap entry being captured during remapping. It also picks
	/// the key icon and its slot in buttonCurrentPositions.
	/// </summary>
	public static int currentMappingKey = 0;
	static OptionState currentOptionState = OptionState.Sound;

	/// <summary>
	/// The last key code accepted during remapping. When bit 0x100000 is clear the Digital label is
	/// flashed, otherwise the Analog label.
	/// </summary>
	static int lastKeyId = 0;

	/// <summary>
	/// These are countdowns in seconds, clamped at 0 each update. alreadyMappedTimer (set to 1.5)
	/// shows the already-mapped message and blocks key capture. flashTimer (set to 1) keeps a
	/// captured key's icon flashing before it slides out.
	/// </summary>
	static float alreadyMappedTimer = 0f;
	static float flashTimer = 0f;

	/// <summary>
	/// Set by CheckInputControlsPage when a free key is captured. update_option passes it to
	/// DrawControlsPage, which then moves the icon from waiting to flashing. It is cleared when the
	/// next key's turn starts.
	/// </summary>
	static bool buttonWasPressedForRemapping = false;
	/// <summary>
	/// Holds one animated screen position per remappable key, eight in all to match
	/// UsbControllerRemap. Each icon moves from off-screen right to its slot and then off-screen
	/// left.
	/// </summary>
	static Vector3[] buttonCurrentPositions;

	/// <summary>
	/// These spawn and exit points for the key icons lie outside the 1280-wide screen at mid
	/// height.
	/// </summary>
	static Vector3 buttonOffScreenRightPosition = new Vector3(1430f, 540f, 1f);
	static Vector3 buttonOffScreenLeftPosition = new Vector3(-150f, 540f, 1f);

	/// <summary>
	/// Japanese label sprites are drawn at three quarters of their size.
	/// </summary>
	static Vector3 scaleJapaneseSprites = new Vector3(3f / 4f, 3f / 4f, 1f);

	//Animation
	static int buttonAnimationState = 0;

	/// <summary>
	/// A page is parked one screen width (1280) to the left or right of the on-screen origin.
	/// </summary>
	static Vector3 pageOffScreenLeftPosition = new Vector3(-1280f, 0f, 1f);
	static Vector3 pageOffScreenRightPosition = new Vector3(1280f, 0f, 1f);
	static Vector3 pageOnScreenPosition = new Vector3(0f, 0f, 1f);

	/// <summary>
	/// Holds the current top-left offset of each of the five pages, indexed by page (OptionState
	/// value / 2). Only the slides in update_option move the entries.
	/// </summary>
	static Vector3[] statePositions;

	//Not initialized stuff
	static Color[] colors;
	/// <summary>
	/// The highlighted row on the current page. Every Draw and CheckInput method reads it, and it
	/// is reset to 0 when the page changes.
	/// </summary>
	static int      selectedLine;

	/// <summary>
	/// The grey level of the highlighted row. It swings between 0.5 and 1 at the rate in
	/// lineFadeColorIncrement (±1 per second) and is reset to white with increment -1 whenever
	/// input moves the selection.
	/// </summary>
	static Color lineFadeColor;
	static float lineFadeColorIncrement;

	/// <summary>
	/// True while the eight keys are being captured. It hides the page buttons and silences the
	/// selection sound.
	/// </summary>
	static bool remappingButtons = false;

	/// <summary>
	/// Set by any accepted row or value touch. It is cleared only when no finger touches the
	/// 1280x800 screen, so one touch acts once however long it is held.
	/// </summary>
	static bool touchRebound = false;

	/// <summary>
	/// Frames left to show the calibration-finished label. It is held at 45 while calibration runs
	/// and counted down once per update.
	/// </summary>
	static int drawFinishedFrameCount = 0;

	/// <summary>
	/// This mid grey is multiplied into rows that are not highlighted.
	/// </summary>
	private static Color UnselectedLineColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>
	/// Queues a box tx wide and ty tall at (x, y) on layer 5, filled black with a vertical alpha
	/// ramp. Vertices 2 and 3 sit at y with alpha c1, and vertices 0 and 1 at y + ty with alpha c2.
	/// It uses its own four-colour array rather than the shared static one.
	/// </summary>
	private static void gouraud_bar(float x, float y, float tx, float ty, float c1, float c2)
	{
		Vector3[] verts = new Vector3[4];
		Color[] colors = new Color[4];
	    verts[0].x = verts[2].x = x;
	    verts[2].y = verts[3].y = y;
	    verts[0].z = verts[2].z = 0.0f;
	    verts[1].x = verts[3].x = x + tx;
	    verts[1].z = verts[3].z = 0.0f;
	    verts[0].y = verts[1].y = y + ty;

		colors[2].r = 0.0f;
		colors[2].g = 0.0f;
		colors[2].b = 0.0f;
		colors[2].a = c1;
		colors[3] = colors[2];
		colors[0] = colors[2];
		colors[0].a = c2;
		colors[1] = colors[0];

		Sprite.SetRenderingParametersIndex(5);
		Sprite.Insert2DBox(verts, colors);
	}

	#region Sound Page

	/// <summary>
	/// Seconds until the sound page replays its preview. update_option counts it down, and
	/// CheckInputSoundPage zeroes it when the selected row changes so the new preview starts at
	/// once.
	/// </summary>
	private static float timeReplay = 0.0f;


	#endregion

	/// <summary>
	/// Sets up the screen and must run before the first update_option. It loads the assets, creates
	/// the sky sphere, the renderers and the planets, and resets all page, button and selection
	/// state, so every visit starts on the sound page.
	/// </summary>
	public static void init_option()
    {
		PauseScript.BackHasBeenPressed = false;
        GameController.VblCounter_Display = 0;
		GameController.VblCounterFloat = 0;
        GameController.SpeedFade = -0.8f;

		MaterialManager.ResetMaterialManager();

        GameController.TheCamera.transform.position = Vector3.zero;
		GameController.TheCamera.transform.rotation = Quaternion.Euler(0f, 50f, 0f);
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.Color;

		tex0 = (Texture2D)Resources.Load("OptionsTexture0", typeof(Texture2D));
		tex1 = (Texture2D)Resources.Load("OptionsTexture1", typeof(Texture2D));
		tex2 = (Texture2D)Resources.Load("OptionsTexture2", typeof(Texture2D));
		tex3 = (Texture2D)Resources.Load("OptionsTexture3", typeof(Texture2D));
		tex4 = (Texture2D)Resources.Load("OptionsTexture4", typeof(Texture2D));

		// The sphere's starting texture offset is read back and a blue tint is applied, so the
		// scroll and colour easing in update_option continue from these values.
		SkySphere = (GameObject)UnityEngine.Object.Instantiate(GameController.GCO.SkySphereLevel0Prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		SkySphereUV = SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		Color SkySphereColor = new Color(0.3803922f, 0.5960785f, 0.9607843f, 1f);
		SkySphere.renderer.material.color = SkySphereColor;
		SkySphereAjoutColor = SkySphereColor;

		// Ten render layers for Sprite, chosen later by index. Layers 0-3 are textured alpha at
		// queues 3996-3999, and layer 4 is untextured at 4000 and draws the progress fill. Layers
		// 5-7 are untextured at 3995-3997 and draw the gradient bands, the highlight glow and the
		// bar frames. Layers 8-9 are textured at 4003-4004; the page buttons use 8.
		SpriteRenderer.RenderingParameters[] paramsList = new SpriteRenderer.RenderingParameters[10];
		// Transparent Pass 1
		paramsList[0].blending = SpriteRenderer.Blending.Alpha;
		paramsList[0].renderQueue = 3996;
		paramsList[0].autoResetList = true;
		// Transparent Pass 2
		paramsList[1].blending = SpriteRenderer.Blending.Alpha;
		paramsList[1].renderQueue = 3997;
		paramsList[1].autoResetList = true;
		// Transparent Pass 3
		paramsList[2].blending = SpriteRenderer.Blending.Alpha;
		paramsList[2].renderQueue = 3998;
		paramsList[2].autoResetList = true;
		// Transparent Pass 4
		paramsList[3].blending = SpriteRenderer.Blending.Alpha;
		paramsList[3].renderQueue = 3999;
		paramsList[3].autoResetList = true;
		// Semi-Transparent Pass
		paramsList[4].blending = SpriteRenderer.Blending.NoTextureAlpha;
		paramsList[4].renderQueue = 4000;
		paramsList[4].autoResetList = true;

		paramsList[5].blending = SpriteRenderer.Blending.NoTextureAlpha;
		paramsList[5].renderQueue = 3995;
		paramsList[5].autoResetList = true;

		paramsList[6].blending = SpriteRenderer.Blending.NoTextureAlpha;
		paramsList[6].renderQueue = 3996;
		paramsList[6].autoResetList = true;
		paramsList[7].blending = SpriteRenderer.Blending.NoTextureAlpha;
		paramsList[7].renderQueue = 3997;
		paramsList[7].autoResetList = true;

		paramsList[8].blending = SpriteRenderer.Blending.Alpha;
		paramsList[8].renderQueue = 4003;
		paramsList[8].autoResetList = true;
		paramsList[9].blending = SpriteRenderer.Blending.Alpha;
		paramsList[9].renderQueue = 4004;
		paramsList[9].autoResetList = true;

	    // One slot per remappable key, the same count as the eight UsbControllerRemap entries
	    // saved to the file.
	    buttonCurrentPositions = new Vector3[8];

		// The first texture set has five slots, of which only the first three are filled.
		Texture2D[] textures = new Texture2D[5];
		textures[0] = GameController.GCO.stattex0;
		textures[1] = GameController.GCO.stattex1;
		textures[2] = GameController.GCO.stattex2;

		Texture2D[] textures2 = new Texture2D[5];
		textures2[0] = tex0;
		textures2[1] = tex1;
		textures2[2] = tex2;
		textures2[3] = tex3;
		textures2[4] = tex4;

		// Sprite is attached to the 2D camera and given two sprite-info sets, each with its own
		// textures.
		Sprite = GameController.TheCamera2D.AddComponent<SpriteRenderer>();
		Sprite.Initialize( SpriteRenderer.CameraType.CameraType2D, 256, paramsList, 2);
		Sprite.AddInfo(statSpriteInfo.spriteInfo, textures );
		Sprite.AddInfo(OptionsSpriteInfo.spriteInfo, textures2 );

		GameController.LensFlareLight.light.enabled = true;
		GameController.LensFlareLight.active = true;

		// The planet renderer has a single layer whose autoResetList is false, unlike the 2D
		// layers, and the planets are inserted only once, below.
		SpriteRenderer.RenderingParameters[] paramsList2 = new SpriteRenderer.RenderingParameters[1];
		paramsList2[0].blending = SpriteRenderer.Blending.Alpha;
		paramsList2[0].renderQueue = 2002;
		paramsList2[0].autoResetList = false;

		SpritePlanet = GameController.TheCamera.AddComponent<SpriteRenderer>();
		SpritePlanet.Initialize( SpriteRenderer.CameraType.CameraType3DCameraSpace, 8, paramsList2, 2);

	    textures = new Texture2D[1];
	    textures[0] = GameController.GCO.planetlevel0;
		
		SpritePlanet.AddInfo(planets0SpriteInfo.spriteInfo, textures);
		SpritePlanet.SetRenderingParametersIndex(0);

		// Places seven planets around the vertical axis, starting at 30 degrees and each 20-40
		// degrees further on. Height is random in (-0.5, 0.5) and pushed 0.2 away from zero before
		// normalising, and distance is 7500-15000. The sprite index 1 + (i & 2) gives 1, 1, 3, 3,
		// 1, 1, 3 for i = 0..6.
		float rotatePos = 30f;
	    for (int i = 0; i < 7; i++)
	    {
	        Quaternion rotatePosQ = Quaternion.AngleAxis(rotatePos, Vector3.up);
	        Vector3 pos = rotatePosQ * Vector3.forward;
	        pos.y = UnityEngine.Random.value - 0.5f;
	        if (pos.y > 0) pos.y += 0.2f;
	        if (pos.y < 0) pos.y -= 0.2f;
	        pos.Normalize();
	        float distance = UnityEngine.Random.value;
	        distance = 0.5f + distance * 0.5f;
	        distance *= 15000f;
	        pos *= distance;
	        rotatePos += 20f + 20f * UnityEngine.Random.value;
	        SpritePlanet.Insert3DSpriteCameraSpace(pos,
	                                               new Vector3(8f,
	                                                           8f,
	                                                           1f),
	                                               1 + (i & 2));
	    }

		// Places a single sprite 0 at 10 degrees, slightly below the horizon and 12000 away. The
		// lens flare is set along the same direction at 90% of that distance.
		rotatePos = 10f;
	    Quaternion rotatePosQTMP = Quaternion.AngleAxis(rotatePos, Vector3.up);
	    Vector3 posTMP = rotatePosQTMP * Vector3.forward;
	    posTMP.y = -UnityEngine.Random.value * 0.2f;
	    posTMP.Normalize();
	    posTMP *= 12000f;
	    SpritePlanet.Insert3DSpriteCameraSpace(posTMP,
	                                           new Vector3(8f, 8f),
	                                           0);

		GameController.LensFlarePosition = posTMP * 0.9f;

		if (GameController.LensFlareLight)
	    {
	        GameController.LensFlareLight.light.enabled = true;
	        GameController.LensFlareLight.active = true;
	    }

		// SpriteUI is read from GameController.SpriteOverlay only after PreInstallSpriteOverlay(1)
		// has run.
		GameController.GCO.PreInstallSpriteOverlay(1);
	    SpriteUI = GameController.SpriteOverlay;

	    Rebond = true;
		touchRebound = false;

		// Clears the pad state and starts with all 32 rebound bits set.
		GameController.Joy = 0;
		GameController.JoyRebond = 0xFFFFFFFF;

	    GameController.InitPhaseGameDone = true;

		// Resets the selection and remap state, because these statics keep their values from a
		// previous visit.
		currentOptionState = OptionState.Sound;
		selectedLine = 0;
		lineFadeColor = Color.white;
		lineFadeColorIncrement = -1f;
		remappingButtons = false;
		currentMappingKey = 0;
		showingCalibrationDirection = Vector3.one;

	    // Only the sound page starts on screen; the other four wait off-screen right for their
	    // slide.
	    statePositions = new Vector3[5];
		for (int i = 0; i < 5; i++)
		{
		    statePositions[i] = pageOffScreenRightPosition;
		}
		statePositions[0] = pageOnScreenPosition;
		
		// The shared four-colour scratch array used by all drawing helpers; DrawProgressBar and
		// DrawSpriteBoxWrapped index all four entries.
		colors = new Color[4];
	    colors[0] = Color.white;
		colors[1] = Color.white;
		colors[2] = Color.white;
		colors[3] = Color.white;

		ButtonRightEnable = true;
		ButtonLeftEnable = true;
		ButtonRightRebound = true;
		ButtonLeftRebound = true;
		ButtonLeftAlpha = 0.0f;
		ButtonRightAlpha = 0.0f;
		PageMovement = 1.0f;
		PageLerpValue = 0.0f;

		timeReplay = 0f;
		alreadyMappedTimer = 0f;
		flashTimer = 0f;
    }

	/// <summary>
	/// Draws a page button and reports a touch on it; the touch square is 96x96 and centred on
	/// position. alpha eases toward 1.1 at 2·tf per call and is capped at 1, and touches count only
	/// once alpha reaches 0.5. While buttonRebound is set, touches are ignored until the finger
	/// leaves the square. After that, every call with a touch inside returns true.
	/// </summary>
	public static bool ManageButton(SpriteRenderer S, Vector3 position, ref float alpha, ref bool buttonRebound, int layer, int spr, float tf)
	{
		bool a = false;

		alpha = Mathf.Lerp(alpha, 1.1f, tf * 2);

		// f is a triangle wave over 64 display frames that scales the drawn alpha between 0.5 and
		// 1. For example, counter & 63 = 16 gives 16/32/2 + 0.5 = 0.75, and 48 folds to 15 and
		// gives about 0.73.
		float f = (GameController.VblCounter_Display & 63);
		if (f > 31) f = 63 - f;
		f /= 32f;
		f /= 2f;
		f += 0.5f;
		

		if (alpha >= 1.0f) alpha = 1.0f;

		if (alpha >= 0.5f)
		{
			if (buttonRebound == true)
			{
				if (TheJoyScript.TouchZone((int)position.x - 48, (int)position.y - 48, 96, 96) == false) 
				{
					buttonRebound = false;
				}
			}
			else
			{
				if (TheJoyScript.TouchZone((int)position.x - 48, (int)position.y - 48, 96, 96) == true) 
				{
					a = true;
				}
			}
		}
		
		S.SetRenderingParametersIndex(layer);
		S.Insert2DSprite(position, new Color(1f, 1f, 1f, alpha * f), spr);
		
		return a;
	}


	/// <summary>
	/// Runs once per frame. It draws the gradient bands and the active page (two pages during a
	/// slide) and runs that page's input check. Then it advances the slide, the sky and the row
	/// highlight, and last it handles the page buttons. B1 is the check's result, true when the
	/// selected row did not change; B2 marks a slide state.
	/// </summary>
	public static void update_option()
	{
		float tf = GameController.DeltaTimeFloat;

		uint Joy = GameController.runjoy();
		bool B1 = false;
		bool B2 = false;

		GameController.ApplyScreenResolution(true);

		if (GameController.LensFlareLight != null)
	    {
			GameController.LensFlareLight.transform.position = GameController.TheCamera.camera.transform.position + GameController.LensFlarePosition + SpritePlanet.RelCameraPosOffset;
	    }

		// A black band fades out downward from the top edge, and another fades in toward the
		// bottom edge starting at y 720.
		gouraud_bar(-10f, -10f, 1300f, 90f, 1f, 0f);
		gouraud_bar(-10f, 720f, 1300f, 90f, 0f, 1f);

		Sprite.SetRenderingParametersIndex(0);

		// Calibration half circle animation
		showingCalibrationDirection = Vector3.Lerp(showingCalibrationDirection, TheJoyScript.AnalogDir, 1f * tf);
		
		// sounds gates both the selection sound and the page buttons. Remapping, calibration and
		// slides each switch it off.
		bool sounds = true && !remappingButtons;
		bool calibrationRunning = false;
		int prevState = 0;
		int nextState = 0;
		// While calibration frames remain, the current calibration result is copied into
		// DataOption each frame and the finished-label counter is held at 45. That gives 45 frames
		// of finished label after the run ends.
		if (TheJoyScript.CalibrationFrameCpt > 0)
		{
			sounds = false;
			calibrationRunning = true;
			drawFinishedFrameCount = 45;
			GameController.DataOption.Calibration = TheJoyScript.CalibrationMatrix;
		}

		drawFinishedFrameCount--;
		if (drawFinishedFrameCount < 0) drawFinishedFrameCount = 0;


		timeReplay -= tf;

		// A page state draws one highlighted page and feeds input to it. A slide state draws the
		// two neighbouring pages without highlight or input and names the two statePositions slots
		// that move.
		switch (currentOptionState)
		{
		case OptionState.Sound:
			DrawSoundPage(statePositions[0], lineFadeColor, UnselectedLineColor, sounds);
			B1 = CheckInputSoundPage(statePositions[0], (uint)Joy, ref GameController.JoyRebond, ref touchRebound);
			break;
		case OptionState.SoundControls:
			DrawSoundPage(statePositions[0], lineFadeColor, UnselectedLineColor, false);
			DrawControlsPage(statePositions[1], lineFadeColor, UnselectedLineColor, false, calibrationRunning, false);
			prevState = 0;
			nextState = 1;

			B2 = true;
			break;
		case OptionState.Controls:
			DrawControlsPage(statePositions[1], lineFadeColor, UnselectedLineColor, sounds, calibrationRunning, buttonWasPressedForRemapping);
			B1 = CheckInputControlsPage(statePositions[1], (uint)Joy, ref GameController.JoyRebond, ref touchRebound);
			break;
		case OptionState.ControlsOnline:
			DrawControlsPage(statePositions[1], lineFadeColor, UnselectedLineColor, false, calibrationRunning, false);
			DrawOnlinePage(statePositions[2], lineFadeColor, UnselectedLineColor, false);
			prevState = 1;
			nextState = 2;

			B2 = true;
			break;
		case OptionState.Online:
			DrawOnlinePage(statePositions[2], lineFadeColor, UnselectedLineColor, sounds);
			B1 = CheckInputOnlinePage(statePositions[2], (uint)Joy, ref GameController.JoyRebond, ref touchRebound);
			break;
		case OptionState.OnlineGameOptions:
			DrawOnlinePage(statePositions[2], lineFadeColor, UnselectedLineColor, false);
			DrawGameOptionsPage(statePositions[3], lineFadeColor, UnselectedLineColor, false);
			prevState = 2;
			nextState = 3;

			B2 = true;
			break;
		case OptionState.GameOptions:
			DrawGameOptionsPage(statePositions[3], lineFadeColor, UnselectedLineColor, sounds);
			B1 = CheckInputGameOptionsPage(statePositions[3], (uint)Joy, ref GameController.JoyRebond, ref touchRebound);
			break;
		case OptionState.GameOptionsMisc:
			DrawGameOptionsPage(statePositions[3], lineFadeColor, UnselectedLineColor, false);
			DrawMiscPage(statePositions[4],lineFadeColor, UnselectedLineColor, false);
			prevState = 3;
			nextState = 4;

			B2 = true;
			break;
		case OptionState.Misc:
			DrawMiscPage(statePositions[4], lineFadeColor, UnselectedLineColor, sounds);
			B1 = CheckInputMiscPage(statePositions[4], (uint)Joy, ref GameController.JoyRebond, ref touchRebound);
			break;
		}
		// Both message timers count down in seconds and stop at 0.
		alreadyMappedTimer -= tf;
		if (alreadyMappedTimer <= 0) alreadyMappedTimer = 0;
		flashTimer -= tf;
		if (flashTimer <= 0) flashTimer = 0;



		// The touch latch is released only when nothing touches the whole screen.
		if (touchRebound)
		{
			bool interv = TheJoyScript.TouchZone(0, 0, 1280, 800);
			if (interv == false)
			{
				touchRebound = false;
			}
		}

		// During a slide PageLerpValue rises 2 per second; at 1 the state lands on the page after
		// or before. For example, going forward from SoundControls moves slot 0 from x 0 to -1280
		// and slot 1 from 1280 to 0. The camera turns through the stored 30 degrees at the same
		// time.
		if (B2)
		{
			sounds = false;
			PageLerpValue += 2 * tf;
			if (PageLerpValue >= 1f)
			{
				PageLerpValue = 1f;
				// foo ± 1 turns the slide state into the page state on the side given by
				// PageMovement, for example SoundControls (1) + 1 gives Controls (2).
				int foo = (int)currentOptionState;
				if (PageMovement == 1.0f)
				{
					currentOptionState = (OptionState)foo + 1;
				}
				else
				{
					currentOptionState = (OptionState)foo - 1;
				}
			}
			
			if (PageMovement == 1.0f)
			{
				statePositions[prevState] = Vector3.Lerp(pageOnScreenPosition, pageOffScreenLeftPosition, PageLerpValue);
				statePositions[nextState] = Vector3.Lerp(pageOffScreenRightPosition, pageOnScreenPosition, PageLerpValue);
			}
			else
			{
				statePositions[nextState] = Vector3.Lerp(pageOnScreenPosition, pageOffScreenRightPosition, PageLerpValue);
				statePositions[prevState] = Vector3.Lerp(pageOffScreenLeftPosition, pageOnScreenPosition, PageLerpValue);
			}
			
			GameController.TheCamera.transform.rotation = Quaternion.Lerp(LerpFromSkyRotation, LerpToSkyRotation, PageLerpValue);
			
			SkySphereAjoutColor = Color.Lerp(SkySphereAjoutColor, new Color(0.3803922f, 0.5960785f, 0.9607843f, 1f), tf * 2.5f * -PageMovement);
			SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
			SkySphere.renderer.material.color = SkySphereAjoutColor;
			
			// The texture offset moves by 0.03 per second in the direction of PageMovement, and
			// the two loops after this line wrap it back into (-1, 1).
			SkySphereUV.x -= tf * -PageMovement * 0.03f;
			while (SkySphereUV.x <= -1f) SkySphereUV.x += 1f;
			while (SkySphereUV.x >= 1f) SkySphereUV.x -= 1f;
		}
		else
		{
			// Rotation de la Sphere
			GameController.TheCamera.transform.RotateAround(Vector3.up, -0.02f * tf);
			// When no slide is running, the camera turns slowly, the tint eases toward the base
			// blue at 2.5 per second and the texture scrolls 0.003 per second. That scroll is ten
			// times slower than during a slide.
			SkySphereAjoutColor = Color.Lerp(SkySphereAjoutColor, new Color(0.3803922f, 0.5960785f, 0.9607843f, 1f), tf * 2.5f);
			SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
			SkySphere.renderer.material.color = SkySphereAjoutColor;
			SkySphereUV.x -= tf * 3f / 1000f;
			while (SkySphereUV.x <= -1f) SkySphereUV.x += 1f;
			while (SkySphereUV.x >= 1f) SkySphereUV.x -= 1f;
		}

	    // If the row stayed the same, the highlight grey keeps pulsing. The chained assignment
	    // first changes b and then copies it to g and r. Starting from 1 with increment -1, the
	    // grey reaches 0.5 after half a second, the increment flips, and it climbs back.
	    if (B1)
	    {
	        lineFadeColor.r = lineFadeColor.g = lineFadeColor.b += lineFadeColorIncrement * tf;

	        if (lineFadeColor.r >= 1f)
	        {
	            lineFadeColor.r = lineFadeColor.g = lineFadeColor.b = 1f;
	            lineFadeColorIncrement = -lineFadeColorIncrement;
	        }
	        if (lineFadeColor.r <= 0.5f)
	        {
	            lineFadeColor.r = lineFadeColor.g = lineFadeColor.b = 0.5f;
	            lineFadeColorIncrement = -lineFadeColorIncrement;
	        }
	    }
	    else
	    {
	        // This branch runs when the check reported a row change and also in slide states,
	        // where no check runs. The click plays only when sounds allows it, and the pulse
	        // restarts from white.
	        if (sounds == true) GameController.PlayExtra2D(0, GameController.GCO.SOUND_button, 0.5f, 1f);
	        lineFadeColor.r = lineFadeColor.g = lineFadeColor.b = 1f;
	        lineFadeColorIncrement = -1f;
	    }

		// The page buttons are handled only outside slides, remapping and calibration.
		if (sounds == true)
		{
			DoPageChangeButtonInput(tf, Joy);
		}
	}

	/// <summary>
	/// Draws the sound page with atPosition as its top-left corner: the header at (+640, +60), the
	/// two volume rows with labels and bars. Each offset is added to atPosition before an item is
	/// drawn and taken off afterward. CheckInputSoundPage uses the same offsets for its touch
	/// zones.
	/// </summary>
	public static void DrawSoundPage(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine)
	{	
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);

		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, (int)OptionSprites.SoundHeaderEN);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, (int)OptionSprites.SoundHeaderJA);

		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;

		atPosition.x += 250;
		atPosition.y += 300;
		int optSprite = (int)OptionSprites.MusicVolumeEN;
		if (GameController.DataOption.Language == 1) optSprite = (int)OptionSprites.MusicVolumeJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0,
							 275f,
							 optSprite);
		
		atPosition.x -= 250;
		atPosition.y -= 300;

		atPosition.x += 265;
		atPosition.y += 500;
		optSprite = (int)OptionSprites.SFXVolumeEN;
		if (GameController.DataOption.Language == 1) optSprite = (int)OptionSprites.SFXVolumeJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 1,
							 250f,
							 optSprite);
		
		atPosition.x -= 265;
		atPosition.y -= 500;

		atPosition.x += 500;
		atPosition.y += 254;
		// The music bar is highlighted together with row 0 and the SFX bar with row 1, and each
		// fills to the stored volume in 0-1.
		DrawProgressBar(atPosition, selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0, GameController.DataOption.MusicVolume);
		atPosition.x -= 500;
		atPosition.y -= 254;

		Sprite.SetRenderingParametersIndex(5);

		atPosition.x += 500;
		atPosition.y += 454;
		DrawProgressBar(atPosition, selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 1, GameController.DataOption.SfxVolume);
		atPosition.x -= 505;
		atPosition.y -= 459;
		
	}
	/// <summary>
	/// Draws the controls page: row 0 control mode, row 1 invert Y, row 2 tilt sensitivity bar.
	/// ControlType 0 adds the calibration widgets and ControlType 2 adds the key-remapping prompt
	/// or animation. buttonWasPressed moves the remap animation from waiting to flashing.
	/// </summary>
	public static void DrawControlsPage(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine, bool calibrationRunning, bool buttonWasPressed)
	{
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);

		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, (int)OptionSprites.ControlsHeaderEN);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, (int)OptionSprites.ControlsHeaderJA);
		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;

		atPosition.x += 275f;
		atPosition.y += 240f;
		int optSprite1 = (int)OptionSprites.ControlModeEN;
		if (GameController.DataOption.Language == 1) optSprite1 = (int)OptionSprites.ControlModeJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0,
							 275f,
							 optSprite1);
		atPosition.x -= 275f;
		atPosition.y -= 240f;

		// ControlType 0, 1 and 2 select the gyro-and-pad, pad-only or external-controller label in
		// the current language.
		int optSprite2 = -1;
		if (GameController.DataOption.ControlType == 0)
		{
			optSprite2 = (int)OptionSprites.GyroAndVPadEN;
			if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.GyroAndVPadJA;
		}

		if (GameController.DataOption.ControlType == 1)
		{
			optSprite2 = (int)OptionSprites.VPadOnlyEN;
			if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.VPadOnlyJA;
		}

		if (GameController.DataOption.ControlType == 2)
		{
			optSprite2 = (int)OptionSprites.ExternalControllerEN;
			if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.ExternalControllerJA;
		}

		atPosition.x += 900f;
		atPosition.y += 240f;
		// colors[0] is reset to opaque white and then tinted with the pulsing highlight or the
		// unselected grey. The same pattern is repeated for each value sprite.
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 0)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite2);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite2);
		}
		atPosition.x -= 900f;
		atPosition.y -= 240f;

		atPosition.x += 275f;
		atPosition.y += 350f;
		int optSprite3 = (int)OptionSprites.InvertYAxisEN;
		if (GameController.DataOption.Language == 1) optSprite3 = (int)OptionSprites.InvertYAxisJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 1,
							 275f,
							 optSprite3);
		atPosition.x -= 275f;
		atPosition.y -= 350f;

		int optSprite4 = -1;
		if (GameController.DataOption.ReverseYAxis)
		{
			optSprite4 = (int)OptionSprites.OnEN;
			if (GameController.DataOption.Language == 1) optSprite4 = (int)OptionSprites.OnJA;
		}
		else
		{
			optSprite4 = (int)OptionSprites.OffEN;
			if (GameController.DataOption.Language == 1) optSprite4 = (int)OptionSprites.OffJA;
		}

		atPosition.x += 900f;
		atPosition.y += 330f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 1)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite4);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite4);
		}
		atPosition.x -= 900f;
		atPosition.y -= 330f;

		atPosition.x += 255f;
		atPosition.y += 450f;
		int optSprite5 = (int)OptionSprites.TiltSensitivityEN;
		if (GameController.DataOption.Language == 1) optSprite5 = (int)OptionSprites.TiltSensitivityJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 2,
							 275f,
							 optSprite5);
		atPosition.x -= 255f;
		atPosition.y -= 450f;

		atPosition.x += 575f;
		atPosition.y += 405f;
		DrawProgressBar(atPosition, selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 2, GameController.DataOption.TiltSensivity);
		atPosition.x -= 575f;
		atPosition.y -= 405f;

		// In gyro mode the page draws a calibrate prompt when no calibration is running or
		// finishing, a phone sprite rotated by the smoothed analog direction, and a half circle.
		if (GameController.DataOption.ControlType == 0)
		{
			//Calibration Prompt
			if (calibrationRunning == false && drawFinishedFrameCount == 0)
			{
				atPosition.x += 640f;
				atPosition.y += 550f;
				int optSprite6 = (int)OptionSprites.GyroCalibrateEN;
				if (GameController.DataOption.Language == 1) optSprite6 = (int)OptionSprites.GyroCalibrateJA;
				colors[0].r  = colors[0].g = colors[0].b = colors[0].a = 1f;
				if (withSelectedLine && selectedLine == 3)
				{
					colors[0] *= selectedLineColor;
				}
				else if (calibrationRunning == false)
				{
					colors[0] *= unselectedLineColor;
				}

				DrawSpriteBoxWrapped(atPosition,
					selectedLineColor, colors[0], withSelectedLine && selectedLine == 3,
					275f,
					optSprite6);

				atPosition.x -= 640f;
				atPosition.y -= 550f;
			}

			float z = showingCalibrationDirection.z * 90f;
			Vector3 half;
			// The calibration sprites are drawn at 13/20 = 0.65 scale.
			half.x = half.y = 1f * (13f / 20f);
			half.z = 1f;

			atPosition.x += 680f;
			atPosition.y += 680f;
			colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
			if (withSelectedLine && selectedLine == 3)
			{
				colors[0] *= selectedLineColor;
			}
			else if (calibrationRunning == false)
			{
				colors[0] *= unselectedLineColor;
			}

			Sprite.SetRenderingParametersIndex(0);
			Sprite.Insert2DSprite(atPosition, half, colors[0], z, (int)OptionSprites.CalibratePhone);
			atPosition.x -= 680f;
			atPosition.y -= 680f;

			atPosition.x += 555f;
			atPosition.y += 680f;
			Sprite.Insert2DSprite(atPosition, half, colors[0], (int)OptionSprites.CalibrateHalfCircle);
			atPosition.x -= 555f;
			atPosition.y -= 680f;

			// The in-progress label blinks in red with a 20-frame period. Counter values 0-9 show
			// it, 10-19 hide it, 20-29 show it again, and so on.
			if (calibrationRunning == true && (TheJoyScript.CalibrationFrameCpt / 10 & 1) == 0)
			{
				atPosition.x += 640f;
				atPosition.y += 550f;
				int optSprite7 = (int)OptionSprites.CalibrateInProgressEN;
				if (GameController.DataOption.Language == 1) optSprite7 = (int)OptionSprites.CalibrateInProgressJA;
				colors[0].r = 1f;
				colors[0].g = colors[0].b = 0f;
				colors[0].a = 1f;

				Sprite.Insert2DSprite(atPosition, half, colors[0], optSprite7);
				atPosition.x -= 640f;
				atPosition.y -= 550f;
			}

			// After calibration the label turns green and stays for the 45 frames counted down in
			// update_option.
			if (calibrationRunning == false && drawFinishedFrameCount > 0)
			{
				atPosition.x += 640f;
				atPosition.y += 550f;
				int optSprite8 = (int)OptionSprites.CalibrateFinishedEN;
				if (GameController.DataOption.Language == 1) optSprite8 = (int)OptionSprites.CalibrateFinishedJA;
				colors[0].r = colors[0].b = 0f;
				colors[0].g = 1f;
				colors[0].a = 1f;

				Sprite.Insert2DSprite(atPosition, half, colors[0], optSprite8);
				atPosition.x -= 640f;
				atPosition.y -= 550f;
			}
		}

		if (GameController.DataOption.ControlType == 2)
		{
			//Configure Keys Prompt
			if (remappingButtons == false)
			{
				atPosition.x += 640f;
				atPosition.y += 550f;
				int optSprite9 = (int)OptionSprites.ConfigureKeysEN;
				if (GameController.DataOption.Language == 1) optSprite9 = (int)OptionSprites.ConfigureKeysJA;
				colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;

				DrawSpriteBoxWrapped(atPosition,
					selectedLineColor, colors[0], withSelectedLine && selectedLine == 3,
					275f,
					optSprite9);

				atPosition.x -= 640f;
				atPosition.y -= 550f;
			}

			// During remapping the page shows the current key icon sliding through the states in
			// buttonAnimationState. Once a key is captured, the Digital or Analog label blinks,
			// and the already-mapped message appears when a duplicate key was pressed.
			if (remappingButtons == true)
			{
				bool keyRelease = false;
				if (buttonAnimationState == 2) keyRelease = true;

				// In the flashing state (2) the key-type label is drawn only on even display
				// frames, so it blinks every frame.
				if (keyRelease && (GameController.VblCounter_Display & 1) == 0)
				{
					Vector3 half;
					half.x = half.y = 1f;
					half.z = 1f;
					if (GameController.DataOption.Language == 1) half = scaleJapaneseSprites;
					colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;

					bool isDigital = (lastKeyId & 0x100000) == 0;
					int optSprite10 = (int)OptionSprites.AnalogEN;
					if (GameController.DataOption.Language == 1) optSprite10 = (int)OptionSprites.AnalogJA;
					if (isDigital)
					{
						optSprite10 = (int)OptionSprites.DigitalEN;
						if (GameController.DataOption.Language == 1) optSprite10 = (int)OptionSprites.DigitalJA;
					}



					Sprite.SetRenderingParametersIndex(0);
					atPosition.x += 640;
					atPosition.y += 645;
					Sprite.Insert2DSprite(atPosition, half, colors[0], optSprite10);
					atPosition.x -= 640;
					atPosition.y -= 645;
					
				}

				if(alreadyMappedTimer > 0)
				{
					Vector3 third;
					third.x = third.y = 1f;
					third.z = 1f;
					if (GameController.DataOption.Language == 1) third = scaleJapaneseSprites;
					colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
					
					int optSprite11 = (int)OptionSprites.AlreadyMappedEN;
					if (GameController.DataOption.Language == 1) optSprite11 = (int)OptionSprites.AlreadyMappedJA;
					Sprite.SetRenderingParametersIndex(0);
					atPosition.x += 640f;
					atPosition.y += 645f;
					Sprite.Insert2DSprite(atPosition, third, colors[0], optSprite11);
					atPosition.x -= 640f;
					atPosition.y -= 645f;
				}


				Vector3 quarter;
				quarter.x = quarter.y = 3f / 4f;
				quarter.z = 1f;

				atPosition.x += 640f;
				atPosition.y += 545f;
				colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
				if (withSelectedLine && selectedLine == 3)
				{
					colors[0] *= selectedLineColor;
				}
				else
				{
					colors[0] *= unselectedLineColor;
				}

				// Picks the icon of each key index. Indices 4-7 reuse one sprite turned 0, 180, 90
				// and 270 degrees. Indices 6 and 7 are also drawn 50 pixels lower or higher, and
				// offset records that so the final restore subtracts it.
				int optSprite12 = 96;
				float rot = 0f;
				float offset = 0f;
				switch (currentMappingKey)
				{
				case 0:
					optSprite12 = 96;
					break;
				case 1:
					optSprite12 = 95;
					break;
				case 2:
					optSprite12 = 108;
					break;
				case 3:
					optSprite12 = 97;
					break;
				case 4:
					optSprite12 = 106;
					break;
				case 5:
					optSprite12 = 106;
					rot = 180f;
					break;
				case 6:
					optSprite12 = 106;
					rot = 90f;
					offset = 50f;
					atPosition.y += 50f;
					break;
				case 7:
					optSprite12 = 106;
					rot = 270f;
					offset = -50f;
					atPosition.y += -50f;
					break;
				}

				// Runs the icon state machine. State 0 moves 20% of the way to the slot per frame
				// and snaps once within 1 pixel in x. State 1 waits for a captured key and starts
				// a one-second flash. State 2 waits for the flash to end. State 3 moves 40% of the
				// way off-screen left per frame.
				switch (buttonAnimationState)
				{
				case 0:
					buttonCurrentPositions[currentMappingKey] = Vector3.Lerp(buttonCurrentPositions[currentMappingKey], atPosition, 0.2f);
					if (Mathf.Abs(buttonCurrentPositions[currentMappingKey].x - atPosition.x) <= 1)
					{
						buttonCurrentPositions[currentMappingKey] = atPosition;
						++buttonAnimationState;
					}
					break;
				case 1:
					if (buttonWasPressed)
					{
						++buttonAnimationState;
						flashTimer = 1f;
					}
					break;
				case 2:
					if (flashTimer <= 0f)
					{
						++buttonAnimationState;
					}
					break;
				case 3:
					// The exit point's y is shifted by the key's offset only for this lerp, so a
					// rotated icon leaves on its own row, and is restored right after.
					buttonOffScreenLeftPosition.y += offset;
					buttonCurrentPositions[currentMappingKey] = Vector3.Lerp(buttonCurrentPositions[currentMappingKey], buttonOffScreenLeftPosition, 0.4f);
					buttonOffScreenLeftPosition.y -= offset;
					if (Mathf.Abs(buttonCurrentPositions[currentMappingKey].x - buttonOffScreenLeftPosition.x) <= 1)
					{
						// Once key 7 has slid out, remapping ends. Any earlier key advances to the
						// next index and restarts the animation from state 0.
						if (currentMappingKey >= 7)
						{
							remappingButtons = false;
						}
						else
						{
							++currentMappingKey;
							buttonAnimationState = 0;
							buttonWasPressedForRemapping = false;
						}
					}
					break;
				}
				SpriteUI.Insert2DSprite(buttonCurrentPositions[currentMappingKey], quarter, colors[0], rot, optSprite12);
				atPosition.x -= 640f;
				atPosition.y -= (545f + offset);
			}
		}
	}
	/// <summary>
	/// Draws the online page: row 0 splash screen, row 1 online score, and row 2 country with a
	/// flag and a name spelled out letter by letter.
	/// </summary>
	public static void DrawOnlinePage(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine)
	{
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);

		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, (int)OptionSprites.OnlineHeaderEN);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, (int)OptionSprites.OnlineHeaderJA);
		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;

		atPosition.x += 285f;
		atPosition.y += 240f;
		int optSprite1 = (int)OptionSprites.SplashScreenEN;
		if (GameController.DataOption.Language == 1) optSprite1 = (int)OptionSprites.SplashScreenJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0,
							 275f,
							 optSprite1);
		atPosition.x -= 285f;
		atPosition.y -= 240f;

		// The label reads On when SkipSplashScreen is false, so it shows whether the splash is
		// displayed. The online score row below is On when LocalPlay is false in the same way.
		int optSprite2 = (int)OptionSprites.OnEN;
		if (!GameController.DataOption.SkipSplashScreen)
		{
			optSprite2 = (int)OptionSprites.OnEN;
			if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.OnJA;
		}
		else
		{
			optSprite2 = (int)OptionSprites.OffEN;
			if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.OffJA;
		}

		atPosition.x += 900f;
		atPosition.y += 220f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 0)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite2);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite2);
		}
		atPosition.x -= 900f;
		atPosition.y -= 220f;

		atPosition.x += 285f;
		atPosition.y += 375f;
		int optSprite3 = (int)OptionSprites.OnlineScoreEN;
		if (GameController.DataOption.Language == 1) optSprite3 = (int)OptionSprites.OnlineScoreJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 1,
							 265f,
							 optSprite3);
		atPosition.x -= 285f;
		atPosition.y -= 375f;

		int optSprite4 = (int)OptionSprites.OnEN;
		if (!GameController.DataOption.LocalPlay)
		{
			optSprite4 = (int)OptionSprites.OnEN;
			if (GameController.DataOption.Language == 1) optSprite4 = (int)OptionSprites.OnJA;
		}
		else
		{
			optSprite4 = (int)OptionSprites.OffEN;
			if (GameController.DataOption.Language == 1) optSprite4 = (int)OptionSprites.OffJA;
		}

		atPosition.x += 900f;
		atPosition.y += 355f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 1)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite4);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite4);
		}
		atPosition.x -= 900f;
		atPosition.y -= 355f;

		atPosition.x += 360f;
		atPosition.y += 500f;
		int optSprite5 = (int)OptionSprites.CountryEN;
		if (GameController.DataOption.Language == 1) optSprite5 = (int)OptionSprites.CountryJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 2,
							 175f,
							 optSprite5);
		atPosition.x -= 360f;
		atPosition.y -= 500f;

		SpriteUI.SetRenderingParametersIndex(0);

		// The flag is drawn at double size with sprite 245 + Country, where Country is the sprIdx
		// from CountryName.
		Vector3 half;
		half.x = half.y = 2f;
		half.z = 1f;

		atPosition.x += 625;
		atPosition.y += 450;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 2)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		SpriteUI.Insert2DSprite(atPosition, half, colors[0], 245 + GameController.DataOption.Country);
		atPosition.x -= 625;
		atPosition.y -= 450;

		// A half-alpha sprite is drawn on SpriteUI layer 1, tinted like the row, and then the
		// layer is set back to 0.
		atPosition.x += 651;
		atPosition.y += 475;
		SpriteUI.SetRenderingParametersIndex(1);
		colors[0].r = colors[0].g = colors[0].b = 1f;
		colors[0].a = 0.5f;

		if (withSelectedLine && selectedLine == 2)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}
		
		SpriteUI.Insert2DSprite(atPosition, colors[0], (int)OptionSprites.CountryEN);
		SpriteUI.SetRenderingParametersIndex(0);
		atPosition.x -= 651;
		atPosition.y -= 475;

		// Each letter of the country name is placed 28 pixels right of the previous one from x +
		// 710. Its sprite is 149 + 33 + code − 65, with 65 the character code of 'A'. For example
		// 'B' (66) gives sprite 183.
		atPosition.x += 710f;
		atPosition.y += 485;
		int id = GetNameListIdxForSpriteId(GameController.DataOption.Country);
		for (int i = 0; i < CountryName[id].name.Length; i++)
		{
			atPosition.x += 28 * i;

			int j = (int)CountryName[id].name[i];
			int optSprite6 = 33 + j - 65;
			SpriteUI.Insert2DSprite(atPosition, colors[0], 149 + optSprite6);


			atPosition.x -= 28 * i;
		}
		atPosition.x -= 710f;
		atPosition.y -= 485;
	}
	/// <summary>
	/// Draws the game options page: row 0 difficulty and row 1 language, each with a label and the
	/// current value sprite.
	/// </summary>
	public static void DrawGameOptionsPage(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine)
	{
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);

		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, (int)OptionSprites.GameOptionsHeaderEN);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, (int)OptionSprites.GameOptionsHeaderJA);
		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;

		atPosition.x += 250f;
		atPosition.y += 300f;
		int optSprite1 = (int)OptionSprites.DifficultyEN;
		if (GameController.DataOption.Language == 1) optSprite1 = (int)OptionSprites.DifficultyJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0,
							 275f,
							 optSprite1);
		atPosition.x -= 250f;
		atPosition.y -= 300f;

		atPosition.x += 900f;
		atPosition.y += 294f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 0)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		int optSprite2 = (int)OptionSprites.EasyEN;
		if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.EasyJA;

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite2 + GameController.DataOption.DifficultyLevel);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite2 + GameController.DataOption.DifficultyLevel);
		}
		atPosition.x -= 900f;
		atPosition.y -= 294f;

		atPosition.x += 265f;
		atPosition.y += 525f;
		int optSprite3 = (int)OptionSprites.LanguageEN;
		if (GameController.DataOption.Language == 1) optSprite3 = (int)OptionSprites.LanguageJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 1,
							 275f,
							 optSprite3);
		atPosition.x -= 265f;
		atPosition.y -= 525f;

		atPosition.x += 900f;
		atPosition.y += 519f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 1)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		int optSprite4 = (int)OptionSprites.EnglishEN;

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite4 + GameController.DataOption.Language);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite4 + GameController.DataOption.Language);
		}
		atPosition.x -= 900f;
		atPosition.y -= 519f;
	}
	/// <summary>
	/// Draws the misc page, a single screen resolution row with its current value.
	/// </summary>
	public static void DrawMiscPage(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine)
	{
		Sprite.SetRenderingParametersIndex(0);
		SpriteUI.SetRenderingParametersIndex(0);

		atPosition.x += 640f;
		atPosition.y += 60f;
		if (GameController.DataOption.Language == 0)
		{
			Sprite.Insert2DSprite(atPosition, (int)OptionSprites.MiscHeaderEN);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, (int)OptionSprites.MiscHeaderJA);
		}
		atPosition.x -= 640f;
		atPosition.y -= 60f;

		atPosition.x += 350f;
		atPosition.y += 300f;
		int optSprite1 = (int)OptionSprites.ScreenResolutionEN;
		if (GameController.DataOption.Language == 1) optSprite1 = (int)OptionSprites.ScreenResolutionJA;
		DrawSpriteBoxWrapped(atPosition,
							 selectedLineColor, unselectedLineColor, withSelectedLine && selectedLine == 0,
							 275f,
							 optSprite1);
		atPosition.x -= 350f;
		atPosition.y -= 300f;

		atPosition.x += 900f;
		atPosition.y += 284f;
		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;
		if (withSelectedLine && selectedLine == 0)
		{
			colors[0] *= selectedLineColor;
		}
		else
		{
			colors[0] *= unselectedLineColor;
		}

		int optSprite2 = (int)OptionSprites.FullEN;
		if (GameController.DataOption.Language == 1) optSprite2 = (int)OptionSprites.FullJA;

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], optSprite2 + GameController.DataOption.ScreenResolution);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], optSprite2 + GameController.DataOption.ScreenResolution);
		}
		atPosition.x -= 900f;
		atPosition.y -= 284f;
	}

	/// <summary>
	/// Handles input on the sound page and returns true when the selected row did not change. On
	/// the selected row a touch or pad adjusts the bar, and touching the other row's label selects
	/// it. Bits 2 and 1 jump to row 1 and row 0. Each call then keeps the preview for the selected
	/// row running.
	/// </summary>
	public static bool CheckInputSoundPage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;

		if (selectedLine == 0)
		{
			atPosition.x += 500;
			atPosition.y += 254;
			GameController.DataOption.MusicVolume = CheckInputProgressBar(atPosition, Joy, ref rebound, GameController.DataOption.MusicVolume);
			atPosition.x -= 500;
			atPosition.y -= 254;

			atPosition.x += 265;
			atPosition.y += 500;
			CheckInputButtonBoxWrapped(atPosition, 1, ref lineChanged, ref touchRebound);
			atPosition.x -= 265;
			atPosition.y -= 500;
		}

		if (selectedLine == 1)
		{
			atPosition.x += 500;
			atPosition.y += 454;
			GameController.DataOption.SfxVolume = CheckInputProgressBar(atPosition, Joy, ref rebound, GameController.DataOption.SfxVolume);
			atPosition.x -= 505;
			atPosition.y -= 459;

			atPosition.x += 250;
			atPosition.y += 300;
			CheckInputButtonBoxWrapped(atPosition, 0, ref lineChanged, ref touchRebound);
			atPosition.x -= 250;
			atPosition.y -= 300;
		}
		// Pad bit 2 selects row 1 and bit 1 selects row 0, and the used bit is added to the
		// caller's rebound value.
		if ((Joy & 2) != 0 && selectedLine != 1)
		{
			selectedLine = 1;
			lineChanged = true;
			rebound += 2;
		}
		if ((Joy & 1) != 0 && selectedLine != 0)
		{
			selectedLine = 0;
			lineChanged = true;
			rebound += 1;
		}

		if (lineChanged)
		{
			timeReplay = 0f;
		}

		// On the music row the boss music starts when the replay timer has run out and it is not
		// already playing. Its volume is refreshed every frame so slider changes are heard at
		// once.
		if (selectedLine == 0)
		{
			if (timeReplay <= 0 && GameController.CurrentMusic != GameController.MUSIC.MUSIC_boss)
			{
				GameController.PlayMusic(GameController.MUSIC.MUSIC_boss, false);
			}

			if (GameController.IsMusicPlaying())
			{
				GameController.UpdateMusicVolume();
			}
		}

		// On the SFX row the music is stopped and a bonus sound is replayed each time the timer
		// runs out. The timer is reset to the clip's length, so the sample loops back to back.
		if (selectedLine == 1)
		{
			if (GameController.CurrentMusic != GameController.MUSIC.MUSIC_none)
			{
				GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
			}
			if (timeReplay <= 0)
			{
				GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus, 0.5f, 1.5f);
				timeReplay = GameController.GCO.SOUND_get_bonus.length;
			}
		}

		return !lineChanged;
	}
	/// <summary>
	/// Handles input on the controls page and returns true when the row did not change. Outside
	/// remapping, touches or pad change the selected row, cycle the control mode, flip invert Y or
	/// adjust tilt sensitivity, and row 3 starts calibration or remapping. During remapping, the
	/// only work is capturing one key.
	/// </summary>
	public static bool CheckInputControlsPage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;

		if (!remappingButtons)
		{
			if (selectedLine != 0 && lineChanged == false)
			{
				atPosition.x += 275;
				atPosition.y += 240;
				CheckInputButtonBoxWrapped(atPosition,
						 			 0,
									 ref lineChanged, ref touchRebound);
				atPosition.x -= 275;
				atPosition.y -= 240;
			}

			if (selectedLine == 0 && lineChanged == false)
			{
				atPosition.x += 900f;
				atPosition.y += 240f;
				bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 600);
				// A touch cycles the control mode forward. Pad bit 8 steps forward and bit 4 steps
				// back, wrapping within 0-2, for example 0 with bit 4 gives 2.
				if (B || (Joy & (4 + 8)) != 0)
				{

					if (B)
					{
						GameController.DataOption.ControlType++;
						if (GameController.DataOption.ControlType >= 3)
							GameController.DataOption.ControlType = 0;
					}

					if ((Joy & 8) != 0)
					{
						if (GameController.DataOption.ControlType == 2)
							GameController.DataOption.ControlType = 0;
						else
							GameController.DataOption.ControlType++;
						rebound += 8;
					}
					if ((Joy & 4) != 0)
					{
						if (GameController.DataOption.ControlType == 0)
							GameController.DataOption.ControlType = 2;
						else
							GameController.DataOption.ControlType--;
						rebound += 4;
					}
				}
				atPosition.x -= 900f;
				atPosition.y -= 240f;
			}

			if (selectedLine != 1 && lineChanged == false)
			{
				atPosition.x += 275;
				atPosition.y += 350;
				CheckInputButtonBoxWrapped(atPosition,
										 1,
										 ref lineChanged, ref touchRebound);
				atPosition.x -= 275;
				atPosition.y -= 350;
			}

			if (selectedLine == 1 && lineChanged == false)
			{
				atPosition.x += 900f;
				atPosition.y += 330f;
				bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 150);
				if (B || (Joy & (4 + 8)) != 0)
				{
					GameController.DataOption.ReverseYAxis = !GameController.DataOption.ReverseYAxis;
					if ((Joy & (4 + 8)) != 0)
						rebound += 4 + 8;
				}
				atPosition.x -= 900f;
				atPosition.y -= 330f;
			}

			if (selectedLine != 2 && lineChanged == false)
			{
				atPosition.x += 255;
				atPosition.y += 450;
				CheckInputButtonBoxWrapped(atPosition,
							 			 2,
										 ref lineChanged, ref touchRebound);
				atPosition.x -= 255;
				atPosition.y -= 450;
			}
			if (selectedLine == 2 && lineChanged == false && remappingButtons == false)
			{
				atPosition.x += 575;
				atPosition.y += 405;
				GameController.DataOption.TiltSensivity = CheckInputProgressBar(atPosition, Joy, ref rebound, GameController.DataOption.TiltSensivity);
				atPosition.x -= 575;
				atPosition.y -= 405;
			}


			// Touching the row 3 prompt while another row is selected starts calibration (mode 0)
			// or remapping (mode 2) at once. Passing selectedLine as the target row keeps the
			// highlight where it is, while lineChanged still reports the touch.
			if (GameController.DataOption.ControlType != 1 && selectedLine != 3 && lineChanged == false)
			{
				atPosition.x += 640f;
				atPosition.y += 550f;
				CheckInputButtonBoxWrapped(atPosition, selectedLine, ref lineChanged, ref touchRebound);
				if (lineChanged == true && GameController.DataOption.ControlType == 0)
				{
					TheJoyScript.CalibrateStart();
				}
				else if (lineChanged == true)
				{
					StartJoypadRemapping();
				}

				atPosition.x -= 640f;
				atPosition.y -= 550f;
			}

			// With bit 2 on row 2 in modes 0 and 2, the same calibration or remapping starts
			// instead of moving down; otherwise bit 2 moves down until maxSelectedState. Bit 1
			// moves up to row 0.
			if (lineChanged == false)
			{
				int maxSelectedState = 4;
				if (GameController.DataOption.ControlType == 1) maxSelectedState = 3;

				if ((Joy & 2) != 0)
				{
					if (GameController.DataOption.ControlType != 1 && selectedLine == 2)
					{
						if (GameController.DataOption.ControlType == 0)
						{
							TheJoyScript.CalibrateStart();
						}
						else
						{
							StartJoypadRemapping();
						}
						lineChanged = true;
						rebound += 2;
					}

					if (selectedLine < maxSelectedState && lineChanged == false)
					{
						selectedLine++;
						lineChanged = true;
						rebound += 2;
					}
				}

				if ((Joy & 1) != 0 && selectedLine > 0)
				{
					selectedLine--;
					lineChanged = true;
					rebound += 1;
				}
			}
		}
		else
		{
			// Keys are captured only while an icon waits (state 1) and no already-mapped message
			// is showing; a key of -1 means none pressed. A key already assigned to an earlier
			// index is refused for 1.5 seconds. Otherwise the key is stored in the current index,
			// confirmed with a sound and flagged for the animation.
			if (buttonAnimationState == 1 && alreadyMappedTimer <= 0)
			{
				int key = TheJoyScript.ScanKeys();
				if (key != -1)
				{
					bool okay = true;
					for (int i = 0; i < currentMappingKey && okay != false; ++i)
					{
						if (GameController.DataOption.UsbControllerRemap[i] == key)
						{
							okay = false;
						}
					}
					if (okay)
					{
						GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 0.5f, 1f);
						lastKeyId = key;
						GameController.DataOption.UsbControllerRemap[currentMappingKey] = key;
						buttonWasPressedForRemapping = true;
					}
					else
					{
						alreadyMappedTimer = 1.5f;
					}
				}
			}
		}

		return !lineChanged;
	}
	/// <summary>
	/// Handles input on the online page and returns true when the row did not change. Touching
	/// another row's label selects it. On the selected row, a touch or pad bit 4 or 8 flips the
	/// splash or online-score flag, or steps the country. Bits 2 and 1 move between rows 0-2.
	/// </summary>
	public static bool CheckInputOnlinePage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;

		if (selectedLine != 0 && lineChanged == false)
		{
			atPosition.x += 285;
			atPosition.y += 240;
			CheckInputButtonBoxWrapped(atPosition,
						 			 0,
									 ref lineChanged, ref touchRebound);
			atPosition.x -= 285;
			atPosition.y -= 240;
		}

		if (selectedLine == 0 && lineChanged == false)
		{
			atPosition.x += 900f;
			atPosition.y += 220f;
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 150);
			if (B || (Joy & (4 + 8)) != 0)
			{
				GameController.DataOption.SkipSplashScreen = !GameController.DataOption.SkipSplashScreen;
				if ((Joy & (4 + 8)) != 0)
					rebound += 4 + 8;
			}
			atPosition.x -= 900f;
			atPosition.y -= 220f;
		}

		if (selectedLine != 1 && lineChanged == false)
		{
			atPosition.x += 285;
			atPosition.y += 375;
			CheckInputButtonBoxWrapped(atPosition,
									 1,
									 ref lineChanged, ref touchRebound);
			atPosition.x -= 285;
			atPosition.y -= 375;
		}

		if (selectedLine == 1 && lineChanged == false)
		{
			atPosition.x += 900f;
			atPosition.y += 355f;
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 150);
			if (B || (Joy & (4 + 8)) != 0)
			{
				GameController.DataOption.LocalPlay = !GameController.DataOption.LocalPlay;
				if ((Joy & (4 + 8)) != 0)
					rebound += 4 + 8;
			}
			atPosition.x -= 900f;
			atPosition.y -= 355f;
		}

		if (selectedLine != 2 && lineChanged == false)
		{
			atPosition.x += 360;
			atPosition.y += 500;
			CheckInputButtonBoxWrapped(atPosition,
						 			 2,
									 ref lineChanged, ref touchRebound);
			atPosition.x -= 360;
			atPosition.y -= 500;
		}
		if (selectedLine == 2 && lineChanged == false)
		{
			atPosition.x += 850;
			atPosition.y += 485;
			// The country value takes a 400-wide touch zone centred right of the flag. A touch or
			// bit 8 moves to the next entry of CountryName and bit 4 to the previous one. The
			// entry's sprIdx is stored as a byte.
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 400);
			if (B || (Joy & (4 + 8)) != 0)
			{
				if (B)
				{
					GameController.DataOption.Country = (byte)GetNextCountryForSpriteId(GameController.DataOption.Country);
				}

				if ((Joy & 8) != 0)
				{
					GameController.DataOption.Country = (byte)GetNextCountryForSpriteId(GameController.DataOption.Country);
					rebound += 8;
				}
				if ((Joy & 4) != 0)
				{
					GameController.DataOption.Country = (byte)GetPrevCountryForSpriteId(GameController.DataOption.Country);
					rebound += 4;
				}

			}
			atPosition.x -= 850;
			atPosition.y -= 485;
		}


		if (lineChanged == false)
		{
			if ((Joy & 2) != 0 && selectedLine < 2)
			{
				selectedLine++;
				lineChanged = true;
				rebound += 2;
			}

			if ((Joy & 1) != 0 && selectedLine > 0)
			{
				selectedLine--;
				lineChanged = true;
				rebound += 1;
			}
		}
		return !lineChanged;
	}
	/// <summary>
	/// Handles input on the game options page and returns true when the row did not change.
	/// Difficulty cycles through 0-3, or 0-2 when the mode flag read from GameController is false.
	/// With maxLevel 2, bit 8 on level 2 wraps to 0 and bit 4 on level 0 wraps to 2. Language
	/// toggles between 0 and 1.
	/// </summary>
	public static bool CheckInputGameOptionsPage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;

		if (selectedLine != 0 && lineChanged == false)
		{
			atPosition.x += 250;
			atPosition.y += 300;
			CheckInputButtonBoxWrapped(atPosition,
						 			 0,
									 ref lineChanged, ref touchRebound);
			atPosition.x -= 250;
			atPosition.y -= 300;
		}

		if (selectedLine == 0 && lineChanged == false)
		{
			atPosition.x += 900f;
			atPosition.y += 294f;
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 150);
			if (B || (Joy & (4 + 8)) != 0)
			{
				int maxLevel = 3;
				if (GameController.TegraMode == false) maxLevel = 2;

				if (B)
				{
					GameController.DataOption.DifficultyLevel++;
					if (GameController.DataOption.DifficultyLevel > maxLevel)
						GameController.DataOption.DifficultyLevel = 0;
				}

				if ((Joy & 8) != 0)
				{
					if (GameController.DataOption.DifficultyLevel == maxLevel)
						GameController.DataOption.DifficultyLevel = 0;
					else
						GameController.DataOption.DifficultyLevel++;

					rebound += 8;
				}
				if ((Joy & 4) != 0)
				{
					if (GameController.DataOption.DifficultyLevel == 0)
						GameController.DataOption.DifficultyLevel = (byte)maxLevel;
					else
						GameController.DataOption.DifficultyLevel--;

					rebound += 4;
				}
			}
			atPosition.x -= 900f;
			atPosition.y -= 294f;
		}

		if (selectedLine != 1 && lineChanged == false)
		{
			atPosition.x += 265;
			atPosition.y += 525;
			CheckInputButtonBoxWrapped(atPosition,
						 			 1,
									 ref lineChanged, ref touchRebound);
			atPosition.x -= 265;
			atPosition.y -= 525;
		}

		if (selectedLine == 1 && lineChanged == false)
		{
			atPosition.x += 900f;
			atPosition.y += 519f;
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 250);
			if (B || (Joy & (4 + 8)) != 0)
			{
				if (GameController.DataOption.Language == 0)
				{
					GameController.DataOption.Language = 1;
				}
				else
				{
					GameController.DataOption.Language = 0;
				}
				if ((Joy & (4 + 8)) != 0)
					rebound += 4 + 8;
			}
			atPosition.x -= 900f;
			atPosition.y -= 519f;
		}

		if (lineChanged == false)
		{
			if ((Joy & 2) != 0 && selectedLine < 1)
			{
				selectedLine++;
				lineChanged = true;
				rebound += 2;
			}

			if ((Joy & 1) != 0 && selectedLine > 0)
			{
				selectedLine--;
				lineChanged = true;
				rebound += 1;
			}
		}

		return !lineChanged;
	}
	/// <summary>
	/// Handles the misc page's single row: a touch or bit 8 steps ScreenResolution forward and bit
	/// 4 steps it back, wrapping within 0-2. No row change is possible here, so it returns true on
	/// every call.
	/// </summary>
	public static bool CheckInputMiscPage(Vector3 atPosition, uint Joy, ref uint rebound, ref bool touchRebound)
	{
		bool lineChanged = false;

		atPosition.x += 900f;
		atPosition.y += 284f;

		if (selectedLine == 0 && lineChanged == false)
		{
			bool B = CheckInputButtonSpriteCentered(atPosition, ref touchRebound, 250);
			if (B || (Joy & (4 + 8)) != 0)
			{
				if (B)
				{
					GameController.DataOption.ScreenResolution++;
					if (GameController.DataOption.ScreenResolution > 2)
						GameController.DataOption.ScreenResolution = 0;
				}

				if ((Joy & 8) != 0)
				{
					if (GameController.DataOption.ScreenResolution == 2)
						GameController.DataOption.ScreenResolution = 0;
					else
						GameController.DataOption.ScreenResolution++;
					rebound += 8;
				}
				if ((Joy & 4) != 0)
				{
					if (GameController.DataOption.ScreenResolution == 0)
						GameController.DataOption.ScreenResolution = 2;
					else
						GameController.DataOption.ScreenResolution--;
					rebound += 4;
				}
			}
		}
		atPosition.x -= 900f;
		atPosition.y -= 284f;

		return !lineChanged;
	}

	/// <summary>
	/// Starts capturing the eight keys from index 0, with every icon parked off-screen right. Icons
	/// 6 and 7 are parked 50 pixels lower and 25 higher than the others, and the first icon starts
	/// sliding in on the next draw.
	/// </summary>
	public static void StartJoypadRemapping()
	{
		lastKeyId = -1;
		currentMappingKey = 0;
		buttonWasPressedForRemapping = false;
		remappingButtons = true;
		for (int i = 0; i < buttonCurrentPositions.Length; ++i)
		{
			buttonCurrentPositions[i] = buttonOffScreenRightPosition;
			if (i == 6)
			{
				buttonCurrentPositions[i].y += 50f;
			}
			if (i == 7)
			{
				buttonCurrentPositions[i].y -= 25f;
			}
		}

		buttonAnimationState = 0;
	}

	/// <summary>
	/// Returns a new bar value in 0-1. A touch in the 620x100 zone starting 20 pixels above
	/// atPosition sets it to (finger x − bar x − 10) / 590. For example, a finger 305 pixels right
	/// of the bar gives 0.5; touches within the first 10 pixels are ignored. Pad bit 4 or 8 steps
	/// it by 0.05 per call; 4+8 is added to rebound then, and those two bits are cleared when
	/// neither is held.
	/// </summary>
	public static float CheckInputProgressBar(Vector3 atPosition, uint Joy, ref uint rebound, float defVal)
	{
		int index = TheJoyScript.TouchZoneIndex((int)atPosition.x, (int)atPosition.y - 20, 620, 100);
		if (index != -1)
		{
			float pos = TheJoyScript.ListTouchFinger[index].x - atPosition.x - 10f;
			if (pos >= 0f)
			{
				pos /= 590;
				defVal = Mathf.Clamp(pos, 0f, 1f);
			}
		}

		// Adjust with pad

		if ((Joy & (4 + 8)) != 0)
		{
			if ((Joy & 4) != 0)
				defVal -= 0.05f;
			if ((Joy & 8) != 0)
				defVal += 0.05f;
			defVal = Mathf.Clamp(defVal, 0f, 1f);
			rebound += 4 + 8;
		}
		else
			rebound &= ~(uint)(4 + 8);
		return defVal;
	}

	/// <summary>
	/// Selects becomeThisLine when a new touch lands in the 425x75 zone that starts 200 pixels left
	/// of and 60 pixels above the label anchor. It then sets the shared touch latch so a held
	/// finger does not fire again.
	/// </summary>
	public static void CheckInputButtonBoxWrapped(Vector3 atPosition, int becomeThisLine, ref bool lineChanged, ref bool touchRebound)
	{
		bool tch = TheJoyScript.TouchZone((int)atPosition.x - 200, (int)atPosition.y - 60, 425, 75);
		if (tch == true && touchRebound == false)
		{
			touchRebound = true;
			selectedLine = becomeThisLine;
			lineChanged = true;
		}
	}

	/// <summary>
	/// Reports a new touch in a zone buttonWidth wide and 75 high, centred on atPosition.x and
	/// starting 60 pixels above it. For example, width 150 at x 900 spans 825-975. The touch latch
	/// blocks repeats until the screen is released.
	/// </summary>
	public static bool CheckInputButtonSpriteCentered(Vector3 atPosition, ref bool touchRebound, int buttonWidth)
	{
		bool tch = TheJoyScript.TouchZone((int)atPosition.x - (buttonWidth / 2), (int)atPosition.y - 60, buttonWidth, 75);
		bool pressed = false;
		if (tch == true && touchRebound == false)
		{
			touchRebound = true;
			pressed = true;
		}

		return pressed;
	}

	/// <summary>
	/// Draws a bar in four layers: a black shadow 600x46 offset by 3, a grey frame 600x46, a black
	/// well 590x36 inset by 5, and the fill. The fill is 590·perc wide and tinted with a gradient.
	/// colors[0] and colors[2] are red, and colors[1] and colors[3] get r = g = w/590, so perc 0.5
	/// gives (0.5, 0.5, 0). The fill is skipped when its width is 0.
	/// </summary>
	public static void DrawProgressBar(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine, float perc)
	{
		Sprite.SetRenderingParametersIndex(5);
		atPosition.x += 3f; atPosition.y += 3f;
		colors[0].r = colors[0].g = colors[0].b = 0f;
		colors[0].a = 1f;
		if (withSelectedLine == false) colors[0] *= unselectedLineColor;
		Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, 600, 46, colors[0]);
		atPosition.x -= 3f; atPosition.y -= 3f;

		Sprite.SetRenderingParametersIndex(6);
		colors[0].r = colors[0].g = colors[0].b = 160f / 255f;
		colors[0].a = 1f;
		if (withSelectedLine == false) colors[0] *= unselectedLineColor;
		Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, 600, 46, colors[0]);

		Sprite.SetRenderingParametersIndex(7);
		atPosition.x += 5f; atPosition.y += 5f;
		colors[0].r = colors[0].g = colors[0].b = 0;
		colors[0].a = 1f;
		if (withSelectedLine == false) colors[0] *= unselectedLineColor;
		Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, 590, 36, colors[0]);
		atPosition.x -= 5f; atPosition.y -= 5f;

		Sprite.SetRenderingParametersIndex(4);
		atPosition.x += 5f; atPosition.y += 5f;
		float w = 590f * perc;
		if (w > 0f)
		{
			colors[0].r = 1f;
			colors[0].g = 0f;
			colors[0].b = 0f;
			colors[0].a = 1f;
			colors[1].r = 1f * w / 590f;
			colors[1].g = 1f * w / 590f;
			colors[1].b = 0f;
			colors[1].a = 1f;

			colors[2].r = 1f;
			colors[2].g = 0f;
			colors[2].b = 0f;
			colors[2].a = 1f;
			colors[3].r = 1f * w / 590f;
			colors[3].g = 1f * w / 590f;
			colors[3].b = 0f;
			colors[3].a = 1f;

			if (withSelectedLine == true)
			{
				colors[0] *= selectedLineColor;
				colors[1] *= selectedLineColor;
				colors[2] *= selectedLineColor;
				colors[3] *= selectedLineColor;
			}
			else
			{
				colors[0] *= unselectedLineColor;
				colors[1] *= unselectedLineColor;
				colors[2] *= unselectedLineColor;
				colors[3] *= unselectedLineColor;
			}

			Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, w, 36, colors);
		}
		atPosition.x -= 5f; atPosition.y -= 5f;
	}

	/// <summary>
	/// Draws a row label in white (tinted by the highlight colour) when highlighted and grey
	/// otherwise, at Japanese scale for Language 1. A highlighted row also gets two red boxes 70
	/// high, starting 61 above the anchor, one on each side of it. Their alpha ramps are mirrored
	/// so the glow meets at the label's x and fades toward both outer edges.
	/// </summary>
	public static void DrawSpriteBoxWrapped(Vector3 atPosition, Color selectedLineColor, Color unselectedLineColor, bool withSelectedLine, float width, int sprId)
	{
		if (withSelectedLine)
		{
			Sprite.SetRenderingParametersIndex(5);
			atPosition.y -= 61;

			colors[0].r = 1f;
			colors[0].g = 0f;
			colors[0].b = 0f;
			colors[0].a = 1f;
			colors[1].r = 1f;
			colors[1].g = 0f;
			colors[1].b = 0f;
			colors[1].a = 0f;
			colors[2].r = 1f;
			colors[2].g = 0f;
			colors[2].b = 0f;
			colors[2].a = 1f;
			colors[3].r = 1f;
			colors[3].g = 0f;
			colors[3].b = 0f;
			colors[3].a = 0f;

			if (withSelectedLine == true)
			{
				colors[0] *= selectedLineColor;
				colors[1] *= selectedLineColor;
				colors[2] *= selectedLineColor;
				colors[3] *= selectedLineColor;
			}

			Sprite.Insert2DBox(atPosition.x, atPosition.y, atPosition.z, width, 70, colors);

			colors[0].r = 1f;
			colors[0].g = 0f;
			colors[0].b = 0f;
			colors[0].a = 0f;
			colors[1].r = 1f;
			colors[1].g = 0f;
			colors[1].b = 0f;
			colors[1].a = 1f;
			colors[2].r = 1f;
			colors[2].g = 0f;
			colors[2].b = 0f;
			colors[2].a = 0f;
			colors[3].r = 1f;
			colors[3].g = 0f;
			colors[3].b = 0f;
			colors[3].a = 1f;

			if (withSelectedLine == true)
			{
				colors[0] *= selectedLineColor;
				colors[1] *= selectedLineColor;
				colors[2] *= selectedLineColor;
				colors[3] *= selectedLineColor;
			}

			Sprite.Insert2DBox(atPosition.x - width, atPosition.y, atPosition.z, width, 70, colors);

			atPosition.y += 61;
		}

		Sprite.SetRenderingParametersIndex(0);

		colors[0].r = colors[0].g = colors[0].b = colors[0].a = 1f;

		if (withSelectedLine == false)
		{
			colors[0] *= unselectedLineColor;
		}

		if (GameController.DataOption.Language == 1)
		{
			Sprite.Insert2DSprite(atPosition, scaleJapaneseSprites, colors[0], sprId);
		}
		else
		{
			Sprite.Insert2DSprite(atPosition, colors[0], sprId);
		}
	}

	/// <summary>
	/// Draws and handles the two page buttons, which stay hidden during slides and remapping. Right
	/// (touch, or pad bits 0x10 or 0x200) enters the next slide state, and it is disabled once that
	/// state is the last slide. Left (0x20 or 0x100) on the sound page starts the exit fade and
	/// disables both buttons, and on any other page it enters the previous slide state. Each page
	/// change stops the music, resets the selection and stores the camera's start and target
	/// rotations.
	/// </summary>
	private static void DoPageChangeButtonInput(float tf, uint Joy)
	{
		bool drawButton = true;
		if (currentOptionState == OptionState.SoundControls || currentOptionState == OptionState.ControlsOnline || currentOptionState == OptionState.OnlineGameOptions || currentOptionState == OptionState.GameOptionsMisc || remappingButtons)
		{
			drawButton = false;
		}

		if (drawButton)
		{
			// Button Right
			if (ButtonRightEnable)
			{
				Vector3 pos;
				pos.x = 1190f; pos.y = 710f; pos.z = 1f;

				int extraSpriteOff = 0;
				// In external-controller mode both button sprites are shifted by 2 to other ids.
				if (GameController.DataOption.ControlType == 2) extraSpriteOff = 2;

				if (ManageButton(Sprite, pos, ref ButtonRightAlpha, ref ButtonRightRebound, 8, 52 + extraSpriteOff, tf) || (Joy & 0x0010) != 0 || (Joy & 0x0200) != 0)
				{
					if (!GameController.WantExit)
					{
						// The pad bits that triggered the move are marked in the rebound mask
						// before the state changes.
						GameController.JoyRebond |= 0x0010 | 0x0200;
						int n = (int)currentOptionState;
						n++;
						GameController.PlayExtra2D(0, GameController.GCO.SOUND_flip, 2f, 1f);
						currentOptionState = (OptionState)n;
						if (currentOptionState == OptionState.GameOptionsMisc) ButtonRightEnable = false;

						LerpFromSkyRotation = GameController.TheCamera.transform.rotation;
						LerpToSkyRotation = GameController.TheCamera.transform.rotation;
						Quaternion rotatePosQ = Quaternion.Euler(new Vector3(0f, 30f, 0f));
						LerpToSkyRotation *= rotatePosQ;

						PageMovement = 1.0f;
						PageLerpValue = 0.0f;

						selectedLine = 0;
						currentMappingKey = 0;
						lineFadeColor.r = lineFadeColor.g = lineFadeColor.b = 1f;
						lineFadeColorIncrement = -1f;

						GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
					}
				}
			}

			// Button Left
			if (ButtonLeftEnable)
			{
				Vector3 pos;
				pos.x = 90f; pos.y = 710f; pos.z = 1f;

				int extraSpriteOff = 0;
				if (GameController.DataOption.ControlType == 2) extraSpriteOff = 2;

				if (ManageButton(Sprite, pos, ref ButtonLeftAlpha, ref ButtonLeftRebound, 8, 53 + extraSpriteOff, tf) || (Joy & 0x0020) != 0 || (Joy & 0x0100) != 0)
				{
					if (!GameController.WantExit)
					{
						GameController.JoyRebond |= 0x0020 | 0x0100;
						if (currentOptionState == OptionState.Sound)
						{
							GameController.PlayExtra2D(0, GameController.GCO.SOUND_get_bonus2, 2f, 1f);

							GameController.WantExit = true;
							GameController.SpeedFade = 1f;
							ButtonRightEnable = false;
							ButtonLeftEnable = false;
						}
						else
						{
							selectedLine = 0;
							int n = (int)currentOptionState;
							n--;
							GameController.PlayExtra2D(0, GameController.GCO.SOUND_flip, 2f, 1f);
							currentOptionState = (OptionState)n;

							PageMovement = -1.0f;
							LerpFromSkyRotation = GameController.TheCamera.transform.rotation;
							LerpToSkyRotation = GameController.TheCamera.transform.rotation;
							Quaternion rotatePosQ = Quaternion.Euler(new Vector3(0f, -30f, 0f));
							LerpToSkyRotation *= rotatePosQ;
							PageLerpValue = 0.0f;
						}

						ButtonRightEnable = true;
						lineFadeColor.r = lineFadeColor.g = lineFadeColor.b = 1f;
						lineFadeColorIncrement = -1f;
						currentMappingKey = 0;

						GameController.PlayMusic(GameController.MUSIC.MUSIC_none, false);
					}

				}
			}
		}
	}

	/// <summary>
	/// Replaces opE.bin in the persistent data folder with the version 1 option layout followed by
	/// both high score tables. Exceptions are caught and dropped without any report.
	/// </summary>
	public static void save_operator_options()
	{
		try
		{
			string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "opE.bin";

			if (File.Exists(path))
			{
				File.Delete(path);
			}

			FileStream fileStream = File.Create(path);
			BinaryWriter writer = new BinaryWriter(fileStream);

			WriteVersion0OperatorFile(writer, 1);
			WriteHighScores(writer);

			writer.Flush();
			writer.Close();
			fileStream.Close();
		}
		catch (Exception)
		{
		}
	}
	/// <summary>
	/// Loads opE.bin in the version 1 layout and reads the high scores only if the option block was
	/// read in full. Any exception is swallowed, so values read before it stay applied.
	/// </summary>
	public static void load_operator_options()
	{
		try
		{
			string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "opE.bin";

			if (!File.Exists(path)) return; // Donc on laisse en l'état actuel !
			FileStream fileStream = File.OpenRead(path);
			BinaryReader reader = new BinaryReader(fileStream);

			bool success = false;

			success = ReadVersion0OperatorFile(reader, 1);
			if (success == true)
			{
				ReadHighScores(reader);
			}

			reader.Close();
			fileStream.Close();
		}
		catch (Exception)
		{
		}
	}
	/// <summary>
	/// Reads the older opD.bin in the version 0 layout (without the three trailing fields), loads
	/// the high scores and deletes the file. It returns true after a successful delete; a missing
	/// file or any exception returns false.
	/// </summary>
	public static bool convert_operator_options_0()
	{
		try
		{
			string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "opD.bin";

			if (!File.Exists(path)) return false;

			FileStream fileStream = File.OpenRead(path);
			BinaryReader reader = new BinaryReader(fileStream);

			bool success = false;

			success = ReadVersion0OperatorFile(reader, 0);
			if (success == true)
			{
				ReadHighScores(reader);
			}

			reader.Close();
			fileStream.Close();

			File.Delete(path);
			return true;
		}
		catch (Exception)
		{
		}

		return false;
	}
	/// <summary>
	/// Fills DataOption in exactly the order WriteVersion0OperatorFile writes it, so the two must
	/// change together. Booleans are Int32s equal to 1, floats are stored as doubles, and byte
	/// fields are read as Int32s and truncated. Version 1 appends three fields. It returns false on
	/// the first exception, keeping the values already read.
	/// </summary>
	public static bool ReadVersion0OperatorFile(BinaryReader reader, int version)
	{
		try
		{
			GameController.DataOption.LocalPlay = reader.ReadInt32() == 1;
			GameController.DataOption.Country = (byte)reader.ReadInt32();
			GameController.DataOption.SkipSplashScreen = reader.ReadInt32() == 1;
			GameController.DataOption.DifficultyLevel = (byte)reader.ReadInt32();
			GameController.DataOption.MusicVolume = (float)reader.ReadDouble();
			GameController.DataOption.SfxVolume = (float)reader.ReadDouble();
			GameController.DataOption.ReverseYAxis = reader.ReadInt32() == 1;
			GameController.DataOption.ControlType = (byte)reader.ReadInt32();
			GameController.DataOption.Calibration.x = (float)reader.ReadDouble();
			GameController.DataOption.Calibration.y = (float)reader.ReadDouble();
			GameController.DataOption.Calibration.z = (float)reader.ReadDouble();
			GameController.DataOption.Calibration.w = (float)reader.ReadDouble();
			GameController.DataOption.TiltSensivity = (float)reader.ReadDouble();
			GameController.DataOption.Language = (byte)reader.ReadInt32();
			GameController.DataOption.ScreenResolution = (byte)reader.ReadInt32();

			GameController.DataOption.Heros_Score = reader.ReadInt32();
			GameController.DataOption.Heros_Ranking = reader.ReadInt32();
			GameController.DataOption.Heros_Gold = reader.ReadInt32();
			GameController.DataOption.Heros_Shield = reader.ReadInt32();
			GameController.DataOption.Heros_Shield_nb = reader.ReadInt32();
			GameController.DataOption.Heros_Energy = reader.ReadInt32();
			GameController.DataOption.Heros_Energy_nb = reader.ReadInt32();
			GameController.DataOption.Heros_Lock = reader.ReadInt32();
			GameController.DataOption.Heros_Lock_nb = reader.ReadInt32();
			GameController.DataOption.Heros_stat_nmi_total = reader.ReadInt32();
			GameController.DataOption.Heros_stat_nmi_destroyed = reader.ReadInt32();
			GameController.DataOption.Heros_stat_bonus_total = reader.ReadInt32();
			GameController.DataOption.Heros_stat_bonus_collected = reader.ReadInt32();
			GameController.DataOption.Heros_stat_shoot_total = reader.ReadInt32();
			GameController.DataOption.Heros_stat_shoot_hit = reader.ReadInt32();
			GameController.DataOption.Heros_stat_dodge_total = reader.ReadInt32();
			GameController.DataOption.Heros_stat_dodge_ok = reader.ReadInt32();
			GameController.DataOption.Heros_Skin_Defense = reader.ReadInt32();
			GameController.DataOption.Heros_Skin_Speed = reader.ReadInt32();
			GameController.DataOption.Heros_Skin_Weapon = reader.ReadInt32();
			// The array counts (32 flags, 3 weapons, 32 triples, 8 remap keys) are fixed in the
			// file layout and must match the writer.
			for (int i = 0; i < 32; i++)
			{
				GameController.DataOption.NmiPresentation[i] = reader.ReadInt32() == 1;
			}
			for (int i = 0; i < 3; i++)
			{
				GameController.DataOption.Heros_Super_Weapon[i] = reader.ReadInt32();
			}
			GameController.DataOption.J_Level = reader.ReadInt32();

			GameController.DataOption.SaveDifficultyLevel = (byte)reader.ReadInt32();

			GameController.DataOption.AutoSaveChanged = reader.ReadInt32() == 1;
			GameController.DataOption.AutoSaveIndex = reader.ReadInt32();
			GameController.DataOption.AutoSaveProgression = reader.ReadInt32();

			GameController.DataOption.AutoSavePosSky.x = (float)reader.ReadDouble();
			GameController.DataOption.AutoSavePosSky.y = (float)reader.ReadDouble();
			GameController.DataOption.AutoSavePosSky.z = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveAttackGround = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveAttackFly = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveAttackLaserFly = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightIntensityTarget = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveMainLightRotationTarget.x = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightRotationTarget.y = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightRotationTarget.z = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightRotationTarget.w = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveMainLightColorTarget.r = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightColorTarget.g = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightColorTarget.b = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveMainLightColorTarget.a = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveMaximum_Nb_Enemy_Ground = reader.ReadInt32();
			GameController.DataOption.AutoSaveMaximum_Nb_Enemy = reader.ReadInt32();
			GameController.DataOption.AutoSavegroundMAXtoCome = reader.ReadInt32();
			GameController.DataOption.AutoSaveSnowAjout = (float)reader.ReadDouble();

			GameController.DataOption.AutoSaveVentFlag = reader.ReadInt32() == 1;
			GameController.DataOption.AutoSaveThunderFlag = reader.ReadInt32() == 1;

			GameController.DataOption.AutoSaveambientLight.r = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveambientLight.g = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveambientLight.b = (float)reader.ReadDouble();
			GameController.DataOption.AutoSaveambientLight.a = (float)reader.ReadDouble();

			for (int i = 0; i < 32; i++)
			{
				GameController.DataOption.AutoSave_table_enemy[i] = (short)reader.ReadInt32();
				GameController.DataOption.AutoSave_table_pattern[i] = reader.ReadInt32();
				GameController.DataOption.AutoSave_table_enemy_ground[i] = (short)reader.ReadInt32();
			}

			GameController.DataOption.AutoSaveindexBag = reader.ReadInt32();
			GameController.DataOption.AutoSavebagNB = reader.ReadInt32();

			GameController.DataOption.AutoSaveindexBagGround = reader.ReadInt32();
			GameController.DataOption.AutoSavebagNBGround = reader.ReadInt32();

			GameController.DataOption.AutoSaveSkyMaxToCome = reader.ReadInt32();
			GameController.DataOption.AutoSaveHerosTimeLeft = reader.ReadInt32();

			GameController.DataOption.ColdStart_Heros_Skin_Defense = reader.ReadInt32();
			GameController.DataOption.ColdStart_Heros_Skin_Speed = reader.ReadInt32();
			GameController.DataOption.ColdStart_Heros_Skin_Weapon = reader.ReadInt32();
			GameController.DataOption.ColdStart_Heros_Shield_nb = reader.ReadInt32();
			GameController.DataOption.ColdStart_Heros_Energy_nb = reader.ReadInt32();
			GameController.DataOption.ColdStart_Heros_Lock_nb = reader.ReadInt32();

			for (int i = 0; i < 8; i++)
			{
				GameController.DataOption.UsbControllerRemap[i] = reader.ReadInt32();
			}

			// These three fields exist only in the version 1 layout, so a version 0 file ends
			// right before them.
			if (version == 1)
			{
				GameController.DataOption.TotalSecondPlayed = (float)reader.ReadDouble();
				GameController.DataOption.HasRated = reader.ReadInt32() == 1;
				GameController.DataOption.NextTargetPlayed = (float)reader.ReadDouble();
			}
		}
		catch (Exception)
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// Writes DataOption in the field order that ReadVersion0OperatorFile reads. Booleans are
	/// written as 1 or 0, bytes widened to Int32 and floats widened to double. Version 1 adds the
	/// three trailing fields, and any exception stops the write silently.
	/// </summary>
	public static void WriteVersion0OperatorFile(BinaryWriter writer, int version)
	{
		try
		{
			writer.Write(GameController.DataOption.LocalPlay ? 1 : 0);
			writer.Write((int)GameController.DataOption.Country);
			writer.Write(GameController.DataOption.SkipSplashScreen ? 1 : 0);
			writer.Write((int)GameController.DataOption.DifficultyLevel);
			writer.Write((double)GameController.DataOption.MusicVolume);
			writer.Write((double)GameController.DataOption.SfxVolume);
			writer.Write(GameController.DataOption.ReverseYAxis ? 1 : 0);
			writer.Write((int)GameController.DataOption.ControlType);
			writer.Write((double)GameController.DataOption.Calibration.x);
			writer.Write((double)GameController.DataOption.Calibration.y);
			writer.Write((double)GameController.DataOption.Calibration.z);
			writer.Write((double)GameController.DataOption.Calibration.w);
			writer.Write((double)GameController.DataOption.TiltSensivity);
			writer.Write((int)GameController.DataOption.Language);
			writer.Write((int)GameController.DataOption.ScreenResolution);

			writer.Write(GameController.DataOption.Heros_Score);
			writer.Write(GameController.DataOption.Heros_Ranking);
			writer.Write(GameController.DataOption.Heros_Gold);
			writer.Write(GameController.DataOption.Heros_Shield);
			writer.Write(GameController.DataOption.Heros_Shield_nb);
			writer.Write(GameController.DataOption.Heros_Energy);
			writer.Write(GameController.DataOption.Heros_Energy_nb);
			writer.Write(GameController.DataOption.Heros_Lock);
			writer.Write(GameController.DataOption.Heros_Lock_nb);
			writer.Write(GameController.DataOption.Heros_stat_nmi_total);
			writer.Write(GameController.DataOption.Heros_stat_nmi_destroyed);
			writer.Write(GameController.DataOption.Heros_stat_bonus_total);
			writer.Write(GameController.DataOption.Heros_stat_bonus_collected);
			writer.Write(GameController.DataOption.Heros_stat_shoot_total);
			writer.Write(GameController.DataOption.Heros_stat_shoot_hit);
			writer.Write(GameController.DataOption.Heros_stat_dodge_total);
			writer.Write(GameController.DataOption.Heros_stat_dodge_ok);
			writer.Write(GameController.DataOption.Heros_Skin_Defense);
			writer.Write(GameController.DataOption.Heros_Skin_Speed);
			writer.Write(GameController.DataOption.Heros_Skin_Weapon);
			for (int i = 0; i < 32; i++)
			{
				writer.Write(GameController.DataOption.NmiPresentation[i] ? 1 : 0);
			}
			for (int i = 0; i < 3; i++)
			{
				writer.Write(GameController.DataOption.Heros_Super_Weapon[i]);
			}
			writer.Write(GameController.DataOption.J_Level);

			writer.Write((int)GameController.DataOption.SaveDifficultyLevel);

			writer.Write(GameController.DataOption.AutoSaveChanged ? 1 : 0);
			writer.Write(GameController.DataOption.AutoSaveIndex);
			writer.Write(GameController.DataOption.AutoSaveProgression);

			writer.Write((double)GameController.DataOption.AutoSavePosSky.x);
			writer.Write((double)GameController.DataOption.AutoSavePosSky.y);
			writer.Write((double)GameController.DataOption.AutoSavePosSky.z);

			writer.Write((double)GameController.DataOption.AutoSaveAttackGround);
			writer.Write((double)GameController.DataOption.AutoSaveAttackFly);
			writer.Write((double)GameController.DataOption.AutoSaveAttackLaserFly);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightIntensityTarget);

			writer.Write((double)GameController.DataOption.AutoSaveMainLightRotationTarget.x);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightRotationTarget.y);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightRotationTarget.z);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightRotationTarget.w);

			writer.Write((double)GameController.DataOption.AutoSaveMainLightColorTarget.r);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightColorTarget.g);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightColorTarget.b);
			writer.Write((double)GameController.DataOption.AutoSaveMainLightColorTarget.a);

			writer.Write((double)GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ);

			writer.Write(GameController.DataOption.AutoSaveMaximum_Nb_Enemy_Ground);
			writer.Write(GameController.DataOption.AutoSaveMaximum_Nb_Enemy);
			writer.Write(GameController.DataOption.AutoSavegroundMAXtoCome);
			writer.Write((double)GameController.DataOption.AutoSaveSnowAjout);

			writer.Write(GameController.DataOption.AutoSaveVentFlag ? 1 : 0);
			writer.Write(GameController.DataOption.AutoSaveThunderFlag ? 1 : 0);

			writer.Write((double)GameController.DataOption.AutoSaveambientLight.r);
			writer.Write((double)GameController.DataOption.AutoSaveambientLight.g);
			writer.Write((double)GameController.DataOption.AutoSaveambientLight.b);
			writer.Write((double)GameController.DataOption.AutoSaveambientLight.a);

			for (int i = 0; i < 32; i++)
			{
				writer.Write((int)GameController.DataOption.AutoSave_table_enemy[i]);
				writer.Write(GameController.DataOption.AutoSave_table_pattern[i]);
				writer.Write((int)GameController.DataOption.AutoSave_table_enemy_ground[i]);
			}

			writer.Write(GameController.DataOption.AutoSaveindexBag);
			writer.Write(GameController.DataOption.AutoSavebagNB);

			writer.Write(GameController.DataOption.AutoSaveindexBagGround);
			writer.Write(GameController.DataOption.AutoSavebagNBGround);

			writer.Write(GameController.DataOption.AutoSaveSkyMaxToCome);
			writer.Write(GameController.DataOption.AutoSaveHerosTimeLeft);

			writer.Write(GameController.DataOption.ColdStart_Heros_Skin_Defense);
			writer.Write(GameController.DataOption.ColdStart_Heros_Skin_Speed);
			writer.Write(GameController.DataOption.ColdStart_Heros_Skin_Weapon);
			writer.Write(GameController.DataOption.ColdStart_Heros_Shield_nb);
			writer.Write(GameController.DataOption.ColdStart_Heros_Energy_nb);
			writer.Write(GameController.DataOption.ColdStart_Heros_Lock_nb);

			for (int i = 0; i < 8; i++)
			{
				writer.Write(GameController.DataOption.UsbControllerRemap[i]);
			}

			if (version == 1)
			{
				writer.Write((double)GameController.DataOption.TotalSecondPlayed);
				writer.Write(GameController.DataOption.HasRated ? 1 : 0);
				writer.Write((double)GameController.DataOption.NextTargetPlayed);
			}


		}
		catch (Exception)
		{

		}
	}

	/// <summary>
	/// Reads the local table first and then the global one, taking the counts from the current
	/// array lengths. The file therefore has to have been written with the same table sizes.
	/// </summary>
	public static void ReadHighScores(BinaryReader reader)
	{
		try
		{
			for (int i = 0; i < GameController.DataHighscoreLocal.Length; ++i)
			{
				ReadHighScore(ref GameController.DataHighscoreLocal[i], reader);
			}
			for (int i = 0; i < GameController.DataHighscore.Length; ++i)
			{
				ReadHighScore(ref GameController.DataHighscore[i], reader);
			}
		}
		catch (Exception)
		{

		}
	}
	/// <summary>
	/// Reads one record of 30 bytes: a UInt32 score, 6 name bytes and five Int32s, one of them a
	/// flag stored as 1 or 0. An exception leaves the fields read so far in place.
	/// </summary>
	public static void ReadHighScore(ref GameController.HighScore_s score, BinaryReader reader)
	{
		try
		{
			score.Score = reader.ReadUInt32();
			score.Name = reader.ReadBytes(6);
			score.Country = (byte)reader.ReadInt32();
			score.Level = (byte)reader.ReadInt32();
			score.Nvidia = reader.ReadInt32() == 1;
			score.EvolutionRobot = (byte)reader.ReadInt32();
			score.Ranking = (byte)reader.ReadInt32();
		}
		catch (Exception)
		{

		}
	}

	public static void WriteHighScores(BinaryWriter writer)
	{
		try
		{
			foreach (var score in GameController.DataHighscoreLocal)
			{
				WriteHighScore(score, writer);
			}
			foreach (var score in GameController.DataHighscore)
			{
				WriteHighScore(score, writer);
			}
		}
		catch (Exception)
		{

		}
	}
	/// <summary>
	/// Writes one record in the same 30-byte layout ReadHighScore reads. Writing the name takes 6
	/// bytes from the array, and any exception from that is caught here.
	/// </summary>
	public static void WriteHighScore(GameController.HighScore_s score, BinaryWriter writer)
	{
		try
		{
			writer.Write(score.Score);
			writer.Write(score.Name, 0, 6);
			writer.Write((int)score.Country);
			writer.Write((int)score.Level);
			writer.Write(score.Nvidia ? 1 : 0);
			writer.Write((int)score.EvolutionRobot);
			writer.Write((int)score.Ranking);
		}
		catch (Exception)
		{

		}
	}

	/// <summary>
	/// Tears down what init_option built. It destroys the sky sphere and both owned renderers,
	/// drops SpriteUI before the overlay is released with PreInstallSpriteOverlay(-1), and stops
	/// music and effects. It then saves the options and starts Resources.UnloadUnusedAssets,
	/// storing the async operation in GameController.FreeAsync.
	/// </summary>
	public static void free_option()
    {
		PauseScript.BackHasBeenPressed = false;
        GameController.TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

		UnityEngine.Object.DestroyImmediate(SkySphere);
		SkySphere = null;

		GameController.StopMusicNow();

		UnityEngine.Object.DestroyImmediate(Sprite);
		Sprite = null;
	    
	    UnityEngine.Object.DestroyImmediate(SpritePlanet);
	    SpritePlanet = null;

		// SpriteOverlay needs to be removed last
		SpriteUI = null;

		statePositions = null;
		buttonCurrentPositions = null;

		GameController.LensFlareLight.light.enabled = false;
		GameController.LensFlareLight.active = false;

		GameController.GCO.PreInstallSpriteOverlay(-1);

		GameController.StopAllSFX();

		tex4 = null;
		tex3 = null;
		tex2 = null;
		tex1 = null;
		tex0 = null;

		save_operator_options();

		GameController.FreeAsync = Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Returns the position of the first CountryName entry whose sprIdx equals sprId, or -1 when
	/// none matches.
	/// </summary>
	public static int GetNameListIdxForSpriteId(int sprId)
	{
		int ret = -1;
		for(int i = 0; i < CountryName.Length && ret == -1; ++i)
		{
			if(CountryName[i].sprIdx == sprId)
			{
				ret = i;
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the sprIdx of the entry after sprId, wrapping from the last entry back to the first.
	/// For example 12 gives 63 and 61 gives 0. An unmatched sprId leaves foundAt at -1 and yields
	/// the first entry.
	/// </summary>
	public static int GetNextCountryForSpriteId(int sprId)
	{
		int foundAt = -1;
		for(int i = 0; i < CountryName.Length && foundAt == -1; ++i)
		{
			if(CountryName[i].sprIdx == sprId)
			{
				foundAt = i;
			}
		}
		if(foundAt == CountryName.Length - 1)
		{
			return CountryName[0].sprIdx;
		}
		return CountryName[foundAt + 1].sprIdx;
	}

	/// <summary>
	/// Returns the sprIdx of the entry before sprId, wrapping from the first entry to the last, so
	/// 0 gives 61 and 63 gives 12.
	/// </summary>
	public static int GetPrevCountryForSpriteId(int sprId)
	{
		int foundAt = -1;
		for(int i = 0; i < CountryName.Length && foundAt == -1; ++i)
		{
			if(CountryName[i].sprIdx == sprId)
			{
				foundAt = i;
			}
		}
		if(foundAt == 0)
		{
			return CountryName[CountryName.Length - 1].sprIdx;
		}
		return CountryName[foundAt - 1].sprIdx;
	}
}
#endregion
