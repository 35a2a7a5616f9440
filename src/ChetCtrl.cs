using UnityEngine;

/// <summary>
/// Data-only holder. There is no behaviour here; the effect objects are assigned in the Inspector.
/// </summary>
public class ChetCtrl : MonoBehaviour
{
    public GameObject HellDmg;        //지옥문 공격 이펙트 (몬스터 촤팅일 경우)
    public GameObject MyDmg1; //방어캐릭 죽엇을때 이펙트  
}
