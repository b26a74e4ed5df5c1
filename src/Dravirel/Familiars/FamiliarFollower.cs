/*
 * Makes the familiar trail its owner's follow point. Load sets the point and the owner, and until
 * a point is given Update moves nothing; after that, Update starts a 0.35-second DOTween move
 * toward the point's current position while the previous move is still running.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class FamiliarFollower : MonoBehaviour
{
    public Transform point;
    public FamiliarOwner owner;
    private TweenerCore<Vector3, Vector3, VectorOptions> tween;

    public void Load(Transform point, FamiliarOwner owner)
    {
        this.point = point;
        this.owner = owner;
    }

    public void Update()
    {
        if (point != null)
        {
            if (tween != null)
            {
                if (tween.IsComplete())
                {
                    return;
                }
            }

            tween = transform.DOMove(point.transform.position, 0.35f);
        }
    }
}
}
