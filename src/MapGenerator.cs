/*
 * Generates a galaxy map from a seed. The constructor clears the game, creates mapRandom from the
 * seed and hands off to one layout routine chosen by MapStyle; that routine places planets through
 * Game.Instance.AddPlanet and links them. Afterwards the constructor runs each shared pass the
 * style has not switched off (dropping links that pass through planets, reconnecting unreached
 * planets, adding hub links, trimming overlinked planets), then marks starting positions, names
 * planets, assigns starting bonus ship types and may seed nomad planets. Every random choice comes
 * from mapRandom in a fixed order, so a seed reproduces its map only while that order of draws is
 * kept. The layout routines share cursor fields such as planetNumber, lastPoint, randPoint and
 * hitCount, several call one another, and the static methods compute breadth-first hop counts over
 * planet links.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generation runs from the constructor. PlacePlanet and SeedNomadPlanet are public, and the
/// instance is handed to offroad scenario seeding.
/// </summary>
public class MapGenerator
{
	/// <summary>
	/// Largest X a planet may get; the smallest is 40 on both axes. Several methods use the
	/// literals 984, 726 and 40 directly instead of these constants, so a change here must be
	/// mirrored there. In (40 + 984) &gt;&gt; 1 the addition binds first, giving the centre X of
	/// 512.
	/// </summary>
	public const int GALAXY_MAP_MAX_X_BASE_COORDINATE = 984;

	/// <summary>
	/// Largest Y; with the 40 margin the vertical centre is (40 + 726) &gt;&gt; 1 = 383, the same
	/// value GetGalacticCenter returns.
	/// </summary>
	public const int GALAXY_MAP_MAX_Y_BASE_COORDINATE = 726;

	/// <summary>
	/// Number given to the next planet passed to AddPlanet; each placement increments it. Obstacles
	/// are numbered from it too, so it counts every placed entity, and layout loops stop when it
	/// reaches NumberOfPlanets.
	/// </summary>
	private int planetNumber = 0;

	private int distanceBetween;

	private int minDistanceBetween;

	/// <summary>
	/// Set when the current candidate point is too close to an existing planet or its link would
	/// cross one; cleared at the start of every attempt.
	/// </summary>
	private bool hadHit = false;

	/// <summary>
	/// Consecutive rejected candidates. All layout routines share this field and reset it to 0 only
	/// after a successful placement, so rejections left over from one routine, or from a failed
	/// recursive tree call, count against the next. Each routine applies its own limits to it.
	/// </summary>
	private int hitCount = 0;

	/// <summary>
	/// Most recently created planet. Foreach variables named p in the constructor and elsewhere
	/// hide this field inside their loops.
	/// </summary>
	private Planet p = null;

	/// <summary>
	/// Anchor for the 48-unit random steps of the line, tree and original layouts. Each successful
	/// placement moves it to the placed point, and runs of rejections can jump it to a random spot.
	/// It starts off-map at (-1, -1) until a routine sets it.
	/// </summary>
	private ZenmevelPoint lastPoint = ZenmevelPoint.Create(-1, -1);

	/// <summary>
	/// Filled during RenderMethodOriginal's spacing scan: whenever a non-obstacle planet with spare
	/// link capacity beats the running minimum distance, the earlier holders shift down into
	/// shortestDistPlanet2 and shortestDistPlanet3. They are therefore the last three improvements
	/// in scan order, not necessarily the three nearest planets.
	/// </summary>
	private Planet shortestDistPlanet;

	private Planet shortestDistPlanet2;

	private Planet shortestDistPlanet3;

	/// <summary>
	/// Image variant passed to AddPlanet. It is reset to 1 before each attempt and changes only for
	/// asteroid belts (1 to 8) and nebulae (Next(1, 2), which yields 1).
	/// </summary>
	private int imageTypeAddendum = 1;

	/// <summary>
	/// Extra distance kept from the map border for the obstacle being tried: 70 for a wormhole, 190
	/// for an asteroid belt, 40 for a nebula, 0 otherwise.
	/// </summary>
	private int extraOffset;

	/// <summary>
	/// Obstacles placed by PreRenderObstacles or RenderMethodOriginal, in placement order; passed
	/// on to EnsureAllPlanetsConnectedTo.
	/// </summary>
	private List<Planet> obstacles = new List<Planet>();

	/// <summary>
	/// Reference to Game.Instance.planets taken at construction. The tree and line styles treat its
	/// last entry as the most recently placed planet.
	/// </summary>
	private List<Planet> planets;

	private ZenmevelPoint randPoint;

	private PlanetType pType;

	/// <summary>
	/// Seeded with the map seed; it is the only random source during generation. Several methods
	/// draw a value they discard (mapRandom.Next(0, 360) after a placement). Removing or reordering
	/// any draw shifts every later draw and so changes the map produced for an existing seed.
	/// </summary>
	private MersenneTwister mapRandom;

	/// <summary>
	/// Link cap used when RenderMethodOriginal picks nearest-neighbour candidates: a planet that
	/// already has this many links is not chosen as a target.
	/// </summary>
	private int maxPlanetLinks;

	/// <summary>
	/// Target count. PreRenderObstacles and RenderMethodOriginal raise it by one per obstacle, so
	/// obstacles come on top of the requested number of real planets. Example: 40 requested with 3
	/// obstacles placed ends at 43.
	/// </summary>
	private int NumberOfPlanets;

	/// <summary>
	/// Cells in a hexagon with the given number of rings, 3n(n - 1) + 1. Index 4 holds 37: a
	/// hexagon with rows of 4, 5, 6, 7, 6, 5 and 4 cells.
	/// </summary>
	private static readonly int[] maxCellsByRingCount = new int[] { 0, 1, 7, 19, 37, 61, 91, 127 };

	/// <summary>
	/// Scratch output of FillWorkingAdjacentPlanetsGrid. Every call clears and refills it, so a
	/// caller must read it before calling anything that may fill it again, and that includes the
	/// recursive maze step.
	/// </summary>
	private List<Planet> workingPlanets = new List<Planet>();

	/// <summary>
	/// Chooses the layout routine, and is also read inside RenderMethodTree and
	/// RenderMethodOriginal for per-style rules.
	/// </summary>
	private MapStyle Style;

	private CampaignTypeData Campaign;

	/// <summary>
	/// NumberOfPlanets is the requested number of non-obstacle planets. Some layouts produce more
	/// (the grid styles fill a full square) and some produce fewer (placement routines give up
	/// after too many rejections). IsFirstOnClient only controls the final QueryAllPlanetControl
	/// call.
	/// </summary>
	public MapGenerator(int MapSeed, int NumberOfPlanets, MapStyle Style, CampaignTypeData Campaign, bool IsFirstOnClient)
	{
		this.NumberOfPlanets = NumberOfPlanets;
		this.Style = Style;
		this.Campaign = Campaign;
		planets = Game.Instance.planets;
		Game.Instance.ClearEntireGame(false, false);
		// A fresh generator per map, so every draw below follows from MapSeed and the order of
		// calls alone.
		mapRandom = new MersenneTwister(MapSeed);
		// Next has an exclusive upper bound (elsewhere its results index lists directly), so this
		// yields 3. The next draw raises it to 4 in 5 of 100 maps.
		maxPlanetLinks = mapRandom.Next(3, 4);
		if (mapRandom.Next(0, 100) < 5)
		{
			maxPlanetLinks++;
		}
		// Post-layout passes, on by default; each style case below switches off the ones it does
		// not use. Only the four original styles keep hub creation, and only Simple and Realistic
		// keep link trimming.
		bool runAlgorithmToFixPlanetsWithTooManyLinks = true;
		bool makeHubsIfTheyDontExist = true;
		bool removeLinksCrossingPlanets = true;
		bool ensureAllPlanetsAreConnectedToLastFinalBoss = true;
		// Passed as Recalculate to EnsureAllPlanetsConnectedTo. When true, each attached planet
		// triggers a full distance recomputation; when false, only the attached planet is given
		// its partner's distance + 1. The four original styles set it false.
		bool AllowStartsInNonFinalZones = true;
		switch (Style)
		{
		case MapStyle.Simple:
		case MapStyle.Realistic:
		{
			AllowStartsInNonFinalZones = false;
			// Random scatter placement. Realistic links planets as they are placed; Simple links
			// them all by distance afterwards.
			RenderMethodOriginal();
			break;
		}
		case MapStyle.Simple_Hubs:
		case MapStyle.Realistic_Hubs:
		{
			AllowStartsInNonFinalZones = false;
			// Hub variants may keep planets with more than four links, so the trimming pass is
			// skipped.
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			RenderMethodOriginal();
			break;
		}
		case MapStyle.EXP1_Tree:
		{
			int failedGrowthAttempts = 0;
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			// Obstacles go down first so the tree planets space themselves around them and are
			// numbered after them.
			PreRenderObstacles();
			int planetNumberAfterObstacles = planetNumber;
			// This grows trees from the last non-obstacle planet until the target count is reached
			// or 100 growth attempts fail. The target includes the obstacles already placed,
			// because planetNumberAfterObstacles counts them.
			while (planetNumber < NumberOfPlanets + planetNumberAfterObstacles && failedGrowthAttempts < 100)
			{
				// A fresh random anchor for each growth round. The round's first planet is placed
				// 48 units from this point yet linked to growFromPlanet, so rounds are joined by a
				// long link wherever that line crosses no other planet.
				lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				Planet growFromPlanet = null;
				// Picks the newest planet as the parent. When the list is empty or its last entry
				// is an obstacle, RenderMethodTree(1, 0, null) places one unlinked planet, which
				// becomes the newest entry and is picked on the next pass.
				while (growFromPlanet == null)
				{
					if (planets.Count > 0)
					{
						growFromPlanet = planets[planets.Count - 1];
						if (growFromPlanet.IsObstacle)
						{
							growFromPlanet = null;
						}
					}
					else
					{
						growFromPlanet = null;
					}
					if (growFromPlanet == null && !RenderMethodTree(1, 0, null))
					{
						failedGrowthAttempts++;
					}
				}
				// Grows 2 to 7 branches from the parent, each with subtrees up to depth 2 to 17. A
				// false result means more than 1000 consecutive rejections and counts toward the
				// limit of 100 failed rounds.
				if (!RenderMethodTree(mapRandom.Next(2, 8), mapRandom.Next(2, 18), growFromPlanet))
				{
					failedGrowthAttempts++;
				}
			}
			break;
		}
		case MapStyle.EXP1_Spokes:
		{
			int failedGrowthAttempts = 0;
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			PreRenderObstacles();
			int planetNumberAfterObstacles = planetNumber;
			while (planetNumber < NumberOfPlanets + planetNumberAfterObstacles && failedGrowthAttempts < 100)
			{
				lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				Planet growFromPlanet = null;
				while (growFromPlanet == null)
				{
					if (planets.Count > 0)
					{
						growFromPlanet = planets[planets.Count - 1];
						if (growFromPlanet.IsObstacle)
						{
							growFromPlanet = null;
						}
					}
					else
					{
						growFromPlanet = null;
					}
					if (growFromPlanet == null && !RenderMethodTree(1, 0, null))
					{
						failedGrowthAttempts++;
					}
				}
				// Depth is Next(0, 1), which is 0, so RenderMethodTree only places 5 to 19
				// planets, each linked straight to the parent: a star of spokes around the newest
				// planet.
				if (!RenderMethodTree(mapRandom.Next(5, 20), mapRandom.Next(0, 1), growFromPlanet))
				{
					failedGrowthAttempts++;
				}
			}
			break;
		}
		case MapStyle.EXP1_Snake:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			PreRenderObstacles();
			int end = planetNumber + NumberOfPlanets;
			while (planetNumber < end)
			{
				lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				Planet PlanetToToss4 = null;
				while (PlanetToToss4 == null)
				{
					if (planets.Count > 0)
					{
						PlanetToToss4 = planets[planets.Count - 1];
						if (PlanetToToss4.IsObstacle)
						{
							PlanetToToss4 = null;
						}
					}
					else
					{
						PlanetToToss4 = null;
					}
					// With no usable parent, RenderMethodLine(null, 0) starts an unlinked chain,
					// which runs until the planet target is reached or there are 500 consecutive
					// rejections.
					if (PlanetToToss4 == null)
					{
						RenderMethodLine(PlanetToToss4, 0);
					}
				}
				// Continues a single unbranched chain from the newest planet, each new planet
				// linked to the one before.
				RenderMethodLine(PlanetToToss4, 0);
			}
			break;
		}
		case MapStyle.EXP1_Vines:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			PreRenderObstacles();
			int end = planetNumber + NumberOfPlanets;
			while (planetNumber < end)
			{
				lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				Planet PlanetToToss = null;
				while (PlanetToToss == null)
				{
					if (planets.Count > 0)
					{
						PlanetToToss = planets[planets.Count - 1];
						if (PlanetToToss.IsObstacle)
						{
							PlanetToToss = null;
						}
					}
					else
					{
						PlanetToToss = null;
					}
					if (PlanetToToss == null)
					{
						// Same chain as the snake, but once 4 to 9 planets have been made, side
						// branches grow off it through RenderMethodTree. The interval is drawn
						// again for each call.
						RenderMethodLine(PlanetToToss, mapRandom.Next(4, 10));
					}
				}
				RenderMethodLine(PlanetToToss, mapRandom.Next(4, 10));
			}
			break;
		}
		case MapStyle.EXP1_Lattice:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			PreRenderObstacles();
			// Planets go in 48-unit rows and are then linked to close neighbours; spots too near
			// the obstacles placed first are rejected, which leaves gaps.
			RenderMethodLattice();
			break;
		}
		case MapStyle.EXP2_ConcentricCircles:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			// The EXP2 and later layouts create all their own links, so crossing removal, both
			// repair passes and the hub passes are skipped.
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodConcentricCircles();
			break;
		}
		case MapStyle.EXP2_XShaped:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodXShaped();
			break;
		}
		case MapStyle.EXP3_Grid:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodGrid(false);
			break;
		}
		case MapStyle.EXP3_Crosshatch:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodGrid(true);
			break;
		}
		case MapStyle.EXP3_MazeRecursiveBacktracker:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// Arguments are IncludeRandomExtras, then IncludeAngles. The plain maze is a spanning
			// tree over a square grid that uses only orthogonal steps.
			RenderMethodMazeRecursiveBacktracker(false, false);
			break;
		}
		case MapStyle.EXP3_MazeRecursiveBacktrackerEasy:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// Easy variants add about one extra link per ten planets after the maze is carved,
			// creating loops.
			RenderMethodMazeRecursiveBacktracker(true, false);
			break;
		}
		case MapStyle.EXP3_MazeRecursiveBacktrackerAngled:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// Angled variants also allow diagonal steps between grid cells.
			RenderMethodMazeRecursiveBacktracker(false, true);
			break;
		}
		case MapStyle.EXP3_MazeRecursiveBacktrackerAngledEasy:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodMazeRecursiveBacktracker(true, true);
			break;
		}
		case MapStyle.EXP3_MazePrims:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// Randomized Prim's maze on the same grid; the argument allows diagonal steps.
			RenderMethodMazePrims(false);
			break;
		}
		case MapStyle.EXP3_MazePrimsAngled:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodMazePrims(true);
			break;
		}
		case MapStyle.EXP4_ClustersSimple:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// RenderMethodClusters returns false only before it has placed any planet, so retrying
			// with the random stream advanced leaves no partial map. There is no retry limit.
			while (!RenderMethodClusters(UseSimpleForClusterInternalLayout: true))
			{
			}
			break;
		}
		case MapStyle.EXP4_ClustersMicrocosm:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			while (!RenderMethodClusters(UseSimpleForClusterInternalLayout: false))
			{
			}
			break;
		}
		case MapStyle.EXP5_Pie:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodPie();
			break;
		}
		case MapStyle.EXP5_Honeycomb:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			RenderMethodHoneycomb();
			break;
		}
		case MapStyle.EXP6_Cookie:
		{
			makeHubsIfTheyDontExist = false;
			runAlgorithmToFixPlanetsWithTooManyLinks = false;
			removeLinksCrossingPlanets = false;
			ensureAllPlanetsAreConnectedToLastFinalBoss = false;
			// RenderMethodCookie also fails only before placing planets, so each retry starts from
			// an empty map.
			while (!RenderMethodCookie())
			{
			}
			break;
		}
		}
		// Nothing was placed (for example with a count of zero for the original styles), so no
		// post-processing, start marking or seed recording happens.
		if (planets.Count == 0)
		{
			return;
		}
		if (removeLinksCrossingPlanets)
		{
			// Each link is examined once, from its higher-numbered end, and dropped when its
			// straight segment passes through the blocking circle of any third planet, obstacles
			// included. Removals are collected first and applied after the inner loop, so
			// LinkedPlanets is not changed while it is being enumerated.
			List<Planet> linksToRemove = new List<Planet>();
			foreach (Planet planet in planets)
			{
				linksToRemove.Clear();
				foreach (Planet linked in planet.LinkedPlanets)
				{
					if (linked.PlanetNumber > planet.PlanetNumber)
					{
						continue;
					}
					foreach (Planet blocker in planets)
					{
						if (blocker == planet || blocker == linked)
						{
							continue;
						}
						if (Mat.LineIntersectsCircle(linked.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, blocker.GalaxyLocationOriginalCenter, blocker.GalaxyBlockingRadius))
						{
							linksToRemove.Add(linked);
							break;
						}
					}
				}
				foreach (Planet linked in linksToRemove)
				{
					planet.RemoveLinkedPlanet(linked);
				}
			}
		}
		// First non-obstacle planet in list order that has any link. Some styles use it as the
		// first starting position instead of ConnectedTo.
		Planet PlanetToConnectTo = null;
		for (int j = 0; j < planets.Count; j++)
		{
			if (!planets[j].IsObstacle && planets[j].LinkedPlanets.Count > 0)
			{
				PlanetToConnectTo = planets[j];
				break;
			}
		}
		// Last non-obstacle planet with a link, falling back to the last non-obstacle planet. It
		// is the root for connectivity repair and for DistanceFromFirstPlanet, so the whole map is
		// measured from it.
		Planet ConnectedTo = null;
		for (int j = planets.Count - 1; j >= 0; j--)
		{
			if (!planets[j].IsObstacle && planets[j].LinkedPlanets.Count > 0)
			{
				ConnectedTo = planets[j];
				break;
			}
		}
		if (ConnectedTo == null)
		{
			for (int j = planets.Count - 1; j >= 0; j--)
			{
				if (!planets[j].IsObstacle)
				{
					ConnectedTo = planets[j];
					break;
				}
			}
		}
		if (ensureAllPlanetsAreConnectedToLastFinalBoss)
		{
			// First repair pass, without ForceLink: an unreached planet is attached only where the
			// style-specific search finds an unblocked partner. Planets of styles with no such
			// search wait for the forced pass.
			EnsureAllPlanetsConnectedTo(obstacles, ConnectedTo, Style, ForceLink: false, Recalculate: AllowStartsInNonFinalZones);
		}
		bool FoundHub = false;
		// Link-count ceiling for hub candidates: 1, or 2 in 1 of 100 maps.
		int MaxLinks = 1;
		if (mapRandom.Next(0, 100) < 1)
		{
			MaxLinks++;
		}
		// Every non-obstacle planet with at most one link (four for hub styles) is linked from the
		// nearest non-obstacle planet that has at most MaxLinks links and whose connecting segment
		// crosses no other planet. WorkingInt holds that distance only during this scan, and
		// FoundHub here means the segment is blocked. Links added earlier in the loop count toward
		// later checks.
		if (makeHubsIfTheyDontExist)
		{
			foreach (Planet p in planets)
			{
				if ((Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs) ? (p.LinkedPlanets.Count <= 4 && !p.IsObstacle) : (p.LinkedPlanets.Count <= 1 && !p.IsObstacle))
				{
					Planet PreferredHub = null;
					foreach (Planet p2 in planets)
					{
						if (!p2.IsObstacle && p2.LinkedPlanets.Count <= MaxLinks && p2 != p)
						{
							p2.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(p2.GalaxyLocationOriginalCenter, p.GalaxyLocationOriginalCenter);
							if (PreferredHub == null || PreferredHub.WorkingInt > p2.WorkingInt)
							{
								FoundHub = false;
								foreach (Planet p3 in planets)
								{
									if (p3 == p || p3 == p2)
									{
										continue;
									}
									if (Mat.LineIntersectsCircle(p2.GalaxyLocationOriginalCenter, p.GalaxyLocationOriginalCenter, p3.GalaxyLocationOriginalCenter, p3.GalaxyBlockingRadius))
									{
										FoundHub = true;
										break;
									}
								}
								if (!FoundHub)
								{
									PreferredHub = p2;
								}
							}
						}
					}
					if (PreferredHub != null)
					{
						PreferredHub.AddLinkedPlanet(p);
					}
				}
			}
		}
		// For each non-obstacle planet with more than four links, the first neighbour that also
		// has more than four calls RemoveLinkedPlanet for it. Counts are read live, so an earlier
		// removal can stop a later planet from qualifying.
		if (runAlgorithmToFixPlanetsWithTooManyLinks)
		{
			bool NeedsReview = true;
			while (NeedsReview)
			{
				NeedsReview = false;
				foreach (Planet p in planets)
				{
					if (p.LinkedPlanets.Count <= 4 || p.IsObstacle)
					{
						continue;
					}
					Planet HubForBreakingUp = null;
					foreach (Planet HubFishing in p.LinkedPlanets)
					{
						if (HubFishing.LinkedPlanets.Count > 4)
						{
							HubForBreakingUp = HubFishing;
							break;
						}
					}
					if (HubForBreakingUp != null)
					{
						HubForBreakingUp.RemoveLinkedPlanet(p);
					}
				}
			}
		}
		if (ensureAllPlanetsAreConnectedToLastFinalBoss)
		{
			// Forced repair: a planet still unreached after the style-specific search is linked to
			// the reached planet with the fewest links, even when the segment crosses other
			// planets.
			EnsureAllPlanetsConnectedTo(obstacles, ConnectedTo, Style, ForceLink: true, Recalculate: AllowStartsInNonFinalZones);
		}
		// Hop counts from ConnectedTo feed the fallback search for extra starting positions below;
		// unreached planets keep -1.
		FindDistancesFromFirstPlanet(ConnectedTo);
		int StartLevel = 1;
		Planet PreferredHome2 = null;
		switch (Style)
		{
		case MapStyle.EXP2_ConcentricCircles:
		case MapStyle.EXP2_XShaped:
		case MapStyle.EXP3_MazeRecursiveBacktracker:
		case MapStyle.EXP5_Pie:
		case MapStyle.EXP5_Honeycomb:
		case MapStyle.EXP6_Cookie:
			// Next(0, 100) >= 33 holds for 67 of the 100 values, so two maps in three start at the
			// last linked planet and one in three at the first.
			PreferredHome2 = ((mapRandom.Next(0, 100) >= 33) ? ConnectedTo : PlanetToConnectTo);
			break;
		case MapStyle.EXP4_ClustersSimple:
		case MapStyle.EXP4_ClustersMicrocosm:
			// Cluster styles always start at the first linked planet in list order.
			PreferredHome2 = PlanetToConnectTo;
			break;
		default:
			PreferredHome2 = ConnectedTo;
			break;
		}
		if (PreferredHome2 != null)
		{
			PreferredHome2.IsValidStartingPosition = true;
		}
		// ClearLink is the next planet to expand from. Each pass marks the current planet's
		// unmarked non-obstacle neighbours and moves on to the one with the most links. When there
		// are no neighbours to mark, the unmarked non-obstacle planet with the smallest
		// DistanceFromFirstPlanet is marked and expanded next. StartLevel counts marked planets,
		// the home included.
		Planet ClearLink = PreferredHome2;
		DatabaseContent.RecalculateCurrentBonusShipTypes();
		// The number of starting positions is capped at 16 or at the number of current bonus ship
		// types, whichever is smaller, and doubled for defender campaigns; for example, 10 types
		// in a defender campaign allow 20.
		int MaxShipTypeCount = 16;
		if (DatabaseContent.CurrentBonusShipTypes.Count < MaxShipTypeCount)
		{
			MaxShipTypeCount = DatabaseContent.CurrentBonusShipTypes.Count;
		}
		if (Campaign.IsDefender)
		{
			MaxShipTypeCount *= 2;
		}
		for (; StartLevel < MaxShipTypeCount && PreferredHome2 != null; PreferredHome2 = ClearLink)
		{
			ClearLink = null;
			foreach (Planet p in PreferredHome2.LinkedPlanets)
			{
				// Neighbour marking stops once 8 planets are marked. Beyond that, only the
				// fallback search below adds starts, one per pass, up to MaxShipTypeCount.
				if (StartLevel >= 8)
				{
					break;
				}
				if (!p.IsValidStartingPosition && !p.IsObstacle)
				{
					p.IsValidStartingPosition = true;
					StartLevel++;
					if (ClearLink == null || p.LinkedPlanets.Count > ClearLink.LinkedPlanets.Count)
					{
						ClearLink = p;
					}
				}
			}
			if (ClearLink != null)
			{
				continue;
			}
			// Planets not reached from ConnectedTo hold -1 and so are taken before any reached
			// planet.
			foreach (Planet p in Game.Instance.planets)
			{
				if (!p.IsObstacle && !p.IsValidStartingPosition && (ClearLink == null || p.DistanceFromFirstPlanet < ClearLink.DistanceFromFirstPlanet))
				{
					ClearLink = p;
				}
			}
			if (ClearLink != null)
			{
				ClearLink.IsValidStartingPosition = true;
				StartLevel++;
			}
		}
		// Second hub pass, for starting positions with at most three links (six for hub styles).
		// Each gains a link from an unmarked non-obstacle planet, preferring the lowest
		// AIStrengthLevel and then the shortest distance, and again only along a segment that
		// crosses no other planet.
		if (makeHubsIfTheyDontExist)
		{
			foreach (Planet p in planets)
			{
				if ((Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs) ? (p.LinkedPlanets.Count <= 6 && p.IsValidStartingPosition) : (p.LinkedPlanets.Count <= 3 && p.IsValidStartingPosition))
				{
					Planet PreferredHub = null;
					foreach (Planet p2 in planets)
					{
						if (p2.IsObstacle || p2 == p || p2.IsValidStartingPosition)
						{
							continue;
						}
						p2.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(p2.GalaxyLocationOriginalCenter, p.GalaxyLocationOriginalCenter);
						if (PreferredHub == null || PreferredHub.AIStrengthLevel > p2.AIStrengthLevel || (PreferredHub.AIStrengthLevel == p2.AIStrengthLevel && PreferredHub.WorkingInt > p2.WorkingInt))
						{
							FoundHub = false;
							foreach (Planet p3 in planets)
							{
								if (p3 == p || p3 == p2)
								{
									continue;
								}
								if (Mat.LineIntersectsCircle(p2.GalaxyLocationOriginalCenter, p.GalaxyLocationOriginalCenter, p3.GalaxyLocationOriginalCenter, p3.GalaxyBlockingRadius))
								{
									FoundHub = true;
									break;
								}
							}
							if (!FoundHub)
							{
								PreferredHub = p2;
							}
						}
					}
					if (PreferredHub != null)
					{
						PreferredHub.AddLinkedPlanet(p);
					}
				}
			}
		}
		foreach (Planet p in planets)
		{
			// Names are drawn only after all links exist, so the naming draws cannot shift any
			// layout draw.
			p.SetRandomName(mapRandom, false);
		}
		// Each starting position gets a random bonus ship type, redrawn up to 1000 times while the
		// type is already used or disabled; after 1000 redraws the last draw is kept as it is.
		// DidThisType keeps the choices distinct whenever enough types are available.
		Dictionary<ShipType, bool> DidThisType = new Dictionary<ShipType, bool>();
		ShipType StartingShipTypeToGive = ShipType.None;
		DatabaseContent.RecalculateCurrentBonusShipTypes();
		int IterationsOfLoopTrynna = 0;
		foreach (Planet p in planets)
		{
			if (p.IsValidStartingPosition)
			{
				StartingShipTypeToGive = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
				IterationsOfLoopTrynna = 0;
				while ((DidThisType.ContainsKey(StartingShipTypeToGive) || DatabaseContent.IsTriangleOrBonusShipTypeDisabled(StartingShipTypeToGive, IsNonAIPlayer: false, MustBeStarterType: false)) && IterationsOfLoopTrynna < 1000)
				{
					StartingShipTypeToGive = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
					IterationsOfLoopTrynna++;
				}
				DidThisType[StartingShipTypeToGive] = true;
				p.StartingBonusShipType = StartingShipTypeToGive;
			}
		}
		bool ShouldExecuteNomadSeeding = false;
		if (Game.Instance.Options.EnabledExpansions[4] && Game.Instance.Options.AIMinorFactions[25] <= 0)
		{
			ShouldExecuteNomadSeeding = true;
		}
		if (ShouldExecuteNomadSeeding)
		{
			// At least 9 nomad spots, otherwise one per 8 planets, counting obstacles: 80 gives
			// 10, and 40 gives 5, which is raised to 9.
			int NumberToSeed = NumberOfPlanets / 8;
			if (NumberToSeed < 9)
			{
				NumberToSeed = 9;
			}
			List<Planet> nomadsAlreadySeeded = new List<Planet>();
			List<Planet> potentialSpots = new List<Planet>();
			int ExpectedRadiusForDistance = 4;
			// Each round recomputes hop counts from the spots already chosen and collects
			// non-obstacle, non-offroad planets exactly ExpectedRadiusForDistance hops from the
			// nearest one, or unreachable (-1). In the first round there are no starting planets,
			// so every planet is -1 and any can be chosen. When nothing fits, the radius shrinks
			// by one and never grows back; at radius 0 with no candidate the loop ends short.
			while (nomadsAlreadySeeded.Count < NumberToSeed)
			{
				FindDistancesFromOtherPlanetsSimOrNonSim(-1, PreferFriendliness: false, IgnoreAvoidControls: false, RequireVisibility: false, StartingPlanets: nomadsAlreadySeeded.ToArray());
				potentialSpots.Clear();
				for (int m = 0; m < Game.Instance.planets.Count; m++)
				{
					Planet potentialP = Game.Instance.planets[m];
					if (potentialP.IsObstacle || potentialP.IsOffroad)
					{
						continue;
					}
					if (potentialP.DistanceFromOtherPlanet != -1 && potentialP.DistanceFromOtherPlanet != ExpectedRadiusForDistance)
					{
						continue;
					}
					if (!nomadsAlreadySeeded.Contains(potentialP))
					{
						potentialSpots.Add(potentialP);
					}
				}
				if (potentialSpots.Count <= 0)
				{
					if (ExpectedRadiusForDistance <= 0)
					{
						break;
					}
					ExpectedRadiusForDistance--;
					continue;
				}
				// The spot taken is the first entry after three shuffles.
				Configuration.Randomize(potentialSpots, mapRandom);
				Configuration.Randomize(potentialSpots, mapRandom);
				Configuration.Randomize(potentialSpots, mapRandom);
				nomadsAlreadySeeded.Add(potentialSpots[0]);
			}
			for (int k = 0; k < nomadsAlreadySeeded.Count; k++)
			{
				Planet p = nomadsAlreadySeeded[k];
				// Each chosen planet gets a random scenario type picked for pre-game use; when
				// none is returned the planet is left unchanged.
				OffroadScenarioTypeData offroadScenarioTypeData = OffroadScenarioLogic.Instance.PickRandomScenarioTypeData(mapRandom, IsForPreGame: true);
				if (offroadScenarioTypeData != null)
				{
					OffroadScenario scenario = OffroadScenarioLogic.Instance.MapGenOnly_CreateNewScenario(offroadScenarioTypeData.Type);
					scenario.MapGenOnly_DoPlanetSeeding(p, this, mapRandom);
				}
			}
		}
		bool HorizonZeroDawnOnly = false;
		// Second seeding pass, driven by minor faction setting 23: its value is the number of
		// nomad planets to create. It uses the same shrinking-radius search, but each round takes
		// a random candidate instead of shuffling.
		if (Game.Instance.Options.EnabledExpansions[6] && Game.Instance.Options.AIMinorFactions[23] > 0)
		{
			HorizonZeroDawnOnly = true;
		}
		if (HorizonZeroDawnOnly)
		{
			int NumberToSeed2 = Game.Instance.Options.AIMinorFactions[23];
			List<Planet> nomadsAlreadySeeded2 = new List<Planet>();
			List<Planet> potentialSpots2 = new List<Planet>();
			int ExpectedRadiusForDistance2 = 4;
			while (nomadsAlreadySeeded2.Count < NumberToSeed2)
			{
				FindDistancesFromOtherPlanetsSimOrNonSim(-1, PreferFriendliness: false, IgnoreAvoidControls: false, RequireVisibility: false, StartingPlanets: nomadsAlreadySeeded2.ToArray());
				potentialSpots2.Clear();
				for (int l = 0; l < Game.Instance.planets.Count; l++)
				{
					Planet potentialP2 = Game.Instance.planets[l];
					if (potentialP2.IsObstacle || potentialP2.IsOffroad)
					{
						continue;
					}
					if (potentialP2.DistanceFromOtherPlanet != -1 && potentialP2.DistanceFromOtherPlanet != ExpectedRadiusForDistance2)
					{
						continue;
					}
					if (!nomadsAlreadySeeded2.Contains(potentialP2))
					{
						potentialSpots2.Add(potentialP2);
					}
				}
				if (potentialSpots2.Count <= 0)
				{
					if (ExpectedRadiusForDistance2 <= 0)
					{
						break;
					}
					ExpectedRadiusForDistance2--;
					continue;
				}
				nomadsAlreadySeeded2.Add(potentialSpots2[mapRandom.Next(0, potentialSpots2.Count)]);
			}
			for (int j = 0; j < nomadsAlreadySeeded2.Count; j++)
			{
				Planet p = nomadsAlreadySeeded2[j];
				// The index j becomes the nomad's number in its name, as j + 1.
				SeedNomadPlanet(p, mapRandom, j);
			}
		}
		// Simple multiplanet campaigns add every non-obstacle, non-offroad, non-nomad planet as a
		// valid start, on top of those marked above.
		if (Campaign.IsSimpleMultiplanet)
		{
			for (int i = 0; i < planets.Count; i++)
			{
				if (!planets[i].IsObstacle && !planets[i].IsOffroad && !planets[i].IsNomad)
				{
					planets[i].IsValidStartingPosition = true;
				}
			}
		}
		// Recorded only when at least one planet was made, because of the early return above.
		Game.Instance.MapRandomSeed = MapSeed;
		// QueryAllPlanetControl runs only when IsFirstOnClient is set and
		// Game.Instance.IsGameHostNonSim is false.
		if (IsFirstOnClient && !Game.Instance.IsGameHostNonSim)
		{
			Game.Instance.QueryAllPlanetControl();
		}
	}

	/// <summary>
	/// Places planets in rows 48 units apart starting from a random point, then links each planet
	/// to nearby planets. Placing stops at NumberOfPlanets or after more than 500 consecutive
	/// rejections.
	/// </summary>
	private void RenderMethodLattice()
	{
		lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
		while (true)
		{
			if (planetNumber >= NumberOfPlanets)
			{
				break;
			}
			// Past the right edge the candidate moves to X = 40 and lastPoint's row moves down 48;
			// past the bottom the candidate resets to (40, 40). After more than 8 rejections in a
			// row, lastPoint jumps to a random spot so the rows restart elsewhere.
			randPoint = ZenmevelPoint.Create(lastPoint.X + 48, lastPoint.Y);
			if (randPoint.X > 984)
			{
				randPoint.X = 40;
				lastPoint.Y += 48;
			}
			if (randPoint.Y > 726)
			{
				randPoint.Y = 40;
				randPoint.X = 40;
			}
			hadHit = false;
			imageTypeAddendum = 1;
			if (!hadHit)
			{
				distanceBetween = 0;
				foreach (Planet p3 in planets)
				{
					// A candidate is rejected when it falls within an existing planet's placement
					// radius plus 24.
					int DistanceNeeded = p3.GalaxyPlacementRadius + 24;
					distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p3.GalaxyLocationOriginalCenter, DistanceNeeded);
					if (distanceBetween < DistanceNeeded)
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			if (hadHit)
			{
				if (hitCount > 500)
				{
					break;
				}
				if (hitCount > 8)
				{
					lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				}
				continue;
			}
			pType = PlanetType.BlackHole;
			// Starting at BlackHole forces at least one draw; the type is redrawn until it is none
			// of the three obstacle types.
			while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
			{
				pType = (PlanetType)mapRandom.Next(1, 17);
			}
			p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
			// Discarded draw that keeps the random sequence, and so the map for a given seed, as
			// it is.
			mapRandom.Next(0, 360);
			lastPoint = randPoint;
			planetNumber++;
			hitCount = 0;
		}
		// The copy is re-sorted for each planet; sorting planets itself would change the
		// collection the outer foreach is enumerating.
		List<Planet> planetsCopy = new List<Planet>();
		foreach (Planet p2 in planets)
		{
			planetsCopy.Add(p2);
		}
		foreach (Planet p in planets)
		{
			Planet OtherPlanet2 = p;
			foreach (Planet targetPlanetFromList in planetsCopy)
			{
				if (targetPlanetFromList == OtherPlanet2)
				{
					continue;
				}
				targetPlanetFromList.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(OtherPlanet2.GalaxyLocationOriginalCenter, targetPlanetFromList.GalaxyLocationOriginalCenter);
			}
			// Every other planet's WorkingInt now holds its distance to OtherPlanet, so the sort
			// puts the nearest first. Linking stops at the first candidate farther than 200, or
			// farther than 40 that already has more than 5 links.
			planetsCopy.Sort((Planet p1, Planet p2) => p1.WorkingInt.CompareTo(p2.WorkingInt));
			foreach (Planet targetPlanetFromList in planetsCopy)
			{
				Planet targetRealPlanet = targetPlanetFromList;
				if (targetRealPlanet.WorkingInt > 40 && targetRealPlanet.LinkedPlanets.Count > 5)
				{
					break;
				}
				if (targetRealPlanet.WorkingInt > 200)
				{
					break;
				}
				OtherPlanet2.AddLinkedPlanet(targetRealPlanet);
			}
		}
	}

	/// <summary>
	/// Grows one chain from LastPlanet (or unlinked when it is null). Each planet is placed 48
	/// units from lastPoint in a random direction and linked to the one before. The method returns
	/// at NumberOfPlanets and gives up after more than 500 consecutive rejections. With
	/// BranchesEvery above 0, once that many planets exist every further planet sprouts 1 to
	/// BranchesEvery - 1 side branches, because planetsMade is never reset.
	/// </summary>
	private void RenderMethodLine(Planet LastPlanet, int BranchesEvery)
	{
		int planetsMade = 0;
		while (true)
		{
			if (planetNumber >= NumberOfPlanets)
			{
				return;
			}
			FInt direction = (FInt)mapRandom.Next(0, 360);
			// Degrees are converted to radians: 0 degrees gives a step of about (48, 0), 90 gives
			// about (0, 48). The clamping below can shorten the step near the border.
			int newXDirection = (48 * Mat.Cos(Mat.PI * direction / 180)).IntValue;
			int newYDirection = (48 * Mat.Sin(Mat.PI * direction / 180)).IntValue;
			randPoint = ZenmevelPoint.Create(lastPoint.X + newXDirection, lastPoint.Y + newYDirection);
			hadHit = false;
			imageTypeAddendum = 1;
			if (randPoint.X < 40)
			{
				randPoint.X = 40;
			}
			if (randPoint.X > 984)
			{
				randPoint.X = 984;
			}
			if (randPoint.Y < 40)
			{
				randPoint.Y = 40;
			}
			if (randPoint.Y > 726)
			{
				randPoint.Y = 726;
			}
			if (!hadHit)
			{
				distanceBetween = 0;
				foreach (Planet p2 in planets)
				{
					distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p2.GalaxyLocationOriginalCenter);
					int parameter = p2.GalaxyPlacementRadius + 24;
					if (distanceBetween < parameter)
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			// The straight link from LastPlanet to the candidate must not pass through any other
			// planet's blocking circle.
			if (!hadHit && LastPlanet != null)
			{
				foreach (Planet p2 in planets)
				{
					if (p2 != LastPlanet && Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, p2.GalaxyLocationOriginalCenter, p2.GalaxyBlockingRadius))
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			if (hadHit)
			{
				if (hitCount > 500)
				{
					break;
				}
				// After more than 8 rejections lastPoint jumps to a random spot while LastPlanet
				// stays the same, so the next planet may lie far from its parent.
				if (hitCount > 8)
				{
					lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				}
				continue;
			}
			pType = PlanetType.BlackHole;
			while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
			{
				pType = (PlanetType)mapRandom.Next(1, 17);
			}
			p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
			mapRandom.Next(0, 360);
			lastPoint = randPoint;
			planetNumber++;
			hitCount = 0;
			if (LastPlanet != null)
			{
				LastPlanet.AddLinkedPlanet(p);
			}
			// The new planet is the parent for the next step. A branch call moves lastPoint to the
			// branch's last planet, so the chain's next step starts near the branch tip while
			// still linking back to p.
			LastPlanet = p;
			planetsMade++;
			if (BranchesEvery > 0 && planetsMade >= BranchesEvery && planetNumber < NumberOfPlanets)
			{
				RenderMethodTree(mapRandom.Next(1, BranchesEvery), 0, p);
			}
		}
	}

	/// <summary>
	/// Places up to Branches planets, each linked to LastPlanet when it is not null. Under each new
	/// planet it recursively grows Next(2, 5) branches (Next(0, 12) for EXP1_Spokes) with
	/// DepthRemaining - 1. It returns true when the branches are placed or the planet target is
	/// reached, and false after more than 1000 consecutive rejections; the results of the recursive
	/// calls are ignored.
	/// </summary>
	private bool RenderMethodTree(int Branches, int DepthRemaining, Planet LastPlanet)
	{
		int branchesMade = 0;
		while (branchesMade < Branches)
		{
			if (planetNumber >= NumberOfPlanets)
			{
				return true;
			}
			FInt direction = (FInt)mapRandom.Next(0, 360);
			int newXDirection = (48 * Mat.Cos(Mat.PI * direction / 180)).IntValue;
			int newYDirection = (48 * Mat.Sin(Mat.PI * direction / 180)).IntValue;
			randPoint = ZenmevelPoint.Create(lastPoint.X + newXDirection, lastPoint.Y + newYDirection);
			hadHit = false;
			imageTypeAddendum = 1;
			if (randPoint.X < 40)
			{
				randPoint.X = 40;
			}
			if (randPoint.X > 984)
			{
				randPoint.X = 984;
			}
			if (randPoint.Y < 40)
			{
				randPoint.Y = 40;
			}
			if (randPoint.Y > 726)
			{
				randPoint.Y = 726;
			}
			if (!hadHit)
			{
				distanceBetween = 0;
				foreach (Planet p2 in planets)
				{
					int RadiusNeeded = p2.GalaxyPlacementRadius + 24;
					distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p2.GalaxyLocationOriginalCenter, RadiusNeeded);
					if (distanceBetween < RadiusNeeded)
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			if (!hadHit && LastPlanet != null)
			{
				foreach (Planet p2 in planets)
				{
					if (p2 != LastPlanet && Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, p2.GalaxyLocationOriginalCenter, p2.GalaxyBlockingRadius))
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			// More than 4 rejections move lastPoint to a random spot; more than 1000 end the call
			// with false. Because hitCount is shared, a recursive call that failed leaves it above
			// 1000, so the caller's next rejection also returns false.
			if (hadHit)
			{
				if (hitCount > 1000)
				{
					return false;
				}
				if (hitCount > 4)
				{
					lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
				}
				continue;
			}
			pType = PlanetType.BlackHole;
			while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
			{
				pType = (PlanetType)mapRandom.Next(1, 17);
			}
			p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
			mapRandom.Next(0, 360);
			// lastPoint follows the latest placement anywhere in the recursion, so sibling
			// branches step from the tip of the previous subtree rather than from LastPlanet's
			// position.
			lastPoint = randPoint;
			planetNumber++;
			hitCount = 0;
			if (LastPlanet != null)
			{
				LastPlanet.AddLinkedPlanet(p);
			}
			branchesMade++;
			if (planetNumber < NumberOfPlanets && DepthRemaining > 0)
			{
				if (Style == MapStyle.EXP1_Spokes)
				{
					RenderMethodTree(mapRandom.Next(0, 12), DepthRemaining - 1, p);
				}
				else
				{
					RenderMethodTree(mapRandom.Next(2, 5), DepthRemaining - 1, p);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Places a centre planet and CircleCount rings around it. Each ring is a closed loop, the
	/// centre links to one ring-0 planet, and a few links join neighbouring rings.
	/// </summary>
	private void RenderMethodConcentricCircles()
	{
		int CircleCount;
		// The ring count grows with the planet count: up to 10 planets give 1 ring, 21 to 40 give
		// 3, and over 100 give 6 to 8.
		if (NumberOfPlanets <= 10)
		{
			CircleCount = 1;
		}
		else if (NumberOfPlanets <= 20)
		{
			CircleCount = 2;
		}
		else if (NumberOfPlanets <= 30)
		{
			CircleCount = 3;
		}
		else if (NumberOfPlanets <= 40)
		{
			CircleCount = 3;
		}
		else if (NumberOfPlanets <= 50)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(3, 4);
		}
		else if (NumberOfPlanets <= 60)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(4, 5);
		}
		else if (NumberOfPlanets <= 70)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(5, 6);
		}
		else if (NumberOfPlanets <= 80)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(5, 7);
		}
		else if (NumberOfPlanets <= 90)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(5, 7);
		}
		else if (NumberOfPlanets <= 100)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);
		}
		else if (NumberOfPlanets <= 110)
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);
		}
		else
		{
			CircleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);
		}
		int LowerBound;
		int UpperBound;
		// Ring spacing shrinks as rings are added so the outermost ring stays on the map; 3 rings
		// spaced 95 to 110 apart end at most 330 from the centre.
		if (CircleCount >= 7)
		{
			LowerBound = 38;
			UpperBound = 46;
		}
		else if (CircleCount == 6)
		{
			LowerBound = 46;
			UpperBound = 54;
		}
		else if (CircleCount == 5)
		{
			LowerBound = 54;
			UpperBound = 62;
		}
		else if (CircleCount == 4)
		{
			LowerBound = 70;
			UpperBound = 85;
		}
		else if (CircleCount == 3)
		{
			LowerBound = 95;
			UpperBound = 110;
		}
		else
		{
			LowerBound = 120;
			UpperBound = 150;
		}
		// The shift converts whole units to raw FInt units (12 fractional bits), because the
		// bounds are added to RawValue below.
		LowerBound <<= 12;
		UpperBound <<= 12;
		// Every ring starts with 8 planets, and the rest (one planet is the centre) is handed out
		// from the outer ring inwards, ring l receiving 0 to l + 1 per pass. Example: 30 planets
		// with 3 rings leave 29 - 24 = 5 to spread. If fewer than 8 per ring are requested, each
		// ring still gets 8.
		int NumberToDo2 = NumberOfPlanets - 1;
		int[] BasePopulationCounts = new int[CircleCount];
		for (int i = 0; i < CircleCount; i++)
		{
			BasePopulationCounts[i] = 8;
			NumberToDo2 -= BasePopulationCounts[i];
		}
		while (NumberToDo2 > 0)
		{
			for (int l = CircleCount - 1; l >= 0 && NumberToDo2 > 0; l--)
			{
				int LowerTarget = 0;
				int UpperTarget = l + 1;
				if (UpperTarget > NumberToDo2)
				{
					UpperTarget = NumberToDo2;
				}
				int KeepAdding = mapRandom.NextWithInclusiveUpperBound(LowerTarget, UpperTarget);
				BasePopulationCounts[l] += KeepAdding;
				NumberToDo2 -= KeepAdding;
			}
		}
		ZenmevelPoint GalacticCenter = ZenmevelPoint.Create(40 + GALAXY_MAP_MAX_X_BASE_COORDINATE >> 1, 40 + GALAXY_MAP_MAX_Y_BASE_COORDINATE >> 1);
		Planet GalacticCenterPlanet = PlacePlanet(GalacticCenter);
		FInt CurrentRadius = Mat.Zero;
		List<Planet>[] CirclePlanets = new List<Planet>[CircleCount];
		for (int i = 0; i < CircleCount; i++)
		{
			// Radii are cumulative: each ring lies a random spacing beyond the previous one.
			CurrentRadius.RawValue += mapRandom.NextWithInclusiveUpperBound(LowerBound, UpperBound);
			CirclePlanets[i] = new List<Planet>();
			Planet HeadOfCircle = null;
			Planet ParentNode = null;
			for (int j = 0; j < BasePopulationCounts[i]; j++)
			{
				// Planets are evenly spaced from 0 degrees; 8 planets sit 45 degrees apart.
				FInt DegreeOffset = (FInt)360 / BasePopulationCounts[i] * j;
				ZenmevelPoint PointForPlanet = Mat.GetPointFromCircleCenter(GalacticCenter, CurrentRadius, DegreeOffset);
				Planet planet = PlacePlanet(PointForPlanet);
				CirclePlanets[i].Add(planet);
				if (ParentNode != null)
				{
					ParentNode.AddLinkedPlanet(planet);
				}
				if (HeadOfCircle == null)
				{
					HeadOfCircle = planet;
				}
				ParentNode = planet;
			}
			// Closes the ring by linking its last planet back to its first.
			if (ParentNode != null && HeadOfCircle != null)
			{
				ParentNode.AddLinkedPlanet(HeadOfCircle);
			}
		}
		// The centre links to one random ring-0 planet, which is then removed from
		// CirclePlanets[0] so it is not also used as a connector toward ring 1.
		if (CirclePlanets.Length > 0 && CirclePlanets[0] != null && CirclePlanets[0].Count > 0)
		{
			int PlanetToTrySelectIndex;
			PlanetToTrySelectIndex = ((CirclePlanets[0].Count != 1) ? mapRandom.Next(0, CirclePlanets[0].Count) : 0);
			Planet PlanetToTrySelect = CirclePlanets[0][PlanetToTrySelectIndex];
			if (GalacticCenterPlanet != null && PlanetToTrySelect != null)
			{
				GalacticCenterPlanet.AddLinkedPlanet(PlanetToTrySelect);
				CirclePlanets[0].Remove(PlanetToTrySelect);
			}
		}
		// Between rings i and i + 1 there are 2 links, or a random count up to 40% of the smaller
		// remaining list. Each link joins a random inner planet to the nearest remaining outer
		// planet, and both are removed, so no planet serves twice, even toward the next ring.
		// Example: 7 inner and 10 outer give an upper bound of min(2, 4), so exactly 2.
		for (int i = 0; i < CircleCount - 1; i++)
		{
			List<Planet> FromList = CirclePlanets[i];
			List<Planet> ToList = CirclePlanets[i + 1];
			int PlanetConnectionCountLowerBound = 2;
			int PlanetConnectionCountUpperBound = FromList.Count * 4 / 10;
			if (PlanetConnectionCountUpperBound > ToList.Count * 4 / 10)
			{
				PlanetConnectionCountUpperBound = ToList.Count * 4 / 10;
			}
			int PlanetConnectionCount;
			PlanetConnectionCount = ((PlanetConnectionCountLowerBound >= PlanetConnectionCountUpperBound) ? PlanetConnectionCountLowerBound : mapRandom.NextWithInclusiveUpperBound(PlanetConnectionCountLowerBound, PlanetConnectionCountUpperBound));
			for (int j = 0; j < PlanetConnectionCount; j++)
			{
				if (FromList.Count == 0)
				{
					break;
				}
				Planet FromPlanet;
				FromPlanet = ((FromList.Count != 1) ? FromList[mapRandom.Next(0, FromList.Count)] : FromList[0]);
				Planet ConnectOutTo = null;
				int ConnectOutDistance = 0;
				for (int k = 0; k < ToList.Count; k++)
				{
					Planet PossibleTarget = ToList[k];
					int Distance = Mat.ApproxDistanceBetweenPointsFast(FromPlanet.GalaxyLocationOriginalCenter, PossibleTarget.GalaxyLocationOriginalCenter);
					if (ConnectOutTo == null || Distance < ConnectOutDistance)
					{
						ConnectOutTo = PossibleTarget;
						ConnectOutDistance = Distance;
					}
				}
				if (ConnectOutTo != null)
				{
					FromPlanet.AddLinkedPlanet(ConnectOutTo);
					CirclePlanets[i].Remove(FromPlanet);
					FromList.Remove(FromPlanet);
					CirclePlanets[i + 1].Remove(ConnectOutTo);
					ToList.Remove(ConnectOutTo);
				}
			}
		}
	}

	/// <summary>
	/// Places one non-obstacle planet exactly at Location with no spacing check and advances
	/// planetNumber; callers must keep positions apart themselves. Like the other placement code,
	/// it discards one draw afterwards.
	/// </summary>
	public Planet PlacePlanet(ZenmevelPoint Location)
	{
		imageTypeAddendum = 1;
		pType = PlanetType.BlackHole;
		while (Planet.IsTypeObstacle(pType))
		{
			pType = (PlanetType)mapRandom.Next(1, 17);
		}
		Planet newPlanet = Game.Instance.AddPlanet(planetNumber, Location.X, Location.Y, pType, imageTypeAddendum);
		mapRandom.Next(0, 360);
		planetNumber++;
		return newPlanet;
	}

	private void RenderMethodXShaped()
	{
		List<Pair<Planet, int>> ToDo2 = new List<Pair<Planet, int>>();
		ZenmevelPoint GalacticCenter = ZenmevelPoint.Create(40 + GALAXY_MAP_MAX_X_BASE_COORDINATE >> 1, 40 + GALAXY_MAP_MAX_Y_BASE_COORDINATE >> 1);
		Planet GalacticCenterPlanet = PlacePlanet(GalacticCenter);
		// -45 puts the centre's four children at 45, 135, 225 and 315 degrees, the diagonal arms
		// of the X.
		ToDo2.Add(Pair<Planet, int>.Create(GalacticCenterPlanet, -45));
		int NumberOfPlanetsToAllocate = NumberOfPlanets - 1;
		int DepthOfQuadTree = 0;
		int[] Distances = new int[5] { 242, 121, 45, 22, 11 };
		while (NumberOfPlanetsToAllocate > 0)
		{
			int Distance = Distances[DepthOfQuadTree];
			DepthOfQuadTree++;
			List<Pair<Planet, int>> NewToDo = new List<Pair<Planet, int>>();
			foreach (Pair<Planet, int> item in ToDo2)
			{
				if (NumberOfPlanetsToAllocate <= 0)
				{
					break;
				}
				Planet UnbloomedNode = item.LeftItem;
				int DirectionForThatNode = item.RightItem;
				int SubNodesToPlace;
				int DirectionOffset;
				// The centre has no links yet and gets 4 children 90 degrees apart. Other nodes
				// get 6 children (19 of 100 draws), 5 (30) or 4 (51), or 2 or 1 when few planets
				// remain. Children are spaced 360 / (n + 1) apart, so the empty slot at offset 0
				// faces the parent.
				if (UnbloomedNode.LinkedPlanets.Count == 0)
				{
					SubNodesToPlace = 4;
					DirectionOffset = 360 / SubNodesToPlace;
				}
				else
				{
					if (NumberOfPlanetsToAllocate >= 5)
					{
						int RandomValueToPick = mapRandom.Next(0, 100);
						if (RandomValueToPick > 80)
						{
							SubNodesToPlace = 6;
						}
						else if (RandomValueToPick > 50)
						{
							SubNodesToPlace = 5;
						}
						else
						{
							SubNodesToPlace = 4;
						}
					}
					else if (NumberOfPlanetsToAllocate >= 3)
					{
						SubNodesToPlace = 2;
					}
					else
					{
						SubNodesToPlace = 1;
					}
					DirectionOffset = 360 / (SubNodesToPlace + 1);
				}
				int TheNumberOfThose = SubNodesToPlace;
				bool DoneWithThisNode = false;
				for (int i = 0; i < SubNodesToPlace; i++)
				{
					// Example: a node whose parent lies at 225 degrees and that gets 4 children
					// uses 72-degree steps: 297, then 369 - 360 = 9, 81 and 153. One subtraction
					// is enough because both terms are below 360.
					int DirectionToPlace = DirectionForThatNode + DirectionOffset * (i + 1);
					if (DirectionToPlace > 360)
					{
						DirectionToPlace -= 360;
					}
					FInt Rads = Mat.DegreesToRadiansF((FInt)DirectionToPlace);
					ZenmevelPoint PointForNewNode = ZenmevelPoint.Create(UnbloomedNode.GalaxyLocationOriginalCenter.X + (Mat.Cos(Rads) * Distance).IntValue, UnbloomedNode.GalaxyLocationOriginalCenter.Y + (Mat.Sin(Rads) * Distance).IntValue);
					Planet planet = XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(PointForNewNode, ref NumberOfPlanetsToAllocate, UnbloomedNode, ref TheNumberOfThose, ref DoneWithThisNode, DepthOfQuadTree);
					// The stored direction points from the child back to this node and serves as
					// the child's parent direction on the next level.
					int ReverseDirectionToStore = DirectionToPlace + 180;
					if (ReverseDirectionToStore >= 360)
					{
						ReverseDirectionToStore -= 360;
					}
					NewToDo.Add(Pair<Planet, int>.Create(planet, ReverseDirectionToStore));
					if (DoneWithThisNode)
					{
						break;
					}
				}
			}
			ToDo2 = NewToDo;
		}
	}

	/// <summary>
	/// Places a child, connects it to UnbloomedNode and charges it to the budget. From depth 3 on,
	/// the link is direct. At depth 1 with at least two more planets left, relays at 1/3 and 2/3 of
	/// the way make a three-hop path; otherwise a single relay sits at the midpoint. Relays are
	/// never queued, so they never grow children, and the budget never drops below 0.
	/// </summary>
	private Planet XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(ZenmevelPoint PointForNewNode, ref int NumberOfPlanetsToAllocate, Planet UnbloomedNode, ref int SubNodesToPlace, ref bool DoneWithThisNode, int DepthOfQuadTree)
	{
		Planet planet = PlacePlanet(PointForNewNode);
		NumberOfPlanetsToAllocate--;
		if (NumberOfPlanetsToAllocate <= 0)
		{
			UnbloomedNode.AddLinkedPlanet(planet);
			DoneWithThisNode = true;
		}
		else
		{
			if (DepthOfQuadTree >= 3)
			{
				UnbloomedNode.AddLinkedPlanet(planet);
			}
			else
			{
				if (DepthOfQuadTree == 1 && NumberOfPlanetsToAllocate >= 2)
				{
					// Integer arithmetic: a parent at (512, 383) with a child about 242 away at
					// (683, 554) gets relays near (568, 439) and (625, 496).
					ZenmevelPoint Next = ZenmevelPoint.Create(UnbloomedNode.GalaxyLocationOriginalCenter.X * 2 / 3 + planet.GalaxyLocationOriginalCenter.X / 3, UnbloomedNode.GalaxyLocationOriginalCenter.Y * 2 / 3 + planet.GalaxyLocationOriginalCenter.Y / 3);
					Planet p1 = PlacePlanet(Next);
					UnbloomedNode.AddLinkedPlanet(p1);
					ZenmevelPoint Next2 = ZenmevelPoint.Create(UnbloomedNode.GalaxyLocationOriginalCenter.X / 3 + planet.GalaxyLocationOriginalCenter.X * 2 / 3, UnbloomedNode.GalaxyLocationOriginalCenter.Y / 3 + planet.GalaxyLocationOriginalCenter.Y * 2 / 3);
					Planet p2 = PlacePlanet(Next2);
					p1.AddLinkedPlanet(p2);
					p2.AddLinkedPlanet(planet);
					NumberOfPlanetsToAllocate -= 2;
				}
				else
				{
					ZenmevelPoint Next3 = ZenmevelPoint.Create((UnbloomedNode.GalaxyLocationOriginalCenter.X + planet.GalaxyLocationOriginalCenter.X) / 2, (UnbloomedNode.GalaxyLocationOriginalCenter.Y + planet.GalaxyLocationOriginalCenter.Y) / 2);
					Planet p = PlacePlanet(Next3);
					UnbloomedNode.AddLinkedPlanet(p);
					p.AddLinkedPlanet(planet);
					NumberOfPlanetsToAllocate--;
				}
				if (NumberOfPlanetsToAllocate <= 0)
				{
					DoneWithThisNode = true;
				}
				else
				{
					SubNodesToPlace--;
					if (SubNodesToPlace <= 0)
					{
						DoneWithThisNode = true;
					}
				}
			}
		}
		return planet;
	}

	/// <summary>
	/// Links every cell to its orthogonal neighbours and, with IncludeAngles, to its diagonal ones
	/// too. Each adjacent pair is visited from both of its cells. The local planets array hides the
	/// field of the same name.
	/// </summary>
	private void RenderMethodGrid(bool IncludeAngles)
	{
		int NumberPerRowCol;
		Planet[,] planets = PopulateUnconnectedGrid(out NumberPerRowCol);
		for (int j = 0; j < NumberPerRowCol; j++)
		{
			for (int i = 0; i < NumberPerRowCol; i++)
			{
				if (j > 0)
				{
					planets[j, i].AddLinkedPlanet(planets[j - 1, i]);
				}
				if (i > 0)
				{
					planets[j, i].AddLinkedPlanet(planets[j, i - 1]);
				}
				if (j + 1 < NumberPerRowCol)
				{
					planets[j, i].AddLinkedPlanet(planets[j + 1, i]);
				}
				if (i + 1 < NumberPerRowCol)
				{
					planets[j, i].AddLinkedPlanet(planets[j, i + 1]);
				}
				if (!IncludeAngles)
				{
					continue;
				}
				if (i > 0)
				{
					if (j > 0)
					{
						planets[j, i].AddLinkedPlanet(planets[j - 1, i - 1]);
					}
					if (j + 1 < NumberPerRowCol)
					{
						planets[j, i].AddLinkedPlanet(planets[j + 1, i - 1]);
					}
				}
				if (i + 1 >= NumberPerRowCol)
				{
					continue;
				}
				if (j > 0)
				{
					planets[j, i].AddLinkedPlanet(planets[j - 1, i + 1]);
				}
				if (j + 1 < NumberPerRowCol)
				{
					planets[j, i].AddLinkedPlanet(planets[j + 1, i + 1]);
				}
			}
		}
	}

	/// <summary>
	/// Fills workingPlanets with planet's grid neighbours, located through WorkingGridX and
	/// WorkingGridY, in the order X - 1, Y - 1, X + 1, Y + 1, then the diagonals when IncludeAngles
	/// is set. With CareAboutLinksInsteadOfVisited a neighbour is kept when planet is not yet
	/// linked to it; otherwise it is kept when its visited flag equals WantAlreadyVisited. Callers
	/// pick by random index, so this order is part of what a seed produces.
	/// </summary>
	private void FillWorkingAdjacentPlanetsGrid(Planet planet, Planet[,] planets, bool[,] visited, int numberPerRowCol, bool CareAboutLinksInsteadOfVisited, bool WantAlreadyVisited, bool IncludeAngles)
	{
		workingPlanets.Clear();
		if (planet.WorkingGridX > 0)
		{
			if (CareAboutLinksInsteadOfVisited)
			{
				if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX - 1, planet.WorkingGridY]))
				{
					workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY]);
				}
			}
			else if (visited[planet.WorkingGridX - 1, planet.WorkingGridY] == WantAlreadyVisited)
			{
				workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY]);
			}
		}
		if (planet.WorkingGridY > 0)
		{
			if (CareAboutLinksInsteadOfVisited)
			{
				if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX, planet.WorkingGridY - 1]))
				{
					workingPlanets.Add(planets[planet.WorkingGridX, planet.WorkingGridY - 1]);
				}
			}
			else if (visited[planet.WorkingGridX, planet.WorkingGridY - 1] == WantAlreadyVisited)
			{
				workingPlanets.Add(planets[planet.WorkingGridX, planet.WorkingGridY - 1]);
			}
		}
		if (planet.WorkingGridX + 1 < numberPerRowCol)
		{
			if (CareAboutLinksInsteadOfVisited)
			{
				if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX + 1, planet.WorkingGridY]))
				{
					workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY]);
				}
			}
			else if (visited[planet.WorkingGridX + 1, planet.WorkingGridY] == WantAlreadyVisited)
			{
				workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY]);
			}
		}
		if (planet.WorkingGridY + 1 < numberPerRowCol)
		{
			if (CareAboutLinksInsteadOfVisited)
			{
				if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX, planet.WorkingGridY + 1]))
				{
					workingPlanets.Add(planets[planet.WorkingGridX, planet.WorkingGridY + 1]);
				}
			}
			else if (visited[planet.WorkingGridX, planet.WorkingGridY + 1] == WantAlreadyVisited)
			{
				workingPlanets.Add(planets[planet.WorkingGridX, planet.WorkingGridY + 1]);
			}
		}
		if (!IncludeAngles)
		{
			return;
		}
		if (planet.WorkingGridX > 0)
		{
			if (planet.WorkingGridY > 0)
			{
				if (CareAboutLinksInsteadOfVisited)
				{
					if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX - 1, planet.WorkingGridY - 1]))
					{
						workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY - 1]);
					}
				}
				else if (visited[planet.WorkingGridX - 1, planet.WorkingGridY - 1] == WantAlreadyVisited)
				{
					workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY - 1]);
				}
			}
			if (planet.WorkingGridY + 1 < numberPerRowCol)
			{
				if (CareAboutLinksInsteadOfVisited)
				{
					if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX - 1, planet.WorkingGridY + 1]))
					{
						workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY + 1]);
					}
				}
				else if (visited[planet.WorkingGridX - 1, planet.WorkingGridY + 1] == WantAlreadyVisited)
				{
					workingPlanets.Add(planets[planet.WorkingGridX - 1, planet.WorkingGridY + 1]);
				}
			}
		}
		// Diagonals on the X + 1 side exist only when that column is inside the grid, and the last
		// one also needs Y + 1 inside it.
		if (planet.WorkingGridX + 1 >= numberPerRowCol)
		{
			return;
		}
		if (planet.WorkingGridY > 0)
		{
			if (CareAboutLinksInsteadOfVisited)
			{
				if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX + 1, planet.WorkingGridY - 1]))
				{
					workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY - 1]);
				}
			}
			else if (visited[planet.WorkingGridX + 1, planet.WorkingGridY - 1] == WantAlreadyVisited)
			{
				workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY - 1]);
			}
		}
		if (planet.WorkingGridY + 1 >= numberPerRowCol)
		{
			return;
		}
		if (CareAboutLinksInsteadOfVisited)
		{
			if (!planet.LinkedPlanets.Contains(planets[planet.WorkingGridX + 1, planet.WorkingGridY + 1]))
			{
				workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY + 1]);
			}
		}
		else if (visited[planet.WorkingGridX + 1, planet.WorkingGridY + 1] == WantAlreadyVisited)
		{
			workingPlanets.Add(planets[planet.WorkingGridX + 1, planet.WorkingGridY + 1]);
		}
	}

	/// <summary>
	/// Carves a depth-first maze from a random cell: each cell links to a random unvisited
	/// neighbour until every cell is visited, which produces a spanning tree of the grid.
	/// </summary>
	private void RenderMethodMazeRecursiveBacktracker(bool IncludeRandomExtras, bool IncludeAngles)
	{
		int NumberPerRowCol;
		Planet[,] planets = PopulateUnconnectedGrid(out NumberPerRowCol);
		bool[,] visited = new bool[NumberPerRowCol, NumberPerRowCol];
		int StartingX = mapRandom.Next(0, NumberPerRowCol);
		int StartingY = mapRandom.Next(0, NumberPerRowCol);
		RenderMethodMazeRecursiveBacktracker_AddCell(StartingX, StartingY, planets, visited, NumberPerRowCol, null, IncludeAngles);
		if (!IncludeRandomExtras)
		{
			return;
		}
		// Game.Instance.planets.Count / 10 extra checks, at least 1, but the loop starts at k = 1,
		// so one fewer link is added; 100 cells give 9. A planet already linked to all its
		// neighbours does not count, and another is drawn.
		int NumberOfExtraChecksToDo = Game.Instance.planets.Count / 10;
		if (NumberOfExtraChecksToDo < 1)
		{
			NumberOfExtraChecksToDo = 1;
		}
		Planet p;
		for (int k = 1; k < NumberOfExtraChecksToDo; k++)
		{
			p = Game.Instance.planets[mapRandom.Next(0, Game.Instance.planets.Count)];
			FillWorkingAdjacentPlanetsGrid(p, planets, visited, NumberPerRowCol, CareAboutLinksInsteadOfVisited: true, WantAlreadyVisited: false, IncludeAngles: IncludeAngles);
			if (workingPlanets.Count > 0)
			{
				p.AddLinkedPlanet(workingPlanets[mapRandom.Next(0, workingPlanets.Count)]);
			}
			else
			{
				k--;
			}
		}
	}

	/// <summary>
	/// Links the cell to PriorPlanet, the cell it was reached from, marks it visited and recurses
	/// into one random unvisited neighbour. When that branch returns, the cell calls itself again
	/// without a prior planet, because the recursion overwrote the shared workingPlanets; this
	/// repeats until no neighbour is unvisited. Recursion depth grows with the path length and with
	/// each of these repeat calls.
	/// </summary>
	private void RenderMethodMazeRecursiveBacktracker_AddCell(int CellX, int CellY, Planet[,] planets, bool[,] visited, int numberPerRowCol, Planet PriorPlanet, bool IncludeAngles)
	{
		if (PriorPlanet != null)
		{
			planets[CellX, CellY].AddLinkedPlanet(PriorPlanet);
		}
		visited[CellX, CellY] = true;
		FillWorkingAdjacentPlanetsGrid(planets[CellX, CellY], planets, visited, numberPerRowCol, CareAboutLinksInsteadOfVisited: false, WantAlreadyVisited: false, IncludeAngles: IncludeAngles);
		if (workingPlanets.Count > 0)
		{
			Planet NextCell = workingPlanets[mapRandom.Next(0, workingPlanets.Count)];
			RenderMethodMazeRecursiveBacktracker_AddCell(NextCell.WorkingGridX, NextCell.WorkingGridY, planets, visited, numberPerRowCol, planets[CellX, CellY], IncludeAngles);
			RenderMethodMazeRecursiveBacktracker_AddCell(CellX, CellY, planets, visited, numberPerRowCol, null, IncludeAngles);
		}
	}

	/// <summary>
	/// Randomized Prim's maze. Walls is the frontier of unvisited cells next to visited ones. Each
	/// step takes a random frontier cell, links it to a random visited neighbour, adds its
	/// unvisited neighbours to the frontier, and sweeps out every frontier entry that is now
	/// visited. A cell can be on the frontier more than once; the sweep removes every copy.
	/// </summary>
	private void RenderMethodMazePrims(bool IncludeAngles)
	{
		int NumberPerRowCol;
		Planet[,] planets = PopulateUnconnectedGrid(out NumberPerRowCol);
		bool[,] visited = new bool[NumberPerRowCol, NumberPerRowCol];
		List<Planet> Walls = new List<Planet>();
		int StartingX = mapRandom.Next(0, NumberPerRowCol);
		int StartingY = mapRandom.Next(0, NumberPerRowCol);
		RenderMethodMazePrims_AddCell(StartingX, StartingY, planets, visited, NumberPerRowCol, Walls, IncludeAngles);
		while (Walls.Count > 0)
		{
			Planet WallPlanet = Walls[mapRandom.Next(0, Walls.Count)];
			RenderMethodMazePrims_AddCell(WallPlanet.WorkingGridX, WallPlanet.WorkingGridY, planets, visited, NumberPerRowCol, Walls, IncludeAngles);
			for (int j = 0; j < Walls.Count; j++)
			{
				WallPlanet = Walls[j];
				if (visited[WallPlanet.WorkingGridX, WallPlanet.WorkingGridY])
				{
					Walls.RemoveAt(j);
					j--;
				}
			}
		}
	}

	/// <summary>
	/// Removes one frontier entry for the cell and returns if the cell is already visited. The
	/// starting cell has no visited neighbour and gets no link; every later cell gets exactly one,
	/// which makes a spanning tree.
	/// </summary>
	private void RenderMethodMazePrims_AddCell(int CellX, int CellY, Planet[,] planets, bool[,] visited, int numberPerRowCol, List<Planet> walls, bool IncludeAngles)
	{
		Planet wallPlanet = planets[CellX, CellY];
		if (walls.Contains(wallPlanet))
		{
			walls.Remove(wallPlanet);
		}
		if (visited[CellX, CellY])
		{
			return;
		}
		FillWorkingAdjacentPlanetsGrid(wallPlanet, planets, visited, numberPerRowCol, CareAboutLinksInsteadOfVisited: false, WantAlreadyVisited: true, IncludeAngles: IncludeAngles);
		if (workingPlanets.Count > 0)
		{
			wallPlanet.AddLinkedPlanet(workingPlanets[mapRandom.Next(0, workingPlanets.Count)]);
		}
		visited[CellX, CellY] = true;
		FillWorkingAdjacentPlanetsGrid(wallPlanet, planets, visited, numberPerRowCol, CareAboutLinksInsteadOfVisited: false, WantAlreadyVisited: false, IncludeAngles: IncludeAngles);
		for (int i = 0; i < workingPlanets.Count; i++)
		{
			walls.Add(workingPlanets[i]);
		}
	}

	/// <summary>
	/// Places NumberPerRowCol squared planets on an even square grid from (80, 80) and returns them
	/// indexed [x, y], then shuffles Game.Instance.planets and renumbers PlanetNumber to the new
	/// list positions. Example: 10 planets give side 4 (3 * 3 &lt; 10), so 16 planets are placed,
	/// 904 / 4 = 226 apart on X and 646 / 4 = 161 on Y.
	/// </summary>
	private Planet[,] PopulateUnconnectedGrid(out int NumberPerRowCol)
	{
		NumberPerRowCol = Mat.Sqrt((FInt)NumberOfPlanets).IntValue;
		int ShouldTryFilling = NumberPerRowCol * NumberPerRowCol;
		if (ShouldTryFilling < NumberOfPlanets)
		{
			NumberPerRowCol++;
		}
		int distanceBetweenXAxis = 904 / NumberPerRowCol;
		int distanceBetweenYAxis = 646 / NumberPerRowCol;
		ZenmevelPoint CurrentLocation = default(ZenmevelPoint);
		CurrentLocation.X = 80;
		CurrentLocation.Y = 80;
		Planet[,] array = new Planet[NumberPerRowCol, NumberPerRowCol];
		array[0, 0] = PlacePlanet(CurrentLocation);
		int X = 0;
		int Y = 0;
		while (true)
		{
			CurrentLocation.X += distanceBetweenXAxis;
			X++;
			if (X >= NumberPerRowCol)
			{
				CurrentLocation.X = 80;
				CurrentLocation.Y += distanceBetweenYAxis;
				X = 0;
				Y++;
				if (Y >= NumberPerRowCol)
				{
					break;
				}
			}
			array[X, Y] = PlacePlanet(CurrentLocation);
			array[X, Y].WorkingGridX = X;
			array[X, Y].WorkingGridY = Y;
		}
		// The shuffle sets the list order, and with it which planets the constructor picks as
		// first and last linked planet. The grid array keeps its own references, so the layout is
		// unaffected.
		Configuration.Randomize(Game.Instance.planets, mapRandom);
		Configuration.Randomize(Game.Instance.planets, mapRandom);
		Configuration.Randomize(Game.Instance.planets, mapRandom);
		for (int i = 0; i < Game.Instance.planets.Count; i++)
		{
			Game.Instance.planets[i].PlanetNumber = i;
		}
		return array;
	}

	/// <summary>
	/// Splits the planets into 2 to 6 clusters at fixed candidate centres, lays out and links each
	/// cluster, then links clusters to their nearest neighbours. Returns false, before any planet
	/// is placed, when a cluster's points cannot be fitted.
	/// </summary>
	private bool RenderMethodClusters(bool UseSimpleForClusterInternalLayout)
	{
		int ClusterCount;
		if (NumberOfPlanets <= 10)
		{
			ClusterCount = 2;
		}
		else if (NumberOfPlanets <= 20)
		{
			ClusterCount = 2;
		}
		else if (NumberOfPlanets <= 30)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(2, 3);
		}
		else if (NumberOfPlanets <= 40)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(2, 3);
		}
		else if (NumberOfPlanets <= 50)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(3, 4);
		}
		else if (NumberOfPlanets <= 60)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(3, 4);
		}
		else if (NumberOfPlanets <= 70)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(4, 5);
		}
		else if (NumberOfPlanets <= 80)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(4, 6);
		}
		else if (NumberOfPlanets <= 90)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(5, 6);
		}
		else if (NumberOfPlanets <= 100)
		{
			ClusterCount = mapRandom.NextWithInclusiveUpperBound(5, 6);
		}
		else if (NumberOfPlanets <= 110)
		{
			ClusterCount = 6;
		}
		else
		{
			ClusterCount = 6;
		}
		// Candidate centres are inset 150 from the 40 margin: the corners (190, 190), (190, 576),
		// (834, 190) and (834, 576), plus (512, 190) and (512, 576) midway along the top and
		// bottom. Three shuffles decide which ClusterCount of the six are used.
		int OuterMostDistance = 150;
		List<ZenmevelPoint> ClusterCenters = new List<ZenmevelPoint>();
		ZenmevelPoint TopLeft = ZenmevelPoint.Create(40 + OuterMostDistance, 40 + OuterMostDistance);
		ZenmevelPoint BottomRight = ZenmevelPoint.Create(984 - OuterMostDistance, 726 - OuterMostDistance);
		List<ZenmevelPoint> PotentialClusterCenters = new List<ZenmevelPoint>();
		PotentialClusterCenters.Add(TopLeft);
		PotentialClusterCenters.Add(ZenmevelPoint.Create(TopLeft.X, BottomRight.Y));
		PotentialClusterCenters.Add(ZenmevelPoint.Create(BottomRight.X, TopLeft.Y));
		PotentialClusterCenters.Add(BottomRight);
		ZenmevelPoint PotentialCenterForMid = ZenmevelPoint.Create(TopLeft.X + BottomRight.X >> 1, TopLeft.Y + BottomRight.Y >> 1);
		PotentialClusterCenters.Add(ZenmevelPoint.Create(PotentialCenterForMid.X, TopLeft.Y));
		PotentialClusterCenters.Add(ZenmevelPoint.Create(PotentialCenterForMid.X, BottomRight.Y));
		Configuration.Randomize(PotentialClusterCenters, mapRandom);
		Configuration.Randomize(PotentialClusterCenters, mapRandom);
		Configuration.Randomize(PotentialClusterCenters, mapRandom);
		for (int k = 0; k < ClusterCount; k++)
		{
			ZenmevelPoint Get = PotentialClusterCenters[k];
			ClusterCenters.Add(Get);
		}
		List<MapClusterStyle> StylesForClusters = new List<MapClusterStyle>();
		List<List<ZenmevelPoint>> ClusterPlanetLocations = new List<List<ZenmevelPoint>>();
		// Each cluster gets an even share, with the remainder going to the last. A cluster may
		// take 0 to ExtraForThisCluster2 extra planets, which the next cluster gives up, so the
		// total is kept. Example: 60 planets in 4 clusters give 15 each with a cap of 20, so
		// consecutive clusters can split as 15 + k and 15 - k for k up to 5.
		int PlanetsPerCluster = NumberOfPlanets / ClusterCenters.Count;
		int PlanetsExtraForLastCluster = NumberOfPlanets - PlanetsPerCluster * ClusterCenters.Count;
		if (PlanetsExtraForLastCluster < 0)
		{
			PlanetsExtraForLastCluster = 0;
		}
		int MaxPlanetsInOneCluster = PlanetsPerCluster * 4 / 3;
		if (MaxPlanetsInOneCluster > 20)
		{
			MaxPlanetsInOneCluster = 20;
		}
		int ExtraForThisCluster2 = MaxPlanetsInOneCluster - PlanetsPerCluster;
		int NextClusterSmaller = 0;
		for (int i = 0; i < ClusterCenters.Count; i++)
		{
			ZenmevelPoint ClusterCenter3 = ClusterCenters[i];
			ClusterPlanetLocations.Add(new List<ZenmevelPoint>());
			int ThisClusterPlanetCount2 = PlanetsPerCluster;
			if (NextClusterSmaller > 0)
			{
				ThisClusterPlanetCount2 -= NextClusterSmaller;
				NextClusterSmaller = 0;
			}
			else if (i < ClusterCenters.Count - 1 && ExtraForThisCluster2 > 0)
			{
				NextClusterSmaller = mapRandom.NextWithInclusiveUpperBound(0, ExtraForThisCluster2);
				ThisClusterPlanetCount2 += NextClusterSmaller;
			}
			if (i == ClusterCenters.Count - 1)
			{
				ThisClusterPlanetCount2 += PlanetsExtraForLastCluster;
			}
			// Non-simple layouts cast a draw of 1 to 5 to MapClusterStyle.
			MapClusterStyle StyleForThisCluster = ((!UseSimpleForClusterInternalLayout) ? ((MapClusterStyle)mapRandom.Next(1, 6)) : MapClusterStyle.Simple);
			StylesForClusters.Add(StyleForThisCluster);
			if (!Helper_PickIntraClusterPlanetPoints(ClusterPlanetLocations[i], ClusterCenter3, OuterMostDistance, ThisClusterPlanetCount2, StyleForThisCluster))
			{
				return false;
			}
		}
		List<List<Planet>> TrueClusterPlanets = new List<List<Planet>>();
		for (int i = 0; i < ClusterPlanetLocations.Count; i++)
		{
			List<ZenmevelPoint> Building = ClusterPlanetLocations[i];
			TrueClusterPlanets.Add(new List<Planet>());
			for (int j = 0; j < Building.Count; j++)
			{
				TrueClusterPlanets[i].Add(PlacePlanet(Building[j]));
			}
			MapClusterStyle StyleUsed = StylesForClusters[i];
			Helper_MakeIntraClusterConnections(TrueClusterPlanets[i], StyleUsed);
		}
		// For each cluster: find the closest cluster not yet paired with it and a next-closest.
		// NextClosestIndex only takes clusters that did not beat the closest when scanned, so it
		// depends on scan order. A cluster with 3 pairs gets nothing more. It links to the closest
		// when it has fewer than 2 pairs or the closest has fewer than 3, and to the next-closest
		// while both have fewer than 2. Each link joins the two nearest planets of the pair.
		List<Pair<int, int>> ThingsWeAlreadyConnected2 = new List<Pair<int, int>>();
		for (int i = 0; i < ClusterCenters.Count; i++)
		{
			ZenmevelPoint ClusterCenter = ClusterCenters[i];
			List<Planet> ClusterPlanets = TrueClusterPlanets[i];
			int ClosestIndex = -1;
			int ClosestSize2 = 0;
			int NextClosestIndex = -1;
			int NextClosestSize = 0;
			for (int j = 0; j < ClusterCenters.Count; j++)
			{
				if (i == j || Helper_GetDoesPairListContainPairInEitherDirection(ThingsWeAlreadyConnected2, i, j))
				{
					continue;
				}
				ZenmevelPoint OtherClusterCenter = ClusterCenters[j];
				int Distance = Mat.DistanceBetweenPoints(ClusterCenter, OtherClusterCenter);
				if (ClosestIndex == -1 || Distance < ClosestSize2)
				{
					ClosestIndex = j;
					ClosestSize2 = Distance;
				}
				else if (NextClosestIndex == -1 || Distance < NextClosestSize)
				{
					NextClosestIndex = j;
					NextClosestSize = Distance;
				}
			}
			if (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, i) < 3)
			{
				if (ClosestIndex != -1 && (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, i) < 2 || Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, ClosestIndex) < 3))
				{
					Helper_ConnectPlanetLists(ClusterPlanets, TrueClusterPlanets[ClosestIndex]);
					ThingsWeAlreadyConnected2.Add(Pair<int, int>.Create(i, ClosestIndex));
				}
				if (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, i) < 2 && NextClosestIndex != -1 && Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, NextClosestIndex) < 2)
				{
					Helper_ConnectPlanetLists(ClusterPlanets, TrueClusterPlanets[NextClosestIndex]);
					ThingsWeAlreadyConnected2.Add(Pair<int, int>.Create(i, NextClosestIndex));
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Links the planets inside one cluster according to its style.
	/// </summary>
	private void Helper_MakeIntraClusterConnections(List<Planet> ClusterPlanets, MapClusterStyle ClusterStyle)
	{
		switch (ClusterStyle)
		{
		case MapClusterStyle.Simple:
		case MapClusterStyle.ConcentricWithSimpleLayout:
		case MapClusterStyle.CrosshatchWithSimpleLayout:
		{
			// Simple layouts: nearest-neighbour links with a cap of 1 come first. Then the largest
			// group (a planet plus every planet MapGenOnly_GetIsConnectedByAnyLinksTo reports for
			// it) is joined to the rest through its nearest pair, repeating until one planet
			// reaches all the others. Finally, more nearest-neighbour links are added with caps of
			// 2 and 3.
			Helper_AddConnectionsWithinCluster(ClusterPlanets, 1);
			while (true)
			{
				List<Planet> BestPossibleGroup = null;
				List<Planet> BestPossibleOtherSpecimens = null;
				for (int i2 = 0; i2 < ClusterPlanets.Count; i2++)
				{
					Planet planet = ClusterPlanets[i2];
					List<Planet> CouldCreateList = new List<Planet>();
					CouldCreateList.Add(planet);
					List<Planet> JustOtherList = new List<Planet>();
					for (int j = 0; j < ClusterPlanets.Count; j++)
					{
						if (j == i2)
						{
							continue;
						}
						Planet OtherPlanet = ClusterPlanets[j];
						if (planet.MapGenOnly_GetIsConnectedByAnyLinksTo(OtherPlanet))
						{
							CouldCreateList.Add(OtherPlanet);
						}
						else
						{
							JustOtherList.Add(OtherPlanet);
						}
					}
					if (BestPossibleGroup == null || CouldCreateList.Count > BestPossibleGroup.Count)
					{
						BestPossibleGroup = CouldCreateList;
						BestPossibleOtherSpecimens = JustOtherList;
					}
					// A planet that already reaches every other ends the search early, and the
					// outer check then ends the loop.
					if (BestPossibleOtherSpecimens.Count <= 0)
					{
						break;
					}
				}
				if (BestPossibleOtherSpecimens.Count <= 0)
				{
					break;
				}
				Helper_ConnectPlanetLists(BestPossibleGroup, BestPossibleOtherSpecimens);
			}
			Helper_AddConnectionsWithinCluster(ClusterPlanets, 2);
			Helper_AddConnectionsWithinCluster(ClusterPlanets, 3);
			break;
		}
		case MapClusterStyle.Concentric:
		{
			// ClusterPlanets[0] is the centre (the point picker adds it first), and later planets
			// come ring by ring. Planets closer than the threshold (90, then +60 per ring) join
			// the current ring and are chained. The first planet beyond it closes the ring (when
			// it has over 2 planets and its ends are within 70), joins it to the previous ring
			// through the nearest pair, and starts the next ring. Rings picked at 60, 120 and 180
			// fall under thresholds 90, 150 and 210.
			List<Planet> existingCircleList = new List<Planet>();
			existingCircleList.Add(ClusterPlanets[0]);
			ZenmevelPoint clusterCenter = ClusterPlanets[0].GalaxyLocationOriginalCenter;
			int currentDistanceForCircleList = 90;
			List<Planet> circleList = new List<Planet>();
			for (int k = 1; k < ClusterPlanets.Count; k++)
			{
				Planet potentialCirclePlanet = ClusterPlanets[k];
				int distanceForPotential = Mat.DistanceBetweenPoints(potentialCirclePlanet.GalaxyLocationOriginalCenter, clusterCenter);
				if (distanceForPotential < currentDistanceForCircleList)
				{
					circleList.Add(potentialCirclePlanet);
					if (circleList.Count > 1)
					{
						circleList[circleList.Count - 2].AddLinkedPlanet(circleList[circleList.Count - 1]);
					}
					continue;
				}
				if (circleList.Count > 2 && Mat.DistanceBetweenPoints(circleList[circleList.Count - 1].GalaxyLocationOriginalCenter, circleList[0].GalaxyLocationOriginalCenter) < 70)
				{
					circleList[circleList.Count - 1].AddLinkedPlanet(circleList[0]);
				}
				Helper_ConnectPlanetLists(existingCircleList, circleList);
				existingCircleList.Clear();
				existingCircleList.AddRange(circleList);
				circleList.Clear();
				circleList.Add(potentialCirclePlanet);
				currentDistanceForCircleList += 60;
			}
			// The last ring is closed and joined the same way; any of its planets still with at
			// most one link is also joined to the previous ring on its own.
			if (circleList.Count > 0)
			{
				if (circleList.Count > 2 && Mat.DistanceBetweenPoints(circleList[circleList.Count - 1].GalaxyLocationOriginalCenter, circleList[0].GalaxyLocationOriginalCenter) < 70)
				{
					circleList[circleList.Count - 1].AddLinkedPlanet(circleList[0]);
				}
				Helper_ConnectPlanetLists(existingCircleList, circleList);
				List<Planet> singlePlanetList = new List<Planet>();
				for (int i = 0; i < circleList.Count; i++)
				{
					Planet planet2 = circleList[i];
					if (planet2.LinkedPlanets.Count > 1)
					{
						continue;
					}
					singlePlanetList.Clear();
					singlePlanetList.Add(planet2);
					Helper_ConnectPlanetLists(existingCircleList, singlePlanetList);
					singlePlanetList.Clear();
				}
				existingCircleList.Clear();
				circleList.Clear();
			}
			break;
		}
		case MapClusterStyle.Crosshatch:
		{
			// Every pair within 80 units is linked. Points picked 50 apart give orthogonal (50)
			// and diagonal (about 71) links, but no links to planets two steps away (100).
			int CrosshatchDistance = 80;
			for (int j = 0; j < ClusterPlanets.Count; j++)
			{
				Planet ThePlanetSelected = ClusterPlanets[j];
				for (int i = 0; i < ClusterPlanets.Count; i++)
				{
					if (j == i)
					{
						continue;
					}
					Planet PlanetCrosscheck = ClusterPlanets[i];
					if (ThePlanetSelected.LinkedPlanets.Contains(PlanetCrosscheck))
					{
						continue;
					}
					int DistanceCrosscheck = Mat.DistanceBetweenPoints(ThePlanetSelected.GalaxyLocationOriginalCenter, PlanetCrosscheck.GalaxyLocationOriginalCenter);
					if (DistanceCrosscheck <= CrosshatchDistance)
					{
						ThePlanetSelected.AddLinkedPlanet(PlanetCrosscheck);
					}
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Fills PlanetPointListToFill with ClusterPlanetCount points around ClusterCenter for the
	/// given style. It returns false when they cannot be fitted: too many rejections, a ring beyond
	/// ClusterRadius, or more than 25 points for the crosshatch layout.
	/// </summary>
	private bool Helper_PickIntraClusterPlanetPoints(List<ZenmevelPoint> PlanetPointListToFill, ZenmevelPoint ClusterCenter, int ClusterRadius, int ClusterPlanetCount, MapClusterStyle ClusterStyle)
	{
		switch (ClusterStyle)
		{
		case MapClusterStyle.Simple:
		{
			// Minimum spacing follows the radius: 50 at 150 (RenderMethodClusters), and 40 at 100
			// and 25 at 50 (the cookie's large and small clusters).
			int DistanceBetween2 = 50;
			if (ClusterRadius < 120)
			{
				DistanceBetween2 = 40;
			}
			if (ClusterRadius < 100)
			{
				DistanceBetween2 = 25;
			}
			// A single budget of 1000 rejections covers the whole cluster, not each point.
			int iterationsToGetAThroughThisTimeLimit = 1000;
			for (int i = 0; i < ClusterPlanetCount; i++)
			{
				ZenmevelPoint PointForPlanet = Mat.GetRandomPointFromCircleCenter(mapRandom, ClusterCenter, 0, ClusterRadius, false);
				if (HelperDoesPointListContainPointWithinDistance(PlanetPointListToFill, PointForPlanet, DistanceBetween2))
				{
					i--;
					iterationsToGetAThroughThisTimeLimit--;
					if (iterationsToGetAThroughThisTimeLimit <= 0)
					{
						return false;
					}
				}
				else
				{
					PlanetPointListToFill.Add(PointForPlanet);
				}
			}
			break;
		}
		case MapClusterStyle.Concentric:
		case MapClusterStyle.ConcentricWithSimpleLayout:
		{
			// The centre comes first, then rings every 60 units, each scanned a degree at a time
			// from a random start, keeping points more than 50 from all earlier points. Roughly 7
			// points fit on the 60 ring and 14 on the 120 ring. With a radius of 150 the 180 ring
			// is out of range, so a cluster that needs more than about 22 points returns false.
			int maxForStyle = 50;
			PlanetPointListToFill.Add(ClusterCenter);
			int currentRadius = 0;
			while (PlanetPointListToFill.Count < ClusterPlanetCount)
			{
				currentRadius += maxForStyle + 10;
				if (currentRadius > ClusterRadius)
				{
					return false;
				}
				int startAngle = mapRandom.Next(1, 360);
				int endAngle = startAngle - 1;
				for (int j = startAngle; j < 360; j++)
				{
					ZenmevelPoint planetPoint2 = Mat.GetPointFromCircleCenter(ClusterCenter, (FInt)currentRadius, (FInt)j);
					if (!HelperDoesPointListContainPointWithinDistance(PlanetPointListToFill, planetPoint2, maxForStyle))
					{
						PlanetPointListToFill.Add(planetPoint2);
						if (PlanetPointListToFill.Count >= ClusterPlanetCount)
						{
							break;
						}
					}
				}
				if (PlanetPointListToFill.Count >= ClusterPlanetCount)
				{
					break;
				}
				// The second sweep covers degrees 1 up to startAngle - 2, finishing the circle.
				for (int i = 1; i < endAngle; i++)
				{
					ZenmevelPoint planetPoint = Mat.GetPointFromCircleCenter(ClusterCenter, (FInt)currentRadius, (FInt)i);
					if (!HelperDoesPointListContainPointWithinDistance(PlanetPointListToFill, planetPoint, maxForStyle))
					{
						PlanetPointListToFill.Add(planetPoint);
						if (PlanetPointListToFill.Count >= ClusterPlanetCount)
						{
							break;
						}
					}
				}
				if (PlanetPointListToFill.Count >= ClusterPlanetCount)
				{
					break;
				}
			}
			break;
		}
		case MapClusterStyle.Crosshatch:
		case MapClusterStyle.CrosshatchWithSimpleLayout:
		{
			// A square with sides of 2 to 5 cells (up to 4, 9, 16 or 25 points), 50 apart, filled
			// column by column until the count is met, then rotated around the centre.
			int maxForStyle = 50;
			if (ClusterPlanetCount > 25)
			{
				return false;
			}
			int squareCount;
			squareCount = ((ClusterPlanetCount > 16) ? 5 : ((ClusterPlanetCount > 9) ? 4 : ((ClusterPlanetCount <= 4) ? 2 : 3)));
			int distanceBetweenInitialPlanets = squareCount * maxForStyle;
			// The corner is offset by half of squareCount * 50 while the points span only
			// (squareCount - 1) * 50, so the square sits 25 units up and left of the centre; side
			// 3 puts points at -75, -25 and 25 from it.
			ZenmevelPoint startingPoint = ClusterCenter;
			startingPoint.X -= distanceBetweenInitialPlanets >> 1;
			startingPoint.Y -= distanceBetweenInitialPlanets >> 1;
			for (int c = 0; c < squareCount; c++)
			{
				for (int l = 0; l < squareCount; l++)
				{
					ZenmevelPoint toAdd = startingPoint;
					toAdd.X += c * maxForStyle;
					toAdd.Y += l * maxForStyle;
					PlanetPointListToFill.Add(toAdd);
					if (PlanetPointListToFill.Count >= ClusterPlanetCount)
					{
						break;
					}
				}
				if (PlanetPointListToFill.Count >= ClusterPlanetCount)
				{
					break;
				}
			}
			// A skew of 10 to 19 degrees. When NextBool is true it becomes 0 and the square stays
			// unrotated.
			int degreesOfSkew = mapRandom.Next(10, 20);
			if (mapRandom.NextBool())
			{
				degreesOfSkew -= degreesOfSkew;
			}
			// Rotates each point about the centre by the skew, keeping its distance; the angle is
			// wrapped into 0 to 360.
			for (int k = 0; k < PlanetPointListToFill.Count; k++)
			{
				ZenmevelPoint pointToApply = PlanetPointListToFill[k];
				int distanceFromCenter = Mat.DistanceBetweenPoints(pointToApply, ClusterCenter);
				FInt startingAngle = Mat.AngleBetweenPointsDegrees(ClusterCenter, pointToApply);
				startingAngle += degreesOfSkew;
				if (startingAngle >= (FInt)360)
				{
					startingAngle -= (FInt)360;
				}
				if (startingAngle < Mat.Zero)
				{
					startingAngle += (FInt)360;
				}
				ZenmevelPoint replacement = Mat.GetPointFromCircleCenter(ClusterCenter, (FInt)distanceFromCenter, startingAngle);
				PlanetPointListToFill[k] = replacement;
			}
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Links thePlanet to otherPlanet when otherPlanet is below the link cap, is not yet linked to
	/// it, and no third planet not linked to otherPlanet is strictly closer to otherPlanet. Only
	/// otherPlanet's count is checked, so thePlanet can end up above the cap.
	/// </summary>
	private void Helper_AddConnectionsWithinCluster(List<Planet> PlanetsInCluster, int HoldOffAtThisManyLinksPerPlanet)
	{
		for (int i = 0; i < PlanetsInCluster.Count; i++)
		{
			Planet thePlanet = PlanetsInCluster[i];
			for (int j = 0; j < PlanetsInCluster.Count; j++)
			{
				if (i == j)
				{
					continue;
				}
				Planet otherPlanet = PlanetsInCluster[j];
				if (otherPlanet.LinkedPlanets.Contains(thePlanet) || otherPlanet.LinkedPlanets.Count >= HoldOffAtThisManyLinksPerPlanet)
				{
					continue;
				}
				int oDistance = Mat.DistanceBetweenPoints(thePlanet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter);
				bool FoundMidpoint = false;
				for (int k = 0; k < PlanetsInCluster.Count; k++)
				{
					Planet possiblePlanet = PlanetsInCluster[k];
					if (k == i || k == j || otherPlanet.LinkedPlanets.Contains(possiblePlanet))
					{
						continue;
					}
					int pDistance = Mat.DistanceBetweenPoints(otherPlanet.GalaxyLocationOriginalCenter, possiblePlanet.GalaxyLocationOriginalCenter);
					if (pDistance < oDistance)
					{
						FoundMidpoint = true;
						break;
					}
				}
				if (!FoundMidpoint)
				{
					thePlanet.AddLinkedPlanet(otherPlanet);
				}
			}
		}
	}

	/// <summary>
	/// Adds one link between the closest pair drawn from the two lists, with the earlier pair
	/// winning ties; nothing happens when either list is empty.
	/// </summary>
	private void Helper_ConnectPlanetLists(List<Planet> First, List<Planet> Second)
	{
		Planet Shortest = null;
		Planet ShortestOpposite = null;
		int shortest = 0;
		foreach (Planet managing in First)
		{
			for (int j = 0; j < Second.Count; j++)
			{
				Planet managingOpposite = Second[j];
				int distance = Mat.DistanceBetweenPoints(managing.GalaxyLocationOriginalCenter, managingOpposite.GalaxyLocationOriginalCenter);
				if (Shortest == null || distance < shortest)
				{
					Shortest = managing;
					ShortestOpposite = managingOpposite;
					shortest = distance;
				}
			}
		}
		if (Shortest != null && ShortestOpposite != null)
		{
			Shortest.AddLinkedPlanet(ShortestOpposite);
		}
	}

	/// <summary>
	/// Counts the pairs that contain First on either side.
	/// </summary>
	private int Helper_GetNumberOfPairsInPairListInvolving(List<Pair<int, int>> PairList, int First)
	{
		int Result = 0;
		for (int i = 0; i < PairList.Count; i++)
		{
			Pair<int, int> managing = PairList[i];
			if (managing.LeftItem != First && managing.RightItem != First)
			{
				continue;
			}
			Result++;
		}
		return Result;
	}

	/// <summary>
	/// Pairs are unordered: (a, b) also matches (b, a).
	/// </summary>
	private bool Helper_GetDoesPairListContainPairInEitherDirection(List<Pair<int, int>> PairList, int First, int Second)
	{
		for (int i = 0; i < PairList.Count; i++)
		{
			Pair<int, int> managing = PairList[i];
			if (managing.LeftItem == First && managing.RightItem == Second)
			{
				return true;
			}
			if (managing.RightItem == First && managing.LeftItem == Second)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The fast approximate distance is checked first and the exact distance only when that passes;
	/// a point is too close only when both are within Distance.
	/// </summary>
	private bool HelperDoesPointListContainPointWithinDistance(List<ZenmevelPoint> PointList, ZenmevelPoint Point, int Distance)
	{
		for (int i = 0; i < PointList.Count; i++)
		{
			if (Mat.ApproxDistanceBetweenPointsFast(PointList[i], Point, Distance) <= Distance && Mat.DistanceBetweenPoints(PointList[i], Point) <= Distance)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tests whether the segment from LineStart to LineEnd crosses any existing link within
	/// PlanetList. Every segment is lengthened by 10 units at each end along each axis, so links
	/// that end close to the line can count as crossing. Each link is tested once, from its
	/// higher-numbered planet.
	/// </summary>
	private bool Helper_GetDoesLineCrossExistingLinkWithinPlanetList(ZenmevelPoint LineStart, ZenmevelPoint LineEnd, List<Planet> PlanetList)
	{
		int buffer = 10;
		if (LineStart.X < LineEnd.X)
		{
			LineStart.X -= buffer;
			LineEnd.X += buffer;
		}
		else if (LineStart.X > LineEnd.X)
		{
			LineStart.X += buffer;
			LineEnd.X -= buffer;
		}
		if (LineStart.Y < LineEnd.Y)
		{
			LineStart.Y -= buffer;
			LineEnd.Y += buffer;
		}
		else if (LineStart.Y > LineEnd.Y)
		{
			LineStart.Y += buffer;
			LineEnd.Y -= buffer;
		}
		for (int i = 0; i < PlanetList.Count; i++)
		{
			Planet managing = PlanetList[i];
			for (int j = 0; j < managing.LinkedPlanets.Count; j++)
			{
				Planet decending = managing.LinkedPlanets[j];
				if (decending.PlanetNumber > managing.PlanetNumber)
				{
					continue;
				}
				ZenmevelPoint origin = managing.GalaxyLocationOriginalCenter;
				ZenmevelPoint destination = decending.GalaxyLocationOriginalCenter;
				if (origin.X < destination.X)
				{
					origin.X -= buffer;
					destination.X += buffer;
				}
				else if (origin.X > destination.X)
				{
					origin.X += buffer;
					destination.X -= buffer;
				}
				if (origin.Y < destination.Y)
				{
					origin.Y -= buffer;
					destination.Y += buffer;
				}
				else if (origin.Y > destination.Y)
				{
					origin.Y += buffer;
					destination.Y -= buffer;
				}
				if (Mat.LineIntersectsLine(LineStart, LineEnd, origin, destination))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a pie: a centre planet, SpokeCount zigzag spokes radiating from it, and an outer ring
	/// (single below 40 planets, otherwise a double zigzag) made of whatever planets remain and
	/// joined to the spoke ends.
	/// </summary>
	private void RenderMethodPie()
	{
		ZenmevelPoint GalacticCenter2 = ZenmevelPoint.Create(40 + GALAXY_MAP_MAX_X_BASE_COORDINATE >> 1, 40 + GALAXY_MAP_MAX_Y_BASE_COORDINATE >> 1);
		Planet GalacticCenterPlanet = PlacePlanet(GalacticCenter2);
		int MaxRadius;
		if (NumberOfPlanets <= 10)
		{
			MaxRadius = 200;
		}
		else if (NumberOfPlanets <= 20)
		{
			MaxRadius = 210;
		}
		else if (NumberOfPlanets <= 30)
		{
			MaxRadius = 220;
		}
		else if (NumberOfPlanets <= 40)
		{
			MaxRadius = 230;
		}
		else if (NumberOfPlanets <= 50)
		{
			MaxRadius = 240;
		}
		else if (NumberOfPlanets <= 60)
		{
			MaxRadius = 250;
		}
		else if (NumberOfPlanets <= 70)
		{
			MaxRadius = 260;
		}
		else if (NumberOfPlanets <= 80)
		{
			MaxRadius = 270;
		}
		else if (NumberOfPlanets <= 90)
		{
			MaxRadius = 270;
		}
		else if (NumberOfPlanets <= 100)
		{
			MaxRadius = 270;
		}
		else if (NumberOfPlanets <= 110)
		{
			MaxRadius = 280;
		}
		else
		{
			MaxRadius = 280;
		}
		// Budget is what remains for spokes after reserving MaxRadius * 6 / 40 for the ring, but
		// it is at least half the planets. Example: 120 planets give MaxRadius 280, a reserve of
		// 42 and a budget of 77; 77 / 9 is above 7, so there are 8 spokes of 77 / 8 = 9.625.
		FInt PlusMinusPreRadius = (FInt)MaxRadius * 6 / 40;
		FInt Budget = NumberOfPlanets - 1 - PlusMinusPreRadius;
		if (Budget < NumberOfPlanets / 2)
		{
			Budget = (FInt)NumberOfPlanets / 2;
		}
		FInt SpokesMinDesired = Budget / 9;
		FInt SpokesMaxDesired = Budget / 5;
		int SpokesMin;
		int SpokesMax;
		int SpokeCount;
		// Otherwise the spoke count is drawn between Budget / 9 (at least 4) and Budget / 5 (at
		// most 8), or is the minimum when that range is empty.
		if (SpokesMinDesired > 7)
		{
			SpokeCount = 8;
		}
		else
		{
			SpokesMin = SpokesMinDesired.GetNearestIntPreferringHigher();
			if (SpokesMin < 4)
			{
				SpokesMin = 4;
			}
			SpokesMax = SpokesMaxDesired.GetNearestIntPreferringLower();
			if (SpokesMax > 8)
			{
				SpokesMax = 8;
			}
			SpokeCount = ((SpokesMin <= SpokesMax) ? mapRandom.NextWithInclusiveUpperBound(SpokesMin, SpokesMax) : SpokesMin);
		}
		FInt LengthOfSpoke = Budget / SpokeCount;
		// Radial step between spoke nodes. In the 120-planet example it is (280 - 60) / 9.625,
		// about 22.9, so nodes sit at 80, 103 and so on, and the spoke stops after the node at
		// about 263: 9 per spoke, 73 planets with the centre.
		FInt DistanceBetweenNodesInSpoke = (MaxRadius - 60) / LengthOfSpoke;
		int ReverseIfTrueDirection = mapRandom.NextWithInclusiveUpperBound(10, 350);
		FInt IncrementDirection = (FInt)360 / SpokeCount;
		List<Planet> PlanetsNearSpokeCenters = new List<Planet>();
		List<Planet> PlanetsNearSpokeOutermostEdges = new List<Planet>();
		FInt ThisDirectionStarting = (FInt)ReverseIfTrueDirection;
		for (int i = 0; i < SpokeCount; i++)
		{
			Planet LaggingPlanet = null;
			Planet FirstPlanet = null;
			bool IsCurrentlyReversed = false;
			FInt CurrentRadius = (FInt)80;
			for (int j = 0; j < LengthOfSpoke; j++)
			{
				ZenmevelPoint SpokeCenterPoint = Mat.GetPointFromCircleCenter(GalacticCenter2, CurrentRadius, ThisDirectionStarting);
				// Each node is pushed 25 units sideways, alternating sides, so the spoke zigzags.
				ZenmevelPoint SpokeOffcentered = Mat.GetPointFromCircleCenter(SpokeCenterPoint, IsCurrentlyReversed ? (FInt)(-25) : (FInt)25, Mat.AngleBetweenPointsDegrees(GalacticCenter2, SpokeCenterPoint) + (FInt)90);
				Planet newPlanetForSpokeEnds = PlacePlanet(SpokeOffcentered);
				// Node j links to nodes j - 1 and j - 2 (FirstPlanet lags two behind), forming a
				// strip of triangles; the first two nodes link to the centre in place of j - 2.
				if (LaggingPlanet != null)
				{
					LaggingPlanet.AddLinkedPlanet(newPlanetForSpokeEnds);
				}
				if (FirstPlanet != null)
				{
					FirstPlanet.AddLinkedPlanet(newPlanetForSpokeEnds);
				}
				else
				{
					GalacticCenterPlanet.AddLinkedPlanet(newPlanetForSpokeEnds);
				}
				FirstPlanet = LaggingPlanet;
				LaggingPlanet = newPlanetForSpokeEnds;
				IsCurrentlyReversed = !IsCurrentlyReversed;
				CurrentRadius += DistanceBetweenNodesInSpoke;
				if (CurrentRadius >= MaxRadius)
				{
					break;
				}
			}
			// After the loop FirstPlanet is the spoke's second-to-last node and LaggingPlanet its
			// last; these are what the two lists collect.
			if (FirstPlanet != null)
			{
				PlanetsNearSpokeCenters.Add(FirstPlanet);
			}
			if (LaggingPlanet != null)
			{
				PlanetsNearSpokeOutermostEdges.Add(LaggingPlanet);
			}
			ThisDirectionStarting = SafeAddAngle(ThisDirectionStarting, IncrementDirection);
		}
		// All planets not used by the centre and spokes form the outer ring, evenly spaced from a
		// random start; in the 120-planet example 47 remain, about 7.7 degrees apart.
		int BudgetToAllocatetLeft = NumberOfPlanets - Game.Instance.planets.Count;
		FInt OuterCircleDistance = (FInt)360 / BudgetToAllocatetLeft;
		FInt OuterCircleDegreeCurrently = (FInt)mapRandom.NextWithInclusiveUpperBound(10, 350);
		bool ShouldDoSingleCircle = NumberOfPlanets < 40;
		List<Planet> OuterCircleBuilding = new List<Planet>();
		List<Planet> PreviouslyComplete = new List<Planet>();
		bool IsCurrentlyReversed2 = false;
		for (int k = 0; k < BudgetToAllocatetLeft; k++)
		{
			// In the double ring, planets alternate between MaxRadius + 60 and MaxRadius + 30; the
			// single ring keeps them all at + 60.
			ZenmevelPoint PlanetPlacementArea2 = Mat.GetPointFromCircleCenter(GalacticCenter2, MaxRadius + ((!ShouldDoSingleCircle && IsCurrentlyReversed2) ? (FInt)30 : (FInt)60), OuterCircleDegreeCurrently);
			Planet aPlanet = PlacePlanet(PlanetPlacementArea2);
			// Double ring: each planet links to the two before it, forming a zigzag strip. The
			// second-to-last planet also links to the first, and the last to the first and second,
			// closing the strip. Only the inner (+30) planets go into OuterCircleBuilding, the
			// list the spokes connect to.
			if (!ShouldDoSingleCircle)
			{
				if (PreviouslyComplete.Count >= 1)
				{
					PreviouslyComplete[PreviouslyComplete.Count - 1].AddLinkedPlanet(aPlanet);
				}
				if (PreviouslyComplete.Count >= 2)
				{
					PreviouslyComplete[PreviouslyComplete.Count - 2].AddLinkedPlanet(aPlanet);
				}
				if (k >= BudgetToAllocatetLeft - 2 && PreviouslyComplete.Count >= 1)
				{
					PreviouslyComplete[0].AddLinkedPlanet(aPlanet);
				}
				if (k >= BudgetToAllocatetLeft - 1 && PreviouslyComplete.Count >= 2)
				{
					PreviouslyComplete[1].AddLinkedPlanet(aPlanet);
				}
				PreviouslyComplete.Add(aPlanet);
				if (IsCurrentlyReversed2)
				{
					OuterCircleBuilding.Add(aPlanet);
				}
			}
			else
			{
				// Single ring: a plain chain closed back to its first planet; every ring planet is
				// a connection target.
				if (PreviouslyComplete.Count >= 1)
				{
					PreviouslyComplete[PreviouslyComplete.Count - 1].AddLinkedPlanet(aPlanet);
				}
				if (k >= BudgetToAllocatetLeft - 1 && PreviouslyComplete.Count >= 1)
				{
					PreviouslyComplete[0].AddLinkedPlanet(aPlanet);
				}
				PreviouslyComplete.Add(aPlanet);
				OuterCircleBuilding.Add(aPlanet);
			}
			IsCurrentlyReversed2 = !IsCurrentlyReversed2;
			OuterCircleDegreeCurrently = SafeAddAngle(OuterCircleDegreeCurrently, OuterCircleDistance);
		}
		// In the double ring, each spoke's second-to-last node links to its nearest inner-ring
		// planet. Each spoke's last node links to the nearest ring planet, and in the double ring
		// also to the second nearest. Sorting by distance each time puts the nearest at index 0.
		if (NumberOfPlanets > 10)
		{
			if (!ShouldDoSingleCircle)
			{
				for (int l = 0; l < PlanetsNearSpokeCenters.Count; l++)
				{
					Planet spokeEndPlanet = PlanetsNearSpokeCenters[l];
					OuterCircleBuilding.Sort((Planet Left, Planet Right) => Mat.DistanceBetweenPoints(Left.GalaxyLocationOriginalCenter, spokeEndPlanet.GalaxyLocationOriginalCenter).CompareTo(Mat.DistanceBetweenPoints(Right.GalaxyLocationOriginalCenter, spokeEndPlanet.GalaxyLocationOriginalCenter)));
					if (OuterCircleBuilding.Count >= 1)
					{
						spokeEndPlanet.AddLinkedPlanet(OuterCircleBuilding[0]);
					}
				}
			}
			for (int m = 0; m < PlanetsNearSpokeOutermostEdges.Count; m++)
			{
				Planet spokeEndPlanet = PlanetsNearSpokeOutermostEdges[m];
				OuterCircleBuilding.Sort((Planet Left, Planet Right) => Mat.DistanceBetweenPoints(Left.GalaxyLocationOriginalCenter, spokeEndPlanet.GalaxyLocationOriginalCenter).CompareTo(Mat.DistanceBetweenPoints(Right.GalaxyLocationOriginalCenter, spokeEndPlanet.GalaxyLocationOriginalCenter)));
				if (OuterCircleBuilding.Count >= 1)
				{
					spokeEndPlanet.AddLinkedPlanet(OuterCircleBuilding[0]);
				}
				if (!ShouldDoSingleCircle && OuterCircleBuilding.Count >= 2)
				{
					spokeEndPlanet.AddLinkedPlanet(OuterCircleBuilding[1]);
				}
			}
		}
		// Any planet still without links is joined to the nearest spoke tip.
		for (int i2 = 0; i2 < Game.Instance.planets.Count; i2++)
		{
			Planet planet = Game.Instance.planets[i2];
			if (planet.LinkedPlanets.Count <= 0)
			{
				PlanetsNearSpokeOutermostEdges.Sort((Planet Left, Planet Right) => Mat.DistanceBetweenPoints(Left.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter).CompareTo(Mat.DistanceBetweenPoints(Right.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter)));
				if (PlanetsNearSpokeOutermostEdges.Count >= 1)
				{
					planet.AddLinkedPlanet(PlanetsNearSpokeOutermostEdges[0]);
				}
			}
		}
	}

	/// <summary>
	/// Wraps into [0, 360) after adding; AmountToAdd is expected to be within one turn either way.
	/// </summary>
	private FInt SafeAddAngle(FInt Angle, FInt AmountToAdd)
	{
		Angle += AmountToAdd;
		if (Angle >= (FInt)360)
		{
			Angle -= (FInt)360;
		}
		if (Angle < Mat.Zero)
		{
			Angle += (FInt)360;
		}
		return Angle;
	}

	/// <summary>
	/// Builds a ring of planets 340 units around the galactic centre, with clusters of up to 6 or
	/// 14 planets inside it. Each cluster is linked internally and to nearby clusters, and the ring
	/// is attached to the clusters. Returns false, before any planet is placed, when cluster
	/// centres or points cannot be fitted.
	/// </summary>
	private bool RenderMethodCookie()
	{
		int SmallNodeCount = 6;
		int LargeNodeCount = 14;
		int MiddleNodeCount;
		List<int> SmallNodeBreakdown = new List<int>();
		List<int> LargeNodeBreakdown = new List<int>();
		// Fixed breakdowns for 10, 15, 20 and 25 planets; 25 becomes either three clusters of 6
		// with a ring of 7, or one cluster of 14 with a ring of 11.
		switch (NumberOfPlanets)
		{
		case 10:
			MiddleNodeCount = 5;
			SmallNodeBreakdown.Add(5);
			break;
		case 15:
			MiddleNodeCount = 7;
			SmallNodeBreakdown.Add(4);
			SmallNodeBreakdown.Add(4);
			break;
		case 20:
			SmallNodeBreakdown.Add(SmallNodeCount);
			SmallNodeBreakdown.Add(SmallNodeCount);
			MiddleNodeCount = NumberOfPlanets - SmallNodeCount * 2;
			break;
		case 25:
			if (mapRandom.NextBool())
			{
				SmallNodeBreakdown.Add(SmallNodeCount);
				SmallNodeBreakdown.Add(SmallNodeCount);
				SmallNodeBreakdown.Add(SmallNodeCount);
				MiddleNodeCount = NumberOfPlanets - SmallNodeCount * 3;
			}
			else
			{
				LargeNodeBreakdown.Add(LargeNodeCount);
				MiddleNodeCount = NumberOfPlanets - LargeNodeCount;
			}
			break;
		default:
		{
			// For other counts, 40% go to the ring (FromParts(0, 400)). While more than 10 planets
			// remain, clusters of 14 (at most 4, chosen by coin flip or once 5 small clusters
			// exist) or of 6 are split off. A final 6-cluster is added if at least 6 remain, and
			// any leftover joins the ring. Example: 40 planets give a ring of 16; a 14-cluster
			// leaves 10, a 6-cluster takes 6, and the ring grows to 20.
			MiddleNodeCount = ((FInt)NumberOfPlanets * FInt.FromParts(0, 400)).IntValue;
			int RemainingToPopulate = NumberOfPlanets - MiddleNodeCount;
			while (RemainingToPopulate > 10)
			{
				bool UseLarge = false;
				if (LargeNodeBreakdown.Count < 4)
				{
					if (SmallNodeBreakdown.Count >= 5)
					{
						UseLarge = true;
					}
					else if (mapRandom.NextBool())
					{
						UseLarge = true;
					}
				}
				if (UseLarge)
				{
					// Math.Min lets a large cluster be smaller than 14; with 12 left it holds 12
					// planets but still gets a large centre.
					int countToPopulate = Math.Min(LargeNodeCount, RemainingToPopulate);
					LargeNodeBreakdown.Add(countToPopulate);
					RemainingToPopulate -= countToPopulate;
				}
				else
				{
					int countToPopulate = Math.Min(SmallNodeCount, RemainingToPopulate);
					SmallNodeBreakdown.Add(countToPopulate);
					RemainingToPopulate -= countToPopulate;
				}
			}
			if (RemainingToPopulate >= SmallNodeCount)
			{
				int countToPopulate = Math.Min(SmallNodeCount, RemainingToPopulate);
				SmallNodeBreakdown.Add(countToPopulate);
				RemainingToPopulate -= countToPopulate;
			}
			if (RemainingToPopulate > 0)
			{
				MiddleNodeCount += RemainingToPopulate;
				RemainingToPopulate = 0;
			}
			break;
		}
		}
		int LargeNodeDistanceToCenter = 100;
		int SmallNodeDistanceToCenter = 50;
		ZenmevelPoint GalacticCenter2 = GetGalacticCenter();
		int MainGalaxyDisk = 340;
		List<ZenmevelPoint> PlanetLocationCenters = new List<ZenmevelPoint>();
		// Large cluster centres fall within 340 - 100 * 1.5 = 190 of the centre and at least 200
		// apart. Small ones fall within 265, at least 150 from large centres and 100 from other
		// small ones. The first centre of each kind gets 1000 attempts, and later ones 100 after
		// each success.
		int MainGalaxyDiskRandomDistance = MainGalaxyDisk - ((FInt)LargeNodeDistanceToCenter * FInt.FromParts(1, 500)).IntValue;
		int OuterLimitLargePlanet = 1000;
		int IterationLargePlanet = 0;
		while (IterationLargePlanet < LargeNodeBreakdown.Count)
		{
			ZenmevelPoint LoopPlacement = Mat.GetRandomPointFromCircleCenter(mapRandom, GalacticCenter2, 0, MainGalaxyDiskRandomDistance, false);
			bool ConflictsWithOld = false;
			for (int l = 0; l < PlanetLocationCenters.Count; l++)
			{
				ZenmevelPoint LoopOldPoint = PlanetLocationCenters[l];
				int LoopRequiredDistance = LargeNodeDistanceToCenter + LargeNodeDistanceToCenter;
				if (Mat.ApproxDistanceBetweenPointsFast(LoopPlacement, LoopOldPoint, LoopRequiredDistance) < LoopRequiredDistance)
				{
					ConflictsWithOld = true;
					break;
				}
			}
			if (ConflictsWithOld)
			{
				// A conflicting draw decrements the index and the loop increments it back, so the
				// same slot is tried again.
				IterationLargePlanet--;
				OuterLimitLargePlanet--;
				if (OuterLimitLargePlanet <= 0)
				{
					return false;
				}
			}
			else
			{
				PlanetLocationCenters.Add(LoopPlacement);
				OuterLimitLargePlanet = 100;
			}
			IterationLargePlanet++;
		}
		List<ZenmevelPoint> PlanetLocationCentersSmall = new List<ZenmevelPoint>();
		MainGalaxyDiskRandomDistance = MainGalaxyDisk - ((FInt)SmallNodeDistanceToCenter * FInt.FromParts(1, 500)).IntValue;
		OuterLimitLargePlanet = 1000;
		IterationLargePlanet = 0;
		while (IterationLargePlanet < SmallNodeBreakdown.Count)
		{
			ZenmevelPoint LoopPlacement2 = Mat.GetRandomPointFromCircleCenter(mapRandom, GalacticCenter2, 0, MainGalaxyDiskRandomDistance, false);
			bool ConflictsWithOld2 = false;
			for (int n = 0; n < PlanetLocationCenters.Count; n++)
			{
				ZenmevelPoint LoopOldPoint2 = PlanetLocationCenters[n];
				int LoopRequiredDistance2 = LargeNodeDistanceToCenter + SmallNodeDistanceToCenter;
				if (Mat.ApproxDistanceBetweenPointsFast(LoopPlacement2, LoopOldPoint2, LoopRequiredDistance2) < LoopRequiredDistance2)
				{
					ConflictsWithOld2 = true;
					break;
				}
			}
			if (!ConflictsWithOld2)
			{
				for (int k = 0; k < PlanetLocationCentersSmall.Count; k++)
				{
					ZenmevelPoint LoopOldPoint3 = PlanetLocationCentersSmall[k];
					int LoopRequiredDistance3 = SmallNodeDistanceToCenter + SmallNodeDistanceToCenter;
					if (Mat.ApproxDistanceBetweenPointsFast(LoopPlacement2, LoopOldPoint3, LoopRequiredDistance3) < LoopRequiredDistance3)
					{
						ConflictsWithOld2 = true;
						break;
					}
				}
			}
			if (ConflictsWithOld2)
			{
				IterationLargePlanet--;
				OuterLimitLargePlanet--;
				if (OuterLimitLargePlanet <= 0)
				{
					return false;
				}
			}
			else
			{
				PlanetLocationCentersSmall.Add(LoopPlacement2);
				OuterLimitLargePlanet = 100;
			}
			IterationLargePlanet++;
		}
		List<int> SizeOfEachCluster = new List<int>();
		List<ZenmevelPoint> CenterOfEachCluster = new List<ZenmevelPoint>();
		for (int j = 0; j < LargeNodeBreakdown.Count; j++)
		{
			SizeOfEachCluster.Add(LargeNodeBreakdown[j]);
			CenterOfEachCluster.Add(PlanetLocationCenters[j]);
		}
		for (int j = 0; j < SmallNodeBreakdown.Count; j++)
		{
			SizeOfEachCluster.Add(SmallNodeBreakdown[j]);
			CenterOfEachCluster.Add(PlanetLocationCentersSmall[j]);
		}
		List<MapClusterStyle> StylesForClusters = new List<MapClusterStyle>();
		List<List<ZenmevelPoint>> ClusterPlanetLocations = new List<List<ZenmevelPoint>>();
		for (int j = 0; j < CenterOfEachCluster.Count; j++)
		{
			ZenmevelPoint clusterCenter2 = CenterOfEachCluster[j];
			ClusterPlanetLocations.Add(new List<ZenmevelPoint>());
			int countInThisCluster = SizeOfEachCluster[j];
			MapClusterStyle MapClusterStyle2 = MapClusterStyle.Simple;
			StylesForClusters.Add(MapClusterStyle2);
			// Clusters of at most 6 use radius 50 and larger ones radius 100; all use the simple
			// layout.
			int DistanceRadius = ((countInThisCluster <= SmallNodeCount) ? SmallNodeDistanceToCenter : LargeNodeDistanceToCenter);
			if (!Helper_PickIntraClusterPlanetPoints(ClusterPlanetLocations[j], clusterCenter2, DistanceRadius, countInThisCluster, MapClusterStyle2))
			{
				return false;
			}
		}
		List<List<Planet>> TrueClusterPlanets = new List<List<Planet>>();
		for (int j = 0; j < ClusterPlanetLocations.Count; j++)
		{
			List<ZenmevelPoint> splits = ClusterPlanetLocations[j];
			TrueClusterPlanets.Add(new List<Planet>());
			for (int ll = 0; ll < splits.Count; ll++)
			{
				TrueClusterPlanets[j].Add(PlacePlanet(splits[ll]));
			}
			MapClusterStyle MapClusterStyle2 = StylesForClusters[j];
			Helper_MakeIntraClusterConnections(TrueClusterPlanets[j], MapClusterStyle2);
		}
		List<Pair<int, int>> ThingsWeAlreadyConnected2 = new List<Pair<int, int>>();
		for (int j = 0; j < CenterOfEachCluster.Count; j++)
		{
			ZenmevelPoint LoopCenterOfClusterJ = CenterOfEachCluster[j];
			List<Planet> LoopClusterPlanetsJ = TrueClusterPlanets[j];
			int ClosestIndex = -1;
			int ClosestSize2 = 0;
			int NextClosestIndex = -1;
			int NextClosestSize = 0;
			int ClosestDistanceOfAll = -1;
			for (int i = 0; i < CenterOfEachCluster.Count; i++)
			{
				if (i == j)
				{
					continue;
				}
				ZenmevelPoint LoopCenterOfClusterI = CenterOfEachCluster[i];
				int Distance = Mat.DistanceBetweenPoints(LoopCenterOfClusterJ, LoopCenterOfClusterI);
				if (ClosestDistanceOfAll == -1 || Distance < ClosestDistanceOfAll)
				{
					ClosestDistanceOfAll = Distance;
				}
			}
			// Only clusters within 1.05 times the distance to this cluster's nearest neighbour are
			// candidates, which keeps links short; the pairing limits then match
			// RenderMethodClusters.
			int MaxDistanceToConnect = ((FInt)ClosestDistanceOfAll * FInt.FromParts(1, 50)).IntValue;
			for (int i = 0; i < CenterOfEachCluster.Count; i++)
			{
				if (i == j || Helper_GetDoesPairListContainPairInEitherDirection(ThingsWeAlreadyConnected2, j, i))
				{
					continue;
				}
				ZenmevelPoint LoopCenterOfClusterI = CenterOfEachCluster[i];
				int Distance = Mat.DistanceBetweenPoints(LoopCenterOfClusterJ, LoopCenterOfClusterI);
				if (Distance > MaxDistanceToConnect)
				{
					continue;
				}
				if (ClosestIndex == -1 || Distance < ClosestSize2)
				{
					ClosestIndex = i;
					ClosestSize2 = Distance;
				}
				else if (NextClosestIndex == -1 || Distance < NextClosestSize)
				{
					NextClosestIndex = i;
					NextClosestSize = Distance;
				}
			}
			if (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, j) >= 3)
			{
				continue;
			}
			if (ClosestIndex != -1 && (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, j) < 2 || Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, ClosestIndex) < 3))
			{
				Helper_ConnectPlanetLists(LoopClusterPlanetsJ, TrueClusterPlanets[ClosestIndex]);
				ThingsWeAlreadyConnected2.Add(Pair<int, int>.Create(j, ClosestIndex));
			}
			if (Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, j) < 2 && NextClosestIndex != -1 && Helper_GetNumberOfPairsInPairListInvolving(ThingsWeAlreadyConnected2, NextClosestIndex) < 2)
			{
				Helper_ConnectPlanetLists(LoopClusterPlanetsJ, TrueClusterPlanets[NextClosestIndex]);
				ThingsWeAlreadyConnected2.Add(Pair<int, int>.Create(j, NextClosestIndex));
			}
		}
		List<Planet> TrueCenterClusterPlanets = new List<Planet>();
		if (MiddleNodeCount > 0)
		{
			// The ring starts at a random rotation. Around (512, 383) with radius 340 its planets
			// span Y 43 to 723, just inside the 40 to 726 map bounds. Adjacent ring planets are
			// chained and the last one closes to the first.
			float PotentialPlacer = mapRandom.NextFloat(1f, 359f);
			Planet firstPlanet = null;
			Planet lastPlanet = null;
			for (int j = 0; j < MiddleNodeCount; j++)
			{
				float Angle = 360f / MiddleNodeCount * j;
				Angle += PotentialPlacer;
				if (Angle >= 360f)
				{
					Angle -= 360f;
				}
				ZenmevelPoint MePoint = GalacticCenter2;
				MePoint.X += Mathf.RoundToInt((float)MainGalaxyDisk * (float)Math.Cos(Angle * (Math.PI / 180.0)));
				MePoint.Y += Mathf.RoundToInt((float)MainGalaxyDisk * (float)Math.Sin(Angle * (Math.PI / 180.0)));
				Planet CenterPlanet = PlacePlanet(MePoint);
				TrueCenterClusterPlanets.Add(CenterPlanet);
				if (lastPlanet != null)
				{
					lastPlanet.AddLinkedPlanet(CenterPlanet);
				}
				if (firstPlanet == null)
				{
					firstPlanet = CenterPlanet;
				}
				lastPlanet = CenterPlanet;
			}
			if (lastPlanet != null && firstPlanet != null)
			{
				lastPlanet.AddLinkedPlanet(firstPlanet);
			}
		}
		// Ring-to-cluster links are mutual nearest choices. Each ring planet finds the cluster
		// with its closest member, and each cluster finds the ring planet closest to any of its
		// members. A link is made only when the two choose each other, from the ring planet to
		// that cluster's nearest member, so a cluster gets at most one ring link here.
		List<int> CenterPlanetClosestCluser = new List<int>();
		for (int j = 0; j < TrueCenterClusterPlanets.Count; j++)
		{
			Planet center = TrueCenterClusterPlanets[j];
			int ThisTempClosest = -1;
			int ThisTempClosestDistance = -1;
			for (int i = 0; i < TrueClusterPlanets.Count; i++)
			{
				List<Planet> loopIthCluster = TrueClusterPlanets[i];
				int LoopClosestDistance = -1;
				for (int ll = 0; ll < loopIthCluster.Count; ll++)
				{
					Planet llPlanet = loopIthCluster[ll];
					int distance = Mat.ApproxDistanceBetweenPointsFast(center.GalaxyLocationOriginalCenter, llPlanet.GalaxyLocationOriginalCenter, -1);
					if (LoopClosestDistance == -1 || LoopClosestDistance > distance)
					{
						LoopClosestDistance = distance;
					}
				}
				if (ThisTempClosest == -1 || ThisTempClosestDistance > LoopClosestDistance)
				{
					ThisTempClosestDistance = LoopClosestDistance;
					ThisTempClosest = i;
				}
			}
			CenterPlanetClosestCluser.Add(ThisTempClosest);
		}
		List<int> ClosestCenterPlanet = new List<int>();
		for (int j = 0; j < TrueClusterPlanets.Count; j++)
		{
			List<Planet> loopIthCluster = TrueClusterPlanets[j];
			int ThisTempClosest = -1;
			int ThisTempClosestDistance = -1;
			for (int i = 0; i < TrueCenterClusterPlanets.Count; i++)
			{
				Planet center = TrueCenterClusterPlanets[i];
				int LoopClosestDistance2 = -1;
				for (int ll = 0; ll < loopIthCluster.Count; ll++)
				{
					Planet llPlanet = loopIthCluster[ll];
					int distance2 = Mat.ApproxDistanceBetweenPointsFast(center.GalaxyLocationOriginalCenter, llPlanet.GalaxyLocationOriginalCenter, -1);
					if (LoopClosestDistance2 == -1 || LoopClosestDistance2 > distance2)
					{
						LoopClosestDistance2 = distance2;
					}
				}
				if (ThisTempClosest == -1 || ThisTempClosestDistance > LoopClosestDistance2)
				{
					ThisTempClosestDistance = LoopClosestDistance2;
					ThisTempClosest = i;
				}
			}
			ClosestCenterPlanet.Add(ThisTempClosest);
		}
		for (int i = 0; i < TrueCenterClusterPlanets.Count; i++)
		{
			Planet center = TrueCenterClusterPlanets[i];
			int valueForMeClosest = CenterPlanetClosestCluser[i];
			int valueForMeClosestReverse = ClosestCenterPlanet[valueForMeClosest];
			if (valueForMeClosestReverse != i)
			{
				continue;
			}
			List<Planet> loopIthCluster = TrueClusterPlanets[valueForMeClosest];
			Planet TempBest = null;
			int TempBestDistance = -1;
			for (int j = 0; j < loopIthCluster.Count; j++)
			{
				Planet llPlanet = loopIthCluster[j];
				int distance = Mat.ApproxDistanceBetweenPointsFast(center.GalaxyLocationOriginalCenter, llPlanet.GalaxyLocationOriginalCenter, -1);
				if (TempBest == null || TempBestDistance > distance)
				{
					TempBest = llPlanet;
					TempBestDistance = distance;
				}
			}
			center.AddLinkedPlanet(TempBest);
		}
		return true;
	}

	/// <summary>
	/// Lays planets on a hexagon of rows (the middle row longest, each row outward one cell shorter
	/// and shifted half a step), removes random cells until the count is met, links neighbouring
	/// cells, and finally joins any disconnected pieces.
	/// </summary>
	private void RenderMethodHoneycomb()
	{
		int NextPlanetCountRing;
		int TotalPlanetsThatWillExistIfFilled = 0;
		// Finds the smallest ring count whose full hexagon holds at least NumberOfPlanets; above
		// 127 the loop runs past the table and ends at 8.
		for (NextPlanetCountRing = 0; NextPlanetCountRing < maxCellsByRingCount.Length; NextPlanetCountRing++)
		{
			TotalPlanetsThatWillExistIfFilled = maxCellsByRingCount[NextPlanetCountRing];
			if (TotalPlanetsThatWillExistIfFilled >= NumberOfPlanets)
			{
				break;
			}
		}
		// Spare cells, as a fraction of the count, decide whether to add a ring anyway: 1 chance
		// in 2 below 10%, 1 in 3 below 20%, 1 in 4 below 30%. Example: 30 planets fit 4 rings (37
		// cells); 7 spare is 23%, so 5 rings have a 1 in 4 chance.
		int ExtraPlanetsBeyondWhatTheMapRuleHas = TotalPlanetsThatWillExistIfFilled - NumberOfPlanets;
		FInt PercentageOfExtraPlanets = (FInt)ExtraPlanetsBeyondWhatTheMapRuleHas / (FInt)NumberOfPlanets;
		if (PercentageOfExtraPlanets < FInt.FromParts(0, 100))
		{
			if (mapRandom.Next(0, 2) == 0)
			{
				NextPlanetCountRing++;
			}
		}
		else if (PercentageOfExtraPlanets < FInt.FromParts(0, 200))
		{
			if (mapRandom.Next(0, 3) == 0)
			{
				NextPlanetCountRing++;
			}
		}
		else if (PercentageOfExtraPlanets < FInt.FromParts(0, 300) && mapRandom.Next(0, 4) == 0)
		{
			NextPlanetCountRing++;
		}
		if (NextPlanetCountRing > 8)
		{
			NextPlanetCountRing = 8;
		}
		// A hexagon of n rings has 2n - 1 rows, and the middle row has that many cells. Rows are
		// spread over 686 units, at least 40 apart: 4 rings give 7 rows 98 apart.
		int Rows = NextPlanetCountRing * 2 - 1;
		int TotalRows = Rows;
		ZenmevelPoint[][] CoordinatesForNodesInRows = new ZenmevelPoint[Rows][];
		int DistanceBetweenPoints = 40;
		if (Rows > 0)
		{
			int heightBasedOnColumnSize = 686;
			DistanceBetweenPoints = heightBasedOnColumnSize / Rows;
		}
		if (DistanceBetweenPoints < 40)
		{
			DistanceBetweenPoints = 40;
		}
		int StartingY = 383;
		int TotalSizeOfLargestColumn = DistanceBetweenPoints * (Rows - 1);
		// Centres the middle row on X = 512; with 7 cells 98 apart it runs from 218 to 806. Each
		// row outward starts half a spacing further right.
		int StartingX = 512 - TotalSizeOfLargestColumn / 2;
		int HalfPointInMiddleOfColumn = NextPlanetCountRing - 1;
		CoordinatesForNodesInRows[HalfPointInMiddleOfColumn] = Helper_GetHexagonalCoordinatesForRow(Rows, StartingY, DistanceBetweenPoints, StartingX);
		int NextRowY = StartingY;
		int NextRowCount = Rows;
		FInt NextRowXOffset = Mat.Zero;
		for (int j = HalfPointInMiddleOfColumn + 1; j < CoordinatesForNodesInRows.Length; j++)
		{
			NextRowCount--;
			NextRowY += DistanceBetweenPoints;
			NextRowXOffset += FInt.FromParts(0, 500);
			CoordinatesForNodesInRows[j] = Helper_GetHexagonalCoordinatesForRow(NextRowCount, NextRowY, DistanceBetweenPoints, StartingX + (NextRowXOffset * DistanceBetweenPoints).IntValue);
		}
		NextRowY = StartingY;
		NextRowCount = Rows;
		NextRowXOffset = Mat.Zero;
		for (int j = HalfPointInMiddleOfColumn - 1; j >= 0; j--)
		{
			NextRowCount--;
			NextRowY -= DistanceBetweenPoints;
			NextRowXOffset += FInt.FromParts(0, 500);
			CoordinatesForNodesInRows[j] = Helper_GetHexagonalCoordinatesForRow(NextRowCount, NextRowY, DistanceBetweenPoints, StartingX + (NextRowXOffset * DistanceBetweenPoints).IntValue);
		}
		int currentCount = 0;
		for (int j = 0; j < CoordinatesForNodesInRows.Length; j++)
		{
			currentCount += CoordinatesForNodesInRows[j].Length;
		}
		// Random cells are cleared until the count matches. A cleared cell holds ZeroZeroInstance
		// and is recognised by X and Y both being 0, which no real cell has; drawing a cell that
		// is already cleared simply draws again.
		while (currentCount > NumberOfPlanets)
		{
			int ColumnToRemoveFrom = mapRandom.Next(0, CoordinatesForNodesInRows.Length);
			ZenmevelPoint[] ColumnInQuestion = CoordinatesForNodesInRows[ColumnToRemoveFrom];
			int ColumnIndexToRemoveFrom = mapRandom.Next(0, ColumnInQuestion.Length);
			ZenmevelPoint foundPoint = ColumnInQuestion[ColumnIndexToRemoveFrom];
			if (foundPoint.X == 0 && foundPoint.Y == 0)
			{
				continue;
			}
			ColumnInQuestion[ColumnIndexToRemoveFrom] = ZenmevelPoint.ZeroZeroInstance;
			currentCount--;
		}
		Planet[][] CreatedPlanets = new Planet[Rows][];
		for (int j = 0; j < CoordinatesForNodesInRows.Length; j++)
		{
			ZenmevelPoint[] Column = CoordinatesForNodesInRows[j];
			Planet[] CurrentCreatedColumn = (CreatedPlanets[j] = new Planet[Column.Length]);
			for (int l = 0; l < Column.Length; l++)
			{
				ZenmevelPoint ColumnPoint = Column[l];
				if (ColumnPoint.X != 0 || ColumnPoint.Y != 0)
				{
					CurrentCreatedColumn[l] = PlacePlanet(ColumnPoint);
				}
			}
		}
		// Links each cell to its right neighbour and to two cells in the next row. Above the
		// middle the next row is longer, so cell l sits between cells l and l + 1 there; from the
		// middle down it is shorter, so cell l sits between l - 1 and l. Cleared cells are
		// skipped, which can split the map.
		for (int j = 0; j < CreatedPlanets.Length; j++)
		{
			Planet[] currentColumn = CreatedPlanets[j];
			for (int l = 0; l < currentColumn.Length; l++)
			{
				Planet currentNode = currentColumn[l];
				if (currentNode == null)
				{
					continue;
				}
				if (l + 1 < currentColumn.Length)
				{
					Planet rightNeighbor = currentColumn[l + 1];
					if (rightNeighbor != null)
					{
						currentNode.AddLinkedPlanet(rightNeighbor);
					}
				}
				if (j + 1 < CreatedPlanets.Length)
				{
					Planet[] lowerColumn = CreatedPlanets[j + 1];
					if (l < lowerColumn.Length)
					{
						Planet littleLowerNeighbor = lowerColumn[l];
						if (littleLowerNeighbor != null)
						{
							currentNode.AddLinkedPlanet(littleLowerNeighbor);
						}
					}
					if (j < HalfPointInMiddleOfColumn)
					{
						if (l + 1 < lowerColumn.Length)
						{
							Planet outerLowerNeighbor = lowerColumn[l + 1];
							if (outerLowerNeighbor != null)
							{
								currentNode.AddLinkedPlanet(outerLowerNeighbor);
							}
						}
					}
					else if (l > 0 && l - 1 < lowerColumn.Length)
					{
						Planet outerLowerNeighbor = lowerColumn[l - 1];
						if (outerLowerNeighbor != null)
						{
							currentNode.AddLinkedPlanet(outerLowerNeighbor);
						}
					}
				}
			}
		}
		// A breadth-first sweep from the first planet collects everything reachable. If anything
		// is left, the closest reached and unreached pair is linked and the sweep repeats, so the
		// loop ends with all planets connected.
		Planet planet = Game.Instance.planets[0];
		List<Planet> deck = new List<Planet>();
		List<Planet> visited = new List<Planet>();
		bool ConstantlyRecheck = true;
		while (ConstantlyRecheck)
		{
			ConstantlyRecheck = false;
			deck.Clear();
			visited.Clear();
			deck.AddRange(Game.Instance.planets);
			visited.Add(planet);
			deck.Remove(planet);
			for (int j = 0; j < visited.Count; j++)
			{
				Planet somePlanet = visited[j];
				for (int l = 0; l < somePlanet.LinkedPlanets.Count; l++)
				{
					Planet connectedPlanet = somePlanet.LinkedPlanets[l];
					if (visited.Contains(connectedPlanet))
					{
						continue;
					}
					visited.Add(connectedPlanet);
					deck.Remove(connectedPlanet);
				}
			}
			if (deck.Count > 0)
			{
				ConstantlyRecheck = true;
				Helper_ConnectPlanetLists(visited, deck);
			}
		}
	}

	/// <summary>
	/// CellCount points on one row at height RowHeight, DistanceBetweenPoints apart, starting at
	/// StartingX.
	/// </summary>
	private ZenmevelPoint[] Helper_GetHexagonalCoordinatesForRow(int CellCount, int RowHeight, int DistanceBetweenPoints, int StartingX)
	{
		ZenmevelPoint[] Result = new ZenmevelPoint[CellCount];
		int currentX = StartingX;
		for (int i = 0; i < CellCount; i++)
		{
			Result[i] = ZenmevelPoint.Create(currentX, RowHeight);
			currentX += DistanceBetweenPoints;
		}
		return Result;
	}

	/// <summary>
	/// Scatters obstacles before the EXP1 layouts: up to two black holes, one asteroid belt and up
	/// to four nebulae. Each placed obstacle is numbered like a planet and raises NumberOfPlanets,
	/// so it does not use up the requested count. It stops after 200 consecutive iterations in
	/// which no kind is chosen, which comes quickly once every limit is reached, or after more than
	/// 1000 rejected spots.
	/// </summary>
	private void PreRenderObstacles()
	{
		bool makeThisWormhole = false;
		bool makeThisAsteroid = false;
		bool makeThisNebula = false;
		int wormholesMade = 0;
		int asteroidsMade = 0;
		int nebulasMade = 0;
		int ExceptionCounter = 0;
		while (true)
		{
			hadHit = false;
			imageTypeAddendum = 1;
			// Odds fall with map size: Next(0, NumberOfPlanets) <= 9 succeeds 10 times in
			// NumberOfPlanets, so 50 planets give a 20% wormhole chance per iteration, and 10 or
			// fewer always choose a wormhole while fewer than 2 exist. Each later kind's draw is
			// skipped when an earlier condition already fails, so the number of draws per
			// iteration varies.
			makeThisWormhole = wormholesMade <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9;
			makeThisAsteroid = !makeThisWormhole && asteroidsMade == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18;
			makeThisNebula = !makeThisWormhole && !makeThisAsteroid && nebulasMade <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56;
			extraOffset = (makeThisWormhole ? 70 : (makeThisAsteroid ? 190 : (makeThisNebula ? 40 : 0)));
			if (makeThisWormhole)
			{
				pType = PlanetType.BlackHole;
				wormholesMade++;
			}
			else if (makeThisAsteroid)
			{
				pType = PlanetType.AsteroidBelt;
				imageTypeAddendum = mapRandom.Next(1, 9);
				asteroidsMade++;
			}
			else if (makeThisNebula)
			{
				pType = PlanetType.InterstellarGas;
				imageTypeAddendum = mapRandom.Next(1, 2);
				nebulasMade++;
			}
			else
			{
				ExceptionCounter++;
				if (ExceptionCounter > 200)
				{
					break;
				}
				continue;
			}
			ExceptionCounter = 0;
			// A random spot, then pulled inside the border margin for this kind.
			randPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
			if (randPoint.X < 40 + extraOffset)
			{
				randPoint.X = 40 + extraOffset;
			}
			if (randPoint.X > 984 - extraOffset)
			{
				randPoint.X = 984 - extraOffset;
			}
			if (randPoint.Y < 40 + extraOffset)
			{
				randPoint.Y = 40 + extraOffset;
			}
			if (randPoint.Y > 726 - extraOffset)
			{
				randPoint.Y = 726 - extraOffset;
			}
			if (!hadHit)
			{
				distanceBetween = 0;
				minDistanceBetween = 1000000;
				foreach (Planet p2 in planets)
				{
					// Clearance from each existing planet is its placement radius plus 120 for a
					// black hole, 80 for an asteroid belt or 30 for a nebula.
					int RadiusNeeded = p2.GalaxyPlacementRadius + (makeThisWormhole ? 120 : (makeThisAsteroid ? 80 : (makeThisNebula ? 30 : 24)));
					distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p2.GalaxyLocationOriginalCenter, RadiusNeeded);
					if (distanceBetween < RadiusNeeded)
					{
						hadHit = true;
						hitCount++;
						break;
					}
				}
			}
			if (hadHit)
			{
				if (hitCount > 1000)
				{
					break;
				}
				continue;
			}
			p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
			mapRandom.Next(0, 360);
			lastPoint = randPoint;
			planetNumber++;
			hitCount = 0;
			obstacles.Add(p);
			NumberOfPlanets++;
		}
	}

	/// <summary>
	/// Scatters planets, mixing fully random spots with runs of 48-unit steps from the last planet,
	/// and rolls obstacle kinds on every attempt. Realistic and Realistic_Hubs link each planet to
	/// nearby planets as it is placed. Simple, Simple_Hubs and Realistic_Hubs then link everything
	/// by distance, so only Realistic skips that pass.
	/// </summary>
	private void RenderMethodOriginal()
	{
		int PlanetChance = 0;
		bool SkipRandomPositioningAfterThis = false;
		bool makeThisWormhole = false;
		bool makeThisAsteroid = false;
		bool makeThisNebula = false;
		int wormholesMade = 0;
		int asteroidsMade = 0;
		int nebulasMade = 0;
		// NumberOfPlanets grows with each obstacle placed here, so the loop ends when the
		// requested non-obstacle planets plus all obstacles exist, or after 100000 rejections in
		// random mode.
		while (planetNumber < NumberOfPlanets)
		{
			if (SkipRandomPositioningAfterThis)
			{
				// Stepping mode: 48 units from the previous spot in a random direction, which
				// produces local groups.
				FInt direction = (FInt)mapRandom.Next(0, 360);
				int newXDirection = (48 * Mat.Cos(Mat.PI * direction / 180)).IntValue;
				int newYDirection = (48 * Mat.Sin(Mat.PI * direction / 180)).IntValue;
				randPoint = ZenmevelPoint.Create(lastPoint.X + newXDirection, lastPoint.Y + newYDirection);
			}
			else
			{
				randPoint = ZenmevelPoint.Create(mapRandom.Next(40, 984), mapRandom.Next(40, 726));
			}
			hadHit = false;
			imageTypeAddendum = 1;
			// Obstacle kinds are rolled for every candidate, rejected ones included, with the same
			// odds as in PreRenderObstacles.
			makeThisWormhole = wormholesMade <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9;
			makeThisAsteroid = !makeThisWormhole && asteroidsMade == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18;
			makeThisNebula = !makeThisWormhole && !makeThisAsteroid && nebulasMade <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56;
			extraOffset = (makeThisWormhole ? 70 : (makeThisAsteroid ? 190 : (makeThisNebula ? 40 : 0)));
			randPoint = ConstrainPlanetLocationToMapArea(randPoint, extraOffset);
			shortestDistPlanet = null;
			shortestDistPlanet2 = null;
			shortestDistPlanet3 = null;
			if (!hadHit)
			{
				distanceBetween = 0;
				minDistanceBetween = 1000000;
				foreach (Planet p3 in planets)
				{
					int RadiusNeeded = p3.GalaxyPlacementRadius + (makeThisWormhole ? 120 : (makeThisAsteroid ? 80 : (makeThisNebula ? 30 : 24)));
					distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p3.GalaxyLocationOriginalCenter, RadiusNeeded);
					if (distanceBetween < RadiusNeeded)
					{
						hadHit = true;
						hitCount++;
						break;
					}
					// Link candidates are gathered during the spacing scan; a rejection ends the
					// scan early, but its candidates are then not used.
					if (distanceBetween < minDistanceBetween && !p3.IsObstacle && p3.LinkedPlanets.Count < maxPlanetLinks)
					{
						minDistanceBetween = distanceBetween;
						shortestDistPlanet3 = shortestDistPlanet2;
						shortestDistPlanet2 = shortestDistPlanet;
						shortestDistPlanet = p3;
					}
				}
			}
			if (hadHit)
			{
				// In stepping mode, more than 1000 consecutive rejections switch back to random
				// spots. hitCount keeps counting, so random mode then stops at 100000 in total.
				if (SkipRandomPositioningAfterThis)
				{
					if (hitCount > 1000)
					{
						SkipRandomPositioningAfterThis = false;
					}
					continue;
				}
				if (hitCount > 100000)
				{
					break;
				}
				continue;
			}
			if (makeThisWormhole)
			{
				pType = PlanetType.BlackHole;
				wormholesMade++;
			}
			else if (makeThisAsteroid)
			{
				pType = PlanetType.AsteroidBelt;
				imageTypeAddendum = mapRandom.Next(1, 9);
				asteroidsMade++;
			}
			else if (makeThisNebula)
			{
				pType = PlanetType.InterstellarGas;
				imageTypeAddendum = mapRandom.Next(1, 2);
				nebulasMade++;
			}
			else
			{
				pType = PlanetType.BlackHole;
				while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
				{
					pType = (PlanetType)mapRandom.Next(1, 17);
				}
			}
			p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
			// Only non-obstacles consume the extra discarded draw here.
			if (!p.IsObstacle)
			{
				mapRandom.Next(0, 360);
			}
			lastPoint = randPoint;
			planetNumber++;
			PlanetChance--;
			hitCount = 0;
			// Every 1 to 15 placements the mode is re-rolled: stepping for 31 of the 100 values (0
			// to 30), random spots otherwise.
			if (PlanetChance <= 0)
			{
				SkipRandomPositioningAfterThis = mapRandom.Next(0, 100) <= 30;
				PlanetChance = mapRandom.Next(1, 16);
			}
			// Obstacles get no links and extend the target by one.
			if (p.IsObstacle)
			{
				obstacles.Add(p);
				NumberOfPlanets++;
			}
			else if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
			{
				if (shortestDistPlanet != null)
				{
					// The closest candidate is always linked. Next(0, 1) returns 0, so the second
					// candidate is not linked, though the draw is still made; the third is linked
					// when Next(0, 2) returns 1, half the time.
					p.AddLinkedPlanet(shortestDistPlanet);
				}
				if (shortestDistPlanet2 != null && mapRandom.Next(0, 1) > 0)
				{
					p.AddLinkedPlanet(shortestDistPlanet2);
				}
				if (shortestDistPlanet3 != null && mapRandom.Next(0, 2) > 0)
				{
					p.AddLinkedPlanet(shortestDistPlanet3);
				}
			}
		}
		if (Style != MapStyle.Simple && Style != MapStyle.Simple_Hubs && Style != MapStyle.Realistic_Hubs)
		{
			return;
		}
		// The copy is re-sorted nearest-first for each planet. Simple links a planet while it has
		// fewer than 5 links, to at most its 4 nearest list entries; the hub styles use 8 for both
		// limits. A target farther than 100 ends the scan.
		List<Planet> planetsCopy = new List<Planet>();
		foreach (Planet p4 in planets)
		{
			Planet OtherPlanet = p4;
			planetsCopy.Add(OtherPlanet);
		}
		foreach (Planet p5 in planets)
		{
			Planet OtherPlanet = p5;
			if (Style == MapStyle.Simple)
			{
				if (OtherPlanet.LinkedPlanets.Count >= 5)
				{
					continue;
				}
			}
			else if (OtherPlanet.LinkedPlanets.Count >= 8)
			{
				continue;
			}
			foreach (Planet targetPlanetFromList in planetsCopy)
			{
				Planet targetRealPlanet = targetPlanetFromList;
				if (targetRealPlanet == OtherPlanet)
				{
					continue;
				}
				targetRealPlanet.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(OtherPlanet.GalaxyLocationOriginalCenter, targetRealPlanet.GalaxyLocationOriginalCenter);
			}
			planetsCopy.Sort((Planet p1, Planet p2) => p1.WorkingInt.CompareTo(p2.WorkingInt));
			int PlanetsAdded = 0;
			foreach (Planet targetPlanetFromList in planetsCopy)
			{
				Planet targetRealPlanet = targetPlanetFromList;
				PlanetsAdded++;
				if (Style == MapStyle.Simple)
				{
					if (PlanetsAdded > 4 || OtherPlanet.LinkedPlanets.Count >= 5)
					{
						break;
					}
				}
				else if (PlanetsAdded > 8 || OtherPlanet.LinkedPlanets.Count >= 8)
				{
					break;
				}
				if (targetRealPlanet.WorkingInt > 100)
				{
					break;
				}
				OtherPlanet.AddLinkedPlanet(targetRealPlanet);
			}
		}
	}

	/// <summary>
	/// Clamps a point into [40 + m, 984 - m] by [40 + m, 726 - m] for margin m; an asteroid belt
	/// with m = 190 stays within X 230 to 794 and Y 230 to 536.
	/// </summary>
	public static ZenmevelPoint ConstrainPlanetLocationToMapArea(ZenmevelPoint PlanetLocation, int AdditionalSpaceNeeded)
	{
		if (PlanetLocation.X < 40 + AdditionalSpaceNeeded)
		{
			PlanetLocation.X = 40 + AdditionalSpaceNeeded;
		}
		if (PlanetLocation.X > 984 - AdditionalSpaceNeeded)
		{
			PlanetLocation.X = 984 - AdditionalSpaceNeeded;
		}
		if (PlanetLocation.Y < 40 + AdditionalSpaceNeeded)
		{
			PlanetLocation.Y = 40 + AdditionalSpaceNeeded;
		}
		if (PlanetLocation.Y > 726 - AdditionalSpaceNeeded)
		{
			PlanetLocation.Y = 726 - AdditionalSpaceNeeded;
		}
		return PlanetLocation;
	}

	/// <summary>
	/// Returns (512, 383), the same point as ((40 + 984) &gt;&gt; 1, (40 + 726) &gt;&gt; 1) used by
	/// the other layouts.
	/// </summary>
	public static ZenmevelPoint GetGalacticCenter()
	{
		ZenmevelPoint Result = ZenmevelPoint.ZeroZeroInstance;
		Result.X = 40;
		Result.X += 472;
		Result.Y = 40;
		Result.Y += 343;
		return Result;
	}

	/// <summary>
	/// Breadth-first hop counts from StartingPlanets into DistanceFromOtherPlanet, -1 where
	/// unreached. Each round scans all planets and expands those at distance CurrentDistance - 1.
	/// Obstacles are never expanded from but can receive a distance. At least 3 rounds run, then
	/// more until a round changes nothing. HasFriendlyPathToOtherPlanet is set only on the starting
	/// planets.
	/// </summary>
	public static void FindDistancesFromOtherPlanetsNeutral(params Planet[] StartingPlanets)
	{
		List<Planet> planets = Game.Instance.planets;
		foreach (Planet p in planets)
		{
			p.DistanceFromOtherPlanet = -1;
			p.HasFriendlyPathToOtherPlanet = false;
		}
		foreach (Planet p in StartingPlanets)
		{
			p.DistanceFromOtherPlanet = 0;
			p.HasFriendlyPathToOtherPlanet = true;
		}
		int CurrentDistance = 0;
		int PlanetsChangedOnThisRound = 1;
		int MaxRange = CurrentDistance + 3;
		CurrentDistance = 0;
		PlanetsChangedOnThisRound = 1;
		while (PlanetsChangedOnThisRound > 0 || CurrentDistance < MaxRange)
		{
			CurrentDistance++;
			PlanetsChangedOnThisRound = 0;
			foreach (Planet p in planets)
			{
				if (p.IsObstacle || p.DistanceFromOtherPlanet != CurrentDistance - 1)
				{
					continue;
				}
				foreach (Planet neighbor in p.LinkedPlanets)
				{
					if (neighbor.DistanceFromOtherPlanet < 0)
					{
						neighbor.DistanceFromOtherPlanet = CurrentDistance;
						PlanetsChangedOnThisRound++;
					}
				}
			}
		}
	}

	/// <summary>
	/// The same search, with every planet whose ControllingPlayer is below 8 as a start.
	/// </summary>
	public static void FindDistancesFromNonAIPlanetsSim()
	{
		List<Planet> planets = Game.Instance.planets;
		foreach (Planet p in planets)
		{
			if (p.ControllingPlayer < 8)
			{
				p.DistanceFromOtherPlanet = 0;
				p.HasFriendlyPathToOtherPlanet = true;
			}
			else
			{
				p.DistanceFromOtherPlanet = -1;
				p.HasFriendlyPathToOtherPlanet = false;
			}
		}
		int CurrentDistance = 0;
		int PlanetsChangedOnThisRound = 1;
		int MaxRange = CurrentDistance + 3;
		CurrentDistance = 0;
		PlanetsChangedOnThisRound = 1;
		while (PlanetsChangedOnThisRound > 0 || CurrentDistance < MaxRange)
		{
			CurrentDistance++;
			PlanetsChangedOnThisRound = 0;
			foreach (Planet p in planets)
			{
				if (p.IsObstacle || p.DistanceFromOtherPlanet != CurrentDistance - 1)
				{
					continue;
				}
				foreach (Planet neighbor in p.LinkedPlanets)
				{
					if (neighbor.DistanceFromOtherPlanet < 0)
					{
						neighbor.DistanceFromOtherPlanet = CurrentDistance;
						PlanetsChangedOnThisRound++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Two breadth-first passes from StartingPlanets. The first applies every filter: obstacles,
	/// unknown planets when RequireVisibility, other teams' planets when PreferFriendliness, and
	/// the player's per-planet avoid setting (starting planets exempt); what it reaches is marked
	/// HasFriendlyPathToOtherPlanet. The second drops the team filter and only fills planets still
	/// at -1, without the flag, so first-pass planets keep their possibly longer friendly counts.
	/// </summary>
	public static void FindDistancesFromOtherPlanetsSimOrNonSim(int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool IgnoreAvoidControls, bool RequireVisibility, params Planet[] StartingPlanets)
	{
		// Visibility is only required for player indices below 8.
		if (RequireVisibility && PlayerToCheckFriendlinessFor >= 8)
		{
			RequireVisibility = false;
		}
		Player p;
		// An index outside the players array, such as -1, leaves p null, which turns off the
		// avoid-setting checks.
		if (PlayerToCheckFriendlinessFor >= 0 && PlayerToCheckFriendlinessFor < Game.Instance.players.Length)
		{
			p = Game.Instance.players[PlayerToCheckFriendlinessFor];
		}
		else
		{
			p = null;
		}
		List<Planet> planets = Game.Instance.planets;
		foreach (Planet p2 in planets)
		{
			p2.DistanceFromOtherPlanet = -1;
			p2.HasFriendlyPathToOtherPlanet = false;
		}
		foreach (Planet p2 in StartingPlanets)
		{
			p2.DistanceFromOtherPlanet = 0;
			p2.HasFriendlyPathToOtherPlanet = true;
		}
		int CurrentDistance = 0;
		int PlanetsChangedOnThisRound = 1;
		while (PlanetsChangedOnThisRound > 0)
		{
			CurrentDistance++;
			PlanetsChangedOnThisRound = 0;
			foreach (Planet p3 in planets)
			{
				if (p3.IsObstacle)
				{
					continue;
				}
				if (RequireVisibility && !p3.KnownToHumans())
				{
					continue;
				}
				// ControllingPlayer 0 counts as unowned here and never blocks.
				if (PreferFriendliness && p3.ControllingPlayer > 0 && !Player.AreSameTeam(p3.ControllingPlayer, PlayerToCheckFriendlinessFor))
				{
					continue;
				}
				if (!IgnoreAvoidControls && !Configuration.ArrayContains(StartingPlanets, p3) && p != null && p.PerPlanetSettings.ContainsKey(p3.PlanetNumber) && p.PerPlanetSettings[p3.PlanetNumber].AvoidThisPlanetDuringAutoPathing)
				{
					continue;
				}
				if (p3.DistanceFromOtherPlanet != CurrentDistance - 1)
				{
					continue;
				}
				foreach (Planet neighbor in p3.LinkedPlanets)
				{
					if (RequireVisibility && !neighbor.KnownToHumans())
					{
						continue;
					}
					if (PreferFriendliness && neighbor.ControllingPlayer > 0 && !Player.AreSameTeam(neighbor.ControllingPlayer, PlayerToCheckFriendlinessFor))
					{
						continue;
					}
					if (!IgnoreAvoidControls && !Configuration.ArrayContains(StartingPlanets, neighbor) && p != null && p.PerPlanetSettings.ContainsKey(neighbor.PlanetNumber) && p.PerPlanetSettings[neighbor.PlanetNumber].AvoidThisPlanetDuringAutoPathing)
					{
						continue;
					}
					if (neighbor.DistanceFromOtherPlanet < 0)
					{
						neighbor.DistanceFromOtherPlanet = CurrentDistance;
						neighbor.HasFriendlyPathToOtherPlanet = true;
						PlanetsChangedOnThisRound++;
					}
				}
			}
		}
		// The second pass runs at least three rounds more than the first took.
		int MaxRange = CurrentDistance + 3;
		CurrentDistance = 0;
		PlanetsChangedOnThisRound = 1;
		while (PlanetsChangedOnThisRound > 0 || CurrentDistance < MaxRange)
		{
			CurrentDistance++;
			PlanetsChangedOnThisRound = 0;
			foreach (Planet p3 in planets)
			{
				if (p3.IsObstacle)
				{
					continue;
				}
				if (RequireVisibility && !p3.KnownToHumans())
				{
					continue;
				}
				if (!IgnoreAvoidControls && !Configuration.ArrayContains(StartingPlanets, p3) && p != null && p.PerPlanetSettings.ContainsKey(p3.PlanetNumber) && p.PerPlanetSettings[p3.PlanetNumber].AvoidThisPlanetDuringAutoPathing)
				{
					continue;
				}
				if (p3.DistanceFromOtherPlanet != CurrentDistance - 1)
				{
					continue;
				}
				foreach (Planet neighbor in p3.LinkedPlanets)
				{
					if (RequireVisibility && !neighbor.KnownToHumans())
					{
						continue;
					}
					if (!IgnoreAvoidControls && !Configuration.ArrayContains(StartingPlanets, neighbor) && p != null && p.PerPlanetSettings.ContainsKey(neighbor.PlanetNumber) && p.PerPlanetSettings[neighbor.PlanetNumber].AvoidThisPlanetDuringAutoPathing)
					{
						continue;
					}
					if (neighbor.DistanceFromOtherPlanet < 0)
					{
						neighbor.DistanceFromOtherPlanet = CurrentDistance;
						PlanetsChangedOnThisRound++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Single-source hop counts into DistanceFromFirstPlanet, -1 where unreached; obstacles are not
	/// expanded from. A null start returns before resetting anything, leaving the previous values.
	/// </summary>
	public static void FindDistancesFromFirstPlanet(Planet StartingPlanet)
	{
		if (StartingPlanet == null)
		{
			return;
		}
		List<Planet> planets = Game.Instance.planets;
		foreach (Planet p in planets)
		{
			p.DistanceFromFirstPlanet = -1;
		}
		StartingPlanet.DistanceFromFirstPlanet = 0;
		int CurrentDistance = 0;
		int PlanetsChangedOnThisRound = 1;
		while (PlanetsChangedOnThisRound > 0)
		{
			CurrentDistance++;
			PlanetsChangedOnThisRound = 0;
			foreach (Planet p in planets)
			{
				if (p.IsObstacle || p.DistanceFromFirstPlanet != CurrentDistance - 1)
				{
					continue;
				}
				foreach (Planet neighbor in p.LinkedPlanets)
				{
					if (neighbor.DistanceFromFirstPlanet < 0)
					{
						neighbor.DistanceFromFirstPlanet = CurrentDistance;
						PlanetsChangedOnThisRound++;
					}
				}
			}
		}
	}

	/// <summary>
	/// For each unreached non-obstacle planet, finds a reached partner and links them. Realistic
	/// styles take the nearest partner whose segment crosses no planet. Simple, Simple_Hubs,
	/// EXP1_Spokes and EXP1_Tree first recompute distances (an earlier link may already reach the
	/// planet), then take the partner with the fewest links and a clear segment. Other styles
	/// search nothing here. With ForceLink, a planet still without a partner takes the
	/// fewest-linked reached planet regardless of crossings.
	/// </summary>
	public static void EnsureAllPlanetsConnectedTo(List<Planet> Obstacles, Planet ConnectedTo, MapStyle Style, bool ForceLink, bool Recalculate)
	{
		List<Planet> planets = Game.Instance.planets;
		FindDistancesFromFirstPlanet(ConnectedTo);
		foreach (Planet GlobalPlanet in planets)
		{
			if (GlobalPlanet.DistanceFromFirstPlanet >= 0 || GlobalPlanet.IsObstacle)
			{
				continue;
			}
			Planet BestPlanet = null;
			bool obstacleDoesBlock = false;
			if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
			{
				foreach (Planet foundInWorldPlanet in planets)
				{
					if (foundInWorldPlanet.IsObstacle || foundInWorldPlanet.DistanceFromFirstPlanet < 0 || foundInWorldPlanet == GlobalPlanet)
					{
						continue;
					}
					foundInWorldPlanet.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(GlobalPlanet.GalaxyLocationOriginalCenter, foundInWorldPlanet.GalaxyLocationOriginalCenter);
					if (BestPlanet == null || BestPlanet.WorkingInt > foundInWorldPlanet.WorkingInt)
					{
						obstacleDoesBlock = false;
						foreach (Planet Obstacle in planets)
						{
							if (Obstacle != GlobalPlanet && Obstacle != foundInWorldPlanet && Mat.LineIntersectsCircle(foundInWorldPlanet.GalaxyLocationOriginalCenter, GlobalPlanet.GalaxyLocationOriginalCenter, Obstacle.GalaxyLocationOriginalCenter, Obstacle.GalaxyBlockingRadius))
							{
								obstacleDoesBlock = true;
								break;
							}
						}
						if (!obstacleDoesBlock)
						{
							BestPlanet = foundInWorldPlanet;
						}
					}
				}
			}
			else
			{
				switch (Style)
				{
				case MapStyle.Simple:
				case MapStyle.Simple_Hubs:
				case MapStyle.EXP1_Spokes:
				case MapStyle.EXP1_Tree:
				{
					FindDistancesFromFirstPlanet(ConnectedTo);
					if (GlobalPlanet.DistanceFromFirstPlanet >= 0)
					{
						continue;
					}
					foreach (Planet p2 in planets)
					{
						if (p2.IsObstacle || p2.DistanceFromFirstPlanet < 0 || p2 == GlobalPlanet)
						{
							continue;
						}
						if (BestPlanet == null || BestPlanet.LinkedPlanets.Count > p2.LinkedPlanets.Count)
						{
							obstacleDoesBlock = false;
							foreach (Planet Obstacle in planets)
							{
								if (Obstacle != GlobalPlanet && Obstacle != p2 && Mat.LineIntersectsCircle(p2.GalaxyLocationOriginalCenter, GlobalPlanet.GalaxyLocationOriginalCenter, Obstacle.GalaxyLocationOriginalCenter, Obstacle.GalaxyBlockingRadius))
								{
									obstacleDoesBlock = true;
									break;
								}
							}
							if (!obstacleDoesBlock)
							{
								BestPlanet = p2;
							}
						}
					}
					break;
				}
				}
			}
			if (BestPlanet == null && ForceLink)
			{
				foreach (Planet p3 in planets)
				{
					if (p3.IsObstacle || p3.DistanceFromFirstPlanet < 0 || p3 == GlobalPlanet)
					{
						continue;
					}
					if (BestPlanet == null || BestPlanet.LinkedPlanets.Count > p3.LinkedPlanets.Count)
					{
						BestPlanet = p3;
					}
				}
			}
			// Without Recalculate only the attached planet gets its partner's distance + 1;
			// planets reachable through it stay at -1 and, if later in the list, get their own
			// link. A planet left without a partner is set back to -1.
			if (BestPlanet != null)
			{
				BestPlanet.AddLinkedPlanet(GlobalPlanet);
				if (Recalculate)
				{
					FindDistancesFromFirstPlanet(ConnectedTo);
				}
				else
				{
					GlobalPlanet.DistanceFromFirstPlanet = BestPlanet.DistanceFromFirstPlanet + 1;
				}
			}
			else
			{
				GlobalPlanet.DistanceFromFirstPlanet = -1;
			}
		}
	}

	/// <summary>
	/// Places a nomad near NeighborToNomad. It tries a spot 20 units away in a random direction.
	/// While a non-obstacle planet lies within 40, it rotates 10 degrees at a time up to a
	/// 350-degree offset, then moves 4 units farther out with a new random direction. After the
	/// distance has grown by more than 1000 it stops searching and uses the last spot tried.
	/// </summary>
	public void SeedNomadPlanet(Planet NeighborToNomad, MersenneTwister Random, int NumberOfNomadsAlreadySeeded)
	{
		FInt DirectionToPlace = Mat.Zero;
		ZenmevelPoint Result = ZenmevelPoint.ZeroZeroInstance;
		bool KeepLooping = true;
		int DistanceAdd = 0;
		bool LookForNext = false;
		int FindNextDeg = 0;
		while (KeepLooping)
		{
			if (!LookForNext)
			{
				DirectionToPlace = (FInt)Random.Next(1, 359);
			}
			// One wrap is enough: the base direction is at most 358 and the offset at most 350.
			FInt Total = DirectionToPlace + FindNextDeg;
			if (Total > (FInt)360)
			{
				Total -= (FInt)360;
			}
			int Distance = 20 + DistanceAdd;
			Result = NeighborToNomad.GalaxyLocationOriginalCenter;
			Result.X += (Mat.Cos(Mat.DegreesToRadiansF(Total)) * Distance).IntValue;
			Result.Y += (Mat.Sin(Mat.DegreesToRadiansF(Total)) * Distance).IntValue;
			Result = ConstrainPlanetLocationToMapArea(Result, 20);
			KeepLooping = GetDoesProposedPlanetLocationConflictWithExistingPlanet(Result, 40);
			if (KeepLooping)
			{
				if (LookForNext && FindNextDeg >= 350)
				{
					DistanceAdd += 4;
					LookForNext = false;
					FindNextDeg = 0;
				}
				else
				{
					LookForNext = true;
					FindNextDeg += 10;
				}
			}
			if (DistanceAdd > 1000)
			{
				break;
			}
		}
		// The 16-unit shift is applied after the conflict check, so the placed point is not the
		// point that was checked.
		Result.X -= 16;
		Result.Y -= 16;
		Planet newPlanet = PlacePlanet(Result);
		newPlanet.IsNomad = true;
		// A further draw from the same generator is stored in NomadMapSeedUsedForPlacingWormholes.
		// Then the nomad relinking logic runs, and the planet is named with the localized prefix
		// and its 1-based index.
		newPlanet.NomadMapSeedUsedForPlacingWormholes = Random.Next(1, 1000000000);
		newPlanet.DoNomadRelinkingLogic(IsDuringMapGen: true);
		newPlanet.Name = Language.Current.GetValue("NomadNamePrefix") + " " + (NumberOfNomadsAlreadySeeded + 1);
	}

	/// <summary>
	/// True when any non-obstacle planet lies strictly closer than RoomNeeded; obstacles never
	/// count.
	/// </summary>
	private static bool GetDoesProposedPlanetLocationConflictWithExistingPlanet(ZenmevelPoint ProposedLocation, int RoomNeeded)
	{
		for (int i = 0; i < Game.Instance.planets.Count; i++)
		{
			Planet planet = Game.Instance.planets[i];
			if (!planet.IsObstacle && Mat.DistanceBetweenPoints(planet.GalaxyLocationOriginalCenter, ProposedLocation) < RoomNeeded)
			{
				return true;
			}
		}
		return false;
	}
}
