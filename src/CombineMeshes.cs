using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class CombineMeshes : MonoBehaviour {

	void Awake(){
		// the meshes that we are going to combine
		MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		// go through all of the meshes and combine them together 
		for(int i = 0; i < meshFilters.Length; i++){
			//store all of the different meshes that we want to combine
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive (false);
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh ();
		for(int i=0;i<combine.Length;i++){
			if(combine[i].mesh == null){
				combine[i].mesh = new Mesh ();
			}
		}
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine,true);
		transform.gameObject.SetActive (true);
	}
}
