using UnityEngine;

public class SpaceStationScript : MonoBehaviour {
	Vector3 Center;
	public int TheLife=1000;
	int Life;
	int TotalDamage;
	ChangeShaderCollider cs;
	bool Touchable=false;
	float Radius;
	public float ZDistanceFade=1000;
	bool visible=true;
	
	/////////////// Prendre des dégats sur des cibles Multiple n1 en plus du Boss//////////////
	const int NbWeakPoint=1;
	GameObject[] WeakPoint=new GameObject[NbWeakPoint];
	Vector3[] WeakPointOffset=new Vector3[NbWeakPoint];
	Vector3[] WeakPointLookAt=new Vector3[NbWeakPoint];
	int[] LockIndex=new int[NbWeakPoint];
	int[] LockID=new int[NbWeakPoint];
	int[] CurrentDamage=new int[NbWeakPoint];
	bool[] CurrentDamageEject=new bool[NbWeakPoint];
	bool[] CurrentDamageFlamme=new bool[NbWeakPoint];
	Vector3[] CurrentDamagePos=new Vector3[NbWeakPoint];
	bool[] CurrentDamageSlowMotion=new bool[NbWeakPoint];
	float[] CurrentDamageSlowMotionDelay=new float[NbWeakPoint];
	bool[] CurrenDamageMissile=new bool[NbWeakPoint];
	///////////////
	ushort Etat;
	
	Light light=null;
	Color lightbasecolor;
	LaserScript TheLaserScript;
	Color[] ImpactShaderColor=new Color[NbWeakPoint];
	Vector3[] ImpactShaderImpact=new Vector3[NbWeakPoint];
	float[] ImpactShaderAttenuation=new float[NbWeakPoint];
	
	float[] ImpactInFlamme=new float[NbWeakPoint];
	
	float Flat_R;
	float Flat_G;
	float Flat_B;
	
	int Cpt;
	float[] VarF=new float[8];
	
	void Awake () {	

#if true
		cs=new ChangeShaderCollider(gameObject,"space",GetInstanceID(),
									ChangeShaderCollider.ShaderType.ORIGINAL,false);
		cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSLDIMPACT,
		                               ChangeShaderCollider.ShaderType.BOSSLDIMPACT,ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
		SphereCollider ssp=null;
		ssp=GetComponentInChildren(typeof(SphereCollider)) as SphereCollider;
		if(ssp==null)
		{
			ssp=GetComponent(typeof(SphereCollider)) as SphereCollider;
		}
		light=GetComponentInChildren(typeof(Light)) as Light;
		if(light!=null){
			lightbasecolor=light.color;
		}
		if(ssp!=null)
		{
			Radius=ssp.radius;
			Center=ssp.center;
		}
		else Radius=1;
		///////////////////////
		WeakPoint[0]=gameObject;
		WeakPointOffset[0]=gameObject.collider.bounds.center-gameObject.transform.position;
		WeakPointLookAt[0]=gameObject.collider.bounds.center-gameObject.transform.position;
		WeakPointOffset[0].z-=500;
		TheLaserScript=gameObject.GetComponentInChildren(typeof(LaserScript)) as LaserScript;
#endif
	}
	
	public void Init(){
int i;
	
		cs.ResetGlobalVar();
		Etat=0;
		for(i=0;i<NbWeakPoint;i++){
			CurrentDamage[i]=0;
			CurrentDamageEject[i]=false;
			CurrentDamageFlamme[i]=false;
			CurrentDamageSlowMotion[i]=false;
			CurrenDamageMissile[i]=false;
			LockID[i]=LockIndex[i]=-1;
			ImpactShaderColor[i].a=0;
			ImpactInFlamme[i]=0;
			CurrentDamageSlowMotionDelay[i]=0;

		}
		TotalDamage=0;
		Life=TheLife;
		Etat=0;
		Touchable=false;
		Vector3 tmp=transform.localScale;
float scalemax;
		scalemax=tmp.x;
		if(tmp.y>scalemax) scalemax=tmp.y;
		if(tmp.z>scalemax) scalemax=tmp.z;
		Radius*=scalemax;
	}
	
