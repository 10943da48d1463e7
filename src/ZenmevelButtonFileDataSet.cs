using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.HotM.ExternalVis;
using Zenmevel.HotM.ExternalVis.Config;

/// <summary>
/// Create a new instance of this and add it as a control. It allows you to allow the user to select from a list of files with file names.
/// </summary>
public class ZenmevelButtonFileDataSet : AbstractZenmevelControl {
	
	/// <summary>
	/// Equality is by reference, so selection lookups need the same instances that were passed to
	/// SetItems or AddItem.
	/// </summary>
	public class FileData {
		public string Filename;
		public DateTime LastUpdated;

		public FileData( string Filename, DateTime LastUpdated ) {
			this.Filename = Filename;
			this.LastUpdated = LastUpdated;
		}
	}

	private List<FileData> items = new List<FileData>();
	/// <summary>
	/// Runs parallel to items and must stay the same length. Every add and clear touches both
	/// lists.
	/// </summary>
	private List<bool> selectionStates = new List<bool>();
	/// <summary>
	/// Only selected entries are stored, so recalling can add selections but never clears any.
	/// </summary>
	private Dictionary<FileData, bool> rememberedSelectionStates = null;
	private int itemsPerColumn = 1;
	private ZenmevelSize sizePerItem = ZenmevelSize.Create( 0, 0 );
	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	public bool AllowMultiSelect = true;
	public bool AlwaysShowScrollbar = true;
	private ZenmevelButtonSetItemClicked<FileData> itemClickedDelegate = null;
	private ZenmevelButtonSetItemMouseoverDelegate<FileData> itemMouseoverDelegate = null;
	private float xPadding = 4f;
	private float lastClicked = 0f;
	private List<FileData> clickedItems = new List<FileData>();

