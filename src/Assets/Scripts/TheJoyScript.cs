/*
 * Gathers player input each frame into shared static state: a direction vector in AnalogDir and a
 * bit mask of held buttons in JoyButton. Run reads the tilt sensor through a calibration rotation,
 * then arrow and letter keys, then a remappable USB pad through CheckUsbJoy, then the touch
 * screen. Touch points are scaled to a 1280 by 800 space and stored in ListTouchFinger for the
 * TouchZone queries. Init must run before Run, since it allocates the touch array and builds the
 * rotations; CalibrateStart arms a 120-frame averaging that Run advances. ScanKeys reports the
 * first pad input held, encoded the way CheckUsbJoy decodes remap entries.
 */
using UnityEngine;


public static class TheJoyScript 
{
	public struct TouchFinger
	{
		public int x;
		public int y;
	}
	
	public const bool UseUnity4 = true;
	
	//Controleur virtuel
	public static Vector3 AnalogDir;
	/// <summary>
	/// Bit flags OR-ed into JoyButton; each button has its own bit, so several can be held at once.
	/// </summary>
	public const uint JOY_UP = 0x1;
	public const uint JOY_DOWN = 0x2;
	public const uint JOY_LEFT = 0x4;
	public const uint JOY_RIGHT = 0x8;
	public const uint JOY_A = 0x10;
	public const uint JOY_B = 0x20;
	public const uint JOY_C = 0x40;
	public const uint JOY_PAUSE = 0x80;
	public const uint JOY_L = 0x100;
	public const uint JOY_R = 0x200;
	
	//Bouton pour le joystick USB (bluetooth PS3)
	public const int TYPE_AXIS = 0x00100000;
	/// <summary>
	/// Layout of a USB remap entry as read by CheckUsbJoy and built by ScanKeys: the low byte is
	/// the button or axis number, TYPE_AXIS marks an axis, and POSITIVE_ACTIVATED means the axis
	/// fires when pushed above zero rather than below. Button and negative are zero, so they are
	/// the defaults.
	/// </summary>
	public const int TYPE_BUTTON = 0x00000000;
	public const int POSITIVE_ACTIVATED = 0x00080000;
	public const int NEGATIVE_ACTIVATED = 0x00000000;
	
	static public float DebugUnity = 90.0f;
	/// <summary>
	/// Rotation of DebugUnity degrees about Z, built in Init and applied to every raw accelerometer
	/// sample.
	/// </summary>
	static Quaternion InconsistentUnity;
	
	public  static uint JoyButton;
	public static KeyCode buttonc = KeyCode.A;
	
	/// <summary>
	/// LastDirAcc is the last tilt direction, unit length or zero when tilt is not the active
	/// controller; LastDirJoy is the smoothed digital direction. Their sum becomes AnalogDir.
	/// </summary>
	public static Vector3 LastDirAcc;
	public static Vector3 LastDirJoy;
	public static Quaternion CalibrationMatrix;
	static float maxup = -10;
	static float maxdown =  10;
	
	/// <summary>
	/// 0 selects tilt steering in Run and 1 enables the on-screen pad; ControllerArrival eases
	/// towards 1, and the on-screen pad only reacts once it is above 0.9.
	/// </summary>
	public static int TypeController;
	public static float ControllerArrival;
	public static int TotalTouchFinger;
	/// <summary>
	/// While set, touches are not recorded and TouchZone and TouchZoneIndex report nothing; Run
	/// clears it on the first frame with no active touch.
	/// </summary>
	public static bool TouchRebond;
	/// <summary>
	/// Refilled from slot 0 each frame; TotalTouchFinger counts the valid entries.
	/// </summary>
	public static TouchFinger[] ListTouchFinger;
	
