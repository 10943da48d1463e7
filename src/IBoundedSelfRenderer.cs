/*
 * Something that draws itself into a given rectangle, enabled or not, and exposes a GUIStyle.
 */
using UnityEngine;
using Zenmevel.Universal;

public interface IBoundedSelfRenderer 
{
    void RenderSelf( Rect Bounds, bool IsEnabled );
    GUIStyle Style { get; }
}
