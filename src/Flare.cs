/*
 * Holds one player's flare marker at a point on a planet and draws it in either the planet view or
 * the galaxy view. It also writes itself to a comma-separated string and reads one back. All
 * flares share one animation frame index, advanced by UpdateNonSim, so every flare shows the same
 * frame.
 */
using System;
using UnityEngine;

public class Flare
{
    public ZenmevelPoint LocationCenter;
    public ZenmevelRectangle MiniMapBounds;
    public Planet CurrentPlanet;
    static public GameImage flareImageTiny = null;
    static public GameImage[] flareImages = null;
    static public int currentFlareImage = 0;
    static public Counter flareImageCounter = new Counter(10, 0, 4, false, true);
    static public GameImage flareImage
    {
        get
        {
            // Requires flareImages to be assigned; while it is null this getter throws.
            return flareImages[currentFlareImage];
        }
    }
    public Color FlareColor;
    public int FromPlayer = 0;
    public int TurnsRemaining = 0;
    public Flare(int FromPlayer, int TurnsRemaining, ZenmevelPoint LocationCenter, Planet CurrentPlanet)
    {
        this.FromPlayer = FromPlayer;
        // The color is copied from the player once, here; FromPlayer must be a valid index into
        // players.
        FlareColor = Game.Instance.players[this.FromPlayer].Color;
        this.TurnsRemaining = TurnsRemaining;
        this.LocationCenter = LocationCenter;
        this.CurrentPlanet = CurrentPlanet;
        if (flareImageTiny == null)
            flareImageTiny = Game.Instance.GetGameImage("FlareTiny", TextureWrapMode.Clamp);
    }
    static public void UpdateNonSim()
    {
        currentFlareImage = flareImageCounter.Update();
    }
    public void Render(UnityRenderer R)
    {
        ZenmevelPoint TargetDisplayLocation = Game.Instance.PointToCursor(LocationCenter);
        R.DrawImage(flareImage, TargetDisplayLocation.X, TargetDisplayLocation.Y,
                    FlareColor, ShaderType.Additive, Circle.RotationDegreesFloatNonSim, DrawFrom.CenterScreen,
                    DrawLayer.Flares);
    }
    public void RenderGalaxy(UnityRenderer R)
    {
        // Galaxy drawing uses the planet's galaxy position, not LocationCenter.
        R.DrawImage(flareImage, CurrentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X,
                    CurrentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                    FlareColor, ShaderType.Additive, Circle.RotationDegreesFloatNonSim, DrawFrom.CenterScreen,
                    DrawLayer.Flares);
    }
    public string CreateStateString()
    {
        // The layout is player, empty field, x, y, turns, so index 1 is always empty and is
        // ignored when reading.
        return FromPlayer + ",,"
               + LocationCenter.X + "," + LocationCenter.Y + "," + TurnsRemaining;
    }

    public static Flare ReadFromStateString(string StateString, Planet CurrentPlanet)
    {
        string[] Components = StateString.Split(',');
        int FromPlayer = Convert.ToInt32(Components[0]);
        int TurnsRemaining = 50;
        // Strings with only four fields keep the default of 50 turns: "2,,100,-40" gives player 2
        // at (100, -40) with 50 turns, while "2,,100,-40,7" gives 7 turns. Fewer than four fields
        // throws.
        if (Components.Length > 4)
        {
            TurnsRemaining = Convert.ToInt32(Components[4]);
        }
        return new Flare(FromPlayer, TurnsRemaining, ZenmevelPoint.Create(Convert.ToInt32(Components[2]), Convert.ToInt32(Components[3])), CurrentPlanet);
    }
}