	public static Vector3 CalibrationVector;
	/// <summary>
	/// Calibration frames left; CalibrateRun averages one sample per frame while this is above
	/// zero.
	/// </summary>
	public static ushort CalibrationFrameCpt;
	
	
	public static void Init()
	{
		LastDirAcc = new Vector3(0.0f, 0.0f, 0.0f);
		LastDirJoy = new Vector3(0.0f, 0.0f, 0.0f);
		CalibrationVector = new Vector3(0.0f, 0.0f, 0.0f);

		
		AnalogDir = new Vector3(0.0f, 0.0f, 0.0f);
		JoyButton = 0;
		
		CalibrationFrameCpt = 0;
		
		// Default calibration maps a tilt direction halfway between -X and -Z onto -X.
		Vector3 o = new Vector3(-0.7f, 0.0f, -0.7f);

		CalibrationMatrix = Quaternion.FromToRotation(o, new Vector3(-1.0f, 0.0f, 0.0f));
		
		DebugUnity = 90.0f;
		InconsistentUnity = Quaternion.Euler(0, 0, DebugUnity);
		
		// Holds up to 16 touch points.
		ListTouchFinger = new TouchFinger[16];
		TotalTouchFinger = 0;


		TypeController = 0;
		ControllerArrival = 1.0f;
		
		TouchRebond = false;
		
	}
	
	
	/// <summary>
	/// Switching to type 1 resets ControllerArrival to 0, so the on-screen pad stays inactive until
	/// Run eases it back above 0.9; other types take effect at once. Passing the current type does
	/// nothing.
	/// </summary>
	public static void ChangeController(int type)
	{
		if (type != TypeController)
		{
			TypeController = type;		
			if (TypeController == 1)
				ControllerArrival = 0.0f;	
			else
				ControllerArrival = 1.0f;	
		}
	}
	
	public static void ClearTouch()
	{
		TotalTouchFinger = 0;
	}
	
	
	/// <summary>
	/// Rectangle test in the 1280 by 800 touch space, with the left and top edges inclusive and the
	/// right and bottom edges exclusive; with x=100 and tx=50, touches at x 100 to 149 match.
	/// Returns false while TouchRebond is set.
	/// </summary>
	public static bool TouchZone(int x, int y, int tx, int ty)
	{
		int xx,yy;
		
		if (TouchRebond)
			return false;
		
		for (int f = 0; f < TotalTouchFinger; f++)
		{
			xx = ListTouchFinger[f].x;
			yy = ListTouchFinger[f].y;
			
			if (xx >= x && xx < x + tx)
				if (yy >= y && yy < y + ty)
					return true; 
		}
		
		return false;
	}	
	
	/// <summary>
	/// Same test as TouchZone, but returns the slot of the first touch inside the rectangle, or -1.
	/// </summary>
	public static int TouchZoneIndex(int x, int y, int tx, int ty)
	{
		int xx,yy;
		
		if (TouchRebond)
			return -1;
		
		for (int f = 0; f < TotalTouchFinger; f++)
		{
			xx = ListTouchFinger[f].x;
			yy = ListTouchFinger[f].y;
			
			if (xx >= x && xx < x + tx)
				if (yy >= y && yy < y + ty)
					return f; 
		}
		
		return -1;
	}	
	
	/// <summary>
	/// Returns the vertical distance from the first touch inside the rectangle to its middle row,
	/// or -1. Unlike TouchZone it ignores TouchRebond. ty/2 is integer division, so y=0 with ty=101
	/// gives a middle row of 50.
	/// </summary>
	public static float TouchZoneY(int x, int y, int tx, int ty)
	{
		int xx,yy;
		
		for (int f = 0; f < TotalTouchFinger; f++)
		{
			xx = ListTouchFinger[f].x;
			yy = ListTouchFinger[f].y;
			
			if (xx >= x && xx < x + tx)
				if (yy >= y && yy < y + ty)
					return Mathf.Abs(y + ty/2 - yy); 
		}
		
		return -1.0f;
	}	
	
	/// <summary>
	/// Returns the squared distance from the point to the first recorded touch in range, or -1.
	/// size is compared against the squared distance, so 10000 means a radius of 100; a touch at
	/// (180, 540) tested against (170, 536) gives 100+16=116. The first touch in range wins, not
	/// the nearest.
	/// </summary>
	public static int TouchZonePOINT(int x, int y, int size)
	{
		int xx,yy,dist;
		
		for (int f = 0; f < TotalTouchFinger; f++)
		{
			xx = ListTouchFinger[f].x;
			yy = ListTouchFinger[f].y;
			
			dist = xx - x;
			yy = yy - y;
			dist = dist * dist + yy * yy;
			
			if (dist <= size)
			return dist;
		}
		
		return -1;
	}	
	
	
	/// <summary>
	/// Clears the accumulator and sets the rotation to identity, so tilt reads raw until
	/// CalibrateRun takes its first sample.
	/// </summary>
	public static void CalibrateStart()
	{
		CalibrationFrameCpt = 120;
		CalibrationVector = Vector3.zero;
		
		CalibrationMatrix = Quaternion.identity;	
	}
	
