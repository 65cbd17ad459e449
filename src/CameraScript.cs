/*
 * Moves a Unity camera each frame in one of four modes held in CameraMode. Mode 0 leaves it in
 * place, 1 follows the Reference transform with damping, a dead-zone window and shake, 2 pins it
 * at a yawed offset from the reference, and 3 holds a world position while turning toward the
 * reference. SetCameraJumper queues up to eight fly-to shots; Update plays the head shot, shifts
 * the queue, then flies back to the saved pose. After moving, Update copies the pose to the
 * post-effect camera, and OnPostRender alternates two render textures created by InitRenderTexture
 * while NeedRenderTexture counts down.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	/// <summary>
	/// Look-at point relative to Reference, in Reference's local space except in shoot-them-up
	/// follow, where it is a world-axis offset.
	/// </summary>
	public Vector3 OffsetLookAt = new Vector3(0, 0, 0);
	/// <summary>
	/// Camera offset from Reference in modes 1 and 2; mode 3 and WatcherMove treat it as an
	/// absolute world position.
	/// </summary>
	public Vector3 OffsetPosition = new Vector3(0, 0, -300);
	
	/// <summary>
	/// Yaw in degrees applied to OffsetPosition around the reference's up axis in mode 2.
	/// </summary>
	public float RotationCinema;
	public float LookAtDamping = 2.0f;
    public float PositionDamping = 3.0f;
    /// <summary>
    /// Target field of view; Update eases CurrentFieldOFView toward it.
    /// </summary>
    public float FieldOfView = 36.0f;

    public Transform Reference;
    /// <summary>
    /// Smoothed copy of Reference.rotation, used only to build the up vector in mode 1.
    /// </summary>
    private Quaternion ReferenceRotation;
	
    /// <summary>
    /// When true, the next mode 1 or 3 update snaps position and rotation instead of lerping; the
    /// consuming update clears it (in mode 1 only when no jump is in progress).
    /// </summary>
    public bool ModeDirect = false;
    /// <summary>
    /// Dead-zone size, in camera-space units, for the mode 1 follow window; SizeWindowY is its
    /// vertical counterpart.
    /// </summary>
    public float SizeWindowX=80.0f;
    public float SizeWindowY=20.0f;
	/// <summary>
	/// One-frame switch that skips the follow window; mode 1 resets it every frame.
	/// </summary>
	public bool ModeNoWindow=false;
    public int CameraMode=0;
	public Vector3 ExtraRotation;
	
	/// <summary>
	/// Shake offset added this frame, zero when no shake is active.
	/// </summary>
	public Vector3 ActualChoc;
    /// <summary>
    /// Shake amplitude in world units, reduced by ChocDecay per second of game time; ChocHautBas
    /// limits the shake to the vertical axis.
    /// </summary>
    private float ChocForce = 0.0f;
    private float ChocDecay = 0.0f;
    private bool ChocHautBas;
	
	/// <summary>
	/// Camera displacement this frame, set in modes 1 (outside jumps), 2 and 3 (always zero there).
	/// </summary>
	public Vector3 CameraMovement;
	
	/// <summary>
	/// Detaches both cameras from any target texture, then allocates two screen-sized
	/// point-filtered textures, each wrapped in a CopyOnly_shader material for full-screen blits.
	/// It also clears the jump queue, shake and movement and resets the field of view to 36.
	/// </summary>
	public void InitRenderTexture()
	{
	GameController.TheCamera.camera.targetTexture = null;
	GameController.TheCameraPostEffect.camera.targetTexture = null;
	NeedRenderTexture = 0;
	RenderTextureMode = false;
	RenderTextureCpt = 0;
for (var i=0;i<2;i++) {
		MyRenderTexture[i] = new RenderTexture(Screen.width,Screen.height,16,RenderTextureFormat.Default);
		MyRenderTexture[i].filterMode = FilterMode.Point;	
		MyRenderTextureMaterial[i] = new Material(GameController.GCO.CopyOnly_shader);
		MyRenderTextureMaterial[i].mainTexture = MyRenderTexture[i];
	}
	JumpInProgress = false;
	JumpSlider = 0.0f;
	JumpBackupIndex = 0;
	GameController.PresentationSpriteText=-1;
	FieldOfView = CurrentFieldOFView = 36.0f;
	ExtraRotation = Vector3.zero;
	ActualChoc = Vector3.zero;
	ChocForce = 0.0f;
    ChocDecay = 0.0f;
    ChocHautBas=false;
	CameraMovement = Vector3.zero;
	}

	/// <summary>
	/// Counterpart of InitRenderTexture: detaches, destroys and nulls both textures and materials,
	/// and cancels jumps, but leaves shake state untouched.
	/// </summary>
	public void FreeRenderTexture()
	{
		GameController.TheCamera.camera.targetTexture = null;
		GameController.TheCameraPostEffect.camera.targetTexture = null;
		NeedRenderTexture = 0;
		RenderTextureMode = false;
		RenderTextureCpt = 0;
for (var i=0;i<2;i++) {
		DestroyImmediate(MyRenderTexture[i]);
		DestroyImmediate(MyRenderTextureMaterial[i]);
		MyRenderTexture[i] = null;
		MyRenderTextureMaterial[i] = null;
}
		JumpInProgress = false;
		JumpSlider = 0.0f;
		JumpBackupIndex = 0;
		GameController.PresentationSpriteText=-1;
		FieldOfView = CurrentFieldOFView = 36.0f;
	}
	
	/// <summary>
	/// Parallel arrays form an eight-slot jump queue; slot 0 is the shot being shown and
	/// JumpBackupIndex counts filled slots.
	/// </summary>
	private Vector3 [] JumpPosition = new Vector3[8];
	private Vector3 [] JumpTarget = new Vector3[8];
	private Vector3 [] JumpPositionRelative = new Vector3[8];
	private Vector3 [] JumpTargetRelative = new Vector3[8];
	private int[] JumpPresentationUserData = new int[8];
	private int[] JumpPresentationID = new int[8];
	private Transform[] JumpTransform = new Transform[8];
	private float[] JumpFOV = new float[8];
	public RenderTexture[] MyRenderTexture = new RenderTexture[2];
	private Material[] MyRenderTextureMaterial = new Material[2];
	/// <summary>
	/// Pose and field of view from before the first queued shot, restored when the queue empties;
	/// in mode 1 JumpBackupPos keeps tracking the live follow destination during a jump.
	/// </summary>
	private Vector3 JumpBackupPos;
	private Quaternion JumpBackupRot;
	private int JumpBackupIndex=0;
	public bool JumpInProgress=false;
	private float JumpBackupFOV;
	/// <summary>
	/// Shot progress: during playback it grows 0.5 per real second and a shot ends at 1.1 (2.2
	/// seconds); during the return it grows 1 per second.
	/// </summary>
	public float JumpSlider = 0.0f;
	
	/// <summary>
	/// Frames still to render through the textures; OnPostRender decrements it once per frame.
	/// </summary>
	public int NeedRenderTexture = 0;
	public bool RenderTextureMode = false;
	/// <summary>
	/// Frames since texture mode began; its low bit selects which of the two textures is in use.
	/// </summary>
	public int RenderTextureCpt = 0;
	
	private float CurrentFieldOFView;

	void Start ()
	{
		ChocForce = 0.0f;
		ChocDecay = 0.0f;
		ActualChoc = Vector3.zero;
	    CameraMovement = Vector3.zero;
		ExtraRotation = Vector3.zero;
		// Starts the easing from the camera's own field of view so nothing animates on the first
		// frame.
		FieldOfView = CurrentFieldOFView = camera.fieldOfView;
	}

	public void SetCameraChoc (float force, float decay)
	{
	    ChocForce = force;
	    ChocDecay = decay;
	    ChocHautBas=false;
	}

	public void SetCameraChocHautBas (float force, float decay)
	{
	    ChocForce = force;
	    ChocDecay = decay;
	    ChocHautBas=true;
	}

	public void SetCameraChoc3D(Vector3 pos, float force, float decay) 
	{
		// Shake falls off linearly to zero at 5000 units: at 1000 units dist becomes 1 - 0.2 = 0.8
		// and force is scaled by 0.8. Beyond 5000 any running shake is left as it is.
		float dist=Vector3.Distance(pos,transform.position);
		dist/=5000.0f;
		dist = 1.0f - dist;
		if (dist>1.0f) dist=1.0f;
		if (dist<0.0f) dist=0.0f;
		if (dist>0.0f) SetCameraChoc(force*dist,decay);
    }

	/// <summary>
	/// t must not be null, since its rotation is read at once; copying the rotation stops the
	/// smoothed up vector from swinging in from a stale value.
	/// </summary>
	public void SetCameraReference (Transform t)
	{
	    Reference = t;
		ReferenceRotation = Reference.rotation;
	}
	
	/// <summary>
	/// Moves both offsets a fraction t toward the targets; t = 1 snaps, and repeated calls approach
	/// the targets geometrically.
	/// </summary>
	public void ChangeOffsetPos(Vector3 pos,Vector3 lookat,float t)
	{
		OffsetLookAt = Vector3.Lerp(OffsetLookAt,lookat,t);
	    OffsetPosition = Vector3.Lerp(OffsetPosition,pos,t);
	}
	
	/// <summary>
	/// Enters follow mode without setting ModeDirect, so the camera glides from wherever it is; any
	/// queued shots are dropped.
	/// </summary>
	public void SetCameraFollow(Vector3 pos,Vector3 lookat, float lookatdamp,float posdamp,float fov)
	{
		OffsetLookAt=lookat;
	    OffsetPosition=pos;
	    LookAtDamping=lookatdamp;
	    PositionDamping=posdamp;
		FieldOfView = fov;
	
		CameraMode=1;
		JumpBackupIndex=0;
		JumpInProgress=false;
		GameController.PresentationSpriteText=-1;	
	}
	
	public void WatcherMove(Vector3 to,float tf)
	{
		OffsetPosition = Vector3.Lerp(OffsetPosition, to, tf);
	}
	
	/// <summary>
	/// True when no presentation sprite is showing or the showing one matches sprite.
	/// </summary>
	public bool IsCurrentCameraJumperSpecial(int sprite)
	{
		if (GameController.PresentationSpriteText<0) return true;
		if (GameController.PresentationSpriteText==sprite) return true;
		return false;
	}
	
	/// <summary>
	/// User data of the shot on screen, or -1 when the queue is empty.
	/// </summary>
	public int GetCameraJumperUserData()
	{
		if (JumpBackupIndex==0) return -1;
		return JumpPresentationUserData[0];
	}

	public void SetCameraJumperUserData(int n)
	{
		if (JumpBackupIndex==0) return;
		JumpPresentationUserData[0]=n;
	}
	/// <summary>
	/// Rejects the shot when the queue is full, the hero has no energy, slow motion is on, or the
	/// camera is not in follow mode. With t, pos and target are offsets rotated by the hero's
	/// orientation and added to t.position, and the position is capped 200 units above the hero.
	/// </summary>
	public bool SetCameraJumper(Vector3 pos,Vector3 target,int presentationID,Transform t = null,int user = 0,float fov = 36.0f)
	{
		if (JumpBackupIndex==8) return false;
		if ((GameController.Heros_Energy==0) || (GameController.SlowMotion) || (GameController.HalfSlowMotion)) return false;
		if (CameraMode!=1) return false;
		
		JumpPresentationID[JumpBackupIndex]=presentationID;
		JumpTransform[JumpBackupIndex] = t;
		JumpPositionRelative[JumpBackupIndex] = pos;
		JumpTargetRelative[JumpBackupIndex] = target;
		JumpPresentationUserData[JumpBackupIndex] = user;
		JumpFOV[JumpBackupIndex] = fov;
		if (t!=null)
		{
			JumpPosition[JumpBackupIndex] = t.position+GameController.TheHeros.transform.TransformDirection(pos);
			if (JumpPosition[JumpBackupIndex].y>GameController.TheHeros.transform.position.y+200.0f) JumpPosition[JumpBackupIndex].y = GameController.TheHeros.transform.position.y+200.0f;
			JumpTarget[JumpBackupIndex] = t.position+GameController.TheHeros.transform.TransformDirection(target);
		}
		else
		{
			JumpPosition[JumpBackupIndex] = pos;
			JumpTarget[JumpBackupIndex] = target;
		}
		JumpBackupIndex++;
		// Marks the presentation as shown; negative ids mark nothing.
		if (presentationID>=0) GameController.NmiPresentation[presentationID]=true;
		// Only the first entry saves the pose, and only when not already flying back; a shot
		// queued mid-return keeps the older saved pose.
		if (JumpBackupIndex==1)
		{
			if (JumpInProgress==false) {
				JumpBackupPos = transform.position;
				JumpBackupRot = transform.rotation;
				JumpInProgress=true;
				JumpBackupFOV = FieldOfView;
		GameController.PlayExtra2D(GameController.GCO.SOUND_passing,1.0f,2.0f);
			}
		JumpSlider=0.0f;
		}
		return true;
	}
	
	public void SetCameraCinema(Vector3 pos,Vector3 lookat,float rotation_y,float lookatdamp, float posdamp,float fov)
	{
		// Coming from another mode sets ModeDirect; mode 2 places the camera rigidly and clears it
		// on its first frame.
		if (CameraMode!=2) ModeDirect=true;
		OffsetLookAt = lookat;
	    OffsetPosition = pos;
		FieldOfView = fov;
		RotationCinema = rotation_y;
	    LookAtDamping=lookatdamp;
	    PositionDamping=posdamp;
	    CameraMode=2;
		JumpBackupIndex=0;
		JumpInProgress=false;
GameController.PresentationSpriteText=-1;		
	}

	/// <summary>
	/// Mode 0 stops Update from steering the camera, though jumps can still move it; the field of
	/// view is applied to both cameras at once instead of eased.
	/// </summary>
	public void SetCameraFree(float fov)
	{
	    CameraMode=0;
		JumpBackupIndex=0;
		JumpInProgress=false;
GameController.PresentationSpriteText=-1;	
		CurrentFieldOFView = FieldOfView = fov;
		camera.fieldOfView = CurrentFieldOFView;
		GameController.TheCameraPostEffect.camera.fieldOfView = CurrentFieldOFView;
	}
	
	/// <summary>
	/// In modes 1 to 3 Update overrides this pose on the next frame.
	/// </summary>
	public void SetCameraPosRot(Vector3 pos,Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;
	}

	/// <summary>
	/// Mode 3 uses pos as a fixed world position; ModeDirect makes the first frame snap the
	/// rotation.
	/// </summary>
	public void SetCameraPassingBy(Vector3 pos,Vector3 lookat,float lookatdamp, float posdamp,float fov)
	{
	    OffsetPosition = pos;
	    OffsetLookAt = lookat;
		LookAtDamping=lookatdamp;
	    PositionDamping=posdamp;
		ModeDirect=true;
		CameraMode=3;
		JumpBackupIndex=0;
		JumpInProgress=false;
GameController.PresentationSpriteText=-1;		
		FieldOfView = fov;
	}
	
	// Update is called once per frame
    void Update ()
    {
		// Falling back to mode 0 keeps the mode cases below from reading a missing Reference.
		if (Reference==null) CameraMode=0;
		// While paused nothing moves, including the post-effect camera sync.
		if (PauseScript.PauseStatus>0) return;

        float DeltaTime = GameController.DeltaTimeFloat;
		float DeltaTimeReal = GameController.DeltaTimeFloatReal;
		

		// Eases the field of view at 2 × DeltaTime per frame and stops once within 0.1 of the
		// target.
		if (Mathf.Abs(CurrentFieldOFView-FieldOfView)>=0.1f)
		{
			if (Mathf.Abs(CurrentFieldOFView-FieldOfView)<=0.1f) CurrentFieldOFView=FieldOfView;
			CurrentFieldOFView = Mathf.Lerp(CurrentFieldOFView,FieldOfView,DeltaTime*2.0f);
			camera.fieldOfView = CurrentFieldOFView;
			GameController.TheCameraPostEffect.camera.fieldOfView = CurrentFieldOFView;
		}

		if (JumpBackupIndex>0)
		{
			// Shots run on the real-time delta, so they keep normal speed whatever the game-time
			// delta does.
			JumpSlider+=DeltaTimeReal*0.5f;
			float Slider1 = JumpSlider;
			if (Slider1>1.0f) Slider1 = 1.0f;
			
			Vector3 Position = transform.position;
			Quaternion rot = transform.rotation;
			Transform t = JumpTransform[0];
			FieldOfView = JumpFOV[0];
			if (t!=null)
			{
				// With a tracked transform the look target follows it every frame, but the
				// position was fixed when the shot was queued.
				JumpTarget[0]  = t.position+GameController.TheHeros.transform.TransformDirection(JumpTargetRelative[0]);
			}
			Position = Vector3.Lerp(Position,JumpPosition[0],DeltaTimeReal*6.0f);
			GameController.PresentationSpriteText = JumpPresentationID[0];
			// The presentation slider reaches 1 when JumpSlider is 0.25, half a second into the
			// shot.
			GameController.PresentationSlider = Slider1*4.0f;
			if (GameController.PresentationSlider>1.0f)GameController.PresentationSlider=1.0f;
			{
				if (GameController.TheTerrainScript!=null)
				{
					float h = GameController.TheTerrainScript.GetBaseY(ref Position);
					// Keeps the camera at least 10 units above the terrain under it.
					if (Position.y<h+10.0f) Position.y=h+10.0f;
				}
			}
			transform.position = Position;
			transform.rotation = Quaternion.Lerp(rot,Quaternion.LookRotation(JumpTarget[0]-Position),DeltaTimeReal*6.0f);
			// Shifts the queue down one slot; slot 7 keeps stale data, but JumpBackupIndex limits
			// which slots are read.
			if (JumpSlider>=1.1f)
			{
				var i=0;
				while (i<7)
				{
					JumpPosition[i] = JumpPosition[i+1];
					JumpTarget[i] = JumpTarget[i+1];
					JumpPresentationID[i]=JumpPresentationID[i+1];
					JumpPositionRelative[i] = JumpPositionRelative[i+1];
					JumpTargetRelative[i] = JumpTargetRelative[i+1];
					JumpTransform[i] = JumpTransform[i+1];
					JumpPresentationUserData[i] = JumpPresentationUserData[i+1];
					JumpFOV[i]=JumpFOV[i+1];
					i++;
				}
			JumpSlider=0.0f;
			if (JumpBackupIndex>0) JumpBackupIndex--;
			if (JumpBackupIndex>0) GameController.PlayExtra2D(GameController.GCO.SOUND_passing,1.0f,2.0f);
			}
		}
		else
		if (JumpInProgress==true)		
		{
			// The return lasts at most one real second and ends early once within 20 units of the
			// saved position.
			JumpSlider+=DeltaTimeReal;
			GameController.PresentationSpriteText=-1;
			if (JumpSlider>=1.0f) JumpInProgress=false;
			Vector3 Position = transform.position;
			Quaternion rot = transform.rotation;
			Position = Vector3.Lerp(Position,JumpBackupPos,DeltaTimeReal*6.0f);
			if (GameController.TheTerrainScript!=null)
				{
					float h = GameController.TheTerrainScript.GetBaseY(ref Position);
					if (Position.y<h+10.0f) Position.y=h+10.0f;
				}

			transform.position = Position;
			transform.rotation = Quaternion.Lerp(rot,JumpBackupRot,DeltaTimeReal*6.0f);
			FieldOfView = JumpBackupFOV;
			if (Vector3.Distance(Position,JumpBackupPos)<20.0f) JumpInProgress=false;
		}
	
        switch (CameraMode)
		{
            default: break;
		    case 1: {
				Vector3 RefPosition;
				// During a jump the follow maths starts from the saved pose, so the follow target
				// keeps updating while the camera is elsewhere.
				if (JumpInProgress) RefPosition = JumpBackupPos;
				else RefPosition = transform.position;
				
				if (ModeDirect==false)
				{
		        	ReferenceRotation = Quaternion.Lerp(ReferenceRotation,Reference.rotation, DeltaTime* 5.0f);
				}
				else
				{
					ReferenceRotation = Reference.rotation;
				}
				
				Vector3 LookAtPosition;
				if (GameController.Heros_Mode_ShootThemUp)
				{
					LookAtPosition = Reference.position+OffsetLookAt;
					LookAtPosition.x = RefPosition.x;
				}
				else LookAtPosition = Reference.TransformPoint(OffsetLookAt);

				Vector3 Position;
				Vector3 up;
				if (GameController.Heros_Mode_ShootThemUp) up = (Quaternion.Euler (ExtraRotation) * (ReferenceRotation)) * Vector3.up;
				else up = (Quaternion.Euler (ExtraRotation) * ReferenceRotation) * Vector3.up;
				// In shoot-them-up the up vector is 95% world up, so the reference's roll barely
				// tilts the view.
				if (GameController.Heros_Mode_ShootThemUp) up = Vector3.up*0.95f + up*0.05f;
				else up.Normalize();
				if (GameController.Heros_Mode_ShootThemUp)
				{
					Position = Reference.position+OffsetPosition;
					if (ModeDirect==false) Position.x = 0.0f;
				}
				else Position = Reference.TransformPoint(OffsetPosition);
				// Dead-zone window in the camera's own axes: with SizeWindowX 80, an offset of 40
				// gives ratio 0.5, then (0.5 - 0.2) × 1.25 = 0.375, so the target moves 15 of the
				// 40 units. Horizontal offsets under 20% of the window and vertical ones under 50%
				// are ignored; both reach full strength at the window edge.
				if ((ModeNoWindow==false) && (GameController.Heros_Mode_ShootThemUp==false))
				{
				float MultiX = 1.0f;
				// On a turret the window shrinks to a quarter on both axes.
				if ((GameController.TheHeroScript!=null) && (GameController.TheHeroScript.OnTourelle==true)) MultiX=0.25f;
				Vector3 Local = Position-RefPosition;
				Local = transform.InverseTransformDirection(Local);
				float ShiftXabs = Mathf.Abs(Local.x)/(SizeWindowX*MultiX);
				
				float ShiftYabs=Mathf.Abs(Local.y)/(SizeWindowY*MultiX);
				if (ShiftXabs>1.0f) ShiftXabs=1.0f;
				if (ShiftYabs>1.0f) ShiftYabs=1.0f;
				if (ShiftXabs<0.2f) ShiftXabs=0.0f;
				else
				{
					ShiftXabs-=0.2f;
					ShiftXabs*=1.25f;
				}
				if (ShiftYabs<0.5f) ShiftYabs=0.0f;
				else
				{
					ShiftYabs-=0.5f;
					ShiftYabs*=2.0f;
				}
				Local.x*=ShiftXabs;
				Local.y*=ShiftYabs;
				Position = transform.TransformDirection(Local);
				Position+=RefPosition;
				}
				ModeNoWindow=false;
				Vector3 Destination = Vector3.Lerp(RefPosition,Position,DeltaTime* PositionDamping);
				if (ModeDirect==true) Destination = Position;
				// During a jump only the return point is updated; shake, terrain clamp and
				// rotation are skipped.
				if (JumpInProgress) JumpBackupPos = Destination;
				else
				{				
					// Shake picks a random unit direction scaled by ChocForce, with only its y
					// part kept when ChocHautBas is set. Force drops linearly, e.g. force 20 with
					// decay 40 stops after 0.5 seconds, and both are zeroed once force goes
					// negative.
					if ((Mathf.Abs(ChocDecay)>0.0f) || (Mathf.Abs(ChocForce)>0.0f)) 
					{
						Vector3 Shift = Random.onUnitSphere;
						if (ChocHautBas)
						{
							Shift.z = Shift.x = 0.0f;
						}
						Shift*=ChocForce;
						Destination+=Shift;
						ActualChoc = Shift;
						
            			ChocForce-=(ChocDecay*DeltaTime);
            			if (ChocForce<0.0f) ChocForce=ChocDecay=0.0f;
					}
				else ActualChoc = Vector3.zero;

                // The terrain clamp is skipped while on a turret.
                if ((GameController.TheTerrainScript!=null) && (GameController.TheHeroScript!=null) && (GameController.TheHeroScript.OnTourelle==false))
                {
                    float h = GameController.TheTerrainScript.GetBaseY(ref Destination);
                    h+=10.0f;
                    if (Destination.y<h) Destination.y = h;
                }
                CameraMovement = Destination - transform.position;
                transform.position = Destination;
                Vector3 LookAt = LookAtPosition-transform.position;
                // Skips rotation when the look target is within 1 unit, where LookRotation has no
                // usable direction.
                if (LookAt.sqrMagnitude>1.0f)
				{
				Quaternion rot = Quaternion.LookRotation(LookAt.normalized, up);
				if (ModeDirect==false)
              	transform.rotation = Quaternion.Lerp(transform.rotation ,rot,DeltaTime * LookAtDamping);
				else transform.rotation = rot;
				}
				ModeDirect=false;					
				}
			} break;

		    case 2: {
				// Mode 2 has no shake or damping; the camera is placed rigidly every frame.
				ActualChoc = Vector3.zero;
				Vector3 LookAtPosition = Reference.TransformPoint(OffsetLookAt);
				Vector3 up = Reference.TransformDirection(Vector3.up);
				
				// For example, a yaw of 90 turns the default offset (0, 0, -300) into (-300, 0, 0)
				// before it is moved into the reference's space.
				Vector3 OffsetPos = Quaternion.Euler(0, RotationCinema, 0) * OffsetPosition;
				Vector3 Position = Reference.TransformPoint(OffsetPos);
				
				if(GameController.TheTerrainScript!=null)
                {
                    float h = GameController.TheTerrainScript.GetBaseY(ref Position);
                    h+=10.0f;
                    if (Position.y<h) Position.y = h;
                }
                CameraMovement = Position - transform.position;
                transform.position = Position;
                Quaternion rot = Quaternion.LookRotation(LookAtPosition-transform.position, up);
                transform.rotation = rot ;
				ModeDirect=false;
				}
			break;


		    case 3: {
				// Mode 3 applies the same shake as mode 1 but no terrain clamp.
				Vector3 Position = OffsetPosition;
				if ((Mathf.Abs(ChocDecay)>0.0f) || (Mathf.Abs(ChocForce)>0.0f)) 
				{
					Vector3 Shift = Random.onUnitSphere;
					if (ChocHautBas)
					{
						Shift.z = Shift.x = 0.0f;
					}
					Shift*=ChocForce;
					Position+=Shift;
					ActualChoc = Shift;
					
            		ChocForce-=(ChocDecay*DeltaTime);
            		if (ChocForce<0.0f) ChocForce=ChocDecay=0.0f;
				}
				else ActualChoc = Vector3.zero;
				transform.position = Position;
				Vector3 LookAtPosition = Reference.TransformPoint(OffsetLookAt);
				Vector3 up = Reference.TransformDirection(Vector3.up);
				
                CameraMovement = Vector3.zero;
                Quaternion rot = Quaternion.LookRotation(LookAtPosition-transform.position, up);
				if (ModeDirect==false)
                transform.rotation = Quaternion.Lerp(transform.rotation,rot,DeltaTime*LookAtDamping);
				else transform.rotation=rot;
				ModeDirect=false;
				}
			break;

    
		}
		
		// Keeps the post-effect camera on the same pose as this camera every unpaused frame.
		GameController.TheCameraPostEffect.transform.position = transform.position;
    	GameController.TheCameraPostEffect.transform.rotation = transform.rotation;
    }

	/// <summary>
	/// While NeedRenderTexture is positive, both cameras alternate between the two textures by
	/// RenderTextureCpt's low bit. On the second frame the other texture is drawn to the screen;
	/// from the third on, the post-effect camera is rendered by hand and the current texture is
	/// drawn. When the count runs out, the last texture is drawn once more and both cameras go back
	/// to the screen.
	/// </summary>
	void OnPostRender()
	{
	if (MyRenderTexture==null) return;
if (NeedRenderTexture>0)
{
	if (RenderTextureMode==false)
	{
		RenderTextureCpt = 0;
		RenderTextureMode = true;
	}
	else RenderTextureCpt++;
	NeedRenderTexture--;
	GameController.TheCameraPostEffect.camera.targetTexture = MyRenderTexture[RenderTextureCpt&1];

	if (RenderTextureCpt==1)
	{
		// Saves and restores the active texture so the quad goes to the screen; LoadOrtho maps 0
		// to 1 onto the viewport, so the quad at depth 0.1 covers it.
		RenderTexture MyTmpRenderTexture = RenderTexture.active;
		RenderTexture.active=null;
		GL.PushMatrix();
		GL.LoadOrtho();
		for (var i=0; i<MyRenderTextureMaterial[1-(RenderTextureCpt&1)].passCount; i++) {
			MyRenderTextureMaterial[1-(RenderTextureCpt&1)].SetPass(i);
			GL.Begin(GL.QUADS);
			GL.TexCoord (new Vector3 (0,0,0));
			GL.Vertex3 (0,0, 0.1f);
			GL.TexCoord (new Vector3 (1,0,0));
			GL.Vertex3 (1,0, 0.1f);
			GL.TexCoord (new Vector3 (1,1,0));
			GL.Vertex3 (1,1, 0.1f);
			GL.TexCoord (new Vector3 (0,1,0));
			GL.Vertex3 (0,1, 0.1f);
			GL.End();
		}
		GL.PopMatrix();
		RenderTexture.active = MyTmpRenderTexture;
	}
	if (RenderTextureCpt>=2)
	{
		GameController.TheCameraPostEffect.camera.Render();
		RenderTexture MyTmpRenderTexture = RenderTexture.active;
		RenderTexture.active=null;
		GL.PushMatrix();
		GL.LoadOrtho();
		for (var i=0; i<MyRenderTextureMaterial[RenderTextureCpt&1].passCount; i++) {
			MyRenderTextureMaterial[RenderTextureCpt&1].SetPass(i);
			GL.Begin(GL.QUADS);
			GL.TexCoord (new Vector3 (0,0,0));
			GL.Vertex3 (0,0, 0.1f);
			GL.TexCoord (new Vector3 (1,0,0));
			GL.Vertex3 (1,0, 0.1f);
			GL.TexCoord (new Vector3 (1,1,0));
			GL.Vertex3 (1,1, 0.1f);
			GL.TexCoord (new Vector3 (0,1,0));
			GL.Vertex3 (0,1, 0.1f);
			GL.End();
		}
		GL.PopMatrix();
		RenderTexture.active = MyTmpRenderTexture;
	}
	GameController.TheCamera.camera.targetTexture = MyRenderTexture[RenderTextureCpt&1];
}
else
	if (RenderTextureMode)
	{
		RenderTexture MyTmpRenderTexture = RenderTexture.active;
		RenderTexture.active=null;
		GL.PushMatrix();
		GL.LoadOrtho();
		for (var i=0; i<MyRenderTextureMaterial[RenderTextureCpt&1].passCount; i++) {
			MyRenderTextureMaterial[RenderTextureCpt&1].SetPass(i);
			GL.Begin(GL.QUADS);
			GL.TexCoord (new Vector3 (0,0,0));
			GL.Vertex3 (0,0, 0.1f);
			GL.TexCoord (new Vector3 (1,0,0));
			GL.Vertex3 (1,0, 0.1f);
			GL.TexCoord (new Vector3 (1,1,0));
			GL.Vertex3 (1,1, 0.1f);
			GL.TexCoord (new Vector3 (0,1,0));
			GL.Vertex3 (0,1, 0.1f);
			GL.End();
		}
		GL.PopMatrix();
		RenderTexture.active = MyTmpRenderTexture;
		GameController.TheCamera.camera.targetTexture = null;
		GameController.TheCameraPostEffect.camera.targetTexture = null;
		RenderTextureMode = false;
		RenderTextureCpt = 0;
	}

	}
}
