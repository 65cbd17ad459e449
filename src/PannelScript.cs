/*
 * An advertising panel that cycles through images from a texture atlas: it stays lit, fades out
 * over one second, picks a different image, then fades back in. Its trigger sends the collider's
 * center height to the root of anything touching it.
 */
using UnityEngine;

public class PannelScript : MonoBehaviour {

	float YCOL;
	int 		index;

	GameObject Sign;
	
	public bool IsHorizontal=true;
	float		light;
	
	int			Etat;
	
	float		Cpt;
	
	int			lastpub=-1;
	
	void OnTriggerStay( Collider other) {
	
		// recheche Parent maxi
		Transform parentTransform=other.transform;
		while (parentTransform.parent) {
			parentTransform=parentTransform.parent;
		}
		
		parentTransform.gameObject.SendMessage("FrontOBJCollisionProcess",YCOL,SendMessageOptions.DontRequireReceiver);
	}
	
	
	/// <summary>
	/// s picks an atlas cell, and stepping forward avoids showing the previous image again. v is a
	/// pixel row in a 512-texel texture, e.g. 118 gives (118-2)/512 = 0.2266 as the texture offset.
	/// </summary>
	void	ChoosePUB(bool first) {
		int		s;
		float	h=0;
		float	v=2;
		
		if (IsHorizontal) {
			s=Random.Range(0,3);
			while (s==lastpub) {
				s=(s+1)%3;
			}
			h=0.5f;
			if (s==0) v=118;
			if (s==1) v=233;
			if (s==2) v=350;
		} else {
			s=Random.Range(0,5);
			while (s==lastpub) {
				s=(s+1)%5;
			}
			h=0;
			if (s==0) v=2;
			if (s==1) v=118;
			if (s==2) v=233;
			if (s==3) v=350;
			if (s==4) {
				h=0.5f;
				v=2;	
			}
		}
		
		lastpub=s;
		
		v-=2;
		v/=512;
	
		if (IsHorizontal) h=0.5f;
		
		Cpt=3;
		
		// The first choice starts fully lit and holds for 3 to 7 seconds, so panels do not change
		// together; later choices start dark and fade in.
		if (first) {
			light=1;
			Etat=0;
			Cpt+=Random.Range(0,5);
		} else  {
			Etat=1;
			light=0;
		}
		
		
		Sign.renderer.material.color=new Color(light,light,light,1);
		Sign.renderer.material.SetTextureOffset("_MainTex",new Vector2(-h,-v));
	}
	
	
	public void Init(int indx,int deb) {
		index=indx;
		Sign=GameController.GetChild(gameObject,"SignAd");	
		
		ChoosePUB(true);
	}


	void Awake () {
	
		Collider 	col=gameObject.collider;
		if (col!=null) YCOL=col.bounds.center.y;
	}



	void Update () {
		
		if (GameController.Heros_Progression>GameController.CurrentStaticAndDynamic[index].endingPercentage*1000) {
			gameObject.SetActiveRecursively(false);
			return;
		}
		
	
		float dt=GameController.DeltaTimeFloat;

		// States: 0 holds the image for Cpt seconds, 1 fades in, and 2 fades out and then picks
		// the next image.
		switch (Etat) {
			case 0 : // fixe
				Cpt-=dt;
				if (Cpt<0) {
					Etat=2;
				}
				break;
			case 1 : // allume
				light+=dt;
				if (light>=1) {			
					light=1;			
					Cpt=3;
					Etat=0;
				}
				Sign.renderer.material.color=new Color(light,light,light,1);
				break;
			case 2:		// extinc
				light-=dt;
				if (light<0) {			
					light=0;	
					Sign.renderer.material.color=new Color(light,light,light,1);		
					ChoosePUB(false);
				} else {
					Sign.renderer.material.color=new Color(light,light,light,1);
				}
				break;
		}
	}
}
