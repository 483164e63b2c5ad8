/*
 * Saves the screen as PNG files under persistentDataPath and reads them back as sprites. Each
 * public capture method only builds a path and starts Capture as a coroutine through
 * CommonUtility, so it returns at once and the outcome arrives later through the callback.
 * Pictures each get a timestamped file. Character and decoration captures are named by index, so a
 * new capture replaces the old one, and the Get and Remove methods reach the same file.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Screen captures saved as PNG files under persistentDataPath, and read back as Sprites.
    /// Each capture calls back exactly once: (true, null), or (false, message) on any error.
    /// </summary>
    public static class CaptureScreenShotUtility
    {
        /// <summary>
        /// Both folder names start with a slash because they are appended straight to
        /// persistentDataPath.
        /// </summary>
        private const string _screenShotFolder = "/ScreenShot";
        private const string _pictureFolder = "/Picture";

        private static string GetCharacterFilePath(int characterIndex)
        {
            // Character 3 is stored as ScreenShot/Character_3.png.
            return Application.persistentDataPath + _screenShotFolder + "/Character_" + characterIndex + ".png";
        }

        private static string GetScreenShotFilePath(int decorationIndex)
        {
            return Application.persistentDataPath + _screenShotFolder + "/Decoration_" + decorationIndex + ".png";
        }

        /// <summary>
        /// One fixed file, overwritten by every share.
        /// </summary>
        public static string GetTempFilePath()
        {
            return Application.persistentDataPath + _screenShotFolder + "/ShareTemp.png";
        }

        public static void CaptureScreenShotPicture(TextureFormat textureFormat, Action<bool, string> resultCallback)
        {
            // The name is the local date and time down to milliseconds, so two pictures taken in
            // the same millisecond share one file.
            string path = Application.persistentDataPath + _pictureFolder + "/" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png";
            CommonUtility.StartCoroutine(Capture(path, textureFormat, resultCallback));
        }

        public static void CaptureScreenShotLocalTemp(TextureFormat textureFormat, Action<bool, string> resultCallback)
        {
            CommonUtility.StartCoroutine(Capture(GetTempFilePath(), textureFormat, resultCallback));
        }

        public static void CaptureScreenShotLocalCharacter(int characterIndex, TextureFormat textureFormat, Action<bool, string> resultCallback)
        {
            CommonUtility.StartCoroutine(Capture(GetCharacterFilePath(characterIndex), textureFormat, resultCallback));
        }

        public static void CaptureScreenShotLocalDecoration(int decorationIndex, TextureFormat textureFormat, Action<bool, string> resultCallback)
        {
            CommonUtility.StartCoroutine(Capture(GetScreenShotFilePath(decorationIndex), textureFormat, resultCallback));
        }

        public static Sprite GetCharacterImage(int characterIndex)
        {
            return LoadSprite(GetCharacterFilePath(characterIndex));
        }

        public static Sprite GetScreenShotImage(int decorationIndex)
        {
            return LoadSprite(GetScreenShotFilePath(decorationIndex));
        }

        public static void RemoveCharacterImage(int characterIndex)
        {
            CommonUtility.DeleteFile(GetCharacterFilePath(characterIndex));
        }

        public static void RemoveScreenShotImage(int decorationIndex)
        {
            CommonUtility.DeleteFile(GetScreenShotFilePath(decorationIndex));
        }

        /// <summary>
        /// Waits for the end of the frame, so the pose set just before the call is drawn.
        /// </summary>
        private static IEnumerator Capture(string path, TextureFormat textureFormat, Action<bool, string> resultCallback)
        {
            yield return WaitSecond.EndOfFrame;

            string errorMsg = null;
            try
            {
                int width = Screen.width;
                int height = Screen.height;
                // A full-screen texture without mipmaps, in the format the caller asked for.
                Texture2D texture = new Texture2D(width, height, textureFormat, false);
                // ReadPixels copies from the current render target, which holds the drawn frame
                // after the end-of-frame wait.
                texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                texture.Apply();

                byte[] bytes = texture.EncodeToPNG();
                // The texture is destroyed once it is encoded, since only the PNG bytes are kept.
                UnityEngine.Object.Destroy(texture);

                // Creates the folder on first use and leaves an existing folder as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                // Any failure, from reading the pixels to writing the file, becomes the message
                // passed to the callback.
                errorMsg = e.Message;
            }

            // Called outside the try, so an exception from the callback itself is not reported as
            // a failed capture.
            if (resultCallback != null)
            {
                resultCallback(errorMsg == null, errorMsg);
            }
        }

        /// <summary>
        /// Null when there is no file.
        /// </summary>
        private static Sprite LoadSprite(string path)
        {
            if (File.Exists(path) == false)
            {
                return null;
            }

            // LoadImage replaces the 2x2 size with the image's own size when it reads the file.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            // Each call makes a new texture and sprite, with the pivot at the centre.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