	void ApplyDamage(ColInfo data){
	int damage;
		damage=data.force;
		if(Life>0 && Touchable==true){
		int acqui=0;
			if(acqui>=0){
				CurrenDamageMissile[acqui]=data.missile;
				if(damage>=512){
					damage-=512;
					if(CurrentDamageSlowMotionDelay[acqui]<=0){
					CurrentDamageSlowMotion[acqui]=true;
					}
				}
				if(damage>=256){
					damage-=256;
					CurrentDamageEject[acqui]=true;
				}
				if(damage>=128){
					CurrentDamageFlamme[acqui]=true;
					damage-=128;
					CurrentDamageEject[acqui]=true;
				}
				damage&=0x7f;
				if(CurrentDamage[acqui]==0){
					CurrentDamagePos[acqui]=data.pos;
				}
				else{
					CurrentDamagePos[acqui]+=data.pos;
					CurrentDamagePos[acqui]*=0.5f;
				}
				CurrentDamage[acqui]+=damage;
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		Transform tr;
		tr=other.transform;
		while (tr.parent) tr=tr.parent;
		float[] d=new float[5];
		Vector3 pos=transform.TransformPoint(Center);
		d[0]=pos.x;
		d[1]=pos.y;
		d[2]=pos.z;
		d[3]=Radius;
		d[4]=0;
		tr.gameObject.SendMessage ("LevelOBJCollision",d, SendMessageOptions.DontRequireReceiver);
	}
	
	// Update is called once per frame
	void Update () {
	Vector3 pos;
	float dt;
	float dist;
	bool lock_ok=false;
	int n;
	int nb_impact;
	SphereCollider sp;
	
		pos=transform.position;
		dt=GameController.DeltaTimeFloat;
		Flat_R=-1;
		switch(Etat){
		case 0:
			dist=Vector3.Distance(pos,GameController.TheHeros.transform.position);
			if(dist>2000) break;
			
			GameController.Heros_Draw_Overlay=false;
			GameController.Heros_Time_Is_On=false;
			GameController.Heros_CanShoot=false;
			GameController.TheHeroScript.AutoPilotZ=400;
			
			if(dist>1300) break;
			
			if(GameController.TheHeroScript.ModeBoss==false) break;
			
			Cpt=0;
			VarF[0]=0;
			Etat=1;
			break;
		case 1:
			Touchable=false;
			if(GameController.TheCameraScript.JumpInProgress==false){
				if(Cpt==1){
					ImpactShaderColor[Cpt-1]=new Color(0,0,0,0);
					GameController.Heros_Draw_Overlay=true;
					GameController.Heros_Time_Is_On=true;
					GameController.TheHeroScript.AutoPilotZ=0;
					GameController.Heros_CanShoot=true;
					GameController.TheHeroScript.IntroText_cpt=5000;
					GameController.TheHeroScript.IntroText_phase=5;
					GameController.TheHeroScript.IntroText_voice=-1;
					GameController.BossSpr=144;
					Etat=2;
					Cpt=0;
					VarF[0]=0;
					break;
				}
				if(Cpt>0){
					ImpactShaderColor[Cpt-1]=new Color(1,0,0,0);
				}
				VarF[0]+=dt;
				if(VarF[0]>0.5f){
					GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt],WeakPointLookAt[Cpt],-1,WeakPoint[Cpt].transform,0,36f);
					Cpt++;
					VarF[0]=0;
				}
			}
			else{
				if((GameController.VblCounter_Display&31)>15){
				ImpactShaderColor[Cpt-1]=new Color(1,0,0,1);
				}
				else{
				ImpactShaderColor[Cpt-1]=new Color(1,0,0,0.1f);
				}
			}
			break;
		case 2:
			lock_ok=true;
			Touchable=true;
			break;
		}
		if(Flat_R>=0 && GameController.TheCameraScript.JumpInProgress==false){
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(Flat_R,Flat_G,Flat_B,1),true);
		}
		else if(Etat!=3){
			nb_impact=0;
			for(n=0;n<NbWeakPoint;n++){
				if(ImpactShaderColor[n].a>0) nb_impact++;
			}
			if(nb_impact==0){
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			}
			else{
			int actif=0;
			int cnt_nb=0;
				if(nb_impact>1){
					actif=GameController.VblCounter_Display%nb_impact;
				}
				for(n=0;n<NbWeakPoint;n++){
					if(ImpactShaderColor[n].a>0){
						if(cnt_nb==actif){
							ImpactShaderImpact[n]=WeakPoint[n].collider.bounds.center;
							sp=WeakPoint[n].collider as SphereCollider;
							ImpactShaderAttenuation[n]=sp.radius*1;
							cs.SetShaderBossImpact(ImpactShaderColor[n],ImpactShaderImpact[n],ImpactShaderAttenuation[n]);
						}
						cnt_nb++;
						ImpactShaderColor[n].a-=dt*8;
						if(ImpactShaderColor[n].a<0) ImpactShaderColor[n].a=0;
					}
				}
			}
		}
for(n=0;n<NbWeakPoint;n++){
	if(lock_ok==true){
		if(LockIndex[n]<0){
			LockIndex[n]=GameController.MissileLockSystem.GetLock(WeakPoint[n],2,1,0,100,true);
			LockID[n]=GameController.MissileLockSystem.GetLockID(LockIndex[n]);
		}
	}
	else{
		if(LockIndex[n]>=0){
			GameController.MissileLockSystem.DeleteLock(LockIndex[n],LockID[n]);
			LockIndex[n]=-1;
		}
	}
	if(LockIndex[n]>=0){
		LockIndex[n]=GameController.MissileLockSystem.UpdateLock(LockIndex[n],LockID[n],true);
	}
}
		GameController.BossEnergieCurrent=Life;
for(n=0;n<NbWeakPoint;n++){
			Life-=CurrentDamage[n];
			CurrentDamage[n]=0;
			CurrentDamageEject[n]=false;
			CurrentDamageFlamme[n]=false;
			CurrentDamageSlowMotion[n]=false;
			CurrenDamageMissile[n]=false;
		}

	}
}
