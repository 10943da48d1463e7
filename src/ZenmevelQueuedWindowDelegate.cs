/// <summary>
/// Callback given the left X and top Y of a queued window.
/// </summary>
public delegate void ZenmevelQueuedWindowDelegate( int WindowLeftX, int WindowTopY);
