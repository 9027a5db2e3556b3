/*
 * Sets the texture property named by TextureName on every shared material of this object's
 * renderer. At Awake it applies UserMapOverride when one is assigned.
 */
using UnityEngine;

public class ChangeCubemap : MonoBehaviour {
	public Cubemap UserMapOverride;
	public string TextureName = "_SphereMap";

	void Awake() {
		if(UserMapOverride) {
			changeMap(UserMapOverride);
		}
	}
	
	public void changeMap(Cubemap mat) {
		int i = 0;
		if(!renderer) {
			return;
		}
		
		// Shared materials are changed for every renderer that uses them.
		for(; i < renderer.sharedMaterials.Length; i++) {
			renderer.sharedMaterials[i].SetTexture(TextureName, mat);
		}
	}
	
	public void changeTexture(Texture mat) {
		int i = 0;
		if(!renderer) {
			return;
		}
		
		for(; i < renderer.sharedMaterials.Length; i++) {
			// Unlike changeMap, this skips materials that lack the property.
			if(renderer.sharedMaterials[i].HasProperty(TextureName)) {
				renderer.sharedMaterials[i].SetTexture(TextureName, mat);
			}
		}
	}
}
