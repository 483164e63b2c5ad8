/*
 * A Unity component of scratch tests driven from Awake, Update and inspector buttons. Awake fills
 * a list and two dictionaries with ListCount matching records, so the lookup methods can compare
 * linear scans, Find/FindAll and keyed reads for FindIndex. Until Awake has run, those collections
 * are empty and every lookup misses. Awake also exercises a callback, delayed LeanTween calls and
 * a tween that is started and then torn down. The Button-marked methods trigger screenshot
 * captures, canvas settings, a parts check, a date-fraction calculation and a repeating coroutine,
 * sharing inspector fields such as textureFormat and the capture index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    public class TestListDic : CommonBehaviour
    {
        /// <summary>
        /// Record stored in all three collections; Index and Str hold the same number, e.g. 7 and
        /// "7".
        /// </summary>
        public class TestData
        {
            public int Index;
            public string Str;
        }
        
        public enum State
        {
            None,
            A,
            B,
        }
        
        private System.Action<string> _action;

        private LTDescr _testTween;
        
        public State state;
        
        /// <summary>
        /// Number of records Awake creates per collection, and the upper bound of the TestEqualEnum
        /// and TestEqualInt loops.
        /// </summary>
        public int ListCount = 1000;
        /// <summary>
        /// Key or Index the lookups search for; with the defaults 1000 and 500 it is present, while
        /// a negative value or one of ListCount or more makes every lookup miss.
        /// </summary>
        public int FindIndex = 500;
        
        List<TestData> _list = new List<TestData>();
        Dictionary<int, TestData> _dic = new Dictionary<int, TestData>();
        /// <summary>
        /// Keyed by ints cast to Test, so keys such as (Test)500 are valid although only enum_1 (0)
        /// is named.
        /// </summary>
        Dictionary<Test, TestData> _dicEnum = new Dictionary<Test, TestData>();
        
        public enum Test
        {
            enum_1,
        }

        /// <summary>
        /// A null callback is a no-op; otherwise it receives "asd".
        /// </summary>
        void TestAction(System.Action<string> callback)
        {
            if (callback != null)
            {
                callback("asd");
            }
        } 
        void Awake()
        {
            // The lambda logs whatever string TestAction passes back, so this logs "asd".
            TestAction((string data) =>
            {
                Debug.Log(data);
            });
            // Each call is guarded so that a null _action is skipped rather than throwing.
            if (_action != null)
            {
                _action("asd");
            }
            if (_action != null)
            {
                _action("asd");
            }

            if (_action != null)
            {
                _action("asd");
            }
            
            // The first overload ties the delayed log to this GameObject; the second is not tied
            // to any object.
            LeanTween.delayedCall(this.gameObject, 0.1f,() => { Debug.Log("asd"); });
            LeanTween.delayedCall(0.1f,() => { Debug.Log("asd"); });
            
            LeanTween.Clear(ref _testTween);
            // Tweens a value from 0 to 10 over 5 with cubic ease-in and applies it as uniform
            // localScale, e.g. value 2 gives scale (2,2,2); on completion the handle is nulled so
            // later code sees no live tween.
            _testTween = LeanTween.value(this.gameObject,
                    (value) =>
                    {
                        this.transform.localScale = Vector3.one * value;
                    }
                    , 0, 10, 5)
                .setEase(LeanTweenType.easeInCubic)
                .setOnComplete(() =>
                {
                    _testTween = null;
                });
            
            // The tween just created is torn down again in the same Awake; if the handle is still
            // set afterwards, it is cancelled and nulled so no stale reference remains.
            LeanTween.Clear(ref _testTween, true);
            if (_testTween != null)
            {
                _testTween.cancel(true);
                _testTween = null;
            }
            
            // Builds separate but equal TestData objects in the list, the int dictionary and the
            // enum dictionary, keyed 0 to ListCount-1; with ListCount 0 or less, all three stay
            // empty.
            for (int i = 0; i < ListCount; i++)
            {
                _list.Add(new TestData()
                {
                    Index = i,
                    Str = i.ToString()
                });

                _dic.Add(i, new TestData()
                {
                    Index = i,
                    Str = i.ToString()
                });
                
                _dicEnum.Add((Test)i, new TestData()
                {
                    Index = i,
                    Str = i.ToString()
                });
            }
        }

        void Start()
        {
        }

        /// <summary>
        /// Only TestEnum runs each frame, and it is empty.
        /// </summary>
        void Update()
        {
            TestEnum();
        }

        void TestEqualEnum()
        {
            // Walks enum values 0 to ListCount-1; Equals boxes its argument, and the empty branch
            // is reached once, at value 1, when ListCount exceeds 1.
            for (Test i = Test.enum_1; i < (Test)ListCount; i++)
            {
                if (i.Equals((Test)1))
                {
                }
            }
        }

        void TestEqualInt()
        {
            string a = "asd";
            string b = "dfsgg";
            for (int i = 0; i < ListCount; i++)
            {
                if (a.Equals(b))
                {
                }
            }
        }

        void TestDictionaryEnum()
        {
            // Two hash lookups, ContainsKey then the indexer; a missing FindIndex skips the read,
            // so no KeyNotFoundException is thrown.
            if (_dicEnum.ContainsKey((Test)FindIndex))
            {
                var data = _dicEnum[(Test)FindIndex];
            }
        }

        void TestDictionaryInt()
        {
            if (_dic.ContainsKey(FindIndex))
            {
                var data = _dic[FindIndex];
            }
        }

        /// <summary>
        /// Waits one frame, then runs LoadAsync as a nested coroutine for another frame, and only
        /// then deactivates this GameObject.
        /// </summary>
        System.Collections.IEnumerator Test123()
        {
            yield return null;

            yield return LoadAsync();
            
            this.gameObject.SetActive(false);
        }
        
        System.Collections.IEnumerator LoadAsync()
        {
            yield return null;
        }

        public void TestList()
        {
            // Linear scan that stops at the first match: with FindIndex 500 it checks 501 entries.
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Index == FindIndex)
                {
                    break;
                }
            }
        } 
        
        public void TestListAll()
        {
            // Same scan without a break, so it checks every one of the ListCount entries.
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Index == FindIndex)
                {
                }
            }
        }

        public void TestListFind()
        {
            // Find returns the first match or null; the result is discarded.
            _list.Find((value)=> value.Index == FindIndex);
        }

        public void TestListFindAll()
        {
            // FindAll allocates a new list of all matches on each call; the result is discarded.
            _list.FindAll((value)=> value.Index == FindIndex);
        }

        public void TestDic()
        {
            // Compares the stored Index rather than the key, and stops at the first match.
            foreach (var item in _dic)
            {
                if (item.Value.Index == FindIndex)
                {
                    break;
                }
            }
        }

        public void TestDicContain()
        {
            if (_dic.ContainsKey(FindIndex))
            {
                var value = _dic[FindIndex];
            }
        }

        [Button]
        public void TestEnum()
        {
            
        }

        [Button]
        public void LoadParts()
        {
            // Logs the Index of every PARTSINFO entry whose object from GetPartsObject tests
            // false, which for a Unity object means null or destroyed.
            foreach (var item in CSVDataManager.PARTSINFO)
            {
                var partsData = item.Value;

                var info = PartsUtility.GetPartsInfo(partsData.Index);
                var partsObject = PartsUtility.GetPartsObject(partsData.Index);
                if (!partsObject)
                {
                    Debug.Log(partsData.Index);
                }
            }
        }

        private void Test123333()
        {

        }
        
        public long _equipPartsInfo;
        public long _parts;
        
        [Button]
        public void TestPic()
        {
            // Uses the inspector's textureFormat and logs the callback's success flag and error
            // code.
            CaptureScreenShotUtility.CaptureScreenShotPicture(textureFormat, (bool result, string errorCode) =>
            {
                Debug.Log("result : " + result + " errorCode : " + errorCode);
            });
        }

        [Button]
        public void TestCharacterPic()
        {
            CaptureScreenShotUtility.CaptureScreenShotLocalCharacter(1, textureFormat, (bool result, string errorCode) =>
            {
                Debug.Log("result : " + result + " errorCode : " + errorCode);
            });
        }

        public Rect rect;
        public TextureFormat textureFormat;
        public UnityEngine.UI.Image _testCharacterImage;
        [Button]
        public void TestGetCharacterPic()
        {
            var data = CaptureScreenShotUtility.GetCharacterImage(1);
            // The sprite is assigned only when an Image is linked; otherwise the result is
            // dropped.
            if (_testCharacterImage)
            {
                _testCharacterImage.sprite = data;
            }
        }

        public Canvas canvas;
        public RectTransform rectT;
        
        [Button]
        public void TestPic_1()
        {
            // Casting truncates the rect size, and width/2 is integer division, e.g. width 101
            // gives 50; x and y step back half the size from the transform position, which is
            // treated as screen pixels.
            int width = (int) rectT.rect.width;
            int height = (int) rectT.rect.height;
        
            Vector2 pos = rectT.transform.position;
            float x = pos.x - width/2;
            float y = pos.y - height / 2;
        
            var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render target into the texture at (0,0); Apply
            // uploads it before PNG encoding.
            texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
            texture.Apply();
        
            byte[] bytes = texture.EncodeToPNG();
            // The texture is destroyed once its bytes are taken; each call overwrites
            // ScreenShot.png under Application.dataPath.
            Destroy(texture);
            System.IO.File.WriteAllBytes(UnityEngine.Application.dataPath + "/ScreenShot.png", bytes);
        }

        private int index;
        public RectTransform _rectTransform;
        [Button]
        public void 사진()
        {
            var rect = new Rect(_rectTransform.position-new Vector3(_rectTransform.sizeDelta.x*0.5f*canvas.scaleFactor,_rectTransform.sizeDelta.y*0.5f*canvas.scaleFactor),_rectTransform.sizeDelta*canvas.scaleFactor);
            rect = RectTransformToScreenSpace(_rectTransform);
            
            Vector3 [] objectCorners = new Vector3[4]; 
            
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners
            // 0 and 2 span the rect; their screen-space difference gives its on-screen size, and x
            // and y step back half of that from the projected position.
            _rectTransform.GetWorldCorners(objectCorners);
            Vector2 posA = RectTransformUtility.WorldToScreenPoint(Camera.main, _rectTransform.position);
            Vector2 posB = RectTransformUtility.WorldToScreenPoint(Camera.main, objectCorners[0]); 
            Vector2 posC = RectTransformUtility.WorldToScreenPoint(Camera.main, objectCorners[2]);
            
            Vector2 size = posC - posB;
            var x = posA.x - size.x/2;
            var y = posA.y - size.y/2;

            
            Debug.Log(new Rect(x,y, size.x, size.y).ToString());
            
            // index selects the capture slot and advances after each press, so successive presses
            // use 0, 1, 2 and so on; the callback ignores the result.
            CaptureScreenShotUtility.CaptureScreenShotLocalDecoration(index, TextureFormat.RGBA32, (isSucc, errorMsg) =>
            {

            });

            index++;
        }

        [Button]
        public void 캔버스1()
        {
            CanvaseDataUtility.SetCanvasSetting(UICameraType.DefaultCamera, 1, UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight);
        }

        [Button]
        public void 캔버스2()
        {
            CanvaseDataUtility.SetCanvasSetting(UICameraType.DefaultCamera, 0, UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand);
        }

        public void TestThread()
        {
        }

        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            // Size is the rect size times the lossy scale; y is flipped as Screen.height minus
            // position.y, e.g. 1080 and 300 give 780, so the origin is at the top; x and y are the
            // position itself, not a corner.
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            return new Rect( transform.position.x, Screen.height - transform.position.y , size.x, size.y);
        }

        public string _startStr = "2005-05-01 00:00";
        public string _endStr = "2005-05-02 00:00";
        public string _checkStr = "2005-05-01 12:00";
        [Button]

        public void asdasdsad()
        {
            // Finds where _checkStr falls between _startStr and _endStr as a fraction: with the
            // defaults, check is 12 hours into a 24-hour span, giving 0.5; times outside the span
            // give values below 0 or above 1, and an unparsable string throws.
            var start = DateTime.Parse(_startStr);
            var end = DateTime.Parse(_endStr);
            var check = DateTime.Parse(_checkStr);
            
            var totalTimeSpan =  end - start;
            var curTime = check - start;

            // These parsed values carry no time-zone kind, so ToBinary equals their tick count and
            // the differences below are tick differences; equal start and end make the division
            // give infinity or NaN.
            var startTicks = start.ToBinary();
            var endTicks = end.ToBinary();
            var checkTicks = check.ToBinary();
            
            var totalValue = endTicks - startTicks;
            var checkValue = checkTicks - startTicks;

            var difValue = (double)checkValue / totalValue;
            
            Debug.Log(difValue);
        }

        [Button]
        public void TestCo()
        {
            // Each press starts another endless loop; the loops run until stopped, or until this
            // object is deactivated or destroyed.
            StartCoroutine(TestCo123());
        }
        
        System.Collections.IEnumerator TestCo123()
        {
            while(true)
            {
                Debug.Log("123");
                yield return WaitSecond.Get(1f);
            }
        }
    }
}
