// Stand-in for Doozy's RadialLayout: places its children evenly on a circle of the given radius.
using UnityEngine;

namespace Doozy.Engine.Layouts
{
    public class RadialLayout : MonoBehaviour
    {
        public float Radius = 100f;
        public float ChildWidth = 64f;
        public float ChildHeight = 64f;
        public float StartAngle;

        void LateUpdate()
        {
            var children = transform.childCount;
            for (int i = 0; i < children; i++)
            {
                var child = transform.GetChild(i);
                float angle = (StartAngle + 360f * i / children) * Mathf.Deg2Rad;
                child.localPosition = new Vector3(Mathf.Cos(angle) * Radius, Mathf.Sin(angle) * Radius, child.localPosition.z);
                if (child is RectTransform rt) rt.sizeDelta = new Vector2(ChildWidth, ChildHeight);
            }
        }
    }
}
