/// <summary>
/// Picks the Unity GUIStyle to use for a given item.
/// </summary>
public delegate UnityEngine.GUIStyle ZenmevelGetGUIStyleForItemDelegate<ItemType>( ItemType Item );
