/// <summary>
/// A looping animation counter for non-simulation drawing. Count advances by Increment per second
/// of frame time (real time when UsesRealtime, else game display time) through
/// [MinIntCount, MaxIntCount): it wraps from the top back to MinIntCount, or, when
/// CountsUpAndDown, runs back down and up again instead. Update returns the whole-number step to
/// show (for example the animation frame index).
/// </summary>
public class Counter
{
    public float Increment;
    public int MinIntCount;
    public int MaxIntCount;
    public bool CountsUpAndDown;
    public bool UsesRealtime;
    /// <summary>
    /// The current position, in [MinIntCount, MaxIntCount); used directly as a fractional offset
    /// (for scrolling textures, say).
    /// </summary>
    public float Count;
    private bool isCountingDown;

    public Counter( float Increment, int MinIntCount, int MaxIntCount, bool CountsUpAndDown, bool UsesRealtime )
    {
        this.Increment = Increment;
        this.MinIntCount = MinIntCount;
        this.MaxIntCount = MaxIntCount;
        this.CountsUpAndDown = CountsUpAndDown;
        this.UsesRealtime = UsesRealtime;
        this.Count = MinIntCount;
    }

    /// <summary>
    /// Advances by this frame's time and returns the current whole step. Example: Increment 10,
    /// range 0 to 4, at 60 frames a second: the result goes 0, 1, 2, 3, 0 ... about ten steps a
    /// second.
    /// </summary>
    public int Update()
    {
        float span = this.MaxIntCount - this.MinIntCount;
        if ( span <= 0 )
            return this.MinIntCount;
        float deltaTime = Game.Instance == null ? 0f : ( this.UsesRealtime ? Game.Instance.RealFullDeltaTime : Game.Instance.GameDeltaTime );
        float step = this.Increment * deltaTime;
        if ( this.CountsUpAndDown )
        {
            // Bounce between MinIntCount and the last whole step below MaxIntCount, showing that
            // last step when it is reached, so a one-shot animation can tell it has played.
            float top = this.MaxIntCount - 1;
            if ( top <= this.MinIntCount )
                return this.MinIntCount;
            float travel = ( top - this.MinIntCount ) * 2;
            step %= travel;
            if ( this.isCountingDown )
                this.Count -= step;
            else
                this.Count += step;
            while ( this.Count > top || this.Count < this.MinIntCount )
            {
                if ( this.Count > top )
                {
                    this.Count = top;
                    this.isCountingDown = true;
                }
                else
                {
                    this.Count = this.MinIntCount + ( this.MinIntCount - this.Count );
                    this.isCountingDown = false;
                }
            }
        }
        else
        {
            this.Count += step;
            if ( this.Count >= this.MaxIntCount )
                this.Count = this.MinIntCount + ( ( this.Count - this.MinIntCount ) % span );
        }
        int toReturn = (int)this.Count;
        if ( toReturn >= this.MaxIntCount )
            toReturn = this.MaxIntCount - 1;
        return toReturn;
    }
}
