// Stand-in for the PlayMaker plug-in's PlayMakerFSM (no state machines here: the events sent go nowhere).
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour {
	public Fsm Fsm {
		get { return new Fsm(); }
	}
}
