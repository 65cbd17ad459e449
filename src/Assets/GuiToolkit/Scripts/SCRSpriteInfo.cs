using UnityEngine;


/// <summary>
/// Plain data for one sprite: which texture and palette it uses, its UV rectangle, its size and its
/// reference pixel.
/// </summary>
public struct SPRSpriteInfo
{
	public ushort 	textureIndex;
	public ushort 	palette;
	public Vector2 	startUV;
	public Vector2 	endUV;
	public ushort	width;
	public ushort 	height;
	public Vector2 	referencePixel;
	
	public SPRSpriteInfo(ushort tId, ushort pal, Vector2 suv, Vector2 euv, ushort w, ushort h, Vector2 refPix)
	{
		textureIndex 	= tId;
		palette 		= pal;
		startUV 		= suv;
		endUV 			= euv;
		width			= w;
		height			= h;
		referencePixel	= refPix;
	}
}

public struct SCRTextureFile
{
	/// <summary>
	/// Every member has an explicit value, so reordering or adding members does not renumber the
	/// existing ones.
	/// </summary>
	public enum SCRTextureFormat {
		 PVRT4		= 0 // RGBA 4 bits per pixel ios ( doesn't support alpha )
		,PVRT4Alt	= 1	// pvrt with narrow aspect ratio
		,PVRT2		= 2 // RGBA 2 bits per pixel ios
		,PVRT2Alt	= 3	// pvrt with narrow aspect ratio
		,RGBA32		= 4	// RGBAA 4 bytes per pixel ios / win32 513x513 texture
		,RGBA24		= 5	// RGB24 32bit aligned
		,Palette256	= 6 // 8 bits per pixel ios
		,ATIMobileNoAlpha = 7 // mobile atf compressed texture ( for iOS )
		,ATIMobileAlpha = 8 // mobile atf compress texture that supports an alpha channel ( for iOS )
		,DXT1NoAlpha = 9 // 4bits per pixel android ( no alpha channel )
		,DXT1Alpha   = 10 // 4bits per pixel android ( with 1 bit alpha channel )
		,DXT3		 = 11 // 8bits per pixel android win32 ( RGBA )
		,DXT5        = 12 // 8 bits per pixel win32/mac ( RGBA )
	};
	
	public SCRTextureFormat format;
	public uint	textureWidth;
	public uint textureHeight;
	/// <summary>
	/// minUV and maxUV bound the used area of the texture, kept beside its full pixel size.
	/// </summary>
	public Vector2 minUV;
	public Vector2 maxUV;
	
	public SCRTextureFile(SCRTextureFormat fmt, uint width, uint height, Vector2 min, Vector2 max)
	{
		format 			= fmt;
		textureWidth 	= width;
		textureHeight 	= height;
		minUV 			= min;
		maxUV 			= max;
	}
}
