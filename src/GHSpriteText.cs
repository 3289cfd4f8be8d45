/*
 * Extends SpriteText to record where a text cursor belongs after layout and to truncate
 * single-line text from the left. Both layout overrides set totalWidth and the bounds, and also
 * store cursorWidth and cursorHeight, which the CursorWidth and CursorHeight properties expose.
 * For multiline text the cursor width is the width of the last line. When truncatedOnLeft is true,
 * overflowing single-line text keeps its rightmost characters; otherwise the base truncation runs.
 * After layout, the quads left over from unused capacity are zeroed so they draw nothing.
 */
using UnityEngine;
using System.Text;
public class GHSpriteText : SpriteText
{    // Use to store information to move cursor
    protected float cursorWidth;
    protected float cursorHeight;
    /// <summary>
    /// Defaults to true, so overflow drops characters from the start and the end of the text stays
    /// visible.
    /// </summary>
    public bool truncatedOnLeft = true;
    public float CursorWidth
    {
        get { return cursorWidth; }
    }
    /// <summary>
    /// Before any layout cursorHeight is 0, so the getter falls back to characterSize. A height
    /// that really is 0 falls back the same way.
    /// </summary>
    public float CursorHeight
    {
        get
        {
            if (cursorHeight == 0)
            {
                return characterSize;
            }
            return cursorHeight;
        }
    }
    protected override void DoSingleLineTruncation()
    {
        //Display from the left
        if (truncatedOnLeft)
        {
            StringBuilder temp = new StringBuilder();
            string text = displayString;
            // When maxWidthInPixels is set, maxWidth is in screen pixels, so it is converted to
            // world units to match the glyph advances subtracted below.
            float truncatingWidth = this.maxWidthInPixels ? maxWidth * this.worldUnitsPerScreenPixel : maxWidth;
            // Walks backward from the last character, subtracting each advance. For example, a
            // width of 10 with advances of 4 keeps the last two characters (10 - 4 - 4 = 2) and
            // stops at the third (2 - 4 < 0).
            for (int i = text.Length - 1; i >= 0; i--)
            {
                truncatingWidth -= this.spriteFont.GetAdvance(text[i]) * this.worldUnitsPerTexel * this.characterSpacing;
                if (truncatingWidth < 0.0f)
                {
                    break;
                }
                // Inserting at index 0 while walking backward keeps the kept characters in their
                // original order.
                temp.Insert(0, text[i]);
            }
            // Only displaySB is assigned here; displayString is not changed by this method.
            displaySB = temp;   
        }
            //Display from the right
        else
        {
            base.DoSingleLineTruncation();
        }
    }
    protected override void Layout_Single_Line()
    {
        if (this.spriteFont == null)
        {
            // do nothing if there's no font
            return;
        }

        Vector3 pos = Vector3.zero;
        // vertex layout is topLeft, bottomLeft, topRight, bottomRight
        float height = this.spriteFont.PixelSize * this.worldUnitsPerTexel;
        // The width is the font's texel width scaled to world units, then scaled by
        // characterSpacing.
        float width = this.spriteFont.GetWidth(this.displayString) * this.worldUnitsPerTexel * this.characterSpacing;
        this.totalWidth = width;

        // Edit to get kerning right
        this.cursorWidth = width;
        // cursorHeight takes characterSize rather than the texel-based height above, which is the
        // same unit the multiline case uses for its line heights.
        this.cursorHeight = characterSize;

        pos = GetStartPos_SingleLine(height, width);

        this.topLeft = pos;
        this.bottomRight = new Vector3(this.topLeft.x + width, this.topLeft.y - height, 0);

        this.Layout_Line(pos, this.displayString, 0);
        // Each character owns four vertices, so quad i covers vertices 4i to 4i+3. With a capacity
        // of 10 and 6 characters, quads 6 to 9 (vertices 24 to 39) are zeroed.
        if (this.displayString.Length < this.capacity) // Zero out unused quads (if any)
        {
            for (int i = this.displayString.Length; i < this.capacity; i++)
            {
                this.vertices[(i * 4) + 0] = Vector3.zero; // topLeft
                this.vertices[(i * 4) + 1] = Vector3.zero; // bottomLeft
                this.vertices[(i * 4) + 2] = Vector3.zero; // topRight
                this.vertices[(i * 4) + 3] = Vector3.zero; // bottomRight
            }
        }
    }

