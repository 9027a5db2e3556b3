// Stand-in for the PlayMaker plug-in's Fsm (no state machines here: the events sent are recorded).
using System.Collections.Generic;

namespace HutongGames.PlayMaker {
	public class Fsm {
		public List<string> Events = new List<string>();

		public void Event(string fsmEventName) {
			Events.Add(fsmEventName);
		}
	}
}
