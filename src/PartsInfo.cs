using UnityEngine;

/// <summary>
/// Data on a part prefab naming the bones its skinned mesh should bind to.
/// </summary>
public class PartsInfo : MonoBehaviour
{
    //animator의 본 위치를 참조하겠다.
    public string RootboneName;
    //본 위치
    public string[] BoneNames;
    //스킨 쉐이더를 바꿀껀지 체크
    public bool bUseWantShader;
}
