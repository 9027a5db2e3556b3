// Replacement for the EZGUI plug-in's IKeyFocusable (plug-in not available here): what takes typed text.
public interface IKeyFocusable {
	string Content { get; }
	string SetInputText(string inputText, ref int insert);
	void Commit();
}
