/*
 * Holds a fixed 32x32 hit area at (3, 4) and the ally, enemy and local-player icons shared by
 * every instance. HasMouseOver tests a point against that area and keeps the result in
 * HadMouseOver for later reads. ScoreLine bundles one line's text, icons, alignment and color,
 * with the text size measured once when the line is made.
 */
using Zenmevel.Universal;
using UnityEngine;

public class ScoreDisplay
{
    private ZenmevelRectangle bounds;
    public ZenmevelRectangle Bounds
    {
        get { return this.bounds; }
    }
    public class ScoreLine
	{
		public ZenmevelSize TextSize;
		public GameImage Icon;
        public GameImage BorderIcon;
        public string Text;
        public bool AlignRight;
		public int ImageColor;
        /// <summary>
        /// The renderer is needed only to measure the text in the SmallInfo font. A change to Text
        /// later does not update TextSize.
        /// </summary>
        public ScoreLine( string Text, GameImage Icon, GameImage BorderIcon, bool AlignRight, int ImageColor, UnityRenderer R )
        {
            this.Text = Text;
            this.Icon = Icon;
            this.BorderIcon = BorderIcon;
            this.AlignRight = AlignRight;
            this.ImageColor = ImageColor;
            this.TextSize = R.MeasureGUIText( this.Text, FontType.SmallInfo );
        }
    }
    /// <summary>
    /// These icons are static and loaded by the first constructor that finds each one null. Later
    /// instances reuse them.
    /// </summary>
    public static GameImage playerAllyImage = null;
    public static GameImage playerAllyBorderImage = null;
    public static GameImage playerEnemyImage = null;
    public static GameImage playerEnemyBorderImage = null;
    public static GameImage playerMeImage = null;
    public static GameImage playerMeBorderImage = null;
    public bool HadMouseOver = false;
    public ScoreDisplay()
    {
        this.bounds.Width = 32;
        this.bounds.Height = 32;
        this.bounds.X = 3;
        this.bounds.Y = 4;
        if ( playerAllyImage == null ) playerAllyImage = Game.Instance.GetGameImage( "PlayerAlly", TextureWrapMode.Clamp );
        if ( playerAllyBorderImage == null ) playerAllyBorderImage = Game.Instance.GetGameImage( "PlayerAllyBorder", TextureWrapMode.Clamp );
        if ( playerEnemyImage == null ) playerEnemyImage = Game.Instance.GetGameImage( "PlayerEnemy", TextureWrapMode.Clamp );
        if ( playerEnemyBorderImage == null ) playerEnemyBorderImage = Game.Instance.GetGameImage( "PlayerEnemyBorder", TextureWrapMode.Clamp );
        if ( playerMeImage == null ) playerMeImage = Game.Instance.GetGameImage( "PlayerMe", TextureWrapMode.Clamp );
        if ( playerMeBorderImage == null ) playerMeBorderImage = Game.Instance.GetGameImage( "PlayerMeBorder", TextureWrapMode.Clamp );
    }
    /// <summary>
    /// Besides returning the result, this overwrites HadMouseOver on every call, so the field
    /// reflects only the last point tested.
    /// </summary>
    public bool HasMouseOver( ZenmevelPoint P )
    {
        this.HadMouseOver = this.bounds.ContainsPoint( P );
        return this.HadMouseOver;
    }
}
