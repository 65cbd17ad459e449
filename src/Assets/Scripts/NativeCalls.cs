/*
 * Imports functions from the native ExZeus2 library and wraps them in public methods. Byte arrays
 * are pinned with GCHandle so native code gets a fixed address.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class NativeCalls 
{
	[DllImport ("ExZeus2" , EntryPoint="obbDownloadTask")]
	extern static int obbDownloadTask(int x);
	
	[DllImport ("ExZeus2" , EntryPoint="SetNetworkTask")]
	extern static void SetNetworkTask(int x);	

	[DllImport ("ExZeus2" , EntryPoint="SetNetworkParams")]
	extern static void SetNetworkParams(int x, IntPtr ptr);		
	
	[DllImport ("ExZeus2" , EntryPoint="HighscoreTask")]
	extern static int HighscoreTask(int x);
	
	[DllImport ("ExZeus2" , EntryPoint="HighscoreTaskResult")]
	extern static int HighscoreTaskResult(IntPtr ptr);		

	[DllImport ("ExZeus2" , EntryPoint="InitHeroEnergy")]
	extern static int InitHeroEnergy(int x, IntPtr ptr);		
	
	public static int ObbDownloadTaskFcn(int x)
	{
		return obbDownloadTask(x);
	}
	
	public static void SetNetworkTaskFcn(int x)
	{
		SetNetworkTask(x);
	}
	
	/// <summary>
	/// Passes the array's length and pinned address together. A null array throws at x.Length
	/// before any native call is made.
	/// </summary>
	public static void SetNetworkParamFcn(byte[] x)
	{
		int i = x.Length;		
		
		// Pinning keeps the garbage collector from moving the array while native code reads
		// through the pointer.
		GCHandle pinnedArray = GCHandle.Alloc(x, GCHandleType.Pinned);
		IntPtr p = pinnedArray.AddrOfPinnedObject();
		SetNetworkParams(i,p);
		pinnedArray.Free();	
	}

	public static int HighscoreTaskFcn(int x)
	{
		return HighscoreTask(x);
	}

	/// <summary>
	/// Only the address is passed, not a length, so the array must be at least as large as the
	/// native side uses.
	/// </summary>
	public static int HighscoreTaskResultFcn(ref byte[] x)
	{		
		GCHandle pinnedArray = GCHandle.Alloc(x, GCHandleType.Pinned);
		IntPtr p = pinnedArray.AddrOfPinnedObject();	
		int result = HighscoreTaskResult(p);	
		pinnedArray.Free();
		return result;
	}

	/// <summary>
	/// Uses the same pinning pattern; id goes to the native function unchanged alongside the buffer
	/// address.
	/// </summary>
	public static int InitHeroEnergyFcn(int id, ref byte[] x)
	{		
		GCHandle pinnedArray = GCHandle.Alloc(x, GCHandleType.Pinned);
		IntPtr p = pinnedArray.AddrOfPinnedObject();	
		int result = InitHeroEnergy(id, p);	
		pinnedArray.Free();
		return result;
	}	
}
