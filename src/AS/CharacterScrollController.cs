/*
 * Lays out the saved characters as a vertical list of rows with three slots each. The first slot
 * is always a "plus" slot for creating a character. LoadData flattens the plus marker and the
 * character indices into one list, cuts it into groups of three, and stores each group as one row
 * for CharacterScrollItem cells. RefreshList redraws the rows that already exist without
 * rebuilding the data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// Describes one grid slot; CharacterIndex matters only when ScrollType is Character.
    /// </summary>
    public class CharacterScrollInfo
    {
        public CharacterScrollType ScrollType;
        public int CharacterIndex;

    }

    [RequireComponent(typeof(ScrollRect))]
    public class CharacterScrollController : TableViewController<List<CharacterScrollInfo>>
    {
        private static CharacterScrollController _instance = null;

        public static CharacterScrollController Instance
        {
            get { return _instance; }
        }

        [Header("[UI 세로 영역]")]
        [SerializeField] private float _baseHeight = 100f;
        protected override void Awake()
        {
            base.Awake();
            _instance = this;
            // Hidden right after Instance is set, so Instance is usable while the list stays off
            // until LoadData or AppearAction.
            gameObject.SetActive(false);

        }
        protected override float CellHeightAtIndex(int index)
        {
            // Every row has the same height; the width returns 0.
            return _baseHeight;
        }
        protected override float CellWidthAtIndex(int index)
        {
            return 0;
        }

        public void LoadData()
        {
            gameObject.SetActive(true);
            // A value of 1 scrolls to the top, where the plus slot sits.
            CachedScrollRect.verticalNormalizedPosition = 1;
            _tableData.Clear();

            List<int> characterIndexList = new List<int>();

            // -1 marks the plus slot. Any negative value becomes a Plus entry below.
            characterIndexList.Add(-1);
            List<LocalCharacter> list = OffLineDataManager.Instance.CharacterInfo.CharacterList;

            for (int i = 0; i < list.Count; i++)
            {
                characterIndexList.Add(list[i].CharacterIndex);
            }

            int loop = 0;

            List<int> indexList = new List<int>();
            for (int i = 0; i < characterIndexList.Count; i++)
            {
                indexList.Add(characterIndexList[i]);
                loop++;
                // Emits a row after every third index. For example, characters [0,1,2,3] give
                // [-1,0,1,2,3], so rows are [Plus,0,1] and [2,3].
                if (loop == 3)
                {
                    loop = 0;
                    List<CharacterScrollInfo> info = new List<CharacterScrollInfo>();
                    for (int j = 0; j < indexList.Count; j++)
                    {
                        if (indexList[j] < 0)
                        {
                            info.Add(new CharacterScrollInfo() { ScrollType = CharacterScrollType.Plus });
                        }
                        else
                        {
                            info.Add(new CharacterScrollInfo() { ScrollType = CharacterScrollType.Character, CharacterIndex = indexList[j] });
                        }
                    }
                    _tableData.Add(info);
                    indexList.Clear();
                }
            }

            // Leftover indices form a shorter last row; a multiple of three leaves nothing here.
            if (indexList.Count > 0)
            {
                List<CharacterScrollInfo> info = new List<CharacterScrollInfo>();
                for (int j = 0; j < indexList.Count; j++)
                {
                    if (indexList[j] < 0)
                    {
                        info.Add(new CharacterScrollInfo() { ScrollType = CharacterScrollType.Plus });
                    }
                    else
                    {
                        info.Add(new CharacterScrollInfo() { ScrollType = CharacterScrollType.Character, CharacterIndex = indexList[j] });
                    }
                }
                _tableData.Add(info);
            }

            UpdateContents();
        }


        public void RefreshList()
        {
            // Reads Next before calling RefreshContent, so the walk goes on from the saved
            // successor.
            LinkedListNode<TableViewCell<List<CharacterScrollInfo>>> node = _cells.First;
            while (node != null)
            {
                LinkedListNode<TableViewCell<List<CharacterScrollInfo>>> next = node.Next;
                node.Value.RefreshContent();
                node = next;
            }

        }

        public void AppearAction()
        {
            gameObject.SetActive(true);
        }

        public void DisAppearAction()
        {
            gameObject.SetActive(false);
        }
    }
}
