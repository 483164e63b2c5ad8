/*
 * Exposes the item's rotation relative to its parent, read and written straight on the transform;
 * Initialized clears it to no rotation.
 */
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Holds a room item's rotation.
    /// </summary>
    public class DragRotateDecorationObject : CommonBehaviour
    {
        public Quaternion CurrentRotation
        {
            get { return transform.localRotation; }
            set { transform.localRotation = value; }
        }

        public void Initialized()
        {
            CurrentRotation = Quaternion.identity;
        }
    }
}
