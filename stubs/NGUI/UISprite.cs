// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, chosen by name.
// No atlas is loaded; the name is what the game sets and what the host's "show" prints.
public class UISprite : UIWidget
{
	/// <summary>Name of the sprite in the atlas (e.g. "h1001" for a card head).</summary>
	public string spriteName;
}
