/*
 * Scene-wide win effect: Partical spawns a copy of the particle prefab and plays an optional
 * sound, and the latest copy is destroyed along with this singleton.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ParticalWin : SceneSingleton<ParticalWin>
{
    [SerializeField] private AudioData audioToWinPartical;
    [SerializeField] private ParticleSystem partical;
    
    private ParticleSystem _partical;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only the most recent instance is tracked, since each call overwrites _partical.
        if (_partical != null)
        {
            Destroy(_partical.gameObject);
        }
    }

    protected override void Init()
    {
        
    }


    public void Partical()
    {
        _partical = Instantiate(partical);
        if (audioToWinPartical != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioToWinPartical);
        }
    }
}
