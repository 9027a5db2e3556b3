// Stand-in for the PlayMaker plug-in's PlayMakerFSM (no state machines here: the events sent are recorded).
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour {
	Fsm fsm = new Fsm();

	public Fsm Fsm {
		get { return fsm; }
	}
}
