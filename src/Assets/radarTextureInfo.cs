/*
 * Static SCRTextureFile in RGBA24, 128 by 64, vectors (0,0.5) and (1,1).
 */
using UnityEngine;

public class radarTextureInfo
{
	
  public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA24, 128, 64,  new Vector2(0f,0.5f), new Vector2(1,1));
}
