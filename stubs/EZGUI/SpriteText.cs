// Stand-in for the EZ GUI plug-in's SpriteText and SpriteFont (UI plug-in not rebuilt): keeps what the code sets and lays text out with a blank font.
using System.Text;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }
	public enum Alignment_Type { Left, Center, Right }

	public string text = string.Empty;
	public Color color = Color.white;
	public float characterSize = 1f;
	public float characterSpacing = 1f;
	private float lineSpacing = 1f;
	public float maxWidth;
	public bool maxWidthInPixels;
	public float offsetZ;
	public Anchor_Pos anchor;
	public Alignment_Type alignment;
	public SpriteFont spriteFont;
	public Vector3[] vertices = new Vector3[0];
	public float worldUnitsPerTexel = 1f;
	public float worldUnitsPerScreenPixel = 1f;

	protected StringBuilder displaySB = new StringBuilder();
	protected int capacity;
	protected Vector3 topLeft;
	protected Vector3 bottomRight;
	protected float totalWidth;
	private bool password;

	public string Text { get { return text; } set { text = value ?? string.Empty; UpdateLayout(); } }
	public Color Color { get { return color; } set { color = value; } }
	public bool Password { get { return password; } set { password = value; UpdateLayout(); } }
	public Anchor_Pos Anchor { get { return anchor; } set { SetAnchor(value); } }
	public float TotalWidth { get { return totalWidth; } }
	protected string displayString { get { return displaySB.ToString(); } }
	protected float lineSpaceSize { get { return characterSize * lineSpacing; } }

	public void SetColor(Color c) { color = c; }
	public void SetAnchor(Anchor_Pos a) { anchor = a; UpdateLayout(); }
	public void SetAlignment(Alignment_Type a) { alignment = a; UpdateLayout(); }
	public void SetCharacterSize(float size) { characterSize = size; UpdateLayout(); }
	public void SetLineSpacing(float spacing) { lineSpacing = spacing; UpdateLayout(); }

	// Fonts are art: a font asset gives a blank placeholder font.
	public void SetFont(TextAsset fontDef, Material fontMaterial)
	{
		spriteFont = new SpriteFont();
		UpdateLayout();
	}

	// Runs the layout steps a subclass may override each time the text or its settings change.
	private void UpdateLayout()
	{
		displaySB = new StringBuilder(password ? new string('*', text.Length) : text);
		if (spriteFont == null)
			return;
		worldUnitsPerTexel = characterSize / spriteFont.PixelSize;
		if (capacity < text.Length + 1)
		{
			capacity = text.Length + 1;
			vertices = new Vector3[capacity * 4];
		}
		string[] lines = displayString.Split('\n');
		if (lines.Length > 1)
		{
			Layout_Multiline(lines);
			return;
		}
		if (maxWidth > 0f)
			DoSingleLineTruncation();
		Layout_Single_Line();
	}

	// Keeps the leading glyphs that fit in maxWidth.
	protected virtual void DoSingleLineTruncation()
	{
		string s = displayString;
		float room = maxWidthInPixels ? maxWidth * worldUnitsPerScreenPixel : maxWidth;
		int n = 0;
		for (; n < s.Length; n++)
		{
			room -= spriteFont.GetAdvance(s[n]) * worldUnitsPerTexel * characterSpacing;
			if (room < 0f)
				break;
		}
		displaySB = new StringBuilder(s.Substring(0, n));
	}

	protected virtual void Layout_Single_Line()
	{
		float width = spriteFont.GetWidth(displayString) * worldUnitsPerTexel * characterSpacing;
		float height = spriteFont.PixelSize * worldUnitsPerTexel;
		totalWidth = width;
		topLeft = GetStartPos_SingleLine(height, width);
		bottomRight = new Vector3(topLeft.x + width, topLeft.y - height, 0f);
		Layout_Line(topLeft, displayString, 0);
	}

	protected virtual void Layout_Multiline(string[] lines)
	{
		totalWidth = 0f;
		foreach (string line in lines)
			totalWidth = System.Math.Max(totalWidth, spriteFont.GetWidth(line) * worldUnitsPerTexel * characterSpacing);
	}

	// The anchor picks which corner, edge middle or centre of the line sits at the origin.
	public Vector3 GetStartPos_SingleLine(float baseHeight, float width)
	{
		int a = (int)anchor;
		return new Vector3(-width * 0.5f * (a % 3), baseHeight * 0.5f * (a / 3), offsetZ);
	}

	// Glyph quads are rendering, which is not rebuilt.
	public void Layout_Line(Vector3 startPos, string txt, int vertStartIndex) { }

	public void ZeroQuad(int i) { }
}

// A blank placeholder font: every glyph is one texel wide and the line one texel high.
public class SpriteFont
{
	public int PixelSize { get { return 1; } }
	public float GetAdvance(char c) { return 1f; }
	public float GetWidth(string str) { return str.Length; }
}
