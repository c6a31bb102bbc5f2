/*
 * Plays the edit-screen music on start when Shared.BGMEnabled is set, using the AudioSource on the
 * same object. Clips are chosen by using the enum value as the array index, so bgm[0] must be the
 * edit track. fadeOutBGM tweens the volume to zero through fadeOut, which iTween calls by name;
 * playBGM does not restore the volume afterwards.
 */
using UnityEngine;

public class BGMSpeakerScript : MonoBehaviour
{
    public enum BGM_NAME
    {
        BGM_EDIT,
    };

    public AudioClip[] bgm;

    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        if (Shared.BGMEnabled)
        {
            playBGM(BGM_NAME.BGM_EDIT);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    // BGM停止
    public void stopBGM()
    {
        audioSource.Stop();
    }

    // BGM再生
    public void playBGM(BGM_NAME bgmNo)
    {
        audioSource.Stop();
        audioSource.clip = bgm[(int)bgmNo];
        audioSource.Play();
        }

    // BGM音量調整
    public void setBGMVolume(float vol)
    {
        audioSource.volume = vol;
    }

    public void fadeOutBGM(float sec)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", audioSource.volume, "to", 0f, "time", sec, "onupdate", "fadeOut", "easetype", iTween.EaseType.linear));
    }
    private void fadeOut(float val)
    {
        setBGMVolume(val);
    }
}
