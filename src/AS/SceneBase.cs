using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Base of the four scene scripts. It registers itself as the current scene, keeps the
    /// popup stack (the back key closes the top one), the appear/disappear objects and the
    /// sorting orders used on each layer.
    /// </summary>
    public abstract class SceneBase : CommonBehaviour
    {
        private string _sceneName;
        public string SceneName { get { return _sceneName; } }

        private SceneType _sceneType;
        public SceneType SceneType { get { return _sceneType; } }

        // Held by SceneCtr, so a message box left open over a reloaded scene stays on the stack.
        private List<IPopUp> PopUpList { get { return GameManager.SceneCtr.PopUpList; } }
        private List<IAppearDisappearObject> _appearDisappearList = new List<IAppearDisappearObject>();

        // sorting layer id -> registered object -> order
        private Dictionary<int, Dictionary<GameObject, int>> _sortingOrderList = new Dictionary<int, Dictionary<GameObject, int>>();

        protected SceneBase(string sceneName, SceneType sceneType)
        {
            _sceneName = sceneName;
            _sceneType = sceneType;
        }

        protected virtual void Awake()
        {
            // Creates GameManager (and SceneCtr, the tables, sound) before anything reads them.
            GameManager manager = GameManager.Instance;
            GameManager.SceneCtr.SetCurrentScene(this);
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
            if (GameManager.SceneCtr != null)
            {
                GameManager.SceneCtr.RemoveCurrentScene(this);
            }
        }

        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseTopPopUp();
            }
        }

        // Fed with the async load progress of the next scene.
        public virtual void NextSceneProgress(float progress)
        {
        }

        #region PopUp

        public void AddPopUp(IPopUp popUp)
        {
            if (!PopUpList.Contains(popUp))
            {
                PopUpList.Add(popUp);
            }
        }

        public void RemovePopUp(IPopUp popUp)
        {
            PopUpList.Remove(popUp);
        }

        // The popup removes itself when it closes.
        private void CloseTopPopUp()
        {
            while (PopUpList.Count > 0)
            {
                IPopUp top = PopUpList[PopUpList.Count - 1];
                Object obj = top as Object;
                if (!ReferenceEquals(obj, null) && obj == null)
                {
                    PopUpList.RemoveAt(PopUpList.Count - 1);
                    continue;
                }

                top.ClosePopUp();
                return;
            }
        }

        #endregion PopUp

        #region AppearDisappear

        public void AddAppearDisappear(IAppearDisappearObject appearDisappear)
        {
            if (!_appearDisappearList.Contains(appearDisappear))
            {
                _appearDisappearList.Add(appearDisappear);
            }
        }

        public void RemoveAppearDisappear(IAppearDisappearObject appearDisappear)
        {
            _appearDisappearList.Remove(appearDisappear);
        }

        #endregion AppearDisappear

        #region Sorting

        // The highest order registered on the layer, or 0 when none is.
        public int GetMaxSortingOrder(int sortingLayerID)
        {
            int maxOrder = 0;
            bool isFound = false;

            Dictionary<GameObject, int> orderList;
            if (_sortingOrderList.TryGetValue(sortingLayerID, out orderList))
            {
                foreach (KeyValuePair<GameObject, int> pair in orderList)
                {
                    if (pair.Key && (!isFound || pair.Value > maxOrder))
                    {
                        maxOrder = pair.Value;
                        isFound = true;
                    }
                }
            }

            return maxOrder;
        }

        public void AddSortingLayerAndOrder(GameObject obj, int sortingLayerID, int sortingOrder)
        {
            Dictionary<GameObject, int> orderList;
            if (!_sortingOrderList.TryGetValue(sortingLayerID, out orderList))
            {
                orderList = new Dictionary<GameObject, int>();
                _sortingOrderList.Add(sortingLayerID, orderList);
            }

            orderList[obj] = sortingOrder;
        }

        public void RemoveSortingLayerAndOrder(GameObject obj, int sortingLayerID)
        {
            Dictionary<GameObject, int> orderList;
            if (_sortingOrderList.TryGetValue(sortingLayerID, out orderList))
            {
                orderList.Remove(obj);
            }
        }

        #endregion Sorting
    }
}
