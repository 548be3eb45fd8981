/*
 * At start, slides the object from begin to end over timeMove seconds with an ease-out curve.
 */
using Holoville.HOTween;
using UnityEngine;

public class DialogController : MonoBehaviour
{
    public Vector3 begin;
    public Vector3 end;
    public float timeMove;
    private void Start()
    {
        transform.position = begin;
        TweenParms tweenParms = new TweenParms().Prop("position", end).Ease(EaseType.EaseOutCubic);
        HOTween.To(transform, timeMove, tweenParms);
    }

    private void Update()
    {
    }
}
