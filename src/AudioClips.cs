using System;
using UnityEngine;

/// <summary>
/// Used to define a clip pool within an inspector.
/// </summary>
[Serializable]
public class AudioClips
{
	/// <summary>
	/// Array of clips this poll holds.
	/// </summary>
	public AudioClip[] clips;
	
	/// <summary>
	/// Name of this pool.
	/// </summary>
	public string poolName = string.Empty;
}