	/// <summary>
	/// Adds one normalized sample to CalibrationVector and rebuilds CalibrationMatrix so the
	/// running average direction rotates onto -X. After 120 frames the averaged hold position maps
	/// to -X. Returns true while frames remain.
	/// </summary>
	static bool CalibrateRun()
	{
		
		if (CalibrationFrameCpt > 0)
		{
			Vector3 v = Vector3.zero;
			
			// Same axis flip and rotation as the tilt path in Run, so the average is taken in the
			// frame that Run steers in.
			v = InconsistentUnity * new Vector3(Input.acceleration.x, -Input.acceleration.y, Input.acceleration.z);
			v = v.normalized;
			
			CalibrationVector += v;
			
			v = CalibrationVector;
			v = v.normalized;
		
			Quaternion calcul = Quaternion.FromToRotation(v, new Vector3(-1, 0, 0));
			CalibrationMatrix = calcul;
			
			CalibrationFrameCpt--;
		}
		
		return (CalibrationFrameCpt > 0);
	}
	
	static bool test(KeyCode k, bool pressed)
	{
		if (Input.GetKey(k)) 
		{
			if (!testrebond)
			{
				testrebond = true;
			}
			pressed = true;
		}
		return pressed;
	}
	
	static void testaxis(string name)
	{
		float f = Input.GetAxis(name);
		if (Mathf.Abs(f) > 0.2f)
		{
		}
	}
	
	/// <summary>
	/// Reads the input remapped to this slot of GameController.DataOption.UsbControllerRemap and
	/// returns a strength of 0 or more. An axis gives its magnitude when pushed at least 0.2 in the
	/// configured direction, else 0; a negative axis is flipped, so -0.7 gives 0.7. A button gives
	/// 1 when held. Axis numbers above 9 fall back to AXIS0, and button numbers above 19 fall back
	/// to button 0.
	/// </summary>
	static float CheckUsbJoy(int index)
	{
		float v = 0.0f;
		
		int key;
		string nameaxis;
		
		key = GameController.DataOption.UsbControllerRemap[index];
		
		if ((key & TYPE_AXIS) != 0)
		{
			switch (key & 0xff)
			{
			case 0 : nameaxis = "AXIS0"; break;
			case 1 : nameaxis = "AXIS1"; break;
			case 2 : nameaxis = "AXIS2"; break;
			case 3 : nameaxis = "AXIS3"; break;
			case 4 : nameaxis = "AXIS4"; break;
			case 5 : nameaxis = "AXIS5"; break;
			case 6 : nameaxis = "AXIS6"; break;
			case 7 : nameaxis = "AXIS7"; break;
			case 8 : nameaxis = "AXIS8"; break;
			case 9 : nameaxis = "AXIS9"; break;
			default : nameaxis = "AXIS0"; break;
			}
			
			v = Input.GetAxis(nameaxis);
			
			if ((key & POSITIVE_ACTIVATED) != 0)
			{
				if (v < 0.2f)
					v = 0.0f;
			}
			else
			{
				if (v > -0.2f)
					v = 0.0f;
				else
					v = -v;
			}
			
		}
		else
		{
			KeyCode k = KeyCode.Joystick1Button0;
			
			switch (key & 0xff)
			{
			case 0 : k = KeyCode.Joystick1Button0; break;
			case 1 : k = KeyCode.Joystick1Button1; break;
			case 2 : k = KeyCode.Joystick1Button2; break;
			case 3 : k = KeyCode.Joystick1Button3; break;
				
			case 4 : k = KeyCode.Joystick1Button4; break;
			case 5 : k = KeyCode.Joystick1Button5; break;
			case 6 : k = KeyCode.Joystick1Button6; break;
			case 7 : k = KeyCode.Joystick1Button7; break;
					
			case 8 : k = KeyCode.Joystick1Button8; break;
			case 9 : k = KeyCode.Joystick1Button9; break;
			case 10 : k = KeyCode.Joystick1Button10; break;
			case 11 : k = KeyCode.Joystick1Button11; break;
					
			case 12 : k = KeyCode.Joystick1Button12; break;
			case 13 : k = KeyCode.Joystick1Button13; break;
			case 14 : k = KeyCode.Joystick1Button14; break;
			case 15 : k = KeyCode.Joystick1Button15; break;
					
			case 16 : k = KeyCode.Joystick1Button16; break;
			case 17 : k = KeyCode.Joystick1Button17; break;
			case 18 : k = KeyCode.Joystick1Button18; break;
			case 19 : k = KeyCode.Joystick1Button19; break;
				
			default : k = KeyCode.Joystick1Button0; break;
			}
			
			if (Input.GetKey(k)) 
			{
				v = 1.0f;
			}
		}
		
		return v;
	}
	
	
	static bool testrebond = false;
	
