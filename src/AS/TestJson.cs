/*
 * A button that serializes a sample Vector3, Quaternion and float to indented JSON with
 * JsonUtility and logs it.
 */
using System;
using UnityEngine;

namespace AS
{
    public class TestJson : CommonBehaviour
    {
        [Button]
        public void TestJson1111()
        {
            Test123 test123 = new Test123 { Test_1 = Vector3.one, Test_2 = Quaternion.Euler(1, 0, 1), Test_3 = 1.1f };
            var s = JsonUtility.ToJson(test123, true);
            Debug.Log(s);
        }

        /// <summary>
        /// JsonUtility only writes Serializable types' public fields.
        /// </summary>
        [Serializable]
        public class Test123
        {
            public Vector3 Test_1;
            public Quaternion Test_2;
            public float Test_3;
        }
    }

}
