/*
 * Pools per-frame sprite objects and holds the data for one incoming-wave or alert message line.
 * SpriteObjectList keeps one growing list per sprite kind with a cursor. Each GetNext call
 * advances the cursor and returns the pooled object there, creating and appending one only when
 * the cursor passes the end. Every list registers itself in a static registry. ResetAll either
 * rewinds all cursors so the same objects are handed out again, or destroys all pooled objects
 * when DestroySpriteObjectsBetweenFrames is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IncomingWaveInfo
{
    /// <summary>
    /// Chains to the full constructor with WaveSingleFleetShipType set to None.
    /// </summary>
    public IncomingWaveInfo( string Message, GameImage Image1, GameImage Image1Border, Color PlayerColor1, GameImage Image2, GameImage Image2Border, Color PlayerColor2, Planet Planet, Color MessageColor ) : this( Message, Image1, Image1Border, PlayerColor1, Image2, Image2Border, PlayerColor2, Planet, MessageColor, ForegroundObjectType.None )
    { }
    public IncomingWaveInfo( string Message, GameImage Image1, GameImage Image1Border, Color PlayerColor1, GameImage Image2, GameImage Image2Border, Color PlayerColor2, Planet Planet, Color MessageColor, ForegroundObjectType WaveSingleFleetShipType )
    {
        this.Message = Message;
        // Width is measured once here, with FontType.SmallInfo, the same font as the MessageFont
        // default.
        MessageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, FontType.SmallInfo ).Width;
        this.Image1 = Image1;
        this.Image1Border = Image1Border;
        this.PlayerColor1 = PlayerColor1;
        this.Image2 = Image2;
        this.Image2Border = Image2Border;
        this.PlayerColor2 = PlayerColor2;
        this.Planet = Planet;
        this.MessageColor = MessageColor;
        this.WaveSingleFleetShipType = WaveSingleFleetShipType;
        ClickDelegate = null;
    }
    /// <summary>
    /// Text-only constructors leave the images null and the player colors at default(Color).
    /// </summary>
    public IncomingWaveInfo( string Message, Color MessageColor, Planet Planet )
    {
        this.Message = Message;
        MessageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, FontType.SmallInfo ).Width;
        this.MessageColor = MessageColor;
        this.Planet = Planet;
        ClickDelegate = null;
    }
    /// <summary>
    /// Delegate-based entries set Planet to null.
    /// </summary>
    public IncomingWaveInfo( string Message, Color MessageColor, ZenmevelButtonClickDelegate ClickDelegate )
    {
        this.Message = Message;
        MessageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, FontType.SmallInfo ).Width;
        this.Planet = null;
        this.MessageColor = MessageColor;
        this.ClickDelegate = ClickDelegate;
    }
    public IncomingWaveInfo( string Message, Color MessageColor, ZenmevelButtonClickDelegate ClickDelegate, ZenmevelControlMouseoverDelegate MouseoverDelegate )
    {
        this.Message = Message;
        MessageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, FontType.SmallInfo ).Width;
        this.Planet = null;
        this.MessageColor = MessageColor;
        this.ClickDelegate = ClickDelegate;
        this.MouseoverDelegate = MouseoverDelegate;
    }
    public IncomingWaveInfo( string Message, Color MessageColor, Planet Planet, ZenmevelControlMouseoverDelegate MouseoverDelegate )
    {
        this.Message = Message;
        MessageWidth = Game.Instance.renderer.MeasureGUIText( this.Message, FontType.SmallInfo ).Width;
        this.Planet = Planet;
        this.MessageColor = MessageColor;
        ClickDelegate = null;
        this.MouseoverDelegate = MouseoverDelegate;
    }
    public string Message;
    public GameImage Image1;
    public GameImage Image1Border;
    public GameImage Image2;
    public GameImage Image2Border;
    public Color PlayerColor1;
    public Color PlayerColor2;
    public FontType MessageFont = FontType.SmallInfo;
    public Color MessageColor = Color.white;
    public Planet Planet = null;
    public ForegroundObjectType WaveSingleFleetShipType = ForegroundObjectType.None;
    public ZenmevelButtonClickDelegate ClickDelegate = null;
    public ZenmevelControlMouseoverDelegate MouseoverDelegate = null;
    public int MessageWidth = 0;
}
public class SpriteObjectList
{
    #region Pool Functionality
    public SpriteObjectNone SpriteObjectNoneDirect = new SpriteObjectNone();
    public SpriteObjectBasic SpriteObjectBasicDirect = new SpriteObjectBasic();
    public SpriteObjectExtended SpriteObjectExtendedDirect = new SpriteObjectExtended();
    /// <summary>
    /// Index of the last object handed out since the last reset; -1 means none, and every index up
    /// to it is in use.
    /// </summary>
    int CurrentSpriteObjectNoneIndex = -1;
    List<SpriteObjectNone> snObjectNones = new List<SpriteObjectNone>();
    int CurrentSpriteObjectBasicIndex = -1;
    List<SpriteObjectBasic> snObjectBasics = new List<SpriteObjectBasic>();
    int CurrentSpriteObjectExtendedIndex = -1;
    List<SpriteObjectExtended> snObjectExtendeds = new List<SpriteObjectExtended>();


    /// <summary>
    /// Every constructed list adds itself here so ResetAll can reach it.
    /// </summary>
    static List<SpriteObjectList> RegisteredSpriteObjectLists = new List<SpriteObjectList>();

    
    /// <summary>
    /// Prewarms 300, 300 and 20 objects through GetNext, which leaves the cursors at 299, 299 and
    /// 19. Those objects are reused only after a ResetAll rewinds the cursors; until then the next
    /// call creates index 300.
    /// </summary>
    public SpriteObjectList()
    {
        for ( int i = 0; i < 300; i++ )
            GetNextSpriteObjectNone();
        for ( int i = 0; i < 300; i++ )
            GetNextSpriteObjectBasic();
        for ( int i = 0; i < 20; i++ )
            GetNextSpriteObjectExtended();
        RegisteredSpriteObjectLists.Add( this );
    }

    public SpriteObjectNone GetNextSpriteObjectNone()
    {
        // The cursor moves first, so from -1 the first call returns index 0. When the cursor
        // equals Count, a new object is appended there, keeping the cursor equal to the returned
        // index.
        CurrentSpriteObjectNoneIndex++;
        if ( CurrentSpriteObjectNoneIndex < snObjectNones.Count )
            return snObjectNones[CurrentSpriteObjectNoneIndex];
        else
        {
            SpriteObjectNone returnThis = new SpriteObjectNone();
            snObjectNones.Add( returnThis );
            return returnThis;
        }
    }

    public SpriteObjectBasic GetNextSpriteObjectBasic()
    {
        CurrentSpriteObjectBasicIndex++;
        if ( CurrentSpriteObjectBasicIndex < snObjectBasics.Count )
            return snObjectBasics[CurrentSpriteObjectBasicIndex];
        else
        {
            SpriteObjectBasic returnThis = new SpriteObjectBasic();
            snObjectBasics.Add( returnThis );
            return returnThis;
        }
    }

    public SpriteObjectExtended GetNextSpriteObjectExtended()
    {
        CurrentSpriteObjectExtendedIndex++;
        if ( CurrentSpriteObjectExtendedIndex < snObjectExtendeds.Count )
            return snObjectExtendeds[CurrentSpriteObjectExtendedIndex];
        else
        {
            SpriteObjectExtended returnThis = new SpriteObjectExtended();
            snObjectExtendeds.Add( returnThis );
            return returnThis;
        }
    }
    
    /// <summary>
    /// Destroys each pooled object's internals from the end backwards, empties all three lists and
    /// rewinds the cursors. The prewarmed objects are gone too, so later calls allocate fresh ones.
    /// </summary>
    public void ClearSpriteObjects()
    {
        for ( int i = snObjectNones.Count - 1; i >= 0; i-- )
        {
            snObjectNones[i].DestroyInternals();
            snObjectNones.RemoveAt( i );
        }
        CurrentSpriteObjectNoneIndex = -1;

        for ( int i = snObjectBasics.Count - 1; i >= 0; i-- )
        {
            snObjectBasics[i].DestroyInternals();
            snObjectBasics.RemoveAt( i );
        }
        CurrentSpriteObjectBasicIndex = -1;

        for ( int i = snObjectExtendeds.Count - 1; i >= 0; i-- )
        {
            snObjectExtendeds[i].DestroyInternals();
            snObjectExtendeds.RemoveAt( i );
        }
        CurrentSpriteObjectExtendedIndex = -1;
    }
    
    public static void ResetAll()
    {
        // With the setting on, every pool is emptied. Otherwise only the cursors rewind, and the
        // same objects are handed out again in the next frame.
        if ( Game.Instance.GameSettings.DestroySpriteObjectsBetweenFrames )
        {
            for ( int i = 0; i < RegisteredSpriteObjectLists.Count; i++ )
            {
                RegisteredSpriteObjectLists[i].ClearSpriteObjects();
            }
        }
        else
        {
            for ( int i = 0; i < RegisteredSpriteObjectLists.Count; i++ )
            {
                SpriteObjectList theList = RegisteredSpriteObjectLists[i];
                theList.CurrentSpriteObjectNoneIndex = -1;
                theList.CurrentSpriteObjectBasicIndex = -1;
                theList.CurrentSpriteObjectExtendedIndex = -1;
            }
        }
    }
    #endregion
}
