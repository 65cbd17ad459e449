/*
 * Acts as a spherical shield that follows its Owner. It relays the collision messages it receives
 * to the owner, and marks LevelOBJCollision data with 1 in slot 4. ApplyDamage splits the force
 * into flag bits and damage. Each damaging hit is recorded in an impact slot whose strength starts
 * at 1 and decays at 2 per second. Update draws sprites at the live impact points, and one of
 * those impacts sets the shield's orientation and additive brightness each frame. LateUpdate
 * re-snaps the shield to the owner and clears the damage fields, so they hold only damage taken
 * since the previous LateUpdate.
 */
using UnityEngine;

public class ShieldEffectScript : MonoBehaviour
{
	struct ImpactStruct
	{
		public Vector3 pos;
		public float force;
	}
	ChangeShaderCollider		cs;
	GameObject go;
	public float ShieldRadius;
	public Vector3 ShieldCenter;

	SphereCollider myCollider;
	
	public GameObject Owner;

	public int CurrentDamage;
	public bool CurrentDamageEject;
	public bool CurrentDamageFlamme;
	public bool CurrentDamageSlowMotion;
	public bool IsHero;
	/// <summary>
	/// The array has 4 slots, so MaxImpact must not exceed 4.
	/// </summary>
	ImpactStruct[] impact = new ImpactStruct[4];
	public int MaxImpact=4;
	
	void OnTriggerStay(Collider other)
	{
		Transform tr=other.transform;
		while (tr.parent)
			tr=tr.parent;

		float [] data = new float[5];
		Vector3 pos= transform.position;
		data[0] = pos.x;
		data[1] = pos.y;
		data[2] = pos.z;		
		data[3] = ShieldRadius;
		data[4]=0;
		tr.gameObject.SendMessage("LevelOBJCollision", data, SendMessageOptions.DontRequireReceiver);
	}
	
	void LevelOBJCollision(float[] data)
	{
		data[4]=1;
		Owner.SendMessage("LevelOBJCollision", data, SendMessageOptions.DontRequireReceiver);
	}

	void FrontOBJCollisionProcess(float y)
	{
		Owner.SendMessage("FrontOBJCollisionProcess", y, SendMessageOptions.DontRequireReceiver);
	}

	void FrozeCollisionProcess()
	{
		Owner.SendMessage("FrozeCollisionProcess", SendMessageOptions.DontRequireReceiver);
	}

	void ApplyDamage(ColInfo data)
	{
		int d=data.force;
		// The flags are peeled off from the highest bit down. For 640 (512+128), slow motion and
		// flame are set, d ends at 0, and no impact is recorded. For 300, eject is set and 44
		// counts as damage.
		if (d >= 512) 
		{
			d-=512;
			CurrentDamageSlowMotion=true;
		}
		if (d >= 256) 
		{
			d-=256;
			CurrentDamageEject=true;
		}
		if (d >= 128) 
		{
			CurrentDamageFlamme=true;
			d-=128;
		}
		if (d>0)
		{
			if (!IsHero)
				GameController.Check_Shoot_Accuracy();
			else
				GameController.Heros_stat_dodge_collision=true;
			
			int i=GetImpactIndex();
			
			// Stores the hit direction from the shield centre, projected onto the shield surface.
			impact[i].pos=data.pos;
			impact[i].pos-=transform.position;
			impact[i].pos.Normalize();
			impact[i].pos*=ShieldRadius;
			impact[i].force=1;
			
			CurrentDamage+=d;
		}
	}

	int GetImpactIndex()
	{
		// Returns the weakest slot. The <= comparison makes ties go to the later index, so when
		// every slot is at full force the last one is reused.
		float minforce=1;
		int idx=0;
		for (int i=0;i<MaxImpact;i++)
		{
			if (impact[i].force <= minforce)
			{
				minforce=impact[i].force;
				idx=i;
			}
		}
		return idx;
	}

