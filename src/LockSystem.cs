/*
 * Keeps a fixed pool of 32 lock slots, each tracking one GameObject that can be targeted. Callers
 * get a slot index plus a unique ID, and the pair acts as a handle. ManageLock must run every
 * frame: it recomputes each slot's camera-relative and virtual-screen position, decides which
 * slots can be locked, and draws the lock-on marker animation. The selection methods pick a slot
 * by screen, world or ground criteria and start its animation. LaunchMissile turns slots whose
 * animation has run long enough into missiles, and the targeting helpers read the positions
 * ManageLock cached.
 */
using UnityEngine;

public class LockSystem
{
	/// <summary>
	/// Number of slots; GetLock returns -1 once all of them hold a target.
	/// </summary>
	public const uint MaxLockInfo=32;
	
	/// <summary>
	/// Per-slot state. phase is 0 while idle and, once a lock starts, counts milliseconds from 1.
	/// Cible_Destination is the world aim point; Cible_Destination2D is that point on the 1280x800
	/// virtual screen, with camera depth in z.
	/// </summary>
	public struct LockInfo
	{
		public GameObject target;
		public int phase;
		public bool canbelocked;
		public Vector3 Cible_Start;
		public Vector3 Cible_Destination2D;
		public Vector3 Cible_Destination;
		public Vector3 PosRel;
		public float RangeZ;
		public float Scale;
		public int	LockedID;
		public bool MissileIsLaunched;
		public bool MissileLocked;
		public bool NeedSound;
		public int WhatType;
		public float GROUND_priority;
		public bool GROUND_in_area;
		public float GROUND_distance_heros;
		public float GROUND_angle_path;
		public Quaternion GROUND_totarget;
		public int Action;
		public float OffsetY;
		public float OffsetZ;
		public bool Visible;
		public bool UseColliderCenter;
		public bool CannonTarget;
	}
	
	/// <summary>
	/// Set by ManageLock when any visible, in-range slot is not yet missile-locked. LockeBestLock
	/// and LockClosestLock do nothing while it is false.
	/// </summary>
	public bool 	TargetInRange;
	/// <summary>
	/// Set by ManageLock when any occupied slot has a running lock animation.
	/// </summary>
	public bool 	LockInProgress;
	
	/// <summary>
	/// Source of LockedID values; only GetLock increments it, and its parity picks the side the
	/// lock marker flies in from.
	/// </summary>
	int GlobalUniqueID;
	
	LockInfo[] 		ArrayLockInfo;
	
	public LockSystem()
	{
		ArrayLockInfo=new LockInfo[MaxLockInfo];
		ClearAllLock();
	}
	
	/// <summary>
	/// Resets every slot and restarts ID numbering at 0, so IDs handed out before the call can
	/// match new locks again.
	/// </summary>
	public void ClearAllLock()
	{
		for(int i=0;i<MaxLockInfo;i++)
		{
			ArrayLockInfo[i].target=null;
			ArrayLockInfo[i].LockedID=-1;
			ArrayLockInfo[i].Visible=false;
			ArrayLockInfo[i].MissileIsLaunched=false;
			ArrayLockInfo[i].MissileLocked=false;
			ArrayLockInfo[i].NeedSound=true;
			ArrayLockInfo[i].canbelocked=false;			
			ArrayLockInfo[i].Cible_Start=Vector3.zero;
			ArrayLockInfo[i].Cible_Destination2D=Vector3.zero;
			ArrayLockInfo[i].Cible_Destination=Vector3.zero;
			ArrayLockInfo[i].PosRel=Vector3.zero;
			ArrayLockInfo[i].GROUND_totarget=Quaternion.identity;
		}
		TargetInRange=false;
		GlobalUniqueID=0;
	}
	
