/*
 * Moves this object, or its direct children, between the layer it had at Start and the layer named
 * in the layer field. defaultLayer is read in Start, so the other methods assume Start has run,
 * and the layer field must name an existing layer.
 */
using UnityEngine;

namespace TordeVel.Physics2d
{
    public class LayerChanger : MonoBehaviour
    {

        public string layer;

        int defaultLayer;

        private void Start()
        {
            defaultLayer = gameObject.layer;
        }

        public void ChangeChild(int layer)
        {

            // Only direct children currently on defaultLayer are moved; grandchildren and children
            // on other layers are left alone.
            for (int i = 0; i < transform.childCount; i++)
            {

                GameObject child = transform.GetChild(i).gameObject;

                if (child.layer == defaultLayer)
                {
                    child.layer = layer; 
                }

            }

        }

        public void SetChildrenLayerToDefault()
        {

            for (int i = 0; i < transform.childCount; i++)
            {

                GameObject child = transform.GetChild(i).gameObject;

                // Restoring matches the named layer field, so children moved by ChangeChild to a
                // different layer number are not restored.
                if(child.layer == LayerMask.NameToLayer(layer))
                {
                    child.layer = defaultLayer;
                }

            }


        }

        public void ChangeLayer()
        {
            gameObject.layer = LayerMask.NameToLayer(layer);
        }

        public void SetToDefaultLayer()
        {
            gameObject.layer = defaultLayer;
        }

    }
}
