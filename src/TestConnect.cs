using UnityEngine;

/// <summary>
/// Tells whether the device can reach the internet.
/// </summary>
public class TestConnect : MonoBehaviour
{
    public bool Connected;

    private void Start()
    {
        Connected = Application.internetReachability != NetworkReachability.NotReachable;
    }
}
