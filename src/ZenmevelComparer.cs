using System;
using System.Collections.Generic;

/// <summary>
/// An alternative to implementing a whole dang interface for your comparer.
/// </summary>
public class ZenmevelComparer<T> : IComparer<T> {
    /// <summary>
    /// The default comparison is null; Compare throws until one has been set.
    /// </summary>
    private Comparison<T> Comparison = null;

    public ZenmevelComparer( Comparison<T> Comparison ) {
        this.Comparison = Comparison;
    }

    /// <summary>
    /// Lets a single comparer instance be reused with a different ordering.
    /// </summary>
    public void SetComparison( Comparison<T> Comparison ) {
        this.Comparison = Comparison;
    }

    int IComparer<T>.Compare( T left, T right ) {
        return Comparison( left, right );
    }
}
