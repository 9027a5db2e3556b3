// Stand-in for Prime31's Etcetera plug-in (no mail composer or native dialogs here; the game only holds a reference).
using UnityEngine;

public class Etcetera : MonoBehaviour {
}
