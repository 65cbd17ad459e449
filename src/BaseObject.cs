// Objets du decor et layers de leurs collisions virtuelles (VirtualCollisionScript.Init)
public class BaseObject
{
	public static class ObjectType
	{
		// coup du heros (plasma, rayon) : layer offensif du heros, touche ennemis et decor
		public const uint ROCK = (uint)GameController.LAYERMASK.HEROS_OFFENSIF;
	}
}
