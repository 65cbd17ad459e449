/*
 * A pooled particle explosion. Awake turns emission off, Init places the object and bursts every
 * child emitter, and the next Update turns continuous emission back off. After the given time in
 * seconds the object deactivates itself.
 */
using UnityEngine;

public class NewExplosionScript : MonoBehaviour {
	float			alive;
	bool			needstop;
	Component[]		ps;
	
	void Awake(){
		ps=(gameObject.GetComponentsInChildren(typeof(ParticleEmitter)));

		for (int i=0;i<ps.Length;i++) {
    		ParticleEmitter part=(ParticleEmitter) ps[i];
			part.emit=false;
		}
	}
	
	public void  Init(Vector3 pos,float time){
		transform.position=pos;
		
		for (int i=0;i<ps.Length;i++) {
    		ParticleEmitter part=(ParticleEmitter) ps[i];
			part.emit=true;
			part.Emit();
		}
		
		needstop=true;
		alive=time;
	}
	
	
	void 	Update () {
		alive-=GameController.DeltaTimeFloat;
		if (needstop) {
			for (int i=0;i<ps.Length;i++) {
    			ParticleEmitter part=(ParticleEmitter) ps[i];
				part.emit=false;
			}
			needstop=false;
		}
		
		if (alive<0) {
			gameObject.SetActiveRecursively(false);	
			return;
		}
	}

}
