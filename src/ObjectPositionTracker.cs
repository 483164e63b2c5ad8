using UnityEngine;

/** 
\brief  Object Position Tracker
 */
public class ObjectPositionTracker : MonoBehaviour
{
    private Transform _myTransform;

    /**
 * \~korean @brief  위치 정보를 받아 옮길 대상
 * \~english @brief  set target of get position
 */
    public Transform target;

    public bool freezeX;

    public bool freezeY;

    public bool freezeZ;

    public Vector3 offSet;

    public void Start()
    {
        _myTransform = this.transform;
    }

    public void Update()
    {
        if (!target)
        {
            return;
        }

        // Copies the target's world position plus offSet axis by axis, keeping frozen axes at this
        // object's current value.
        Vector3 setPosition = target.position;
        Vector3 setMyPosition = _myTransform.position;

        if (!freezeX)
        {
            setMyPosition.x = setPosition.x + offSet.x;
        }
        if (!freezeY)
        {
            setMyPosition.y = setPosition.y + offSet.y;
        }
        if (!freezeZ)
        {
            setMyPosition.z = setPosition.z + offSet.z;
        }

        _myTransform.position = setMyPosition;
    }
}
