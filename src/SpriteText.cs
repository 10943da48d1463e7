using System.Text;
using UnityEngine;

/// <summary>
/// Text drawn as a mesh of quads cut from a bitmap font image. The font image is a 16 by 16 grid of
/// equal square cells holding character codes 0 to 255, row by row from the top left. Each setter
/// returns whether the value changed, so a caller can skip laying the text out again when nothing
/// did. Lines are split on '\n'; the mesh's origin is the top-left of the text block, with y going
/// up, and lines run downward from it.
/// </summary>
public class SpriteText
{
    public enum Alignment_Type
    {
        Left,
        Center,
        Right
    }

    private const int CellsPerSide = 16;
    private const int CharacterCount = CellsPerSide * CellsPerSide;
    /// <summary>
    /// Drawn in place of characters the font has no cell for, unless they are being removed.
    /// </summary>
    private const char ReplacementCharacter = '?';

    public GameImage fontImage = null;
    public Mesh mesh = null;
    /// <summary>
    /// When true, characters the font has no cell for are left out instead of drawn as '?'.
    /// </summary>
    public bool removeUnsupportedCharacters = true;
    public bool hasEverSetPixelToUV = false;

    private BitmapFontType fontType = BitmapFontType.None;
    private float characterSize = 1f;
    private Color color = Color.white;
    private Alignment_Type alignment = Alignment_Type.Left;
    private string text = null;
    private bool hasStarted = false;
    /// <summary>
    /// Size of one pixel of the font image in UV units; set by SetPixelToUV once it has loaded.
    /// </summary>
    private Vector2 pixelToUV = Vector2.zero;

    private Vector3[] vertices = new Vector3[0];
    private Vector2[] uvs = new Vector2[0];
    private Color[] colors = new Color[0];
    private int[] triangles = new int[0];

