/*
 * Runs a destructible tree that burns and then explodes. Objects touching its trigger are sent the
 * tree's world-space sphere through LevelOBJCollision. An ApplyDamage message moves Etat from 0
 * (intact) to 1 (burning). Each frame Update then darkens the shader, draws flame sprites, emits
 * smoke and, after 15 seconds, calls ExploseMe, which sets Etat to 2 and deactivates the object.
 * Awake must run before Init, because Init uses the cs helper and the collider radius that Awake
 * sets up.
 */
using UnityEngine;

public class TreesScript : MonoBehaviour {

		private int index;
	
	    private float Radius;
		private Vector3 Center;
		private bool IsVisible = false;
		private int Etat;
		private float FlammeCpt;
		private ChangeShaderCollider cs;
		private int Cpt;

		private int DebrisID = -1;
		
		/// <summary>
		/// Sixteen ground points are filled in Init, but draw_flamme reads only the first eight.
		/// </summary>
		private Vector3 [] OffsetFlamme = new Vector3 [16];

		void OnBecameVisible()
		{
			this.IsVisible = true;
		}

		
		void OnBecameInvisible()
		{
			this.IsVisible = false;
		}

		/// <summary>
		/// Walks up to the root of the touching object and sends it x, y, z, radius and a trailing
		/// 0, whether or not it has a receiver.
		/// </summary>
		void OnTriggerStay(Collider other)
		{
			Transform Victim = other.transform;
			while (Victim.parent != null)
			{
				Victim = Victim.parent;
			}

			float[] xtab = new float[5];
			
			// TransformPoint applies the object's scale to the collider centre; Radius was scaled
			// separately in Init by the largest axis.
			Vector3 TrueCenter = transform.TransformPoint(Center); // gestion du scale
			xtab[0] = TrueCenter.x;
			xtab[1] = TrueCenter.y;
			xtab[2] = TrueCenter.z;
			xtab[3] = this.Radius;
			xtab[4] = 0;

			Victim.gameObject.SendMessage("LevelOBJCollision",xtab,SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// The flame points are placed before Radius is scaled, so they use the raw collider
		/// radius: with radius 2 they lie up to 0.5 from the trunk.
		/// </summary>
		public void Init (int indx, int deb)
		{

			cs.ResetGlobalVar();
			this.index = indx;
			this.DebrisID = deb;

			this.Etat = 0;
			for (int i = 0; i < 16; i++)
			{
			   // A unit-sphere point is flattened to y = 0 and moved to the tree position, then
			   // its height is replaced by the terrain base under it.
			   this.OffsetFlamme[i] = Random.onUnitSphere*this.Radius*0.25f;
			   this.OffsetFlamme[i].y = 0.0f;
			   this.OffsetFlamme[i] += this.transform.position;
			   this.OffsetFlamme[i].y = GameController.TheTerrainScript.GetBaseY(ref this.OffsetFlamme[i]);
			}

			// Takes the largest scale axis: scale (1,3,2) gives m = 3, so radius 2 becomes 6.
			Vector3 s = transform.localScale;
			float m = s.x;
			if (s.y > m) m = s.y;
			if (s.z > m) m = s.z;
			
			
			Radius *= m;
		}

		
		void Awake() 
	    {
				
		    this.cs = new ChangeShaderCollider(this.gameObject, "tree", this.GetInstanceID(), ChangeShaderCollider.ShaderType.ORIGINAL, false);
		    SphereCollider col = this.GetComponentInChildren<SphereCollider>();
			if (col == null)
			    col = this.GetComponent<SphereCollider>();

			if (col != null)
			{
			    this.Radius = col.radius;
				this.Center = col.center;
			}
			else
			    this.Radius = 1.0f;
			
			
	    }

		/// <summary>
		/// Only an intact tree starts burning; further hits during burning or after the explosion
		/// change nothing.
		/// </summary>
		private void ApplyDamage(ColInfo data)
		{
			
		    if (this.Etat == 0)
			{
				this.Etat = 1;
				this.FlammeCpt = 0.0f;
				this.Cpt = 0;
			}
		}

		/// <summary>
		/// Plays the explosion effects at pos, with the second explosion placed at terrain height.
		/// It then either spawns ground debris or just hides the mesh when no debris id was given,
		/// and turns off colliders and the whole object.
		/// </summary>
		private void ExploseMe(Vector3 pos)
		{

			this.cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
				   		
			GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
				   
				   float Y = GameController.TheTerrainScript.GetBaseY(ref pos);
				   Vector3 posexplo = pos;
				   posexplo.y = Y;
				   GameController.myStructManager.insert_explosion2(posexplo, 0.6f);
				   GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1.0f, 0.5f+Random.value*0.5f);
				   GameController.TheCameraScript.SetCameraChoc3D(pos,2.0f,2.0f);
				   this.Etat = 2;

				   if (this.DebrisID >= 0)
					   this.cs.ExplodeWithDebrisGeneratorGROUND(transform, this.DebrisID, new Color(0.1f,0.1f,0.1f,1.0f));
				  else this.cs.SetVisible(false);

					this.cs.ActiveNoneCollider(0x7FFFFFFF);
				   gameObject.SetActiveRecursively(false);
		}
		
		/// <summary>
		/// level is clamped to 0..1 and sets both the sprite brightness and its size.
		/// </summary>
		private void draw_flamme (float level)
		{
		    if (level < 0) level = 0;
			if (level > 1.0f) level = 1.0f;
			
			GameController.SpriteEffect.SetRenderingParametersIndex(1);
			
			// Shifting the frame counter by 5 and taking it modulo 3 picks sprite 8, 9 or 10, and
			// the choice changes every 32 frames.
			int decalage = (GameController.VblCounter_Display >> 5)%3;
			Color col = new Color(level,level,level,1.0f);
			
			for (int i = 0; i < 8; i++)
			{
			    // At level 1, W falls in 0.15..0.3 and H in 0.5..1.0, and both are doubled when
			    // inserted.
			    float W = (0.05f + 0.05f*Random.value)*level*3.0f;
				float H = (0.05f + 0.05f*Random.value)*level*10.0f;
			    GameController.SpriteEffect.Insert3DSprite(this.OffsetFlamme[i],new Vector3(W*2.0f,H*2.0f,1.0f),col,8+decalage);
			}
			

		}

	    void Update ()
		{
		    // The tree shuts itself off once hero progression passes its entry's endingPercentage
		    // times 1000.
		    if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[this.index].endingPercentage*1000.0f)
			{
			    gameObject.SetActiveRecursively(false);
				return;
			}
			
		    if (this.Etat == 1)
			{
				this.FlammeCpt += GameController.DeltaTimeFloat;
				// level starts at 0.1 and gains 0.1 per second, reaching 1 after 9 seconds; n
				// drops from 0.93 towards 0.3.
				float level = 0.1f + FlammeCpt*0.1f;
				if (level > 1.0f) level = 1.0f;	

				float n = 1.0f - level*0.7f;
								
				// The shader change and the flames are skipped while the tree is offscreen, but
				// smoke and the burn timer keep running.
				if (IsVisible)
				{

					this.cs.SetShader(ChangeShaderCollider.ShaderType.DIFFUSECOLOR, new Color(n, n, n, 1.0f) , true);
				    draw_flamme(level);
				}
				
				this.Cpt++;
				// Smoke is emitted on every eighth burning frame, within 5 units of the trunk.
				if ((this.Cpt&7) == 0)
				{
				    Vector2 cercle = Random.insideUnitCircle*5.0f;
					GameController.myStructManager.insert_smoke(this.transform.position + new Vector3(cercle.x,0,cercle.y), this.Radius*0.01f, Vector3.up*100*level, 30, 2);
				}

				// Once ExploseMe sets Etat to 2, this branch stops running.
				if (this.FlammeCpt > 15.0f)
					   	ExploseMe(this.transform.position);
			}
			
		}
}