	/// <summary>
	/// Polls pad buttons 0 to 19, then AXIS0 to AXIS9, and returns the first active one encoded as
	/// a remap entry, or -1. Buttons 6 and 7 are skipped because Run reads them directly as JOY_L
	/// and JOY_R. Axes need more than 0.5 here, against 0.2 in CheckUsbJoy; AXIS3 at 0.8 returns
	/// TYPE_AXIS | POSITIVE_ACTIVATED | 3.
	/// </summary>
	public static int ScanKeys()
	{
		int k;
		KeyCode kc;
		int axis;
		string nameaxis;
		float v;
	
		for (k = 0; k < 20; k++)
		{	
			kc = KeyCode.Joystick1Button0;
			
			switch (k)
			{
			case 0 : kc = KeyCode.Joystick1Button0; break;
			case 1 : kc = KeyCode.Joystick1Button1; break;
			case 2 : kc = KeyCode.Joystick1Button2; break;
			case 3 : kc = KeyCode.Joystick1Button3; break;
				
			case 4 : kc = KeyCode.Joystick1Button4; break;
			case 5 : kc = KeyCode.Joystick1Button5; break;
			case 6 : kc = KeyCode.Joystick1Button6; break;
			case 7 : kc = KeyCode.Joystick1Button7; break;
					
			case 8 : kc = KeyCode.Joystick1Button8; break;
			case 9 : kc = KeyCode.Joystick1Button9; break;
			case 10 : kc = KeyCode.Joystick1Button10; break;
			case 11 : kc = KeyCode.Joystick1Button11; break;
					
			case 12 : kc = KeyCode.Joystick1Button12; break;
			case 13 : kc = KeyCode.Joystick1Button13; break;
			case 14 : kc = KeyCode.Joystick1Button14; break;
			case 15 : kc = KeyCode.Joystick1Button15; break;
					
			case 16 : kc = KeyCode.Joystick1Button16; break;
			case 17 : kc = KeyCode.Joystick1Button17; break;
			case 18 : kc = KeyCode.Joystick1Button18; break;
			case 19 : kc = KeyCode.Joystick1Button19; break;
				
			default : kc = KeyCode.Joystick1Button0; break;
			}
			
			if (k < 6 || k > 7)
			if (Input.GetKey(kc))
			{
				return TYPE_BUTTON | k;
			}
		}
		
		for (axis = 0; axis < 10; axis++)
		{
			switch (axis)
			{
			case 0 : nameaxis = "AXIS0"; break;
			case 1 : nameaxis = "AXIS1"; break;
			case 2 : nameaxis = "AXIS2"; break;
			case 3 : nameaxis = "AXIS3"; break;
			case 4 : nameaxis = "AXIS4"; break;
			case 5 : nameaxis = "AXIS5"; break;
			case 6 : nameaxis = "AXIS6"; break;
			case 7 : nameaxis = "AXIS7"; break;
			case 8 : nameaxis = "AXIS8"; break;
			case 9 : nameaxis = "AXIS9"; break;
			default : nameaxis = "AXIS0"; break;
			}
			v = Input.GetAxis(nameaxis);
			if (Mathf.Abs(v) > 0.5f)
			{
				if (v < 0)
					return TYPE_AXIS | axis;
				else
					return TYPE_AXIS | POSITIVE_ACTIVATED | axis;
			}
		}
		
		return -1;
	}
	
	
	/// <summary>
	/// Order matters: on the same axis, later sources overwrite the direction set by earlier ones.
	/// The digital direction uses y for left/right and z for up/down, with negative meaning left or
	/// up.
	/// </summary>
	public static void Run()
	{
		//Calibration de la manette virtuelle
		if (CalibrationFrameCpt > 0)
			CalibrateRun();
		
		float dt = GameController.DeltaTimeFloatReal;
		Vector3 vector = new Vector3(0.0f, 0.0f, 0.0f);
		
		ControllerArrival = Mathf.Lerp(ControllerArrival, 1.0f, GameController.DeltaTimeFloat * 5.0f);
		
		if (TypeController == 0)
		{
			// Tilt path: flip y, rotate, normalize, then apply the calibration; the result stays
			// unit length.
			vector = InconsistentUnity * new Vector3(Input.acceleration.x, -Input.acceleration.y, Input.acceleration.z);
			vector = vector.normalized;
			
			vector = CalibrationMatrix * vector;

			
			LastDirAcc = vector;
			LastDirAcc = LastDirAcc.normalized;
		}
		else
		{
			LastDirAcc = Vector3.zero;
			
		}
		
		
		vector = new Vector3(0.0f, 0.0f, 0.0f);
		// Reset on every call, so JoyButton holds only the inputs held during this frame.
		JoyButton = 0;
		
		//Controleur USB
		float v = 0.0f;
		float v2 = 0.0f;
		
		if (Input.GetKey(KeyCode.LeftArrow)) 
		{
			vector.y = -1.0f;
			JoyButton |= TheJoyScript.JOY_LEFT;
		}
		
		if (Input.GetKey(KeyCode.RightArrow)) 
		{
			vector.y = 1.0f;
			JoyButton |= TheJoyScript.JOY_RIGHT;
		}
		
		if (Input.GetKey(KeyCode.UpArrow))
		{
			vector.z = -1.0f;
			JoyButton |= TheJoyScript.JOY_UP;
		}
		
		if (Input.GetKey(KeyCode.DownArrow))
		{
			vector.z = 1.0f;
			JoyButton |= TheJoyScript.JOY_DOWN;
		}
		
		
		if (Input.GetKey(KeyCode.Space))
			JoyButton |= JOY_A;
		
		if (Input.GetKey(KeyCode.B)) 
			JoyButton |= JOY_B;
		
		if (Input.GetKey(KeyCode.C))
			JoyButton |= JOY_C;
		
		
		
		// Remap slots 0 to 3 are A, B, C and pause; slots 4 to 7 are left, right, up and down.
		v = CheckUsbJoy(0);
		if (v > 0.2f)
			JoyButton |= JOY_A;
		
		v = CheckUsbJoy(1);
		if (v > 0.2f)
			JoyButton |= JOY_B;
		
		v = CheckUsbJoy(2);
		if (v > 0.2f)
			JoyButton |= JOY_C;
		
		v = CheckUsbJoy(3);
		if (v > 0.2f)
			JoyButton |= JOY_PAUSE;

		// Axis strength drives the direction proportionally once above 0.2, but the digital flag
		// needs more than 0.5; at 0.3 the direction moves left by 0.3 without setting JOY_LEFT.
		v = CheckUsbJoy(4);
		if (v > 0.2f)
		{
			vector.y = -v;
			if (v > 0.5f) 
				JoyButton |= TheJoyScript.JOY_LEFT;
		}
		
		v = CheckUsbJoy(5);
		if (v > 0.2f)
		{
			vector.y = v;
			if (v > 0.5f) 
				JoyButton |= TheJoyScript.JOY_RIGHT;
		}
		
		v = CheckUsbJoy(6);
		if (v > 0.2f)
		{
			vector.z = -v;
			if (v > 0.5f) 
				JoyButton |= TheJoyScript.JOY_UP;
		}
		
		v = CheckUsbJoy(7);
		if (v > 0.2f)
		{
			vector.z = v;
			if (v > 0.5f) 
				JoyButton |= TheJoyScript.JOY_DOWN;
		}
		
		//BUTTON 6 L et 7 R
		if (Input.GetKey(KeyCode.Joystick1Button6)) 
			JoyButton |= JOY_L;
		
		if (Input.GetKey(KeyCode.Joystick1Button7)) 
			JoyButton |= JOY_R;
		
		
		//Traite les entrées multi touch
		TotalTouchFinger = 0;
		bool multi = false;
		
		float tx,ty;
		int index,px,py,dist,sdist;
		uint button;
		
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) 
				continue;
			
