/*
 * Copies each rendered camera image into Grabtexture and passes it on unchanged.
 */
using UnityEngine;

public class MyGrabPass : MonoBehaviour 
{
		public RenderTexture Grabtexture;
		
		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
				Graphics.Blit(source, Grabtexture);
				Graphics.Blit(source, destination);
		}
}
