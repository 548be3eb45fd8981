using UnityEngine;

public class PlaySoundController : MonoBehaviour {
    public AudioSource source;
    public bool isNowPlay;
    public float time;
    private float sec = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (isNowPlay)
        {
            sec += Time.deltaTime;
            // Plays once after a delay of time seconds, then stops checking.
            if (sec >= time)
            {
                if (PlayerPrefs.GetInt("Sound") == 0)
                {
                    source.Play();
                }
                isNowPlay = false;
            }
        }
	
	}

    public void Play()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
    }

    public void Stop()
    {
        // Stop does not depend on the sound setting, so a sound already playing stops even once
        // sound is turned off.
        source.Stop();
    }
}
