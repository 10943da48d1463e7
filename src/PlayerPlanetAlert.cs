/*
 * Tracks one threshold alert for a player on a planet and turns it into a localized entry in the
 * alerts window list. PerformPerGameSecondLogic runs at most once per game second and sets
 * WasTriggeredLastCheck and LastCheckTempInt1. RenderToAlertsWindowList then reads those two
 * fields, so it reflects only the most recent check. Only AlertType and Int1 are serialized, as
 * "type%Int1", with list entries joined by '$'. GetHasDifferencesWith compares those same two
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class PlayerPlanetAlert {
    /// <summary>
    /// Minimum gap between checks. At 1, a second call in the same game second returns early and
    /// keeps the previous result.
    /// </summary>
    private const int GAME_SECONDS_PER_CHECK = 1;
    public readonly PlanetAlertType AlertType;
    public int Int1;

    public bool WasTriggeredLastCheck = false;

    private int GameSecondOfLastCheck = 0;
    private int LastCheckTempInt1 = 0;

    private ZenmevelCharacterDoubleBuffer messageBuffer = null;

    private PlayerPlanetAlert(PlanetAlertType AlertType, int Int1) {
        this.AlertType = AlertType;
        this.Int1 = Int1;
    }
    public static PlayerPlanetAlert Create(PlanetAlertType AlertType, int Int1) {
        return new PlayerPlanetAlert(AlertType, Int1);
    }

    public void PerformPerGameSecondLogic(Player Player, Planet Planet) {
        // Example: last check at second 10 and now 10 gives 0 < 1, so skip. At second 11 the check
        // runs.
        if (Game.Instance.GameSecond - this.GameSecondOfLastCheck < GAME_SECONDS_PER_CHECK)
            return;

        // Cleared before any early return below, so an unknown or stale planet drops the alert.
        // LastCheckTempInt1 keeps its old value in that case.
        this.WasTriggeredLastCheck = false;

        this.GameSecondOfLastCheck = Game.Instance.GameSecond;
        switch (AlertType) {
            case PlanetAlertType.X_ENEMY_UNITS_PRESENT: {
                // The planet must be known and scouted within the last 5 game seconds. Scouted at
                // 100 and now 106 gives 6 > 5, so no alert.
                if (!Planet.KnownToHumans() ||
                    Game.Instance.GameSecond - Planet.LastScoutedGameSecond > 5)
                return;

                PlanetUnitRollup teamUnits = Planet.TeamUnits[Player.PlayerToTeam(Player.Number, false)];
                if (teamUnits == null)
                    return;

                int enemyShips = teamUnits.EnemyUnits.Count;
                // Adds cold-storage dangerous units to the team's enemy units. With Int1 = 10, 7 +
                // 3 = 10 triggers the alert, since the comparison is >=.
                enemyShips += Planet.FgColdStorageDangerousUnits.Count;

                this.LastCheckTempInt1 = enemyShips;

                if (enemyShips >= this.Int1)
                    this.WasTriggeredLastCheck = true;

            } break;
            case PlanetAlertType.X_THREAT_UNITS_PRESENT: {
                if (!Planet.KnownToHumans() ||
                    Game.Instance.GameSecond - Planet.LastScoutedGameSecond > 5)
                return;

                // Counts both threatening and attacking ships. The team rollup is not consulted
                // here.
                int shipsThreateningMeInSpace = Planet.ThreatShipsCountSim + Planet.AttackingShipsCountSim;

                this.LastCheckTempInt1 = shipsThreateningMeInSpace;

                if (shipsThreateningMeInSpace >= this.Int1)
                    this.WasTriggeredLastCheck = true;

            } break;
        }
    }

    public void RenderToAlertsWindowList(List<IncomingWaveInfo> List, Planet Planet) {
        if (!WasTriggeredLastCheck)
            return;

        // The buffer is created on first render and reused after that, cleared each time.
        if (messageBuffer == null)
            messageBuffer = new ZenmevelCharacterDoubleBuffer();
        messageBuffer.Clear();

        switch (AlertType) {
            case PlanetAlertType.X_ENEMY_UNITS_PRESENT: {

                messageBuffer.Add(Language.Current.GetValue("Alerts_AlertPrefix"));
                messageBuffer.Add(": ");
                messageBuffer.Add(this.LastCheckTempInt1);
                messageBuffer.Add(' ');
                messageBuffer.Add(Language.Current.GetValue("Alerts_EnemyShipsOn"));
                messageBuffer.Add(' ');
                messageBuffer.Add(Planet.Name);

            } break;
            case PlanetAlertType.X_THREAT_UNITS_PRESENT: {

                messageBuffer.Add(Language.Current.GetValue("Alerts_AlertPrefix"));
                messageBuffer.Add(": ");
                messageBuffer.Add(this.LastCheckTempInt1);
                messageBuffer.Add(' ');
                messageBuffer.Add(Language.Current.GetValue("Alerts_ThreatUnitsOn"));
                messageBuffer.Add(' ');
                messageBuffer.Add(Planet.Name);

            } break;
        }

        // Produces text like "prefix: 12 label PlanetName" under the presence-alerts category.
        List.Add(new IncomingWaveInfo(
           messageBuffer.GetStringAndResetForNextUpdate(),
           AlertsWindow.PRESENCE_ALERTS, Planet));
    }

    public void SerializeToStringBuilder(StringBuilder Builder) {
        Builder.Append((int)this.AlertType).Append("%");
        Builder.Append(this.Int1);
    }
    public static PlayerPlanetAlert DeserializeFromString(string Data) {
        // Expects at least two '%'-separated integer fields, with the enum stored as its int
        // value.
        string[] args = Data.Split('%');
        PlayerPlanetAlert result = new PlayerPlanetAlert(
            (PlanetAlertType)Convert.ToInt32(args[0]),
            Convert.ToInt32(args[1]));
        return result;
    }
    public static void SerializeListToStringBuilder(List<PlayerPlanetAlert> List, StringBuilder Builder) {
        bool isFirst = true;
        // '$' goes only between entries, e.g. "0%5$1%12". An empty list appends nothing.
        for ( int i = 0; i < List.Count; i++ ) {
            if (isFirst)
                isFirst = false;
            else
                Builder.Append("$");
            List[i].SerializeToStringBuilder(Builder);
        }
    }
    public static List<PlayerPlanetAlert> DeserializeListFromString(string Data) {
        // Stays null when no non-empty segment exists, such as for "", so callers receive null
        // rather than an empty list.
        List<PlayerPlanetAlert> result = null;
        string[] args = Data.Split('$');
        for ( int i = 0; i < args.Length; i++ ) {
            if (args[i].Length == 0)
                continue;
            if (result == null)
                result = new List<PlayerPlanetAlert>();
            result.Add(DeserializeFromString(args[i]));
        }
        return result;
    }

    //for detecting any changes in setting these
    public bool GetHasDifferencesWith(PlayerPlanetAlert Other) {
        // Only the serialized settings are compared. Runtime trigger state is ignored.
        if (this.AlertType != Other.AlertType)
            return true;
        if (this.Int1 != Other.Int1)
            return true;
        return false;
    }
}