			tx = touch.position.x;
			ty = touch.position.y;
			
			tx /= Screen.width;
			ty /= Screen.height;			
			
			tx *= 1280.0f;
			ty *= 800.0f;
			
			// Flips y so that 0 is the top of the screen, matching the on-screen button
			// coordinates below; a touch at 90% of screen height maps to y=80.
			ty = 800.0f - ty;
			
			if (!TouchRebond)
			{
				ListTouchFinger[TotalTouchFinger].x = (int) tx;
				ListTouchFinger[TotalTouchFinger].y = (int) ty;
				
				TotalTouchFinger++;
			}
			multi = true;
		}
		
		
		// An active touch leaves TouchRebond as it was; only a frame with no touches releases it.
		if (!multi)
			TouchRebond = false;
		
		// The on-screen pad is read only in touch mode, once ControllerArrival has settled, while
		// the overlay is shown and no cinema, weapon display or camera jump is in progress.
		if (ControllerArrival > 0.9f)
		if (TypeController == 1)
		if (GameController.Heros_Draw_Overlay)
		if (!GameController.Heros_Draw_Cinema)
		if (!GameController.Heros_Draw_Weapon)
		if (!GameController.TheCameraScript.JumpInProgress)
		{
			//Calcule le bouton + proche
			index = 1000000;
			// The four direction pads compete: only the one with the smallest squared distance
			// under 10000 is kept, so just one direction is pressed per frame. A and B are tested
			// independently and can add to it.
			py = -1;
			
			button = 0;
			
			px = TouchZonePOINT(170 , 536, 10000);
			if (px >= 0 && px < index)
			{
				index = px;
				button = JOY_UP;
			}
			
			px = TouchZonePOINT(234, 600, 10000);
			if (px >= 0 && px < index)
			{
				index = px;
				button = JOY_RIGHT;
			}
			
			px = TouchZonePOINT(170, 664, 10000);
			if (px >= 0 && px < index)
			{
				index = px;
				button = JOY_DOWN;
			}
			
			px = TouchZonePOINT(106, 600, 10000);
			if (px >= 0 && px < index)
			{
				index = px;
				button = JOY_LEFT;
			}
	
			if (TouchZonePOINT(1150, 600-100, 10000) >= 0)
				button |= JOY_B;

			if (TouchZonePOINT(1000, 650, 10000) >= 0)
				button |= JOY_A;
			
			JoyButton |= button;
			
			if ((button &  JOY_UP) > 0)
				vector.z = -1.0f;
			if ((button &  JOY_RIGHT) > 0)
				vector.y = 1.0f;
			
			if ((button &  JOY_LEFT) > 0)
				vector.y = -1.0f;
			if ((button &  JOY_DOWN) > 0)
				vector.z = 1.0f;
		}
		
		// Exponential smoothing towards the target direction. At 60 frames per second, 20*dt is
		// about 0.33, so a third of the gap closes each frame; when dt exceeds 0.05, Lerp clamps
		// the factor to 1 and snaps to the target.
		LastDirJoy = Vector3.Lerp(LastDirJoy, vector, 20.0f * dt);
		
		// Tilt and digital directions are added without normalizing, so the length of AnalogDir
		// can exceed 1.
		AnalogDir = LastDirAcc + LastDirJoy;


			
	}
	
}
