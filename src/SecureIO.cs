/*
 * Holds the static key that RunnerGameManager passes to XXTea for the save data. CalculateHash
 * folds each character into a 64-bit value by adding then multiplying, letting overflow wrap.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Secure I/O helpers.
/// </summary>
public class SecureIO : MonoBehaviour 
{
	public static string key = "YOUR_SAVE_DATA_KEY";

	/// <summary>
	/// Prime hash code.
	/// </summary>
	/// <returns>A prime-number-based hash code</returns>
	/// <param name="read">String to source from</param>
	private ulong CalculateHash (string read) 
	{
		ulong hashedValue = 3074457345618258791ul;
		for(int i=0; i<read.Length; i++) 
		{
			hashedValue += System.Convert.ToUInt64(read[i]);
			hashedValue *= 3074457345618258799ul;
		}
		return hashedValue;
	}
}
