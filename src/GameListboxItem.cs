/*
 * Represents one row of a popup listbox and carries up to two untyped payload objects whose
 * meaning depends on the row's type. DoTypeClicked casts those payloads according to the type and
 * acts on the game. Some rows change settings or selection. Others rebuild the shared popup
 * listbox with a follow-up list whose rows point on to later steps, so choosing a ship category
 * leads to unit types and then to a find mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameListboxItem
{
    public string Text = "";
    /// <summary>
    /// Measured once in the constructors with the SmallInfo font, so assigning Text later does not
    /// update it.
    /// </summary>
    public int TextWidth;
    public ListboxItemType Type;
    public object RelatedObject;
    public object RelatedObject2;

    public GameListboxItem(ListboxItemType Type, object RelatedObject, string Text)
    {
		this.Type = Type;
        this.RelatedObject = RelatedObject;
        this.Text = Text;
        TextWidth = Game.Instance.renderer.MeasureGUIText(this.Text, FontType.SmallInfo).Width;
    }

    public GameListboxItem(ListboxItemType Type, object RelatedObject, object RelatedObject2, string Text)
    {
        this.Type = Type;
        this.RelatedObject = RelatedObject;
        this.RelatedObject2 = RelatedObject2;
        this.Text = Text;
        TextWidth = Game.Instance.renderer.MeasureGUIText(this.Text, FontType.SmallInfo).Width;
    }

    /// <summary>
    /// Returns false from cases that exit early (they toggled a unit, failed to go to it, rebuilt
    /// or closed the popup, or ran a delegate) and true after every case that breaks.
    /// </summary>
    public bool DoTypeClicked(bool IsLeftClick)
    {
        switch (this.Type)
        {
            case ListboxItemType.GotoShip:
                ForegroundObject rObject = (ForegroundObject)RelatedObject;
                // With the toggle hotkey held, the row pauses or unpauses the unit instead of
                // moving to it.
                if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.HotKey_ToggleOnAllThisType] )
                {
                    rObject.InputHelper_TogglePauseOnUnit();
                    return false;
                }
                else
                {
                    if (!rObject.InputHelper_GotoUnit())
                        return false;
                }
                break;


            case ListboxItemType.GiftShips:
                Player rPlayer = (Player)RelatedObject;
                ConfirmPopup.Instance.Show(Language.Current.GetValue("ReallyGift"), new ZenmevelButtonClickDelegate(rPlayer.GiftingToCallback), null);
                break;

            case ListboxItemType.SelectShipType:
                ForegroundObjectType rType = (ForegroundObjectType)RelatedObject;
                // The lookup may yield null, which is why the hotkey branch below checks rData
                // before reading its ship type.
                ForegroundUnitType rData = DatabaseContent.UnitTypes[(int)rType];
                List<ForegroundObject> inputFrom = Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits;
                foreach (ForegroundObject unit in inputFrom)
                {
                    if (IsLeftClick)
                    {
                        // Left click with the hotkey narrows the selection to every unit sharing
                        // this type's ship category. For example, with two fighter kinds selected,
                        // clicking one keeps both.
                        if (Game.Instance.ActiveKeyBinds[(int)KeyBind.HotKey_ToggleOnAllThisType] && rData != null)
                        {
                            if ( unit.IsSelectedNonSim && 
                                 unit.UnitData.Immutable.ShipType != rData.Immutable.ShipType)
                                unit.IsSelectedNonSim = false;
                        }
                        else
                        {
                            // A plain left click keeps only units of exactly this type selected.
                            if (unit.IsSelectedNonSim && unit.UnitData.Immutable.Type != rType)
                                unit.IsSelectedNonSim = false;
                        }
                    }
                    else
                    {
                        // A right click removes this type from the selection and leaves other
                        // types selected.
                        if (unit.IsSelectedNonSim && unit.UnitData.Immutable.Type == rType)
                            unit.IsSelectedNonSim = false;
                    }
                }

                // When the hotkey is held, the popup is emptied and hidden before the owning
                // button's handler runs, so that button starts from a closed popup.
                if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.HotKey_ToggleOnAllThisType]  )
                {
                    Game.Instance.PopupListbox.IsVisible = false;
                    Game.Instance.PopupListbox.Title = "";
                    Game.Instance.PopupListbox.ClearItems();
                    ((GameButton)RelatedObject2).DoTypeClicked(true, true);
                    return false;
                }

                break;

            case ListboxItemType.ChangeGalaxyDisplay:
                GalaxyDisplayMode rMode = (GalaxyDisplayMode)RelatedObject;
                Game.Instance.GalaxyDisplay = rMode;
                // Display mode and filter are saved to disk on every change, unlike the minimap
                // mode below, which is only kept in memory.
                Game.Instance.GameSettings.LastGalaxyDisplay = rMode;
                Game.Instance.GameSettings.SaveToDisk();
                break;
            case ListboxItemType.ChangeGalaxyFilter:
                GalaxyDisplayFilter rFilter = (GalaxyDisplayFilter)RelatedObject;
                Game.Instance.GalaxyFilter = rFilter;
                Game.Instance.GameSettings.LastGalaxyFilter = rFilter;
                Game.Instance.GameSettings.SaveToDisk();
                break;
            case ListboxItemType.ChangeMinimapDisplay:
                MiniMapDisplayMode rDisplay = (MiniMapDisplayMode)RelatedObject;
                Game.Instance.MiniMapDisplay = rDisplay;
                ((GameSmallButton)RelatedObject2).PopupText = Language.DMinimapModes + "   " + Language.CurrentMinimapDisplay.GetValue(rDisplay.ToString());
                break;

            case ListboxItemType.GalaxyFindMobileMilitary:
                GameSmallButton rButton2 = (GameSmallButton)RelatedObject2;

                // Reuses the shared popup listbox for a follow-up list and passes along the same
                // button that opened this one.
                Game.Instance.PopupListbox.StartAddingItems(
                    Language.Current.GetValue("MFindMilitaryT"),
                    false,
                    rButton2);
                Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                List<ShipTypeText> shipTypes = new List<ShipTypeText>();
                // Includes only ship categories the local player owns at least one of and that are
                // flagged as mobile military. The list is then sorted alphabetically by name.
                for (int i = 0; i < player.ShipTypeCounts.Length; i++)
                {
                    if (player.ShipTypeCounts[i] <= 0) continue;
                    if ( !DatabaseContent.MobileMilitaryShipTypes[i] ) continue;
                    shipTypes.Add(new ShipTypeText((ShipType)i, ShipTypeData.Dictionary[i].Name));                        
                }
                shipTypes.Sort(delegate(ShipTypeText s1, ShipTypeText s2) { return s1.Text.CompareTo(s2.Text); });
                foreach (ShipTypeText st in shipTypes)
                {
	                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindShipShipType, st.Type, rButton2, st.Text));
	            }
                // Bounds must be recalculated first because the position below adds the popup's
                // height. For example, window bounds with xMax 300.4 and y 50, plus a popup height
                // of 120, place the popup at (310, 190).
                Game.Instance.PopupListbox.RecalculateBounds();
	            Game.Instance.PopupListbox.EndAddingItems(
	                ZenmevelPoint.Create(
	                    Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.xMax )+10,
	                    Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.y )+20+Game.Instance.PopupListbox.Bounds.Height ), false );

                return false;

            case ListboxItemType.GalaxyFindShipType:
                GameSmallButton rButton = (GameSmallButton)RelatedObject2;
                ShipType rButtonType = (ShipType)RelatedObject;

                Game.Instance.PopupListbox.StartAddingItems(
                    Language.Current.GetValue("MFindShipsT") + ShipTypeData.Dictionary[(int)rButtonType].Name,
                    false,
                    rButton);
                player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                List<ForegroundUnitType> unitTypes = new List<ForegroundUnitType>();
                // Collects only unit types the player owns at least one of whose ship category
                // matches the chosen one.
                for (int i = 0; i < player.UnitTypeCounts.Length; i++)
                {
                    if (player.UnitTypeCounts[i] <= 0) continue;
                    ForegroundUnitType unitType = player.UnitTypes[i];
                    if (unitType.Immutable.ShipType == rButtonType)
                        unitTypes.Add(unitType);
                }
                unitTypes.Sort(delegate(ForegroundUnitType s1, ForegroundUnitType s2) { return s1.Immutable.TypeName.CompareTo(s2.Immutable.TypeName); });
                foreach (ForegroundUnitType unitType in unitTypes)
                {
                    // Each row forwards the same button, so later rows keep the link back to it.
                    Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindShip, unitType, RelatedObject2, unitType.Immutable.TypeName));
                }
                Game.Instance.PopupListbox.RecalculateBounds();
                Game.Instance.PopupListbox.EndAddingItems(
                    ZenmevelPoint.Create(
                        Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.xMax) + 10,
                        Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.y) + 20 + Game.Instance.PopupListbox.Bounds.Height), false);

                return false;

            case ListboxItemType.GalaxyFindShip:
                // Find mode searches either by one exact unit type or, in the next case, by a
                // whole ship category. The flag tells the two apart.
                Game.Instance.InputMode = InputMode.FindShips;
                Game.Instance.IsFindByShipShipType = false;
                Game.Instance.FindShipType = (ForegroundUnitType)RelatedObject;                
                // Every planet's counters are zeroed and every planet is marked selected, so the
                // search starts from an empty tally on all planets.
                foreach (Planet planet in Game.Instance.planets)
			    {
					planet.FindCount = 0;
                    planet.TransportFindCount = 0;
					planet.IsFindSelected = true;
			    }
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                break;
            case ListboxItemType.GalaxyFindShipShipType:
                Game.Instance.InputMode = InputMode.FindShips;
                Game.Instance.IsFindByShipShipType = true;
                Game.Instance.FindShipShipType = (ShipType)RelatedObject;
                foreach (Planet planet in Game.Instance.planets)
                {
                    planet.FindCount = 0;
                    planet.TransportFindCount = 0;
                    planet.IsFindSelected = true;
                }
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                break;

            case ListboxItemType.ExecuteDelegate:
                ZenmevelProcedureDelegate aProc = (ZenmevelProcedureDelegate)RelatedObject;
                aProc();
                // The delegate runs first and is then recorded on the popup listbox as the one
                // that produced it.
                Game.Instance.PopupListbox.DelegateThatSpawnedThisListbox = aProc;
                return false;
		}
        return true;
    }

    public void Render(UnityRenderer R, ZenmevelPoint Position, bool IsAltColor, int Width)
    {

    }
}
