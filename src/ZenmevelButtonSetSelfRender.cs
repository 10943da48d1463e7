/*
 * Lays out a list of self-drawing items as a grid of buttons, inside a vertical scroll view unless
 * NeverShowScrollbar is set, and lets each item draw its own content over its button. Items fill
 * each row left to right, itemsPerRow at a time, then wrap to the next row. Clicks are gathered
 * during the loop and handed to the GUI manager only after it ends. The mouseover delegate is
 * called for any item whose rect contains the mouse position, once both are moved into the
 * control's own coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is just like SetA, but rather than having each item provide an ZenmevelGUIContent to render, it calls IBoundedSelfRenderer.RenderSelf to allow the control based on this interface to do whatever it wants.
/// </summary>
public class ZenmevelButtonSetSelfRender : AbstractZenmevelControl {
	private List<IBoundedSelfRenderer> items = new List<IBoundedSelfRenderer>();
	private int heightPerItem = -1;
	private int widthPerItem = -1;
	private int itemsPerRow = 1;
	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	public bool AlwaysShowScrollbar = true;
	public bool NeverShowScrollbar = false;
	private ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> itemClickedDelegate = null;
	private ZenmevelButtonSetItemMouseoverDelegate<IBoundedSelfRenderer> itemMouseoverDelegate = null;
	private float lastClicked = 0f;
	private List<IBoundedSelfRenderer> clickedItems = new List<IBoundedSelfRenderer>();
	public ZenmevelButtonSetSelfRenderMouseoverCorrectionType MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.None;

	/// <summary>
	/// Replaces the whole list; a null argument leaves it empty.
	/// </summary>
	public void SetItems( IEnumerable<IBoundedSelfRenderer> Items ) {
		this.items.Clear();
		if ( Items != null )
			this.items.AddRange( Items );
	}
	public List<IBoundedSelfRenderer> GetItems() {
		return this.items;
	}
	public void AddItem( IBoundedSelfRenderer NewItem ) {
		this.items.Add( NewItem );
	}
	public void ClearItems() {
		this.items.Clear();
	}
	public void RemoveItem( IBoundedSelfRenderer ItemToRemove ) {
		// List.Remove takes out only the first equal entry, so a duplicate item stays in the grid.
		if ( this.items.Contains( ItemToRemove ) )
			this.items.Remove( ItemToRemove );
	}
	public int GetHeightPerItem() {
		return this.heightPerItem;
	}
	public void SetHeightPerItem( int HeightPerItem ) {
		this.heightPerItem = HeightPerItem;
	}
	public void SetWidthPerItem( int WidthPerItem ) {
		// itemsPerRow is fixed here from the current child width and is not recomputed later. For
		// example, a width of 600 and items 180 wide give 600 / 180 = 3.33, floored to 3 per row.
		this.widthPerItem = WidthPerItem;
		// The same per-row rule as ZenmevelButtonSet: at least one item per row.
		this.itemsPerRow = (int)Math.Floor( (double)( this.childBounds.width / this.widthPerItem ) );
		if ( this.itemsPerRow < 1 )
			this.itemsPerRow = 1;
	}
	public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> NewItemClickedDelegate ) {
		this.itemClickedDelegate = NewItemClickedDelegate;
	}
	public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<IBoundedSelfRenderer> NewItemMouseoverDelegate ) {
		this.itemMouseoverDelegate = NewItemMouseoverDelegate;
	}

	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
		Rect RenderBounds = this.GetBounds( ParentBounds );
		float CurrentX = 0f;
		float CurrentY = 0f;
		if ( !this.NeverShowScrollbar ) {
			this.scrollViewRect.width = this.childBounds.width - 20f;
			// The scroll content is sized as if each item had its own row, and is never smaller
			// than the visible bounds.
			this.scrollViewRect.height = this.heightPerItem * this.items.Count;
			if ( this.scrollViewRect.height < RenderBounds.height )
				this.scrollViewRect.height = RenderBounds.height;
			this.scrollPosition = GUI.BeginScrollView( RenderBounds, this.scrollPosition, this.scrollViewRect, false, this.AlwaysShowScrollbar );
		} else {
			// Without a scroll view, rects are laid out in the parent's space, so layout starts at
			// the control's own corner.
			CurrentX = RenderBounds.x;
			CurrentY = RenderBounds.y;
		}
		float StartX = CurrentX;
		float StartY = CurrentY;
		// The 20 pixels left for the scrollbar apply only while widthPerItem is still -1.
		float ItemWidth = RenderBounds.width - 20f;
		this.clickedItems.Clear();
		GUIStyle CurrentGUIStyle;
		int currentX = 0;
		int currentY = 0;
		Rect ContentRect;
		Vector2 CorrectedMousePosition;
		// The mouse is made relative to the control so that it can be compared with the rects laid
		// out inside it.
		CorrectedMousePosition.x = MousePositionFromTopLeft.x - RenderBounds.x;
		CorrectedMousePosition.y = MousePositionFromTopLeft.y - RenderBounds.y;
		switch ( this.MouseoverCorrectionType  ) {
			case ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForGameButtonWindow:
				CorrectedMousePosition.x += 6f;
				CorrectedMousePosition.y += 10f;
			break;
			case ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForPlanetarySummaryWindow:
			break;
		}
		IBoundedSelfRenderer CurrentItem;
		for ( int i = 0; i < this.items.Count; i++ ) {
			CurrentItem = this.items[i];
			ContentRect = new Rect( CurrentX, CurrentY, ( this.widthPerItem != -1 ) ? ( this.widthPerItem ) : ( ItemWidth ), this.heightPerItem );
			// A null entry still takes a grid slot and may reach the mouseover delegate, but it
			// draws no button and cannot be clicked.
			if ( CurrentItem != null ) {
				CurrentGUIStyle = CurrentItem.Style;
				if ( CurrentGUIStyle == null ) {
					if ( GUI.Button( ContentRect, "" ) && this.IsEnabled )
						this.clickedItems.Add( CurrentItem );
				} else {
					if ( GUI.Button( ContentRect, "", CurrentGUIStyle ) && this.IsEnabled )
						this.clickedItems.Add( CurrentItem );
				}
				// Drawn after the button, so the item's own drawing sits on top of it.
				CurrentItem.RenderSelf( ContentRect, this.IsEnabled );
			}
			currentX++;
			CurrentX += ContentRect.width;
			if ( currentX >= this.itemsPerRow ) {
				currentY++;
				CurrentY += ContentRect.height;
				currentX = 0;
				CurrentX = StartX;
			}
			// The rect is moved into the mouse's space only after the layout cursor has advanced,
			// so the layout itself is unaffected.
			if ( this.NeverShowScrollbar ) {
				ContentRect.x -= RenderBounds.x;
				ContentRect.y -= RenderBounds.y;
			} else
				ContentRect.y -= scrollPosition.y;
			if ( this.itemMouseoverDelegate != null && ContentRect.Contains( CorrectedMousePosition ) ) {
				this.itemMouseoverDelegate( CurrentItem );
			}
		}
		if ( !this.NeverShowScrollbar )
			GUI.EndScrollView();
		// If the last click was at 5.0s and this one is at 5.2s, then 0.2 < 0.3, so the click
		// counts as a harder click. lastClicked changes only on frames that had a click.
		if ( this.clickedItems.Count > 0 ) {
			bool AsHarderClick = false;
			if ( Time.time - this.lastClicked < 0.3 )
				AsHarderClick = true;
			foreach ( IBoundedSelfRenderer CurrentItem2 in this.clickedItems ) {
				if ( this.itemClickedDelegate != null )
					ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<IBoundedSelfRenderer>( this.itemClickedDelegate, CurrentItem2, AsHarderClick );
			}
			this.lastClicked = Time.time;
		}
	}
}
