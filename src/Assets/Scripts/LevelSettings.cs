/*
 * Plain fields for one level's maps, skybox, ambient light, reward texture, camera and id, with no
 * behaviour.
 */
using UnityEngine;

public class LevelSettings : MonoBehaviour {
	public Cubemap UserMap;
	public Texture2D SphereMap;
	public string GameCenterID;
	public Material Skybox;
	public Texture RewardTexture;
	public Color AmbientLight;
	public GameObject PlayerCam;
}
