/*
 * Lets callers read and set a placed entry's object, position, scale and rotation without checking
 * its kind: each accessor tests AvatarObject first and otherwise uses DecorationObject.
 */
using UnityEngine;

namespace AS
{
    /// <summary>
    /// One avatar or 3D item placed in the room; exactly one of AvatarObject and DecorationObject
    /// is set.
    /// </summary>
    public class DecorationObjectItemInfo
    {
        public AvatarController                 AvatarObject;
        public DecorationObjectItemController   DecorationObject;
        /// <summary>
        /// The item row index for a 3D item; avatar entries added by the list controller leave it
        /// at 0.
        /// </summary>
        public int                              Index;
        /// <summary>
        /// The list controller's ChangeZValue keeps this equal to the object's z.
        /// </summary>
        public float                            ZValue;

        public GameObject ItemObject
        {
            get { return AvatarObject ? AvatarObject.gameObject : DecorationObject.gameObject; }
        }

        public Vector3 Position
        {
            // Read-only; a 3D item's position comes from its move drag component.
            get { return AvatarObject ? AvatarObject.CurrentPosition : DecorationObject.DragMoveObject.CurrentPosition; }
        }

        public Vector3 Scale
        {
            get { return AvatarObject ? AvatarObject.CurrentScale : DecorationObject.CurrentScale; }
            set
            {
                if (AvatarObject)
                    AvatarObject.CurrentScale = value;
                else
                    DecorationObject.CurrentScale = value;
            }
        }

        public Quaternion Rotation
        {
            get { return AvatarObject ? AvatarObject.CurrentRotate : DecorationObject.CurrentRotate; }
            set
            {
                if (AvatarObject)
                    AvatarObject.CurrentRotate = value;
                else
                    DecorationObject.CurrentRotate = value;
            }
        }
    }
}
