/*
 * Generates lists of integer points in set layouts and thins out points that sit too close
 * together. The layouts are rings around an origin (filled from the centre outward or from an
 * outer edge inward), square grids, evenly spaced points along a segment, rotated rectangular
 * blocks and concentric arc rows. The two ring-filling methods call FillListWithPointsOnCircle
 * again and again at radii stepped by three times the point radius. They count how many points
 * each ring added and stop once the requested total is reached. The fill methods append to a list
 * the caller supplies, so entries already in it count toward totals and take part in duplicate
 * pruning. Most methods use FInt and Mat, while the line method and the second arc method use
 * double and System.Math.
 */
using System.Collections.Generic;

public static class ShapeMoveFunctions {
    /// <summary>
    /// Returns points around a circle, such as for positioning a wormhole exit in a random place near its end.
    /// </summary>
    public static readonly ZenmevelPoint[] WormholeExitOffsets;
    /// <summary>
    /// Runs once before the class is first used. It builds WormholeExitOffsets from full 360-degree
    /// rings around the zero point, with a point radius of 60 and a target of 8000 points. The
    /// origin is left out and duplicate pruning is off, so rings sit 180, 360, 540 and so on from
    /// the centre.
    /// </summary>
    static ShapeMoveFunctions() {
        List<ZenmevelPoint> points = new List<ZenmevelPoint>();
        FillListWithPointsInCircleFromOrigin( points, Mat.ZeroPoint, Mat.Zero, (FInt)360, (FInt)60, 8000, true, false );
        WormholeExitOffsets = points.ToArray();
        points.Clear();
        points = null;
    }


    /// <summary>
    /// Spaces points evenly across DegreesOfArc on a ring of Radius around Origin, centred on
    /// CentralDegreeOfArc. The count comes from the full circle's circumference divided by a bit
    /// over one point diameter, even when the arc is partial. So a 90-degree arc gets as many
    /// points as a full ring, packed four times closer.
    /// </summary>
    public static void FillListWithPointsOnCircle( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, 
        FInt RadiusOfPoints, int maximumPointsRequired, 
        bool PruneDuplicates )
    {
        FInt circumference = Mat.PI * Radius * 2;
        FInt diameter = RadiusOfPoints * FInt.FromParts(2,250); //a little more than 2x, just to be safe
        FInt numberOfPointsRequired = circumference / diameter;
        int distanceMinRequired = diameter.IntValue;
        // When the count is capped, degreesBetween grows to match, so the fewer points still span
        // the whole arc. For example, 8 points on 360 degrees sit 45 degrees apart, starting at
        // CentralDegreeOfArc minus 180.
        if ( numberOfPointsRequired.ToInt() > maximumPointsRequired )
            numberOfPointsRequired = (FInt)maximumPointsRequired;
        int i;
        FInt degreesBetween = DegreesOfArc / numberOfPointsRequired;
        FInt thisPoint;
        FInt radiusF = (FInt)Radius;
        ZenmevelPoint candidateDestOffset;
        bool skipIt;
        //don't start at zero because it's -half the DegreesOfArc/2 to shift it over to the start of the arc, not to the middle of the arc
        FInt startingDegree = CentralDegreeOfArc - DegreesOfArc / 2;

        for ( i = 0; i < numberOfPointsRequired; i++ ) {
            thisPoint = startingDegree + (degreesBetween * (FInt)i);

            candidateDestOffset = Mat.GetPointFromCircleCenter( Origin, radiusF, thisPoint );
            // With pruning on, a candidate is dropped if it lies within one spacing diameter of
            // any point already in the list, including points from earlier rings and from before
            // this call. The scan is linear in the list size.
            if ( PruneDuplicates ) {
                skipIt = false;
                foreach ( ZenmevelPoint checkPoint in listToFill )
                    if ( Mat.ApproxDistanceBetweenPointsFast( checkPoint, candidateDestOffset, distanceMinRequired ) < distanceMinRequired ) {
                        skipIt = true;
                        break;
                    }
                if ( skipIt )
                    continue;
            }

            listToFill.Add( candidateDestOffset );
        }
    }

