/*
 * A single shared popup that lets the player pick the starting bonus ship type for one planet in
 * the lobby. Show stores the planet index and marks the window for drawing. SubclassPreShow then
 * rebuilds the button list: the planet's current type first, then a random entry carried as
 * ShipType.None, then every other allowed type sorted by name. A click sends a change request
 * through Game.Instance and closes the window. The position is recomputed on every render so the
 * window sits above the LobbyOptions window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusShipSelectionWindow : AbstractZenmevelWindow
{
    public static BonusShipSelectionWindow Instance = new BonusShipSelectionWindow();
    private ZenmevelButtonSet<ShipType> buttons;
    /// <summary>
    /// Index into Game.Instance.planets; -1 means no planet. GetRelatedPlanet returns null for it
    /// and for any index past the end of the list.
    /// </summary>
    private int RelatedPlanetID = -1;

    private BonusShipSelectionWindow()
        : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.RelatedPlanetID = -1;
    }

    protected override void SubclassInit()
    {
        this.AddAutosizedOneLineLabel(Language.Current.GetValue("ChooseBonusShip"), FontType.BlackSemiSmall);
        this.AddAutosizedMultiLineLabel(Language.Current.GetValue("ChooseBonusShip_Explanation"), FontType.LightNormal, 400);

        this.buttons = this.AddButtonSet<ShipType>(400, 400, 26, null,
            delegate(ShipType Item, bool IsDoubleClick)
            {
                // ShipType.None is the random entry. It draws an index with Next(0, Count), so
                // with 3 candidates it yields 0, 1 or 2. The candidate list leaves out the current
                // type, so a random pick always changes it. If there is no planet or no candidate,
                // the click does nothing and the window stays open.
                if (Item == ShipType.None)
                {
                    Planet planet = this.GetRelatedPlanet();
                    if (planet == null) return;
                    List<ShipType> possibleBonusShipTypes = GetPossibleBonusShipTypes(planet);
                    if (possibleBonusShipTypes.Count <= 0) return;
                    Item = possibleBonusShipTypes[Configuration.NonSimRandom.Next(0, possibleBonusShipTypes.Count)];
                }
                Game.Instance.RequestBonusShipChange(this.RelatedPlanetID, Item);
                this.Close();
            },
            delegate(ShipType Item)
            {
                // Label builder for each button: the random entry gets its localized text, and the
                // planet's current type is drawn light yellow while all others are white.
                ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                if (Item == ShipType.None)
                {
                    content.Text = Language.Current.GetValue("RandomBonusShipType");
                }
                else
                {
                    content.Text = ShipTypeData.Dictionary[(int)Item].Name;
                    Planet relatedPlanet = this.GetRelatedPlanet();
                    if (relatedPlanet != null)
                        content.TextMainColor = (relatedPlanet.StartingBonusShipType == Item) ? ColorMath.LightYellow : ColorMath.White;
                }
                return content;
            }
        );

        // Empty 20x20 label that only adds space between the list and the Cancel button.
        this.AddLabel(20, 20, "");
        this.AddButton(400, 26, Language.Current.GetValue("Cancel"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            this.Close();
        });

        this.SetFromControls();

        // Positioning reads this.Bounds.height, so it runs after SetFromControls has sized the
        // window from its controls.
        PositionWindow();
    }

    private void PositionWindow()
    {
        CenterWindow();
        // Puts the window's bottom 20 px above the top of LobbyOptions, e.g. lobby y 500 and
        // height 300 give 180; results under 20 are clamped to 20.
        int yUp = Mathf.RoundToInt( LobbyOptions.Instance.Bounds.y - 20f - this.Bounds.height );
        if (yUp < 20) yUp = 20;
        this.SetY( yUp );
    }

    private Planet GetRelatedPlanet()
    {
        if (this.RelatedPlanetID < 0)
            return null;
        else if (this.RelatedPlanetID >= Game.Instance.planets.Count)
            return null;
        else
            return Game.Instance.planets[this.RelatedPlanetID];
    }

    private void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    public void Show(int RelatedPlanetID)
    {
        this.RelatedPlanetID = RelatedPlanetID;
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassPreShow()
    {
        // The list is rebuilt on each show, so it follows the current planet and any change to the
        // allowed types.
        buttons.ClearItems();
        Planet RelatedPlanet = this.GetRelatedPlanet();
        // Without a planet there is no current-type entry, and GetPossibleBonusShipTypes excludes
        // nothing.
        if (RelatedPlanet != null)
            buttons.AddItem(RelatedPlanet.StartingBonusShipType);
        List<ShipType> possibleBonusShipTypes = GetPossibleBonusShipTypes(RelatedPlanet);
        // Sorts by display name with string.CompareTo; the current type and the random entry are
        // added outside this list, so they stay at the top.
        possibleBonusShipTypes.Sort((Left, Right) => ShipTypeData.Dictionary[(int)Left].Name.CompareTo(ShipTypeData.Dictionary[(int)Right].Name));
        buttons.AddItem(ShipType.None);
        for (int index = 0; index < possibleBonusShipTypes.Count; ++index)
            buttons.AddItem(possibleBonusShipTypes[index]);
    }

    /// <summary>
    /// Keeps the order of DatabaseContent.CurrentBonusShipTypes, dropping types reported as
    /// disabled and the planet's current type, so the caller never gets that type twice.
    /// </summary>
    private static List<ShipType> GetPossibleBonusShipTypes(Planet relatedPlanet)
    {
        List<ShipType> possibleBonusShipTypes = new List<ShipType>();
        for (int index = 0; index < DatabaseContent.CurrentBonusShipTypes.Count; ++index)
        {
            ShipType shipType = DatabaseContent.CurrentBonusShipTypes[index];
            if (!DatabaseContent.IsTriangleOrBonusShipTypeDisabled(shipType, false, false) && (relatedPlanet == null || shipType != relatedPlanet.StartingBonusShipType))
                possibleBonusShipTypes.Add(shipType);
        }
        return possibleBonusShipTypes;
    }

    protected override bool SubclassPreRender()
    {
        // Re-placed every frame so changes in LobbyOptions' bounds or this window's height are
        // picked up at once.
        PositionWindow();
        return base.SubclassPreRender();
    }
}
