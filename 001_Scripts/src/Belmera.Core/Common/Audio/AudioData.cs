/*
 * Asset holding an audio clip with its playback volume, loop flag and interruptable flag, exposed
 * only through read-only properties.
 */
using UnityEngine;

namespace Belmera.Common.Audio
{
	[CreateAssetMenu(menuName = "Belmera/Audio/Audio data", fileName = "AudioData")]
	public class AudioData : ScriptableObject
	{
		[SerializeField] private AudioClip _clip;
		[SerializeField] private float _volume = 1f;
		[SerializeField] private bool _loop;
		[SerializeField] private bool _interruptable;

		public AudioClip Clip => _clip;
		public float Volume => _volume;
		public bool Loop => _loop;
		public bool Interruptable => _interruptable;
	}
}
