/*
 * Editor gizmo that previews six melee slots around this object when it is selected. Each slot is
 * drawn as a wire sphere of radius 0.65.
 */
using UnityEngine;

public class FixedSixMeleePos : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Vector3[] posArr = getFixedSixMeleePos(this.transform.position, 0.5f, 1);

        for (int i = 0; i < posArr.Length; i++)
        {
            Gizmos.DrawWireSphere(posArr[i], 0.65f);
        }
    }

    private Vector3[] getFixedSixMeleePos(Vector3 originPos, float originRadius, float attackRadius)
    {
        Vector3[] posArr = new Vector3[6];

        // Subtracting the negated sum places slot 0 on +X. With radii 0.5 and 1, an origin at
        // (0,0,0) gives (1.5,0,0), and the loop rotates that offset in 60° steps around Y.
        posArr[0] = originPos - new Vector3(-(originRadius + attackRadius), 0, 0);

        for (int index = 1; index < 6; index++)
        {
            posArr[index] = ((Quaternion.Euler(0, 60 * index, 0) * (posArr[0] - originPos) + originPos));
        }

        return posArr;
    }
}
