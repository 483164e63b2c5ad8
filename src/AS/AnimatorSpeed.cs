/*
 * Sets the sibling Animator's playback speed once, in Awake, from the inspector value; later
 * changes to _speed are not applied.
 */
namespace AS
{
    using UnityEngine;

    [RequireComponent(typeof(Animator))]
    public class AnimatorSpeed : MonoBehaviour
    {
        public float _speed = 1f;

        private void Awake()
        {
            Animator anim = this.gameObject.GetComponent<Animator>();
            if (anim)
            {
                anim.speed = _speed;
            }
        }
    }
}