    protected override void Layout_Multiline(string[] lines)
    {
        float[] lineWidths = new float[lines.Length];
        // totalHeight is characterSize per line plus linePadding between lines. With characterSize
        // 1, lineSpaceSize 1.5 and three lines, it comes to 3 + 0.5 × 2 = 4.
        float totalHeight;
        float maxWidth = 0.0f;
        Vector3 pos = Vector3.zero;
        // VCursor counts quads, not vertices. Each line advances it by the line's length plus one,
        // leaving a quad for the line break that ZeroQuad then blanks.
        int VCursor = 0; // position in the "vertices" array to start this line

        // extra space between lines that's still treated as part of the sprite for layout
        float linePadding = this.lineSpaceSize - this.characterSize;

        // Find the height of the lines
        totalHeight = this.characterSize * (float)lines.Length + linePadding * (float)(lines.Length - 1);

        // vertex layout is topLeft, bottomLeft, topRight, bottomRight
        for (int i = 0; i < lines.Length; i++)
        {
            lineWidths[i] = this.spriteFont.GetWidth(lines[i]) * this.worldUnitsPerTexel * this.characterSpacing;
            if (maxWidth < lineWidths[i])
            {
                maxWidth = lineWidths[i];
            }
        }

        this.totalWidth = maxWidth;
        // The cursor follows the end of the text: its width is the last line's width, while its
        // height spans all lines. lines must hold at least one entry, or this index is out of
        // range.
        this.cursorWidth = lineWidths[lines.Length - 1];
        this.cursorHeight = totalHeight;

        // The anchor sets pos as the top-left corner of the whole block relative to the origin.
        // Middle_Center with a width of 6 and a height of 4 gives topLeft (-3, 2) and bottomRight
        // (3, -2).
        switch (anchor)
        {
            case Anchor_Pos.Upper_Left:
                pos = new Vector3(0.0f, 0.0f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth, -totalHeight, offsetZ);
                break;
            case Anchor_Pos.Upper_Center:
                pos = new Vector3(maxWidth * -0.5f, 0.0f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth * 0.5f, -totalHeight, offsetZ);
                break;
            case Anchor_Pos.Upper_Right:
                pos = new Vector3(-maxWidth, 0.0f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(0.0f, -totalHeight, offsetZ);
                break;
            case Anchor_Pos.Middle_Left:
                pos = new Vector3(0.0f, totalHeight * 0.5f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth, totalHeight * -0.5f, offsetZ);
                break;
            case Anchor_Pos.Middle_Center:
                pos = new Vector3(maxWidth * -0.5f, totalHeight * 0.5f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth * 0.5f, totalHeight * -0.5f, offsetZ);
                break;
            case Anchor_Pos.Middle_Right:
                pos = new Vector3(-maxWidth, totalHeight * 0.5f, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(0.0f, totalHeight * -0.5f, offsetZ);
                break;
            case Anchor_Pos.Lower_Left:
                pos = new Vector3(0.0f, totalHeight, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth, 0.0f, offsetZ);
                break;
            case Anchor_Pos.Lower_Center:
                pos = new Vector3(maxWidth * -0.5f, totalHeight, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(maxWidth * 0.5f, 0.0f, offsetZ);
                break;
            case Anchor_Pos.Lower_Right:
                pos = new Vector3(-maxWidth, totalHeight, offsetZ);
                topLeft = pos;
                bottomRight = new Vector3(0.0f, 0.0f, offsetZ);
                break;
        }

        // do layout of lines depending on the selected alignment
        switch (this.alignment)
        {
            case Alignment_Type.Left:
                for (int i = 0; i < lines.Length; i++)
                {
                    this.Layout_Line(pos, lines[i], VCursor);
                    VCursor += (lines[i].Length + 1);
                    this.ZeroQuad(VCursor - 1);
                    // Each line steps down by lineSpaceSize, which already includes the padding,
                    // so the last line ends at the block's bottom edge.
                    pos.y -= lineSpaceSize;
                }
                break;
            case Alignment_Type.Center:
                for (int i = 0; i < lines.Length; i++)
                {
                    this.Layout_Line(pos + Vector3.right * 0.5f * (maxWidth - lineWidths[i]), lines[i], VCursor);
                    VCursor += (lines[i].Length + 1);
                    this.ZeroQuad(VCursor - 1);
                    pos.y -= lineSpaceSize;
                }
                break;
            case Alignment_Type.Right:
                for (int i = 0; i < lines.Length; i++)
                {
                    this.Layout_Line(pos + Vector3.right * (maxWidth - lineWidths[i]), lines[i], VCursor);
                    VCursor += (lines[i].Length + 1);
                    this.ZeroQuad(VCursor - 1);
                    pos.y -= lineSpaceSize;
                }
                break;
        }

        // Quads beyond the last line are zeroed so that shorter text leaves no stale glyphs from
        // earlier, longer text.
        if (VCursor < this.capacity) // zero out remaining quads
        {
            for (int i = VCursor; i < this.capacity; i++)
            {
                this.vertices[(i * 4) + 0] = Vector3.zero; // topLeft
                this.vertices[(i * 4) + 1] = Vector3.zero; // bottomLeft
                this.vertices[(i * 4) + 2] = Vector3.zero; // topRight
                this.vertices[(i * 4) + 3] = Vector3.zero; // bottomRight
            }
        }
    }

}