	void Awake()
	{
		go = gameObject;
		cs = new ChangeShaderCollider(go, "shield", GetInstanceID(), ChangeShaderCollider.ShaderType.ORIGINAL, false); 
		myCollider= GetComponentInChildren<SphereCollider>();
		if (myCollider!=null)
		{
			ShieldRadius=myCollider.radius;
			ShieldCenter = myCollider.center;
		}
		else
		{
			ShieldRadius=1;
			ShieldCenter=Vector3.zero;
		}
		for (int i=0; i<4;i++)
			impact[i].force=0;
	}
	
	public void Init(Vector3 offset, float rad)
	{
		cs.ResetGlobalVar();
		if (myCollider!=null)
		{
			myCollider.radius=ShieldRadius=rad;
			myCollider.center=ShieldCenter=offset;
		}
		CurrentDamage=0;
		CurrentDamageEject=false;
		CurrentDamageFlamme=false;
		CurrentDamageSlowMotion=false;
		MaxImpact=4;
		IsHero=false;
		for (int i=0;i<MaxImpact;i++)
			impact[i].force=0;
	}
		
	public void ResetGlobalVar()
	{
		cs.ResetGlobalVar();
	}
	
	public void TurnON()
	{
		cs.ActiveNormalCollider((uint)int.MaxValue);
	}

	public void TurnOFF()
	{
		cs.ActiveNoneCollider((uint)int.MaxValue);
	}

	void Update()
	{
		float dt=GameController.DeltaTimeFloat;
		int NbImpact=0;
		int [] LI=new int[4];
		const float FORCEMULTRAYON=2.0f;
		int i;
		
		// Reduction des forces d'impacts
		for (i=0;i<MaxImpact;i++)
		{
			// Decays every slot and collects the indices of those still active into LI; spent
			// slots are clamped to 0.
			impact[i].force-=2*dt;
			if (impact[i].force>0)
			{
				LI[NbImpact]=i;
				NbImpact++;
			}
			else
				impact[i].force=0;
		}
		float maxintensity=0;
		if (NbImpact>0)
		{
			int currentidx;
			// With several live impacts, the frame counter cycles which one drives the rotation
			// and brightness.
			currentidx=GameController.VblCounter_Display % NbImpact;
			
			maxintensity=impact[LI[currentidx]].force;

			// Faces the chosen impact and rolls 720 degrees per unit of its remaining force.
			transform.rotation=Quaternion.LookRotation(impact[LI[currentidx]].pos)*Quaternion.AngleAxis(maxintensity*720.0f, new Vector3(0,0,1));
			GameController.SpriteEffect.SetRenderingParametersIndex(1);
			for (int k=0;k<NbImpact;k++)
			{
				Vector3 pos=transform.position;
				i=LI[k];
				pos+=impact[i].pos;
				float fi=impact[i].force;
				// The sprite grows as the impact fades, from 0.025 at force 1 to 0.125 at force 0.
				// The frame among sprites 8 to 10 changes with (int)(force*16)%3.
				float rad=0.5f + FORCEMULTRAYON *(1.0f-fi);
				rad*=0.05f;
				int sprite= ((int)(fi*16))%3;
				GameController.SpriteEffect.Insert3DSprite(pos,new Vector3(rad,rad,rad) , new Color(0.4f*fi,1.0f*fi,0.4f*fi,1.0f) , sprite+8);
			}
		}
		if (maxintensity>0)
		{
			cs.SetVisible(true);
			cs.SetShader(ChangeShaderCollider.ShaderType.DIFFUSECOLORADD, new Color(maxintensity,maxintensity,maxintensity,1), true);
		}
		else
		{
			cs.SetVisible(false);
			transform.localScale=new Vector3(1,1,1);
		}
	}
	
	void LateUpdate()
	{
		if (Owner!=null)
		{
			gameObject.transform.position=Owner.transform.position;
			gameObject.transform.rotation=Owner.transform.rotation;
		}
		// Clearing happens after movement each frame, so damage readers only see hits from the
		// current frame.
		CurrentDamage=0;
		CurrentDamageEject=false;
		CurrentDamageFlamme=false;
		CurrentDamageSlowMotion=false;
	}
}
