/*
 * Exposes the item's local scale straight on the transform; Initialized resets it to one on every
 * axis.
 */
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Holds a room item's scale.
    /// </summary>
    public class DragScaleDecorationObject : CommonBehaviour
    {
        public Vector3 CurrentScale
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        public void Initialized()
        {
            CurrentScale = Vector3.one;
        }
    }
}