    /// <summary>
    /// ExactPointsRequired is the target size of the whole list, not a count of points to add.
    /// Entries already present reduce how many new points are placed. The origin is added before
    /// the first ring and is counted in that ring's tally.
    /// </summary>
    public static void FillListWithPointsInCircleFromOrigin( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, FInt CentralDegreeOfArc, FInt DegreesOfArc, 
        FInt RadiusOfPoints, int ExactPointsRequired, 
        bool OmitOrigin, bool PruneDuplicates )
    {
        int pointsStillNecessary = ExactPointsRequired - listToFill.Count;
        int pointsOriginal = listToFill.Count;
        FInt radiusOfPointsTimesThree = RadiusOfPoints * 3;
        if ( !OmitOrigin )
            listToFill.Add( Origin ); //center

        //now go further and further out from the center



        FInt iterations;
        // Ring radii start at three times the point radius and grow by that step each pass; with
        // RadiusOfPoints 60 they are 180, 360, 540 and so on. Each ring is asked for no more than
        // the points still needed.
        for ( iterations = radiusOfPointsTimesThree; pointsStillNecessary > 0; iterations += radiusOfPointsTimesThree ) {
            FillListWithPointsOnCircle( listToFill, Origin, iterations.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, pointsStillNecessary, PruneDuplicates );
            // If a ring added nothing, for instance because every candidate was pruned, the method
            // stops here. The list can then be shorter than ExactPointsRequired.
            if ( pointsOriginal >= listToFill.Count )
                return;

            pointsStillNecessary -= listToFill.Count - pointsOriginal;
            pointsOriginal = listToFill.Count;
        }
    }
    /// <summary>
    /// Works inward from Radius, shrinking by three point radii per ring, and always prunes
    /// duplicates. It ends when enough points exist or the radius drops below 1, so a small Radius
    /// can leave the list short of the target.
    /// </summary>
    public static void FillListWithPointsInCircleFromOuterEdge( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin,
        int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints,
        int ExactPointsRequired )
    {
        int pointsStillNecessary = ExactPointsRequired - listToFill.Count;
        int pointsOriginal = listToFill.Count;
        FInt radiusOfPointsTimesThree = RadiusOfPoints * 3;
        FInt iterations;
        for ( iterations = (FInt)Radius; pointsStillNecessary > 0 && iterations >= 1; iterations -= radiusOfPointsTimesThree ) {
            FillListWithPointsOnCircle( listToFill, Origin, iterations.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, pointsStillNecessary, true );
            pointsStillNecessary -= listToFill.Count - pointsOriginal;
            pointsOriginal = listToFill.Count;
        }
    }
    public static void FillListWithPointsInSquare( List<ZenmevelPoint> listToFill, ZenmevelPoint Center,
        int ExactPointsRequired, int NecessaryDistanceBetweenPoints )
    {
        // The grid is square with the integer square root plus one points per side, so it always
        // holds more than ExactPointsRequired points. All of them are added; for example, 9
        // requested gives 4 per side and 16 points.
        int sideLength = ( (int)Mat.Sqrt( (FInt)ExactPointsRequired ) ) + 1;
        int lengthOfAlgorithm = sideLength * NecessaryDistanceBetweenPoints;
        int lengthToCenterFromCorner;
        // For example, 4 per side at a spacing of 25 gives a length of 100 and a half of 50. The
        // grid then starts at Center minus 50 on both axes and reaches Center plus 25.
        if ( lengthOfAlgorithm % 2 == 1 )
            lengthToCenterFromCorner = ( lengthOfAlgorithm / 2 ) + 1;
        else
            lengthToCenterFromCorner = lengthOfAlgorithm / 2;
        ZenmevelPoint Origin = ZenmevelPoint.Create( Center.X - lengthToCenterFromCorner, Center.Y - lengthToCenterFromCorner );
        int xOffset, yOffset;
        for ( int iX = 0; iX < sideLength; iX++ ) {
            xOffset = iX * NecessaryDistanceBetweenPoints;
            for ( int iY = 0; iY < sideLength; iY++ ) {
                yOffset = iY * NecessaryDistanceBetweenPoints;
                listToFill.Add( ZenmevelPoint.Create( Origin.X + xOffset, Origin.Y + yOffset ) );
            }
        }
    }


