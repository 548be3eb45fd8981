using UnityEngine;

public class Loading : MonoBehaviour {
    void Awake()
    {
        MyAdsManager.HideBanner();
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void ShowAd ()
	{
		// Caps interstitials at fewer than four shown.
		if (MyAdsManager.GetNumAdsShow() < 4)
			{
				MyAdsManager.ShowInterStitial();
			}
	}

	private void NextScene()
	{
		// Scene names are "Man" plus the number, for example "Man3".
		Application.LoadLevel("Man" + PlayerPrefs.GetInt("Scene", 1));
	}

	void OnDestroy()
	    {
		// Restores the banner that Awake hid.
		MyAdsManager.ShowBanner();
	    }
}
