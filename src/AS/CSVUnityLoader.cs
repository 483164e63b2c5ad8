using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AS
{
    public class CSVUnityLoader : CSVLoaderBase, ICSVLoader
    {
        #region IBLoader Func...
        public void LoadPath(string path, string bundleName, bool async, bool resource, Action loadedCallback, bool isBundle = true)
        {
            // resource selects ResourceLoad; otherwise path is treated as a file-system path.
            if (resource)
            {
                if (!async)
                {
                    // A missing asset passes null to Load rather than throwing.
                    if (isBundle)
                    {
                        TextAsset textData = ResourceLoad.Load<TextAsset>(bundleName, path);
                        if (textData == null)
                        {
                            Load(null, loadedCallback);
                        }
                        else
                        {
                            Load(textData.text, loadedCallback);
                        }
                    }
                    else
                    {
                        TextAsset textData = ResourceLoad.Load<TextAsset>(path);
                        Load(textData == null ? null : textData.text, loadedCallback);
                    }
                }
                else
                {
                    if (isBundle)
                    {
                        // Load runs inside the completion lambda, so parsing happens whenever
                        // ResourceLoad finishes, possibly after LoadPath has returned.
                        ResourceLoad.LoadAsync<TextAsset>(bundleName, path,
                                                          (TextAsset data) =>
                                                          {
                                                              Load(data == null ? null : data.text, loadedCallback);
                                                          });
                    }
                    else
                    {
                        // Even with async set, a non-bundle resource path goes through the
                        // synchronous Load, so its rows are parsed before LoadPath returns.
                        TextAsset pathData = ResourceLoad.Load<TextAsset>(path);
                        Load(pathData == null ? null : pathData.text, loadedCallback);
                    }
                }
            }
            else
            {
                // file load...
                if (File.Exists(path) == false)
                {
                    // Unlike the resource branch, a missing file throws here before anything is
                    // read or passed to Load.
                    throw new DataParserException("File Not Found : " + path);
                }

                if (!async)
                {
                    byte[] data;
                    // FileShare.ReadWrite lets the open succeed even while another process holds
                    // the file open for writing.
                    using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        data = new byte[stream.Length];
                        stream.Read(data, 0, data.Length);
                    }

                    // Encoding.UTF8.GetString keeps a byte-order mark as a leading U+FEFF
                    // character in the text handed to Load.
                    Load(System.Text.Encoding.UTF8.GetString(data), loadedCallback);
                }
                else
                {
                    CommonUtility.StartCoroutine(LoadPathAsync(string.Format("file:///{0}", path), async, loadedCallback));
                }
            }
        }

        /// <summary>
        /// Fetches path with WWW, checks the error string, decodes the bytes as UTF-8 and passes
        /// them to Load. An exception raised here surfaces inside the coroutine, not to LoadPath's
        /// caller.
        /// </summary>
        public IEnumerator LoadPathAsync(string path, bool async, Action loadedCallback)
        {
            WWW www = new WWW(path);
            if (async)
            {
                yield return www;
            }
            else
            {
                while (!www.isDone) ; // synchronus loading..
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                throw new DataParserException(www.error);
            }

            string stringData = System.Text.Encoding.UTF8.GetString(www.bytes);
            Load(stringData, loadedCallback);
        }
        #endregion
    }
}
