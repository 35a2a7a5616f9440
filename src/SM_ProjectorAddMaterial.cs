using UnityEngine; 

public class SM_ProjectorAddMaterial : MonoBehaviour {




// shader를 하나의 material 쓰는게 아닌 각각 생성해서 붙이기 때문에 Android에서는 너무 리소스 낭비가 심하여
//  그걸 막기 위해 프로젝터만 하나씩 생성함. 
public SM_ProjectorAddMaterial()
{
	
}

	void Awake(){
		Object textureObj = ResManager.Instance.LoadOnly("Effect/Materials/EF_blood_Decal_Test") ;
		// Each projector gets its own copy; the loaded source is released right after, so only the
		// copies remain.
		Material newMat = Instantiate( textureObj ) as Material ;

		 
		Projector projector = GetComponent<Projector>() ;
		projector.material = newMat ;
		
		ResManager.Instance.UnLoad( textureObj, "Effect/Materials/EF_blood_Decal_Test");
	}
}
