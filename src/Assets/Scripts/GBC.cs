/*
 * Offers a static call that forces a full garbage collection; DisplayMemory is empty.
 */
using System;

using UnityEngine;

public class	GBCScript
{
	public static void	DisplayMemory(string s)
	{
	}
	
	public static void	GBC()
	{
		System.GC.Collect();
	}
}
