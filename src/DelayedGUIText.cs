/*
 * Pools deferred text labels that are queued during a frame and drawn together later. ResetUsage
 * rewinds the shared cursor, and each GetNextFree hands out the next pooled entry, creating one
 * only when the pool runs out. SetTextToDisplay fills that entry, and RenderAll draws entries from
 * 0 up to the cursor. Entries are kept between frames, so the pool grows only to the most entries
 * requested in a single frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DelayedGUIText
{
    public int DelayedIndex = 0;

    private string Text;
    private int X;
    private int Y;
    private float Width;
    private float Height;
    private Color TextColor;
    private FontType Type;
    /// <summary>
    /// A value of 0 or below means no framed box is drawn. A positive value indexes the current
    /// skin's custom styles for the box behind the label.
    /// </summary>
    private int GUIStyleIndex = -1;
    private bool SuppressDrawingUnderMouse;

    public DelayedGUIText(int DelayedIndex)
    {
        this.DelayedIndex = DelayedIndex;
    }

    /// <summary>
    /// Index of the last entry handed out since the last reset. At -1 the RenderAll loop draws
    /// nothing.
    /// </summary>
    private static int lastUsedIndex = -1;
    public static void ResetUsage()
    {
        lastUsedIndex = -1;
    }
    public static DelayedGUIText GetNextFree()
    {
        lastUsedIndex++;
        if (lastUsedIndex >= baseList.Count)
        {
            DelayedGUIText toReturnNew = new DelayedGUIText(lastUsedIndex);
            baseList.Add(toReturnNew);
        }
        DelayedGUIText toReturn = baseList[lastUsedIndex];
        // Clearing the text means an entry that is fetched but never given text is skipped by
        // Render.
        toReturn.Text = "";

        return toReturn;
    }

    private static List<DelayedGUIText> baseList = new List<DelayedGUIText>();

    public void SetTextToDisplay(string Text, int X, int Y, float Width, float Height, Color TextColor, FontType Type, int GUIStyleIndex, bool SuppressDrawingUnderMouse)
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.TextColor = TextColor;
        this.Type = Type;
        this.GUIStyleIndex = GUIStyleIndex;
        this.SuppressDrawingUnderMouse = SuppressDrawingUnderMouse;
    }

    public static void RenderAll()
    {
        if ( Game.Instance.IsDrawingMinimap ) return;
        for (int i = 0; i <= lastUsedIndex; i++)
        {
            DelayedGUIText toRender = baseList[i];
            toRender.Render();
        }
    }
    public void Render()
    {
        if (this.Text == null || this.Text.Length <= 0) return;
        // Framed entries, and entries that ask for suppression, are not drawn while the mouse is
        // inside their rectangle, edges included.
        if ( this.GUIStyleIndex > 0 || SuppressDrawingUnderMouse)
        {
            ZenmevelPoint mousePos = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            if(mousePos.X  >= this.X &&
                mousePos.Y >= this.Y &&
                mousePos.X  <= this.X + this.Width &&
                mousePos.Y <= this.Y + this.Height)
            {
                return;
            }
        }

        if (this.GUIStyleIndex > 0)
        {
            GUIStyle style = UnityRenderer.GetGUIStyle(this.Type);
            style.normal.textColor = this.TextColor;
            // The box reaches 4 pixels left and right of the label and 2 pixels above it. For
            // example, a label at (100, 50) sized 80x20 gets a box at (96, 48) sized 88x22.
            GUI.Box(new Rect(this.X - 4, this.Y-2, this.Width + 8, this.Height + 2), "", MainCameraLogic.Instance.CurrentSkin.customStyles[this.GUIStyleIndex]);
            GUI.Label(new Rect(this.X, this.Y , this.Width + 1, this.Height + 1), this.Text, style);
        }
        else
        {
            GUIStyle style = UnityRenderer.GetGUIStyle(this.Type);
            style.normal.textColor = this.TextColor;
            GUI.Label(new Rect(this.X, this.Y, this.Width + 1, this.Height + 1), this.Text, style);
        }
    }
}
