// Bits du joystick des menus (GameController.runjoy), tels que TheJoyScript les pose
public enum Joy_Code : uint
{
	JOY_s_HAUT = TheJoyScript.JOY_UP,
	JOY_s_BAS = TheJoyScript.JOY_DOWN,
	JOY_s_FIRE = TheJoyScript.JOY_A
}