	/// <summary>
	/// Double-based line placement. It returns without adding anything when the spacing or the
	/// count is not positive.
	/// </summary>
	public static void FillListWithPointsOnLine_NonSim( List<ZenmevelPoint> listToFill, ZenmevelPoint StartingPoint, ZenmevelPoint EndingPoint, int ExactPointsRequired, FInt NecessaryDistanceBetweenPoints, bool PackItIn ) {
		if ( NecessaryDistanceBetweenPoints <= 0 ) return;
		if ( ExactPointsRequired <= 0 ) return;

		double rise, run;
		// rise is the per-step X offset (cosine) and run is the per-step Y offset (sine) for one
		// spacing along the line.
		double angle = Mat.AngleBetweenPointsRadiansDouble( StartingPoint, EndingPoint );

		double distanceToUse = NecessaryDistanceBetweenPoints.ToDoubleNonSim();
		double cos = System.Math.Cos( angle );
		double sin = System.Math.Sin( angle );
		rise = cos * distanceToUse;
		run = sin * distanceToUse;

		bool gatherNewPoints = false;
		ZenmevelPoint stepOffset;
		// Casting the step to int truncates it, which can make it shorter than the required
		// spacing. The step length grows by 1 until both the single truncated step and the doubled
		// one exceed the spacing; gatherNewPoints becomes true when that holds.
		while ( !gatherNewPoints ) {
			stepOffset.X = (int)rise;
			stepOffset.Y = (int)run;
			gatherNewPoints = false;
			if ( Mat.DistanceBetweenPoints( ZenmevelPoint.ZeroZeroInstance, stepOffset ) > NecessaryDistanceBetweenPoints ) {
				stepOffset.X = (int)( rise * 2d );
				stepOffset.Y = (int)( run * 2d );
				if ( Mat.DistanceBetweenPoints( ZenmevelPoint.ZeroZeroInstance, stepOffset ) > NecessaryDistanceBetweenPoints * 2 )
					gatherNewPoints = true;
			}
			if ( !gatherNewPoints ) {
				distanceToUse += 1; //have to add 1 because we're doing double work, and then can lose any progress through culling
				rise = cos * distanceToUse;
				run = sin * distanceToUse;
			}
		}

		distanceToUse += 2; //plus another 2 so the right minimum distance between them is had
		rise = cos * distanceToUse;
		run = sin * distanceToUse;


		int distance;
		int pointCountToUse;
		// Without packing, the count is capped at the number of spacings that fit between the
		// endpoints. The step is then widened so the points spread across the whole segment. For
		// example, length 100 and spacing 10 allow at most 10 points; asking for 4 gives steps of
		// dx/4 and dy/4 wherever those exceed the default step.
		if ( !PackItIn ) {
			distance = Mat.DistanceBetweenPoints( StartingPoint, EndingPoint );
			pointCountToUse = ( (FInt)distance / NecessaryDistanceBetweenPoints ).IntValue;
			if ( ExactPointsRequired > pointCountToUse )
				ExactPointsRequired = pointCountToUse; //this will stop ExactPointsRequired from exceeding actual points available
			if ( ExactPointsRequired <= 0 ) return;

			double rise2, run2; //we need to do the math ourselves here because we're looking at line endings and not just line distance
			// The subtraction and division here are integer math done before the cast, so each
			// step is already truncated to a whole number.
			rise2 = (double)( ( EndingPoint.X - StartingPoint.X ) / ExactPointsRequired );
			run2 = (double)( ( EndingPoint.Y - StartingPoint.Y ) / ExactPointsRequired );

			//see if either of these exceed the default values
			if ( System.Math.Abs( rise2 ) > System.Math.Abs( rise ) )
				rise = rise2;
			if ( System.Math.Abs( run2 ) > System.Math.Abs( run ) )
				run = run2;
		}


		bool isRight = EndingPoint.X > StartingPoint.X; //going to the right?
		bool isUp = EndingPoint.Y > StartingPoint.Y; //going to the up?

		ZenmevelPoint candidatePoint;
		// The first point is StartingPoint itself. Any candidate that passes EndingPoint on either
		// axis is skipped, so fewer than ExactPointsRequired points may be added.
		for ( int i = 0; i < ExactPointsRequired; i++ ) {
			candidatePoint.X = StartingPoint.X + (int)System.Math.Round( rise * i, 0 );
			candidatePoint.Y = StartingPoint.Y + (int)System.Math.Round( run * i, 0 );
			if ( isRight && candidatePoint.X > EndingPoint.X ) {
                continue;
			} else if ( !isRight && candidatePoint.X < EndingPoint.X ) {
                continue;
			} else if ( isUp && candidatePoint.Y > EndingPoint.Y ) {
                continue;
			} else if ( !isUp && candidatePoint.Y < EndingPoint.Y ) {
                continue;
			}
            
            listToFill.Add( candidatePoint );
        }
	}