    public bool SetFont( BitmapFontType FontType, bool ShouldLayoutNow )
    {
        if ( this.fontType == FontType && ( this.fontImage != null || FontType == BitmapFontType.None ) )
            return false;
        this.fontType = FontType;
        this.fontImage = FontType == BitmapFontType.None ? null :
            Game.Instance.LoadImage( "Fonts/" + FontType.ToString(), false, CompressionType.None, TextureWrapMode.Clamp );
        this.hasEverSetPixelToUV = false;
        if ( ShouldLayoutNow )
            LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Creates the mesh on first use; safe to call every frame.
    /// </summary>
    public void EnsureHasBeenStarted()
    {
        if ( this.hasStarted )
            return;
        this.hasStarted = true;
        this.mesh = new Mesh();
        this.mesh.MarkDynamic();
    }

    public bool SetCharacterSize( float CharacterSize, bool ShouldLayoutNow )
    {
        if ( this.characterSize == CharacterSize )
            return false;
        this.characterSize = CharacterSize;
        if ( ShouldLayoutNow )
            LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetColor( Color Color, bool ShouldLayoutNow )
    {
        if ( this.color == Color )
            return false;
        this.color = Color;
        if ( ShouldLayoutNow )
            LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetAlignment( Alignment_Type Alignment, bool ShouldLayoutNow )
    {
        if ( this.alignment == Alignment )
            return false;
        this.alignment = Alignment;
        if ( ShouldLayoutNow )
            LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Returns true, after laying the new text out, only when the text changed.
    /// </summary>
    public bool SetText( string Text )
    {
        if ( this.text == Text )
            return false;
        this.text = Text;
        LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Reads the loaded font image's size; until this has run the UVs cannot be worked out, so a
    /// layout is redone here.
    /// </summary>
    public void SetPixelToUV()
    {
        if ( this.fontImage == null || this.fontImage.Texture == null )
            return;
        this.pixelToUV = new Vector2( 1f / this.fontImage.Texture.width, 1f / this.fontImage.Texture.height );
        this.hasEverSetPixelToUV = true;
        LayoutText( this.removeUnsupportedCharacters );
    }

    /// <summary>
    /// Rebuilds the mesh: one quad per drawn character, each CharacterSize high and as wide as a
    /// cell is for that height, lines aligned within the widest line.
    /// </summary>
    public void LayoutText( bool RemoveUnsupportedCharacters )
    {
        EnsureHasBeenStarted();
        string[] lines = ( this.text ?? "" ).Split( '\n' );
        for ( int i = 0; i < lines.Length; i++ )
            lines[i] = CleanLine( lines[i], RemoveUnsupportedCharacters );

        int quadCount = 0;
        int longestLine = 0;
        for ( int i = 0; i < lines.Length; i++ )
        {
            quadCount += lines[i].Length;
            if ( lines[i].Length > longestLine )
                longestLine = lines[i].Length;
        }

        if ( this.vertices.Length != quadCount * 4 )
        {
            this.vertices = new Vector3[quadCount * 4];
            this.uvs = new Vector2[quadCount * 4];
            this.colors = new Color[quadCount * 4];
            this.triangles = new int[quadCount * 6];
        }

        // Cells are square, so a character is as wide as it is high.
        float advance = this.characterSize;
        float cellUV = 1f / CellsPerSide;
        int quad = 0;
        for ( int lineIndex = 0; lineIndex < lines.Length; lineIndex++ )
        {
            string line = lines[lineIndex];
            float lineStart;
            switch ( this.alignment )
            {
                case Alignment_Type.Center: lineStart = ( longestLine - line.Length ) * advance * 0.5f; break;
                case Alignment_Type.Right: lineStart = ( longestLine - line.Length ) * advance; break;
                default: lineStart = 0f; break;
            }
            float top = -lineIndex * this.characterSize;
            float bottom = top - this.characterSize;
            for ( int c = 0; c < line.Length; c++ )
            {
                int code = line[c];
                float left = lineStart + c * advance;
                float right = left + advance;
                // Row 0 of the grid is the top of the image, and v grows upward; a half-pixel
                // inset keeps neighbouring cells from bleeding in.
                float u0 = ( code % CellsPerSide ) * cellUV + this.pixelToUV.x * 0.5f;
                float u1 = ( code % CellsPerSide + 1 ) * cellUV - this.pixelToUV.x * 0.5f;
                float v1 = 1f - ( code / CellsPerSide ) * cellUV - this.pixelToUV.y * 0.5f;
                float v0 = 1f - ( code / CellsPerSide + 1 ) * cellUV + this.pixelToUV.y * 0.5f;

                int v = quad * 4;
                // Same corner order and winding as the other sprite meshes: top-left,
                // bottom-left, bottom-right, top-right.
                this.vertices[v + 0] = new Vector3( left, top, 0f );
                this.vertices[v + 1] = new Vector3( left, bottom, 0f );
                this.vertices[v + 2] = new Vector3( right, bottom, 0f );
                this.vertices[v + 3] = new Vector3( right, top, 0f );
                this.uvs[v + 0] = new Vector2( u0, v1 );
                this.uvs[v + 1] = new Vector2( u0, v0 );
                this.uvs[v + 2] = new Vector2( u1, v0 );
                this.uvs[v + 3] = new Vector2( u1, v1 );
                for ( int k = 0; k < 4; k++ )
                    this.colors[v + k] = this.color;
                int t = quad * 6;
                this.triangles[t + 0] = v + 0;
                this.triangles[t + 1] = v + 3;
                this.triangles[t + 2] = v + 1;
                this.triangles[t + 3] = v + 3;
                this.triangles[t + 4] = v + 2;
                this.triangles[t + 5] = v + 1;
                quad++;
            }
        }

        this.mesh.Clear();
        this.mesh.vertices = this.vertices;
        this.mesh.uv = this.uvs;
        this.mesh.colors = this.colors;
        this.mesh.triangles = this.triangles;
        this.mesh.RecalculateBounds();
    }

    private static string CleanLine( string Line, bool RemoveUnsupportedCharacters )
    {
        StringBuilder builder = null;
        for ( int i = 0; i < Line.Length; i++ )
        {
            char ch = Line[i];
            bool supported = ch < CharacterCount && ch != '\r';
            if ( supported && builder == null )
                continue;
            if ( builder == null )
                builder = new StringBuilder( Line, 0, i, Line.Length );
            if ( supported )
                builder.Append( ch );
            else if ( !RemoveUnsupportedCharacters && ch != '\r' )
                builder.Append( ReplacementCharacter );
        }
        return builder == null ? Line : builder.ToString();
    }
}
