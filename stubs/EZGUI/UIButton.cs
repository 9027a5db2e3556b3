// Replacement for the EZGUI plug-in's UIButton (plug-in not available here): a press invokes methodToInvoke.
public class UIButton : AutoSpriteControlBase {
}