    /// <summary>
    /// Lays out a grid of UnitsAlongXAxis by UnitsAlongYAxis points, two unit radii apart, with an
    /// extra gap after each division of units. The grid is centred on (0,0) and then rotated.
    /// </summary>
    public static void FillListWithPointsForAdvancedRectangleLayout( RectanglePlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill ) {
        FInt midWidth, midHeight, cos, sin;
        FInt[] xMatrix = new FInt[2]; //used for performing a rotation on a point
        FInt[] yMatrix = new FInt[2]; //used for performing a rotation on a point
        int x, y;
        FInt xDistanceF, yDistanceF;


        FInt rotation = (FInt)ParameterSet.RotationInDegrees;

        // Half the distance from the first unit centre to the last on this axis. For example, 5
        // units of radius 10 with a gap of 20 every 2 units gives (80 + 40) / 2 = 60. The loop
        // then yields x offsets of -60 for the first unit and +60 for the last.
        midWidth = ( (FInt)( ( ParameterSet.UnitsAlongXAxis - 1 ) * 2 * ParameterSet.UnitRadius ) +
                        ParameterSet.LengthBetweenDivisionsOnXAxis * ( (FInt)( ParameterSet.UnitsAlongXAxis - 1 ) / (FInt)ParameterSet.UnitsPerDivisionAlongXAxis ) ) / (FInt)2;
        midHeight = ( (FInt)( ( ParameterSet.UnitsAlongYAxis - 1 ) * 2 * ParameterSet.UnitRadius ) +
                        ParameterSet.LengthBetweenDivisionsOnYAxis * ( (FInt)( ParameterSet.UnitsAlongYAxis - 1 ) / (FInt)ParameterSet.UnitsPerDivisionAlongYAxis ) ) / (FInt)2;

        // Standard 2D rotation: new x is cos·x + sin·y and new y is −sin·x + cos·y.
        xMatrix[0] = cos = Mat.Cos( rotation );
        xMatrix[1] = Mat.Zero - ( sin = Mat.Sin( rotation ) );
        yMatrix[0] = Mat.Zero - xMatrix[1];
        yMatrix[1] = cos;

        
        for ( y = 0; y < ParameterSet.UnitsAlongYAxis; y++ ) {
            yDistanceF = y * 2 * ParameterSet.UnitRadius +
                            ParameterSet.LengthBetweenDivisionsOnYAxis * ( y / ParameterSet.UnitsPerDivisionAlongYAxis ) - midHeight;
            for ( x = 0; x < ParameterSet.UnitsAlongXAxis; x++ ) {
                xDistanceF = x * 2 * ParameterSet.UnitRadius +
                            ParameterSet.LengthBetweenDivisionsOnXAxis * ( x / ParameterSet.UnitsPerDivisionAlongXAxis ) - midWidth;
                ListToFill.Add( ZenmevelPoint.Create( (int)( xMatrix[0] * xDistanceF + yMatrix[0] * yDistanceF ), (int)( xMatrix[1] * xDistanceF + yMatrix[1] * yDistanceF ) ) );
            }
        }
    }


