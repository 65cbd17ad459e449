/// <summary>
/// Shared static RGBA32 texture setup: 1024 by 640, vectors (0, 0.375) and (1, 1).
/// </summary>
public class txt3jTextureInfo {
	public static SCRTextureFile textureInfo = new SCRTextureFile(SCRTextureFile.SCRTextureFormat.RGBA32, 1024, 640, new UnityEngine.Vector2(0.0f, 0.375f), new UnityEngine.Vector2(1.0f, 1.0f));
}
