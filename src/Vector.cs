using System;

/// <summary>
/// Represents a vector as a magnitude and a direction.
/// </summary>
public struct Vector
{
	#region Fields

	private double mMagnitude;
	private double mDirection;

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the magnitude.
	/// </summary>
	public double Magnitude
	{
		get { return mMagnitude; }
		set { mMagnitude = value; }
	}

	/// <summary>
	/// Gets or sets the direction, in degrees.
	/// </summary>
	public double Direction
	{
		get { return mDirection; }
		set { mDirection = value; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="Vector"/> class.
	/// </summary>
	/// <param name="magnitude">The magnitude.</param>
	/// <param name="direction">The direction, in degrees.</param>
	public Vector(double magnitude, double direction)
	{
		mMagnitude = magnitude;
		mDirection = direction;

		// Magnitude is always kept non-negative by turning a negative one into a flip of 180
		// degrees, so -5 at 30 degrees becomes 5 at 210 degrees.
		if(mMagnitude < 0)
		{
			mMagnitude = -mMagnitude;
			mDirection = (180 + mDirection) % 360;
		}

		// A direction below 0 is moved into 0 to 360 by adding 360 once; values of 360 and above
		// are left as they are.
		if(mDirection < 0)
			mDirection = 360 + mDirection;
    }

	/// <summary>
	/// Performs vector addition on the two specified vectors and returns the result.
	/// </summary>
	/// <param name="a">Vector a.</param>
	/// <param name="b">Vector b.</param>
	/// <returns>The result of a + b.</returns>
	public static Vector operator+(Vector a, Vector b)
	{
		// convert a and b to their cartesian forms
		// x = magnitude * cos(direction);
		// y = magnitude * sin(direction);

		double ax = a.Magnitude * Math.Cos((Math.PI / 180) * a.Direction);
		double ay = a.Magnitude * Math.Sin((Math.PI / 180) * a.Direction);

		double bx = b.Magnitude * Math.Cos((Math.PI / 180) * b.Direction);
		double by = b.Magnitude * Math.Sin((Math.PI / 180) * b.Direction);

		// add x and y values together
        ax = ax + bx;
        ay = ay + by;

		// convert x and y back into polar coordinates
		// magnitude = sqrt(sqr(x) + sqr(y))
		// direction = atan2(y, x)

		double magnitude = Math.Sqrt(Math.Pow(ax, 2) + Math.Pow(ay, 2));
		double direction;
        // A zero result gets direction 0, because Atan2 would give an arbitrary angle here.
        if (magnitude == 0)
            direction = 0;
        else
            direction = (180 / Math.PI) * Math.Atan2(ay, ax);

		return new Vector(magnitude, direction);
	}

	/// <summary>
	/// Performs vector multiplication with the specified vector and scaling factor.
	/// </summary>
	/// <param name="vector">The vector operand.</param>
	/// <param name="multiplier">The multiplier.</param>
	/// <returns>The result of multiplying the vector by the multiplier.</returns>
	public static Vector operator*(Vector vector, double multiplier)
	{
		return new Vector(vector.Magnitude * multiplier, vector.Direction);
	}

	/// <summary>
	/// Converts the vector to a point.
	/// </summary>
    public ZenmevelPoint ToZenmevelPoint()
    {
        double XPos = mMagnitude * Math.Cos((Math.PI / 180) * mDirection);
        double YPos = mMagnitude * Math.Sin((Math.PI / 180) * mDirection);
        // The coordinates are truncated toward zero, so small moves under 1 unit are lost on each
        // conversion.
        return ZenmevelPoint.Create((int)XPos, (int)YPos);
    }

	/// <summary>
	/// Returns a string representation of this object.
	/// </summary>
	/// <returns>A string representation of this object.</returns>
	public override string ToString()
	{
        return mMagnitude.ToString("N5") + " " + mDirection.ToString("N2") + "°";
	}

	#endregion
}
