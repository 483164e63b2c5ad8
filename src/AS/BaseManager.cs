/*
 * Every subclass instance registers itself with GameManager.Instance during construction.
 */
using UnityEngine;

namespace AS
{
    public abstract class BaseManager
    {
        public BaseManager()
        {
            GameManager.Instance.AddManagerInterface(this);
        }
    }

}
