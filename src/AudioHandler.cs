/*
 * Keeps a static instance that plays Clips entries by AudioClips number on its own AudioSource,
 * and plays explosion clips at a world point.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
	public enum AudioClips
	{
		CoreExpand,
		CoreConnect,
		Victory,
		LevelComplete,
		ScoreBeep,
		ScoreAdded,
		RepairStart,
		Build = 9,
	}

	public static AudioHandler instance;
	/// <summary>
	/// Indexed by AudioClips.
	/// </summary>
	public AudioClip[] Clips;
	private AudioSource _AudioSource;

	public void PlayAudio(int clip)
	{
		_AudioSource.PlayOneShot(Clips[clip]);
	}

	public void Explosion(AudioClip clip, Vector3 position)
	{
		AudioSource.PlayClipAtPoint(clip, position);
	}

	void Awake()
	{
		instance = this;
		_AudioSource = GetComponent<AudioSource>();
	}
}