	/// <summary>
	/// Frees a slot; a null target is what GetLock looks for when claiming one.
	/// </summary>
	void	RemoveLock(int index)
	{
		ArrayLockInfo[index].target=null;
		ArrayLockInfo[index].LockedID=-1;
		ArrayLockInfo[index].Visible=false;
		ArrayLockInfo[index].phase=0;
		ArrayLockInfo[index].MissileIsLaunched=false;
		ArrayLockInfo[index].MissileLocked=false;
		ArrayLockInfo[index].NeedSound=true;
		ArrayLockInfo[index].canbelocked=false;
	}

	/// <summary>
	/// Frees the slot only when the ID still matches, so a stale handle cannot release a slot that
	/// was reused for another target. A negative index is ignored.
	/// </summary>
	public void DeleteLock(int index,int id)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) RemoveLock(index);
		}
	}

	/// <summary>
	/// Stores the visibility flag that ManageLock requires before a slot can be locked. Returns -1
	/// when the slot now belongs to another ID, telling the caller its handle is stale. A negative
	/// index is returned unchanged.
	/// </summary>
	public int UpdateLock(int index,int id,bool visible)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) ArrayLockInfo[index].Visible=visible;
			else return -1;
		}
		return index;
	}
	
	/// <summary>
	/// Claims a free slot and returns its index, or -1 when all 32 are taken. Because the scan
	/// keeps overwriting idx, the highest free index wins. The slot starts invisible and unlocked,
	/// with no type or action and a depth range of 3000, and PosRel.z stays -1 until ManageLock
	/// first runs. Callers must keep the returned index together with GetLockID.
	/// </summary>
	public int GetLock(GameObject o,float scale,float priority,float offsety,float offsetz,bool usecollidercenter = false)
	{
		int idx=-1;
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].target==null) idx=i;
		}
		if(idx<0) return -1;
		
		ArrayLockInfo[idx].target=o;
		ArrayLockInfo[idx].phase=0;
		ArrayLockInfo[idx].canbelocked=false;
		ArrayLockInfo[idx].LockedID=GlobalUniqueID++;
		ArrayLockInfo[idx].Scale=scale;
		ArrayLockInfo[idx].Visible=false;
		ArrayLockInfo[idx].MissileIsLaunched=false;
		ArrayLockInfo[idx].MissileLocked=false;
		ArrayLockInfo[idx].NeedSound=true;
		ArrayLockInfo[idx].WhatType=-1;
		ArrayLockInfo[idx].Action=-1;
		ArrayLockInfo[idx].GROUND_priority=priority;
		ArrayLockInfo[idx].OffsetY=offsety;
		ArrayLockInfo[idx].OffsetZ=offsetz;
		ArrayLockInfo[idx].UseColliderCenter=usecollidercenter;
		ArrayLockInfo[idx].RangeZ=3000;
		ArrayLockInfo[idx].PosRel.z=-1;
		
		return idx;
	}
	
	/// <summary>
	/// Defaults to ground priority 1, no offsets and the transform position as aim point.
	/// </summary>
	public int GetLock(GameObject o,float scale)
	{
		return GetLock(o,scale,1f,0,0,false);	
	}
	
	/// <summary>
	/// Reads the ID without any check, so it reports whichever lock currently holds the slot.
	/// </summary>
	public int GetLockID(int index)
	{
		if(index>=0) return ArrayLockInfo[index].LockedID;
		else return -1;
	}
	
	public int GetWhatType(int index,int id)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) return ArrayLockInfo[index].WhatType;
		}
		return -1;
	}

	public int GetAction(int index,int id)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) return ArrayLockInfo[index].Action;
		}
		return -1;
	}
	
	public void SetAction(int index,int id,int action)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) ArrayLockInfo[index].Action=action;
		}
	}
	
	/// <summary>
	/// Returns 1000000 for a stale or negative handle, so the caller's distance comparisons treat
	/// it as far away.
	/// </summary>
	public float GetDistanceHerosGROUND(int index,int id)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) return ArrayLockInfo[index].GROUND_distance_heros;
		}
		return (1000000f);
	}

	/// <summary>
	/// Returns the aim point cached by the last ManageLock, not the live transform position.
	/// </summary>
	public Vector3 GetPositionGROUND(int index,int id)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) return ArrayLockInfo[index].Cible_Destination;
		}
		return Vector3.zero;
	}

	public void SetWhatType(int index,int id,int type)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) ArrayLockInfo[index].WhatType=type;
		}
	}
	
	public void SetRangeZ(int index,int id,float range)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) ArrayLockInfo[index].RangeZ=range;
		}
	}
	
	/// <summary>
	/// Maps a world point to a 1280x800 virtual screen with y measured from the top; z stays the
	/// camera depth from WorldToScreenPoint. Example: on a 1920x1080 screen, pixel (960,270)
	/// becomes (640,600).
	/// </summary>
	Vector3		convert3D2D(Vector3 inp)
	{
		Vector3 ret=GameController.TheCamera.camera.WorldToScreenPoint(inp);
		ret.x=ret.x/(float)Screen.width;
		ret.y=ret.y/(float)Screen.height;
		ret.x=ret.x*1280f;
		ret.y=ret.y*800f;
		ret.y=800f-ret.y;
		return ret;
	}

	/// <summary>
	/// Pulls a point z units toward the camera along the line from the camera to it; ManageLock
	/// applies it with OffsetZ to the marker position.
	/// </summary>
	Vector3		adjust3D(Vector3 inp,float z)
	{
		Vector3 ret=inp-GameController.TheCamera.camera.transform.position;
		ret=ret.normalized;
		ret*=z;
		inp-=ret;
		return inp;
	}
	
	Vector3		convert2D3D(Vector3 p)
	{
		p.y=p.y-800f;
		p.x=p.x/1280f;
		p.y=p.y/800f;
		p.x=p.x*(float)Screen.width;
		p.y=p.y*(float)Screen.height;
		Vector3 ret=GameController.TheCamera.camera.ScreenToWorldPoint(p);
		return ret;
	}
	
	/// <summary>
	/// Must run once per frame before the lock and targeting methods, which read canbelocked, the
	/// cached positions and the two flags recomputed here.
	/// </summary>
	public void	ManageLock()
	{
		float dt=GameController.DeltaTimeFloat;
		// Frame time in whole milliseconds; at 60 fps this is 16, and phase advances by that much
		// each frame.
		int fdt=(int)(dt*1000),i;
		
		TargetInRange=false;
		LockInProgress=false;
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		for(i=0;i<MaxLockInfo;i++)
		{
			GameObject o=ArrayLockInfo[i].target;
			if(o!=null)
			{
				Vector3 objectpos=o.transform.position;
				// When UseColliderCenter is set, the aim point is the collider's bounds centre
				// instead of the transform origin.
				if(ArrayLockInfo[i].UseColliderCenter) objectpos=o.collider.bounds.center;
					
				// Camera-local position: z is the depth in front of the camera and is negative
				// behind it.
				Vector3 pts=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(objectpos);
				ArrayLockInfo[i].PosRel=pts;
				if(ArrayLockInfo[i].phase>0) LockInProgress=true;
				// A slot is lockable only when it is in front of the camera, no deeper than
				// RangeZ, and marked visible through UpdateLock; otherwise canbelocked is cleared
				// below.
				if(pts.z>=0 && pts.z<=ArrayLockInfo[i].RangeZ && ArrayLockInfo[i].Visible)
				{
					ArrayLockInfo[i].canbelocked=true;
					if(!ArrayLockInfo[i].MissileLocked) TargetInRange=true;
					ArrayLockInfo[i].Cible_Destination=objectpos;
					ArrayLockInfo[i].Cible_Destination.y+=ArrayLockInfo[i].OffsetY;
					ArrayLockInfo[i].Cible_Destination2D=convert3D2D(ArrayLockInfo[i].Cible_Destination);
					if(ArrayLockInfo[i].phase>0)
					{
						// Lock animation: phase passes 400 after about 25 frames of 16 ms. From
						// then on lerp is clamped to 1 and the lock sound plays once, guarded by
						// NeedSound.
						ArrayLockInfo[i].phase+=fdt;
						float lerp=(float)ArrayLockInfo[i].phase;
						// Value passed to the sprite that cycles through 0 to 359, advancing one
						// step per 4 ms of phase.
						int phase2=(ArrayLockInfo[i].phase>>2)%360;
						lerp/=400.0f;;
						if(lerp>1.0f)
						 {
						 	lerp=1.0f;
							if(ArrayLockInfo[i].NeedSound)
							{
								ArrayLockInfo[i].NeedSound=false;
								GameController.PlayExtra2D(GameController.GCO.SOUND_lock,0.4f,1.0f);
							}
						 }
						// The marker flies from Cible_Start to the target while shrinking from
						// 1+Scale to Scale.
						Vector3 p=Vector3.Lerp(ArrayLockInfo[i].Cible_Start,ArrayLockInfo[i].Cible_Destination,lerp);
						float s=Mathf.Lerp(1.0f+ArrayLockInfo[i].Scale,ArrayLockInfo[i].Scale,lerp);
						// c grows with depth. At depth 1000, c is 10, so brightness l is 0.75 and
						// 10 is added to the size before the 0.07 factor. From depth 2800 on, l
						// stays at the 0.3 floor.
						float c=ArrayLockInfo[i].Cible_Destination2D.z*0.01f;
						float l=1.0f-c*0.025f;
						if(l<0.3f) l=0.3f;
						s+=c;
						s*=0.07f;
						GameController.SpriteEffect.Insert3DSprite(adjust3D(p,ArrayLockInfo[i].OffsetZ),new Vector3(s,s,1.0f),new Color(l,l,l,1.0f),phase2,23);
					}
				}
				else ArrayLockInfo[i].canbelocked=false;
			}
			else
			{
				ArrayLockInfo[i].canbelocked=false;
			}
		}
	}
	
	/// <summary>
	/// Locks the unlocked candidate nearest to poscible on the virtual screen; the distance also
	/// counts the depth difference held in z. Needs TargetInRange and a non-zero
	/// GameController.Heros_Lock, and spends 2 of it, flooring at 0.
	/// </summary>
	public bool LockeBestLock(Vector3 poscible)
	{
		int i,index=-1;
		float bestdist=1000000000;
		
		if(!TargetInRange) return false;
		if(GameController.Heros_Lock==0) return false;
		
		Vector3 pt2D=convert3D2D(poscible);
		
		for(i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked && !ArrayLockInfo[i].MissileLocked)
			{
				Vector3 p=pt2D-ArrayLockInfo[i].Cible_Destination2D;
				float v=p.x*p.x+p.y*p.y+p.z*p.z;
				if(v<bestdist)
				{
					bestdist=v;
					index=i;
				}
			}
		}
		if(index>=0)
		{
			if(GameController.Heros_Lock>=2) GameController.Heros_Lock-=2;
			else GameController.Heros_Lock=0;
			ArrayLockInfo[index].MissileLocked=true;
			ArrayLockInfo[index].phase=1;
			// The marker starts beside the camera: to the left when GlobalUniqueID is odd, to the
			// right when it is even. Setting phase to 1 starts the animation in ManageLock.
			if((GlobalUniqueID & 1)>0) 
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(-100,30,10);
			}
			else
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(100,30,10);
			}
			return	true;
		}
		return false;
	}
	
	/// <summary>
	/// Starts a lock the same way as LockeBestLock, but filters by WhatType and compares world
	/// distance. It has no TargetInRange check and no Heros_Lock cost.
	/// </summary>
	public	bool LockBestLockType(Vector3 pos,int type)
	{
		int i,index=-1;
		float bestdist=1000000000;
		
		for(i=0;i<MaxLockInfo;i++)
		{
			if(!ArrayLockInfo[i].MissileLocked && ArrayLockInfo[i].canbelocked && ArrayLockInfo[i].WhatType==type)
			{
				Vector3 p=ArrayLockInfo[i].Cible_Destination-pos;
				float v=p.magnitude;
				if(v<bestdist)
				{
					bestdist=v;
					index=i;
				}
			}
		}
		if(index>=0)
		{
			ArrayLockInfo[index].MissileLocked=true;
			ArrayLockInfo[index].phase=1;
			if((GlobalUniqueID & 1)>0)
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(-100,30,10);
			}
			else
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(100,30,10);
			}
			return	true;
		}
		return false;
	}
	
	/// <summary>
	/// For each lockable slot, records the horizontal distance from pos. Slots closer than
	/// mindistance are flagged in area and get the full 3D rotation towards them, plus the angle
	/// between the flat direction to them and qpath. Must run before DoWeHaveTargetGROUND, which
	/// reads these fields.
	/// </summary>
	public	void	CalculTargetGround(Vector3 pos,float mindistance,Quaternion qpath)
	{
		int i,index=-1;
		for(i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked)
			{
				ArrayLockInfo[i].GROUND_in_area=false;
				Vector3 p4=ArrayLockInfo[i].Cible_Destination;
				Vector3 p3=p4-pos;
				// Height is dropped so the distance is measured on the ground plane.
				p3.y=0;
				float res=p3.magnitude;
				ArrayLockInfo[i].GROUND_distance_heros=res;
				if(res<mindistance)
				{
					ArrayLockInfo[i].GROUND_in_area=true;
					Vector3 relativePos=p4-pos;
					Quaternion torot=Quaternion.LookRotation(relativePos,Vector3.up);
					ArrayLockInfo[i].GROUND_totarget=torot;
					relativePos.y=0;
					Quaternion uptodown=Quaternion.LookRotation(relativePos,Vector3.up);
					float angle=Quaternion.Angle(uptodown,qpath);
					ArrayLockInfo[i].GROUND_angle_path=angle;
					index=i;
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the in-area slot with no action set (Action below 0) and the smallest distance times
	/// GROUND_priority. Candidates must lie strictly between mind and maxd and within an angle of
	/// the path that goes from minangle at distance 0 to 15 degrees at maxd/2 and beyond. Example:
	/// maxd 400, minangle 45 and distance 100 give alpha 0.5 and an allowed angle of 30. The ref
	/// outputs are written only on a match.
	/// </summary>
	public	bool	DoWeHaveTargetGROUND(float mind,float maxd,float minangle,ref int index,ref int id,ref Quaternion totarget)
	{
		float bestdist=1000000000;
		bool ret=false;
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked)
			{
				float v=ArrayLockInfo[i].GROUND_distance_heros*ArrayLockInfo[i].GROUND_priority;
				if(v<bestdist && ArrayLockInfo[i].GROUND_in_area && ArrayLockInfo[i].Action<0)
				{
					float alpha=ArrayLockInfo[i].GROUND_distance_heros/(maxd*0.5f);
					if(alpha<0) alpha=0;
					if(alpha>1) alpha=1;
					float dynangle=Mathf.Lerp(minangle,15,alpha);
					if(ArrayLockInfo[i].GROUND_distance_heros>mind
					&& ArrayLockInfo[i].GROUND_distance_heros<maxd 
					&& Mathf.Abs(ArrayLockInfo[i].GROUND_angle_path)<=dynangle)
					{
						index=i;
						id=ArrayLockInfo[i].LockedID;
						totarget=ArrayLockInfo[i].GROUND_totarget;
						bestdist=v;
						ret=true;
					}
				}
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Same selection as DoWeHaveTargetGROUND, restricted to slots whose WhatType equals type.
	/// </summary>
	public	bool	DoWeHaveTargetGROUNDType(float mind,float maxd,float minangle,ref int index,ref int id,ref Quaternion totarget,int type)
	{
		float bestdist=1000000000;
		bool ret=false;
		
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked && ArrayLockInfo[i].WhatType==type)
			{
				float v=ArrayLockInfo[i].GROUND_distance_heros*ArrayLockInfo[i].GROUND_priority;
				if(v<bestdist && ArrayLockInfo[i].GROUND_in_area && ArrayLockInfo[i].Action<0)
				{
					float alpha=ArrayLockInfo[i].GROUND_distance_heros/(maxd*0.5f);
					if(alpha<0) alpha=0;
					if(alpha>1) alpha=1;
					float dynangle=Mathf.Lerp(minangle,15,alpha);
					if(ArrayLockInfo[i].GROUND_distance_heros>mind
					&& ArrayLockInfo[i].GROUND_distance_heros<maxd 
					&& Mathf.Abs(ArrayLockInfo[i].GROUND_angle_path)<=dynangle)
					{
						index=i;
						id=ArrayLockInfo[i].LockedID;
						totarget=ArrayLockInfo[i].GROUND_totarget;
						bestdist=v;
						ret=true;
					}
				}
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Same as LockeBestLock, but the nearest candidate is chosen by squared world distance to
	/// poscible.
	/// </summary>
	public	bool LockClosestLock(Vector3 poscible)
	{
		int i,index=-1;
		float bestdist=1000000000;
		
		if(!TargetInRange) return false;
		if(GameController.Heros_Lock==0) return false;
				
		for(i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked && !ArrayLockInfo[i].MissileLocked)
			{
				Vector3 p=poscible-ArrayLockInfo[i].Cible_Destination;
				float v=p.x*p.x+p.y*p.y+p.z*p.z;
				if(v<bestdist)
				{
					bestdist=v;
					index=i;
				}
			}
		}
		if(index>=0)
		{
			if(GameController.Heros_Lock>=2) GameController.Heros_Lock-=2;
			else GameController.Heros_Lock=0;
			ArrayLockInfo[index].MissileLocked=true;
			ArrayLockInfo[index].phase=1;
			if((GlobalUniqueID & 1)>0) 
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(-100,30,10);
			}
			else
			{
				ArrayLockInfo[index].Cible_Start=GameController.TheCamera.camera.transform.TransformPoint(100,30,10);
			}
			return	true;
		}
		return false;
	}
	
	/// <summary>
	/// Fires one pooled missile for each occupied slot whose lock animation has run at least 100 ms
	/// and has not fired yet. Each missile receives the slot's ID and index so it can follow the
	/// target through GetTargetPos. When the pool is empty, the slot stays unfired and is retried
	/// on a later call.
	/// </summary>
	public	bool LaunchMissile(GameObject hero,HeroScript script)
	{
		bool ret=false;
		
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(!ArrayLockInfo[i].MissileIsLaunched && ArrayLockInfo[i].phase>=100 && ArrayLockInfo[i].target!=null)
			{
				GameObject o=GameController.GetMissileFromPool();
				if(o!=null)
				{
					ret=true;
					o.SetActiveRecursively(true);
					ArrayLockInfo[i].MissileIsLaunched=true;
					MissileScript m=o.GetComponent<MissileScript>();
					m.Init(ArrayLockInfo[i].LockedID,i,script.Speed.z,hero.transform.position,hero.transform.rotation);
				}
			}
		}
		// Runs once per call when at least one missile left, not once per missile.
		if(ret) GameController.Start_Shoot_Accuracy(5.0f);
		return ret;
	}
	
	/// <summary>
	/// Reads the target's live position rather than the cached aim point; OffsetY is added only
	/// when the transform position is used.
	/// </summary>
	public	bool	GetTargetPos(int index,int id,ref Vector3 pos)
	{
		if(index>=0)
		{
			if(ArrayLockInfo[index].LockedID==id) 
			{
				if(!ArrayLockInfo[index].UseColliderCenter)
				{
					pos=ArrayLockInfo[index].target.transform.position;
					pos.y+=ArrayLockInfo[index].OffsetY;
				}
				else
				{
					pos=ArrayLockInfo[index].target.collider.bounds.center;
				}
				return true;
			}
			else return false;
		}
		else return false;
	}
	
	/// <summary>
	/// Assigns each cannon, in array order, the nearest lockable slot within 8000 units that no
	/// earlier cannon took, so no two cannons share a target. A cannon with no candidate keeps
	/// whatever target[j] already held, and target must be at least as long as cannon.
	/// </summary>
	public	void	GetTargetCannon(GameObject[] cannon,ref Vector3[] target,Quaternion heros)
	{
		int cannoncount=cannon.Length;
		
		
		// Clearing the claims first makes each call recompute the assignment from scratch.
		for(int i=0;i<MaxLockInfo;i++) ArrayLockInfo[i].CannonTarget=false;
		
		for(int j=0;j<cannoncount;j++)
		{
			int index=-1;
			float bestdist=8000;

			for(int i=0;i<MaxLockInfo;i++)
			{
				if(ArrayLockInfo[i].canbelocked && !ArrayLockInfo[i].CannonTarget)
				{
					Vector3 p=ArrayLockInfo[i].Cible_Destination;
					float v=Vector3.Distance(p,cannon[j].transform.position);
					float vv=v;
					if(vv<bestdist)
					{
						index=i;
						bestdist=vv;
					}
				}
			}
			if(index>=0)
			{
				target[j]=ArrayLockInfo[index].Cible_Destination;
				ArrayLockInfo[index].CannonTarget=true;
			}
		}
	}
	
	/// <summary>
	/// Chooses uniformly among lockable slots closer than max to hpos; the integer Random.Range
	/// excludes ncpt, so only listed slots can be picked. target is left unchanged when none
	/// qualify.
	/// </summary>
	public	bool	GetTargetRandom(ref Vector3 target,Vector3 hpos,float max)
	{
		int[] cpt=new int[MaxLockInfo];
		int ncpt=0;
		
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked)
			{
				if((ArrayLockInfo[i].Cible_Destination-hpos).magnitude<max) cpt[ncpt++]=i;
			}
		}
		if(ncpt==0) return false;

		target=ArrayLockInfo[cpt[Random.Range(0,ncpt)]].Cible_Destination;
		return true;
	}
	
	/// <summary>
	/// Prefers slots whose WhatType is not 0.
	/// </summary>
	public	bool	GetTargetRandomButBidon(ref Vector3 target,Vector3 hpos,float max)
	{
		int[] cpt=new int[MaxLockInfo];
		int ncpt=0;

		// On enleve tout ce qui est destructible
		for(int i=0;i<MaxLockInfo;i++)
		{
			if(ArrayLockInfo[i].canbelocked)
			{
				if((ArrayLockInfo[i].Cible_Destination-hpos).magnitude<max && ArrayLockInfo[i].WhatType!=0) cpt[ncpt++]=i;
			}
		}
		if(ncpt==0) return GetTargetRandom(ref target,hpos,max);	// sauf si y a pas d'autres cibles !

		target=ArrayLockInfo[cpt[Random.Range(0,ncpt)]].Cible_Destination;
		return true;
	}

	/// <summary>
	/// Single-cannon form of the array overload; the result goes to target[0].
	/// </summary>
	public	void	GetTargetCannon(GameObject cannon,ref Vector3[] target,Quaternion heros)
	{
		int cannoncount=1;
		
		for(int i=0;i<MaxLockInfo;i++) ArrayLockInfo[i].CannonTarget=false;
		
		for(int j=0;j<cannoncount;j++)
		{
			int index=-1;
			float bestdist=8000;

			for(int i=0;i<MaxLockInfo;i++)
			{
				if(ArrayLockInfo[i].canbelocked && !ArrayLockInfo[i].CannonTarget)
				{
					Vector3 p=ArrayLockInfo[i].Cible_Destination;
					float v=Vector3.Distance(p,cannon.transform.position);
					float vv=v;
					if(vv<bestdist)
					{
						index=i;
						bestdist=vv;
					}
				}
			}
			if(index>=0)
			{
				target[j]=ArrayLockInfo[index].Cible_Destination;
				ArrayLockInfo[index].CannonTarget=true;
			}
		}
	}
}
