using UnityEngine;

/// <summary>
/// One square cell of a sprite sheet (a "_Dict" image): it draws with the sheet's texture and
/// material but reports the cell's size, and gives the cell's UV rectangle through the Draw_
/// members. Cells are numbered left to right, then top to bottom.
/// </summary>
public class GameImageIndexer : IGameImage
{
    public readonly GameImage Image;
    /// <summary>
    /// Width and height of one cell, in pixels.
    /// </summary>
    private readonly int cellSize;
    private readonly int cellIndex;
    /// <summary>
    /// Sheet width the Draw_ values were last worked out for; 0 means not yet.
    /// </summary>
    private int lastSheetWidth = 0;
    private float drawWidthPercentage = 1f;
    private float drawHeightPercentage = 1f;
    private int drawIndexX = 0;
    private int drawIndexY = 0;

    public GameImageIndexer( GameImage Image, int CellSize, int CellIndex )
    {
        this.Image = Image;
        this.cellSize = CellSize;
        this.cellIndex = CellIndex;
    }

    /// <summary>
    /// Works the cell's UV rectangle out from the sheet's size once the sheet has loaded, and again
    /// if the sheet was reloaded at another size. Before that the whole sheet is used.
    /// </summary>
    public void CheckOffsets()
    {
        int sheetWidth = this.Image.ImageWidth;
        int sheetHeight = this.Image.ImageHeight;
        if ( sheetWidth <= 0 || sheetHeight <= 0 || sheetWidth == this.lastSheetWidth )
            return;
        this.lastSheetWidth = sheetWidth;

        int cellsAcross = sheetWidth / this.cellSize;
        int cellsDown = sheetHeight / this.cellSize;
        if ( cellsAcross < 1 ) cellsAcross = 1;
        if ( cellsDown < 1 ) cellsDown = 1;
        this.drawWidthPercentage = (float)this.cellSize / sheetWidth;
        this.drawHeightPercentage = (float)this.cellSize / sheetHeight;
        this.drawIndexX = this.cellIndex % cellsAcross;
        // UV v runs up from the bottom of the sheet, while cells are numbered from the top row.
        this.drawIndexY = cellsDown - 1 - ( this.cellIndex / cellsAcross );
    }

    public float Draw_WidthPercentage { get { CheckOffsets(); return this.drawWidthPercentage; } }
    public float Draw_HeightPercentage { get { CheckOffsets(); return this.drawHeightPercentage; } }
    public int Draw_IndexX { get { CheckOffsets(); return this.drawIndexX; } }
    public int Draw_IndexY { get { CheckOffsets(); return this.drawIndexY; } }

    #region IGameImage, passed through to the sheet except for the cell size
    public int ID { get { return this.Image.ID; } }
    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw ) { return this.Image.GetMaterial( ShaderType, IsForImmediateDraw ); }
    public Texture2D GetTexture() { return this.Image.GetTexture(); }
    public bool CheckIfNeedsToLoad() { return this.Image.CheckIfNeedsToLoad(); }
    public bool IsImmuneToOverallRotations { get { return this.Image.IsImmuneToOverallRotations; } set { this.Image.IsImmuneToOverallRotations = value; } }
    public bool HasFailedToLoad { get { return this.Image.HasFailedToLoad; } }
    public bool IsTextureReady { get { return this.Image.IsTextureReady; } }
    public bool ShouldSkipSortingBasedOnShader { get { return this.Image.ShouldSkipSortingBasedOnShader; } set { this.Image.ShouldSkipSortingBasedOnShader = value; } }
    public bool ShouldInvertSortingBasedOnDrawOrder { get { return this.Image.ShouldInvertSortingBasedOnDrawOrder; } set { this.Image.ShouldInvertSortingBasedOnDrawOrder = value; } }
    public int DesiredImageSize { get { return this.Image.DesiredImageSize; } }
    public int SpriteWidth { get { return this.cellSize; } }
    public int SpriteHalfWidth { get { return this.cellSize >> 1; } }
    public int SpriteHeight { get { return this.cellSize; } }
    public int SpriteHalfHeight { get { return this.cellSize >> 1; } }
    public string ImageDisplayName { get { return this.Image.ImageDisplayName + "#" + this.cellIndex; } }
    public void TryToRepairMissingTexture() { this.Image.TryToRepairMissingTexture(); }
    public void UnloadTexture()
    {
        this.Image.UnloadTexture();
        this.lastSheetWidth = 0;
    }
    public TextureWrapMode WrapMode { get { return this.Image.WrapMode; } }
    public bool UseTextureScale { get { return this.Image.UseTextureScale; } }
    public float TextureScale { get { return this.Image.TextureScale; } set { this.Image.TextureScale = value; } }
    #endregion
}
