/*
 * Static SCRTextureFile: RGBA32, square 1024 by 1024, vectors (0,0) and (1,1).
 */
using UnityEngine;

public class epilog2TextureInfo
{
	
  public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA32, 1024, 1024,  new Vector2(0,0), new Vector2(1,1));
}