    /// <summary>
    /// Places concentric arc rows of points spanning ArcAngleInDegrees. Each ring is two scaled
    /// unit radii further out than the last, plus a division gap after every RingsPerDivision
    /// rings. The y coordinate is negated.
    /// </summary>
    public static void FillListWithPointsForAdvancedArcLayout( ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill ) {
        FInt innerRadius = (FInt)ParameterSet.InnerRadius;
        FInt radiusPerUnit = (FInt)ParameterSet.UnitRadius * FInt.FromParts( 1, 500 );
        FInt lengthBetweenDivisions = (FInt)ParameterSet.LengthBetweenDivisions;
        FInt ringsPerDivision = (FInt)ParameterSet.RingsPerDivision;
        FInt arc = (FInt)ParameterSet.ArcAngleInDegrees * ( Mat.PI / (FInt)180 );
        FInt distanceBetweenSegments = (FInt)ParameterSet.LengthBetweenSegments;
        FInt dR = (FInt)ParameterSet.RotationInDegrees;
        FInt sinOf45 = Mat.Sin( Mat.QuarterPIF );

        FInt currentRing, radius, angularOffsetToStart, arcLength, currentSegment, individualProjectAngle;
		
		for ( currentRing = Mat.Zero; currentRing < ParameterSet.RingCount; currentRing += Mat.One ) {
            radius = innerRadius + radiusPerUnit / sinOf45 + radiusPerUnit * ( 2 * currentRing ) + lengthBetweenDivisions * ( currentRing / ringsPerDivision ); 
            // The start is shifted inward by the angle half a unit takes up, so the first unit
            // sits inside the arc's edge.
            angularOffsetToStart = dR - ( arc / 2 ) + Mat.Asin( radiusPerUnit / radius );
            // asin((2r + gap) / 2R) is half the angle that one unit plus its gap subtends at
            // radius R. Dividing half the arc by it gives how many units fit on the ring, and this
            // value can be fractional here.
            arcLength = ( arc / 2 ) / Mat.Asin( ( 2 * radiusPerUnit + distanceBetweenSegments ) / ( 2 * radius ) );

            for ( currentSegment = Mat.Zero; currentSegment < arcLength; currentSegment += Mat.One ) {
                individualProjectAngle = angularOffsetToStart + arc * currentSegment / arcLength;
                ListToFill.Add( ZenmevelPoint.Create(
                        (int)( radius * Mat.Cos( individualProjectAngle ) ),
                        (int)( ( Mat.Zero - radius ) * Mat.Sin( individualProjectAngle ) )
                    )
                );
            }
        }
    }

    /// <summary>
    /// Same layout computed in double with System.Math. Here the unit radius is UnitRadius plus 2
    /// rather than scaled, and the per-ring point count is truncated to an int.
    /// </summary>
    public static void FillListWithPointsForAdvancedArcLayout_IfYouUseThisInTheSimulationYouWillBeShot( ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill ) {
        double innerRadius = (float)ParameterSet.InnerRadius;
		double radiusPerUnit = ParameterSet.UnitRadius + 2f;
		double lengthBetweenDivisions = (float)ParameterSet.LengthBetweenDivisions;
		double ringsPerDivision = (float)ParameterSet.RingsPerDivision;
		double arc = (float)ParameterSet.ArcAngleInDegrees * ( System.Math.PI / 180 );
		double distanceBetweenSegments = (float)ParameterSet.LengthBetweenSegments;
		double dR = (float)ParameterSet.RotationInDegrees;
        double sinOf45 = System.Math.Sin(0.7853981633974483);

		double currentRing, radius, angularOffsetToStart, currentSegment, individualProjectAngle;
		int arcLength;
		for ( currentRing = 0; currentRing < ParameterSet.RingCount; currentRing += 1 ) {
			radius = innerRadius + radiusPerUnit / sinOf45 + radiusPerUnit * ( 2 * currentRing ) + lengthBetweenDivisions * ( currentRing / ringsPerDivision ); 
			angularOffsetToStart = dR - ( arc / 2 ) + System.Math.Asin( radiusPerUnit / radius );
			arcLength = ( int )( ( arc / 2 ) / System.Math.Asin( ( 2 * radiusPerUnit + distanceBetweenSegments ) / ( 2 * radius ) ) );

			for ( currentSegment = 0; currentSegment < arcLength; currentSegment += 1 ) {
				individualProjectAngle = angularOffsetToStart + arc * currentSegment / arcLength;
				ListToFill.Add( ZenmevelPoint.Create(
						 ( int )( radius * System.Math.Cos( individualProjectAngle ) ),
						 ( int )( -radius * System.Math.Sin( individualProjectAngle ) )
					 )
				);
			}
		}
    }


	/// <summary>
	/// For each surviving point, removes every other point closer than the minimum distance, so the
	/// earlier-checked point wins. The index adjustments keep i on the same point and i2 on the
	/// next unchecked one after a removal. For example, with A and B close together and C far away,
	/// checking A removes B and leaves A and C.
	/// </summary>
	public static void PruneCollisionsFromPointList( List<ZenmevelPoint> ListToCull, int MinimumRequiredDistanceBetweenPoints ) {

        for ( int i = 0; i < ListToCull.Count; i++ ) {
            for ( int i2 = 0; i2 < ListToCull.Count; i2++ )
                if ( i != i2 && Mat.DistanceBetweenPoints( ListToCull[i], ListToCull[i2] ) < MinimumRequiredDistanceBetweenPoints ) {
                    ListToCull.RemoveAt( i2 );
                    if ( i > i2 )
                        i--;
                    i2--;
                }
        }
	}
}