	/// <summary>
	/// Sets the items
	/// </summary>
	public void SetItems( IEnumerable<FileData> Items ) {
		// Any existing selection is dropped. Call MemorizeSelectionStates before this and
		// RecallSelectionStates after to keep it.
		this.items.Clear();
		this.selectionStates.Clear();
		if ( Items != null ) {
			this.items.AddRange( Items );
			// A null Items leaves both lists empty.
			while ( this.selectionStates.Count < this.items.Count )
				this.selectionStates.Add( false );
		}
	}
	/// <summary>
	/// Keeps track of *only* the items that are currently selected in a set, such that you can recall them later with RecallSelectionStates
	/// </summary>
	public void MemorizeSelectionStates() {
		if ( this.rememberedSelectionStates == null )
			this.rememberedSelectionStates = new Dictionary<FileData, bool>();
		else
			this.rememberedSelectionStates.Clear();
		for ( int i = 0; i < selectionStates.Count; i++ ) {
			if ( selectionStates[i] )
				this.rememberedSelectionStates[ items[i] ] = true;
		}
	}
	/// <summary>
	/// Recalls the items last memorized with MemorizeSelectionStates
	/// </summary>
	public void RecallSelectionStates() {
		// Does nothing until MemorizeSelectionStates has run at least once.
		if ( this.rememberedSelectionStates == null )
			return;
		for ( int i = 0; i < items.Count; i++ ) {
			if ( this.rememberedSelectionStates.ContainsKey( items[ i ] ) )
				this.selectionStates[ i ] = true;
		}
	}
	/// <summary>
	/// Takes a single FileData item. This sets a selection state only if AllowMultiSelect is set to true. AllowMultiSelect is set to true by default for FileData Sets.
	/// </summary>
	public void AddSelectedItem( FileData NewSelectedItem ) {
		// With single-select, the old selection is cleared before the match is made. If no item
		// matches, the call leaves nothing selected.
		if ( this.AllowMultiSelect == false )
			this.ClearSelection();
		for ( int i = 0; i < items.Count; i++ ) {
			if ( items[i].Equals( NewSelectedItem ) )
				this.selectionStates[ i ] =  true;
		}
	}
	/// <summary>
	/// Takes a list of FileData. This sets selection states and only selects the last element in the list of FileData if AllowMultiSelect is set to false. AllowMultiSelect is set to true by default for FileData sets.
	/// </summary>
	public void AddSelectedItems( IEnumerable<FileData> NewSelectedItem ) {
		// Each call clears first under single-select, so only the last matching item stays
		// selected.
		foreach ( FileData Data in NewSelectedItem )
			this.AddSelectedItem( Data );
	}
	/// <summary>
	/// Removes a FileData from the selection
	/// </summary>
	public void RemoveSelectedItem( FileData NewSelectedItem ) {
		for ( int i = 0; i < items.Count; i++ ) {
			if ( items[i].Equals( NewSelectedItem ) )
				this.selectionStates[ i ] =  false;
		}
	}
	/// <summary>
	/// Clears the selected items from the UI control
	/// </summary>
	public void ClearSelection() {
		for ( int i = 0; i < items.Count; i++ )
			this.selectionStates[ i ] =  false;
	}
	/// <summary>
	/// Sets the selection all
	/// </summary>
	public void SetAllSelected() {
		for ( int i = 0; i < items.Count; i++ )
			this.selectionStates[ i ] =  true;
	}
	/// <summary>
	/// Randomizes the selection
	/// </summary>
	public void RandomizeSelection() {
		// Uses NonSimRandom, so UI randomness does not touch the simulation's random stream.
		for ( int i = 0; i < items.Count; i++ )
			this.selectionStates[ i ] =  Configuration.NonSimRandom.NextBool();
	}
	/// <summary>
	/// Gets the items.
	/// </summary>
	/// <returns>
	/// The items.
	/// </returns>
	public List<FileData> GetItems() {
		// Returns the live list. Adding or removing through it desyncs selectionStates.
		return this.items;
	}
	/// <summary>
	/// Clears the items
	/// </summary>
	public void ClearItems() {
		this.items.Clear();
		this.selectionStates.Clear();
	}
	/// <summary>
	/// Adds a FileData to the current control
	/// </summary>
	public void AddItem( FileData Item ) {
		this.items.Add( Item );
		this.selectionStates.Add( false );
	}
	/// <summary>
	/// Gets the selected items
	/// </summary>
	/// <returns>
	/// The selected items
	/// </returns>
	public IEnumerable<FileData> GetSelectedItems() {
		for ( int i = 0; i < items.Count; i++ ) {
			if ( this.selectionStates[i] )
				yield return this.items[i];
		}
	}
	/// <summary>
	/// Gets the current number of selected items
	/// </summary>
	public int SelectedItemCount {
		get {
			int count = 0;
			for ( int i = 0; i < items.Count; i++ ) {
				if ( this.selectionStates[i] )
					count++;
			}
			return count;
		}
	}
	/// <summary>
	/// Gets the current total number of items
	/// </summary>
	public int TotalItemCount {
		get {
			return this.items.Count;
		}
	}
	/// <summary>
	/// Sets the size per item
	/// </summary>
	public void SetSizePerItem( ZenmevelSize SizePerItem ) {
		this.sizePerItem = SizePerItem;
		// Items fill columns top to bottom; 20 is taken off for the horizontal scrollbar. E.g. a
		// height of 220 with 40-high items gives 5 per column. Call this after childBounds is set,
		// because bounds are not re-read later.
		this.itemsPerColumn = Mathf.FloorToInt( ( this.childBounds.height - 20f ) / this.sizePerItem.Height );
		if ( this.itemsPerColumn < 1 )
			this.itemsPerColumn = 1;
	}
	/// <summary>
	/// Sets the item clicked delegate.
	/// </summary>
	public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<FileData> NewItemClickedDelegate ) {
		this.itemClickedDelegate = NewItemClickedDelegate;
	}
	/// <summary>
	/// Sets the item mouseover delegate.
	/// </summary>
	public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<FileData> NewItemMouseoverDelegate ) {
		this.itemMouseoverDelegate = NewItemMouseoverDelegate;
	}
	/// <summary>
	/// Render the specified ParentBounds, EffectiveScrollPosition and MousePositionFromTopLeft.
	/// </summary>
	/// <param name='ParentBounds'>
	/// Parent bounds.
	/// </param>
	/// <param name='EffectiveScrollPosition'>
	/// Effective scroll position.
	/// </param>
	/// <param name='MousePositionFromTopLeft'>
	/// Mouse position from top left.
	/// </param>
	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
		Rect RenderBounds = this.GetBounds( ParentBounds );
		float CurrentX = 0f;
		float CurrentY = 0f;
		this.scrollViewRect.height = this.childBounds.height - 20f;
		// The grid scrolls sideways: 12 items, 5 per column and 200 wide give 3 columns, 600 wide.
		this.scrollViewRect.width = this.sizePerItem.Width * Mathf.CeilToInt( (float)this.items.Count / (float)this.itemsPerColumn );
		if ( this.scrollViewRect.width < RenderBounds.width )
			this.scrollViewRect.width = RenderBounds.width;
		this.scrollPosition = GUI.BeginScrollView( RenderBounds, this.scrollPosition, this.scrollViewRect, this.AlwaysShowScrollbar, false );
		float StartX = CurrentX;
		float StartY = CurrentY;
		this.clickedItems.Clear();
		int colIndex = 0;
		int rowIndex = 0;
		for ( int i = 0; i < this.items.Count; i++ ) {
			FileData CurrentItem = items[i];
			bool IsSelected = this.selectionStates[i];
			Rect ContentRect = new Rect( CurrentX, CurrentY, this.sizePerItem.Width, this.sizePerItem.Height );
			GUIStyle currentStyle = GUI.skin.customStyles[8];
			// Selected entries are drawn with custom style 8 to show the highlight.
			if ( ( IsSelected ? GUI.Button( ContentRect, "", currentStyle ) : GUI.Button( ContentRect, "" ) ) ) {
				if ( this.IsEnabled ) {
					// Toggles the clicked item. Under single-select, clicking the selected item
					// again leaves nothing selected.
					bool NewIsSelected = this.selectionStates[i];
					if ( this.AllowMultiSelect == false )
						this.ClearSelection();
					this.selectionStates[i] = !NewIsSelected;
					this.clickedItems.Add( CurrentItem );
				}
			}
			string rightSideText = CurrentItem.LastUpdated.ToShortDateString() + " " + CurrentItem.LastUpdated.ToShortTimeString();
			ZenmevelSize timeTextSize = Game.Instance.renderer.MeasureGUIText( rightSideText, FontType.LightSmall );
			float x, y;
			x = ContentRect.xMin + this.xPadding;
			y = ContentRect.yMin;
			ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( x, y, ContentRect.width - timeTextSize.Width - xPadding, ContentRect.height ), CurrentItem.Filename, FontType.LightNormal, false, true, ColorMath.White );
			// Dates are right-aligned, and the filename rect above is shortened by their width so
			// the two do not overlap.
			x = ContentRect.xMax - timeTextSize.Width - xPadding;
			y = ContentRect.yMin;
			ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( x, y, 10000f, ContentRect.height ), rightSideText, FontType.LightSmall, false, true, ColorMath.Thistle );
			rowIndex++;
			CurrentY += ContentRect.height;
			if ( rowIndex >= this.itemsPerColumn ) {
				colIndex++;
				CurrentX += ContentRect.width;
				rowIndex = 0;
				CurrentY = StartY;
			}
			// Turns scroll-view coordinates into the mouse's coordinates for the mouseover test: the
			// scroll view sits at RenderBounds. The rect is moved only after layout has advanced, so
			// the layout is unaffected. Both the x and y scroll are subtracted, since this grid
			// scrolls sideways.
			ContentRect.x += RenderBounds.x;
			ContentRect.x -= this.scrollPosition.x;
			ContentRect.y += RenderBounds.y;
			ContentRect.y -= this.scrollPosition.y;
			if ( this.itemMouseoverDelegate != null && ContentRect.Contains( MousePositionFromTopLeft ) ) {
				this.itemMouseoverDelegate( CurrentItem );
			}
		}
		GUI.EndScrollView();
		// Clicks are handed to the manager after EndScrollView rather than being called during
		// layout.
		if ( this.clickedItems.Count > 0 ) {
			bool AsHarderClick = false;
			// A second click within 0.3 seconds of the last one counts as a harder (double) click.
			if ( Time.time - this.lastClicked < 0.3 )
				AsHarderClick = true;
			foreach ( FileData CurrentData in this.clickedItems ) {
				if ( this.itemClickedDelegate != null )
					ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<FileData>( this.itemClickedDelegate, CurrentData, AsHarderClick );
			}
			this.lastClicked = Time.time;
		}
	}
}
