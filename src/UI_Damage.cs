/*
 * Destroys its own GameObject when AE_Destory is called.
 */
using UnityEngine;

public class UI_Damage : MonoBehaviour {
    void AE_Destory() {
        Destroy(gameObject);
    }
    void AE_DetachParent() {
    }
}
