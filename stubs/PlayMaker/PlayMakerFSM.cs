// Stand-in for the PlayMaker plug-in's PlayMakerFSM (no state machines here: its Fsm records the events sent).
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour {
	public Fsm Fsm = new Fsm();
}
