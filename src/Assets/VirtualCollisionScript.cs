/*
 * Provides a reusable trigger sphere for attacks. Init configures the layer, radius, force,
 * cooldown, sound and impact type, and leaves the collider off. Each frame, Run moves and resizes
 * the sphere and switches the collider on or off. On entering another collider, the sphere sends
 * the hit object's root either ApplyDamage or FrozeCollisionProcess, plays optional sound, light
 * and impact effects, and starts a cooldown that Update counts down in real time while the game is
 * unpaused.
 */
using UnityEngine;

public class VirtualCollisionScript : MonoBehaviour {
    private int Force;
	private SphereCollider collider;
	private bool IsEnabled;
	private float DelayBetweenCollision;
	private float Cpt;
	private bool AllTimeHasCollided;
	/// <summary>
	/// Counts the Run calls made while enabled; Init resets it, Stop does not.
	/// </summary>
	public int FrameRun;
	
	private int TypeSound;
	private int TypeImpact;
	private float Scale;
	
	private bool IsIce;
	private bool IsMissile;
	

	
		void OnTriggerEnter(Collider other)
		{
		    // Hits are ignored while the cooldown runs: with a delay of 0.5, a second enter within
		    // half a second of unpaused time does nothing.
		    if (this.Cpt <= 0.0f)
			{
			    Vector3 pos = this.gameObject.transform.position;
				
			    Transform Victim = other.transform;
				
			    while (Victim.parent != null)
					Victim = Victim.parent;
				
				// Ice mode sends only the freeze message and no ColInfo, so Force and the missile
				// flag are unused in that case.
				if (this.IsIce == false)
			        Victim.gameObject.SendMessage("ApplyDamage", new ColInfo(this.Force,pos,other.gameObject, (this.IsMissile == true)), SendMessageOptions.DontRequireReceiver);	
				else
				    Victim.gameObject.SendMessage("FrozeCollisionProcess", SendMessageOptions.DontRequireReceiver);	
				
				this.AllTimeHasCollided = true;
				
				// Sound codes 0..99 pick a random impact sound, 100 plays the explosion and 101
				// the electric sound; other codes, including the default -1, are silent.
				if ((this.TypeSound >= 0) && (this.TypeSound < 100))
				{
				   int idx = Random.Range(0,3);
				   AudioClip sound = null;
				   switch(idx)
				   {
				       case 0: sound = GameController.GCO.SOUND_choc1; break;
					   case 1: sound = GameController.GCO.SOUND_choc2; break;
					   case 2: sound = GameController.GCO.SOUND_choc3; break;
					   case 3: sound = GameController.GCO.SOUND_choc4; break;
				   }
				   
				   GameController.PlayExtra3D(transform.position, sound, 1.0f, 0.9f);
				   GameController.myStructManager.insert_light(transform.position,0.06f,0.3f,1.0f,8,50,2.0f);
				}
				
				if (this.TypeSound == 100)
				{
				GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_explo, 1.0f, 0.5f+Random.value*0.5f);
				   GameController.myStructManager.insert_light(transform.position,0.06f,0.3f,1.0f,8,50,2.0f);
				}
				
				if (this.TypeSound == 101)
				{
				GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_electro, 1.0f, 0.5f+Random.value*0.5f);
				   GameController.myStructManager.insert_light(transform.position,0.06f,0.3f,1.0f,8,50,2.0f);
				}
				
				// Impact types 0 and 1 select different impact sprites; the default -1 inserts
				// none.
				if (this.TypeImpact == 0)
				    GameController.myStructManager.insert_impact(transform.position,43, 3, this.Scale, (Random.value > 0.5f));
				
			    if (this.TypeImpact == 1)
				   GameController.myStructManager.insert_impact(transform.position,39, 4, this.Scale, false); 
				
				this.Cpt = this.DelayBetweenCollision;
				
			}
		}
		
		void Awake() 
	    {
		    this.collider = this.GetComponent<SphereCollider>();
		    this.collider.isTrigger = false;
		    this.collider.enabled = false;
		    this.IsEnabled = false;
		    this.FrameRun = 0;
			this.IsMissile = this.IsIce = false;
	    }
		
		/// <summary>
		/// The layer changes only when layermask has exactly one of bits 0..30 set; for example,
		/// 256 gives layer 8, and any other value leaves the layer unchanged.
		/// </summary>
		public void SetLayer(uint layermask)
		{
		    for (int i = 0; i < 31; i++)
		        if ((1<<i) == layermask)
			        this.gameObject.layer = i; 
		}
		
		/// <summary>
		/// Init clears the ice and missile flags, so SetIce and SetMissile must be called after it,
		/// and Run(…, true) is needed before any hit can register.
		/// </summary>
		public void Init(uint layermask, Vector3 pos, float radius, int force, float delay, int sound = -1, int typeimpact = -1, float scale = 1.0f)
		{
			this.transform.position = pos;
		    for (int i = 0; i < 31; i++)
		        if ((1<<i) == layermask)
			        this.gameObject.layer = i;
		
            this.collider.radius = radius;
            this.Force = force;
		    this.AllTimeHasCollided = false;
		
		    this.collider.isTrigger = false;
		    this.collider.enabled = false;
		    this.IsEnabled = false;
		    this.DelayBetweenCollision = delay;
		    this.Cpt = 0;
			this.TypeSound = sound;
			this.TypeImpact = typeimpact;
			this.Scale = scale;
			this.FrameRun = 0;
			this.IsIce = false;
			this.IsMissile = false;
	    }
		
		
		public void SetIce(bool mode)
		{
		    this.IsIce = mode;
		}
		public void SetMissile(bool mode)
		{
		    this.IsMissile = mode;
		}
		
		/// <summary>
		/// The collider is toggled only when the requested state differs from the current one;
		/// position and radius are updated on every call.
		/// </summary>
		public void Run(Vector3 pos, float r, bool enable)
		{
		    this.transform.position = pos;
		    this.collider.radius = r;
		    if (enable != this.IsEnabled)
		    {
			    this.IsEnabled = enable;
				this.collider.enabled = enable;
				this.collider.isTrigger = enable;
		    }


			if (this.IsEnabled == true)
				this.FrameRun++;
		}
		public void Stop()
		{
		    this.IsEnabled = false;
			this.collider.enabled = false;
			this.collider.isTrigger = false;
		}
		
		public bool AllTimeCollided()
		{
			return this.AllTimeHasCollided;
		}

	void Update ()
	{
	    // While paused the cooldown stays frozen; it is measured in real delta time and floored at
	    // 0.
	    if (PauseScript.PauseStatus > 0) 
		    return;
	    float delta = GameController.DeltaTimeFloatReal;
		this.Cpt -= delta;
		if (this.Cpt < 0) this.Cpt = 0;
	}
}
