/*
 * Dresses a character by instantiating part prefabs under baseObj and rebinding each part's
 * skinned mesh to baseObj's skeleton by bone name. Start runs CheckTest, which records every
 * Transform under baseObj's first child in aniBones and its name in aniBonesName at the same
 * index; SetAvatar depends on those lists. TestButtons passes itemName to SetAvatar. There, each
 * entry's first letter chooses a folder, the prefab loads from Resources through path, and
 * SetSkinnedMeshRenderer maps its PartsInfo bone names onto aniBones. ChangeAni restarts baseObj's
 * Animation on one named clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chage : MonoBehaviour
{
    [SerializeField]
    private Transform baseObj;

    [SerializeField]
    private List<Transform> aniBones;

    [SerializeField]
    private List<string> aniBonesName;

    private Animation ani;

    /// <summary>
    /// {0} is the folder letter and {1} the item name. An 'h' item named h100 loads from
    /// Prefabs/Parts/W/h100.
    /// </summary>
    private const string path = "Prefabs/Parts/{0}/{1}";

    [SerializeField]
    private string[] itemName = new string[10];

    private void Start()
    {
        // Builds the bone tables before any button can call SetAvatar.
        CheckTest();
    }

    void CheckTest()
    {
        // GetComponentsInChildren includes child 0 itself and skips inactive objects. The list is
        // in depth-first hierarchy order.
        aniBones = new List<Transform>(baseObj.GetChild(0).GetComponentsInChildren<Transform>());
        // Entries already set in the inspector are dropped, so the names keep the aniBones indexes.
        aniBonesName.Clear();
        for (int i = 0; i < aniBones.Count; i++)
        {
            // The name at index i always belongs to aniBones[i]. SetSkinnedMeshRenderer relies on
            // this when it matches by name.
            aniBonesName.Add(aniBones[i].name);
        }
    }

    public void TestButtons()
    {
        SetAvatar(itemName);
    }


    public void ChangeAni()
    {
        // Cached on the first call only.
        if(ani == null)
        {
            ani = baseObj.GetComponent<Animation>();
        }

        ani.Stop();

        // The clip is looked up by name on every call from the same component that ani refers to.
        ani.clip = baseObj.GetComponent<Animation>().GetClip("animation_riding_5001");

        ani.Play();
        
    }

    private void SetAvatar(string[] itemdata)
    {
        for (int i = 0; i < itemdata.Length; i++)
        {
            if (itemdata[i] != string.Empty)
            {
                // The first character picks the part folder. 'q', 'r', 'u' and any unlisted letter
                // load nothing.
                switch (itemdata[i][0])
                {
                    case 'q':
                        break;
                    case 'r':
                        break;
                    case 'u':
                        break;
                    case 'h':
                        {
                            // The instance is parented to baseObj, then its root's PartsInfo and
                            // SkinnedMeshRenderer are passed on for rebinding. An instance without
                            // PartsInfo keeps its own bones.
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'W', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();                          
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    // The remaining cases repeat the 'h' steps and differ only in folder letter.
                    // 'j' uses X, 'p' uses Y and 's' uses Z, while 'f', 'a', 'b', 'o', 't' and 'v'
                    // use their own upper-case letter.
                    case 'j':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'X', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'p':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'Y', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 's':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'Z', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'f':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'F', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'a':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'A', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'b':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'B', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'o':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'O', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 't':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'T', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                    case 'v':
                        {
                            GameObject obj = Instantiate(Resources.Load(string.Format(path, 'V', itemdata[i])), baseObj) as GameObject;
                            var info = obj.GetComponent<PartsInfo>();
                            SkinnedMeshRenderer skinn = obj.GetComponent<SkinnedMeshRenderer>();

                            SetSkinnedMeshRenderer(info, skinn);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Turns a part's bone names into this character's Transforms. A null info does nothing. A null
    /// renderer still runs the name lookup, but its result is dropped.
    /// </summary>
    private void SetSkinnedMeshRenderer(PartsInfo info, SkinnedMeshRenderer skinned)
    {
        if (info != null)
        {
            // One slot per name in the same order, because SkinnedMeshRenderer.bones must follow
            // the mesh's bind-pose order. BoneNames therefore has to list bones in that order.
            Transform[] tempBone = new Transform[info.BoneNames.Length];

            for (int i = 0; i < info.BoneNames.Length; i++)
            {
                for (int j = 0; j < aniBones.Count; j++)
                {
                    // The first match in hierarchy order wins. A name with no match leaves its
                    // slot null.
                    if (info.BoneNames[i] == aniBonesName[j])
                    {
                        tempBone[i] = aniBones[j];
                        break;
                    }
                }
            }

            if (skinned != null)
            {
                for (int i = 0; i < aniBones.Count; i++)
                {
                    // If no bone carries RootboneName, rootBone keeps the value from the prefab.
                    if (info.RootboneName == aniBonesName[i])
                    {
                        skinned.rootBone = aniBones[i];
                        break;
                    }
                }

                // From here the part's vertices follow baseObj's animated skeleton instead of the
                // prefab's own bones.
                skinned.bones = tempBone;

                // Bounds are recomputed every frame, so the part is not culled while the borrowed
                // bones move it away from its original bounds.
                skinned.updateWhenOffscreen = true;
            }
        }
    }
}
