/*
 * Plays background music and sound effects through AudioSources that Start adds to this
 * GameObject: one BGM source holding BGMClip and a pool of eight for effects. Setting Enabled to
 * true loops and plays the BGM, setting it to false stops it, and StartSE plays nothing while
 * Enabled is false. Enabled's setter uses the BGM source, so it must not be set before Start has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioMaster : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		SEPlayerList = new List<AudioSource>();
		for (int i = 0; i < SEPlayerCount; i++)
		{
			SEPlayerList.Add(gameObject.AddComponent<AudioSource>());
		}

		BGMPlayer = gameObject.AddComponent<AudioSource>();
		BGMPlayer.clip = BGMClip;
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

    public AudioClip BGMClip;
    public AudioClip[] SEClip;

    private AudioSource BGMPlayer;
    private List<AudioSource> SEPlayerList;
    private int SEPlayerCount = 8;

    public void StartBGM()
    {
        if (Enabled)
        {
            Debug.Log(BGMPlayer.isPlaying);
        }
    }
    public void StopBGM()
    {
        BGMPlayer.Stop();
    }

    /// <summary>
    /// Returns the first pooled source that is not playing, or null when all eight are busy, in
    /// which case StartSE drops the effect.
    /// </summary>
    public AudioSource GetSEPlayer()
    {
        for (int i = 0; i < SEPlayerList.Count; i++)
        {
            if (SEPlayerList[i].isPlaying == false)
            {
                return SEPlayerList[i];
            }
        }

        return null;
    }
    public void StartSE(string seName)
    {
        if (Enabled)
        {
            for (int i = 0; i < SEClip.Length; i++)
            {
                // Clips are matched by asset name; every clip with that name is played, each on
                // its own idle source.
                if (SEClip[i].name == seName)
                {
                    var player = GetSEPlayer();
                    if (player != null)
                    {
                        player.clip = SEClip[i];
                        player.Play();
                    }
                }
            }
        }
    }

    private bool _Enabled;
    public bool Enabled
    {
        get { return _Enabled; }
        set
        {
            _Enabled = value;
            if (value == true)
            {
                BGMPlayer.loop = true;
                BGMPlayer.Play();
            }
            else
            {
                StopBGM();
            }
        }
    }
}
