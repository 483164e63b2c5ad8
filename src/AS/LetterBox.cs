/*
 * Persists across scenes as the single LetterBox through DontDestroyOnLoadObject, and calls
 * CheckResolution once in Start.
 */
namespace AS
{
    using UnityEngine;

    public class LetterBox : DontDestroyOnLoadObject<LetterBox>
    {
        private bool _isActive = true;

        private void Start()
        {
            CheckResolution();
        }

        private void CheckResolution()
        {
        }
    }
}
