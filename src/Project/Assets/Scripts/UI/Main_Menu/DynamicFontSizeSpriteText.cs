/// <summary>
/// A SpriteText subclass that adds nothing; it differs only in its type.
/// </summary>
public class DynamicFontSizeSpriteText : SpriteText {
}
