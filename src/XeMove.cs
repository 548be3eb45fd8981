using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The ambulance on the level map: drives to milestone number finish, then opens Loading.
/// </summary>
public class XeMove : MonoBehaviour
{
    public int finish;
    public Vector3[] moc;
    public float timeMove = 2f;

    public void Move()
    {
        TweenParms tweenParms = new TweenParms().Prop("position", moc[finish]).Ease(EaseType.EaseOutSine);
        HOTween.To(transform, timeMove, tweenParms).ApplyCallback(CallbackType.OnComplete, EndMove);
    }

    private void EndMove()
    {
        Application.LoadLevel("Loading");
    }
}
