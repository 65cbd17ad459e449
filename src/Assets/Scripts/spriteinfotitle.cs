/*
 * Provides a fixed table of sprite entries, built once as a static array of SPRSpriteInfo values
 * when the class is first used. Callers read the entries straight from the class without creating
 * an instance.
 */
using UnityEngine;

/// <summary>
/// The class has no instance state or methods, so the static array below is all it offers, and
/// every caller shares that one array.
/// </summary>
public class titleSpriteInfo
{
	/// <summary>
	/// The array has 14 entries, and each is known only by its position, so inserting, removing or
	/// reordering lines changes which entry a given index reaches. Every entry passes zero for both
	/// leading ushort arguments. The field is public and not readonly, so any code can replace the
	/// array or overwrite entries, and every later reader sees that change.
	/// </summary>
	public static SPRSpriteInfo[] spriteInfo = new SPRSpriteInfo[]{
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0078125f, 0.9921875f), new Vector2(0.9589844f, 0.6982422f), (ushort)974, (ushort)301, new Vector2(485.000000f, 148.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.5000000f), new Vector2(0.3671875f, 0.4560547f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3750000f, 0.5000000f), new Vector2(0.7265625f, 0.4560547f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3046875f, 0.6093750f), new Vector2(0.6562500f, 0.5644531f), (ushort)360, (ushort)46, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3046875f, 0.5546875f), new Vector2(0.6562500f, 0.5097656f), (ushort)360, (ushort)46, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.4453125f), new Vector2(0.3671875f, 0.4013672f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3750000f, 0.4453125f), new Vector2(0.7265625f, 0.4013672f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.3906250f), new Vector2(0.3671875f, 0.3466797f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3750000f, 0.3906250f), new Vector2(0.7265625f, 0.3466797f), (ushort)360, (ushort)45, new Vector2(179.000000f, 23.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.3359375f), new Vector2(0.5097656f, 0.3173828f), (ushort)506, (ushort)19, new Vector2(253.000000f, 8.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.6875000f), new Vector2(0.2900391f, 0.6220703f), (ushort)281, (ushort)67, new Vector2(140.000000f, 33.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.3046875f, 0.6875000f), new Vector2(0.5791016f, 0.6220703f), (ushort)281, (ushort)67, new Vector2(140.000000f, 33.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.5937500f, 0.6875000f), new Vector2(0.8681641f, 0.6220703f), (ushort)281, (ushort)67, new Vector2(140.000000f, 33.000000f)),
		new SPRSpriteInfo((ushort)0, (ushort)0, new Vector2(0.0156250f, 0.6093750f), new Vector2(0.2900391f, 0.5439453f), (ushort)281, (ushort)67, new Vector2(140.000000f, 33.000000f)),
	};
}
