/// <summary>
/// Encapsulates data associated with SPR sprite sheet files found in
/// Super Mario 64 DS.
/// </summary>
public struct SPRSpriteFile
{
	/// <summary>
	/// Gets or sets the number sprites.
	/// </summary>
	/// <value>The number sprites.</value>
	public ushort numSprites;

	/// <summary>
	/// Gets or sets the width of the texture.
	/// </summary>
	/// <value>The width of the texture.</value>
	public uint textureWidth;

	/// <summary>
	/// Gets or sets the height of the texture.
	/// </summary>
	/// <value>The height of the texture.</value>
	public uint textureHeight;

	/// <summary>
	/// Gets or sets the number of textures.
	/// </summary>
	/// <value>The number of textures.</value>
	public uint numTextures;

}
