// Stand-in for the PlayMaker plug-in's Fsm (no state machines here: the events sent go nowhere).
namespace HutongGames.PlayMaker {
	public class Fsm {
		public void Event(string fsmEventName) {
		}
	}
}
