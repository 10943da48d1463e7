using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add this as a control to allow users to navigate a set of items that must be organized by type.
/// </summary>
public class ZenmevelButtonSet<ItemType> : AbstractZenmevelControl {

	private List<ItemType> items = new List<ItemType>();
	/// <summary>
	/// Controls whether the text on this button will be centered horizontally. Leave this off if you're drawing the text with code.
	/// </summary>
	public bool CenterTextHorizontally = true;
	/// <summary>
	/// Controls whether the text on this button will be centered vertically. Leave this off if you're drawing the text with code.
	/// </summary>
	public bool CenterTextVertically = true;
	/// <summary>
	/// Controls whether the secondary text on this button will be centered horizontally. Leave this off if you're drawing the text with code.
	/// </summary>
	public bool CenterSecondaryTextHorizontally = true;
	/// <summary>
	/// Controls whether the secondary text on this button will be centered vertically. Leave this off if you're drawing the text with code.
	/// </summary>
	public bool CenterSecondaryTextVertically = true;
	private int heightPerItem = -1;
	private int widthPerItem = -1;
	private int itemsPerRow = 1;
	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	public Vector2 ImageOffset = new Vector2( 0f, 0f );
	public Vector2 TextOffset = new Vector2( 0f, 0f );
	public Vector2 SecondaryTextOffset = new Vector2( 0f, 0f );
	/// <summary>
	/// If true, the vertical scrollbar is always shown, even when it is not needed.
	/// </summary>
	public bool AlwaysShowScrollbar = true;
	public bool NeverShowScrollbar = false;
	private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate = null;
	private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
	private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
	private ZenmevelGetGUIStyleForItemDelegate<ItemType> getGUIStyleForItemDelegate = null;
	private float lastClicked = 0f;
	private List<ItemType> clickedItems = new List<ItemType>();

	/// <summary>
	/// Sets the items
	/// </summary>
	public void SetItems( IEnumerable<ItemType> Items ) {
		this.items.Clear();
		if ( Items != null )
			this.items.AddRange( Items );
	}
	/// <summary>
	/// Gets the items.
	/// </summary>
	public List<ItemType> GetItems() {
		return this.items;
	}
	/// <summary>
	/// Adds a new item to the current button.
	/// </summary>
	public void AddItem( ItemType NewItem ) {
		this.items.Add( NewItem );
	}
	/// <summary>
	/// Clears the items.
	/// </summary>
	public void ClearItems() {
		this.items.Clear();
	}
	/// <summary>
	/// Removes the item.
	/// </summary>
	/// <param name='ItemToRemove'>
	/// Item to remove.
	/// </param>
	public void RemoveItem( ItemType ItemToRemove ) {
		if ( this.items.Contains( ItemToRemove ) )
			this.items.Remove( ItemToRemove );
	}
	/// <summary>
	/// Gets the height per item.
	/// </summary>
	/// <returns>
	/// The height per item.
	/// </returns>
	public int GetHeightPerItem() {
		return this.heightPerItem;
	}
	/// <summary>
	/// Sets the height per item.
	/// </summary>
	/// <param name='HeightPerItem'>
	/// Height per item.
	/// </param>
	public void SetHeightPerItem( int HeightPerItem ) {
		this.heightPerItem = HeightPerItem;
	}
	/// <summary>
	/// Sets the width per item.
	/// </summary>
	/// <param name='WidthPerItem'>
	/// Width per item.
	/// </param>
	public void SetWidthPerItem( int WidthPerItem ) {
		this.widthPerItem = WidthPerItem;
		// Integer division happens before the floor. A widthPerItem of 0 or -1, or one wider than
		// the bounds, gives at least one item per row.
		this.itemsPerRow = (int)Math.Floor( (double)( this.childBounds.width / this.widthPerItem ) );
		if ( this.itemsPerRow < 1 )
			this.itemsPerRow = 1;
	}
	/// <summary>
	/// Sets the item clicked delegate.
	/// </summary>
	/// <param name='NewItemClickedDelegate'>
	/// New item clicked delegate.
	/// </param>
	public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate ) {
		this.itemClickedDelegate = NewItemClickedDelegate;
	}
	/// <summary>
	/// Sets the item to GUI content delegate.
	/// </summary>
	/// <param name='NewItemToGUIContentDelegate'>
	/// New item to GUI content delegate.
	/// </param>
	public void SetItemToGUIContentDelegate( ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate ) {
		this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
	}
	/// <summary>
	/// Sets the item mouseover delegate.
	/// </summary>
	/// <param name='NewItemMouseoverDelegate'>
	/// New item mouseover delegate.
	/// </param>
	public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ) {
		this.itemMouseoverDelegate = NewItemMouseoverDelegate;
	}
	/// <summary>
	/// Sets the GetGUIStyleForItemDelegate delegate.
	/// </summary>
	/// <param name='NewGetGUIStyleForItemDelegate'>
	/// New GUIStyle for item delegate.
	/// </param>
	public void SetGetGUIStyleForItemDelegate( ZenmevelGetGUIStyleForItemDelegate<ItemType> NewGetGUIStyleForItemDelegate ) {
		this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
	}
	/// <summary>
	/// Render the specified button.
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
		// With scrolling, positions are relative to the scroll view. Without it, they start at the
		// control's own bounds.
		if ( !this.NeverShowScrollbar ) { 
			this.scrollViewRect.width = this.childBounds.width - 20f;
			// The height assumes one item per row, so multi-column layouts get extra scroll space.
			// heightPerItem must be set first, because -1 gives a negative height.
			this.scrollViewRect.height = this.heightPerItem * this.items.Count;
			if ( this.scrollViewRect.height < RenderBounds.height )
				this.scrollViewRect.height = RenderBounds.height;
			this.scrollPosition = GUI.BeginScrollView( RenderBounds, this.scrollPosition, this.scrollViewRect, false, this.AlwaysShowScrollbar );
		} else {
			CurrentX = RenderBounds.x;
			CurrentY = RenderBounds.y;
		}
		float StartX = CurrentX;
		float StartY = CurrentY;
		// With no widthPerItem, items span the control minus 20 for the vertical scrollbar.
		float ItemWidth = RenderBounds.width - 20f;
		this.clickedItems.Clear();
		ZenmevelGUIContent CurrentContent;
		GUIStyle CurrentGUIStyle;
		int currentX = 0;
		int currentY = 0;
		Rect ContentRect;
		float x, y;
		Texture2D CurrentColoredTexture;
		for ( int i = 0; i < this.items.Count; i++ ) {
			ItemType CurrentItem = this.items[i];
			// With no content delegate, the item's ToString text is used.
			if ( this.itemToGUIContentDelegate == null )
				CurrentContent = ZenmevelGUIContent.GetNextFree( CurrentItem.ToString() );
			else
				CurrentContent = this.itemToGUIContentDelegate( CurrentItem );
			if ( this.getGUIStyleForItemDelegate == null )
				CurrentGUIStyle = null;
			else
				CurrentGUIStyle = this.getGUIStyleForItemDelegate( CurrentItem );
			ContentRect = new Rect( CurrentX, CurrentY, ( this.widthPerItem != -1 ) ? ( this.widthPerItem ) : ( ItemWidth ), this.heightPerItem );
			if ( CurrentGUIStyle == null ) {
				if ( GUI.Button( ContentRect, "" ) && this.IsEnabled )
					this.clickedItems.Add( CurrentItem );
			} else {
				if ( GUI.Button( ContentRect, "", CurrentGUIStyle ) && this.IsEnabled )
					this.clickedItems.Add( CurrentItem );
			}
			// Textures are drawn only on the real repaint pass, so they are not drawn more than
			// once per frame. Tinted copies are drawn over the base image.
			if ( CurrentContent.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint ) {
				Game.Instance.renderer.DrawGUITexture( CurrentContent.BottomImage, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				if ( CurrentContent.BottomImageDiffuseColor != ColorMath.White ) {
					CurrentColoredTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength( CurrentContent.BottomImage, CurrentContent.BottomImageDiffuseColor, CurrentContent.BottomImage.width );
					Game.Instance.renderer.DrawGUITexture( CurrentColoredTexture, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				}
			}
			if ( CurrentContent.MiddleImage != null && Game.IsLastOnGUICallBeforeActualRepaint ) {
				Game.Instance.renderer.DrawGUITexture( CurrentContent.MiddleImage, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				if ( CurrentContent.MiddleImageDiffuseColor != ColorMath.White ) {
					CurrentColoredTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength( CurrentContent.MiddleImage, CurrentContent.MiddleImageDiffuseColor, CurrentContent.MiddleImage.width );
					Game.Instance.renderer.DrawGUITexture( CurrentColoredTexture, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				}
			}
			if ( CurrentContent.TopImage != null && Game.IsLastOnGUICallBeforeActualRepaint ) {
				Game.Instance.renderer.DrawGUITexture( CurrentContent.TopImage, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				if ( CurrentContent.TopImageDiffuseColor != ColorMath.White ) {
					CurrentColoredTexture = ZenmevelGUIContent.GetTextureByColorAndSideLength( CurrentContent.TopImage, CurrentContent.TopImageDiffuseColor, CurrentContent.TopImage.width );
					Game.Instance.renderer.DrawGUITexture( CurrentColoredTexture, ContentRect.xMin + 4f + this.ImageOffset.x, ContentRect.yMin + 4f + this.ImageOffset.y );
				}
			}
			if ( CurrentContent.Text != null && CurrentContent.Text != "" ) {
				x = ContentRect.xMin + this.TextOffset.x;
				y = ContentRect.yMin + this.TextOffset.y;
				ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( x, y, ContentRect.width, ContentRect.height ), CurrentContent.Text, CurrentContent.TextFont, this.CenterTextHorizontally, this.CenterTextVertically, CurrentContent.TextMainColor );
			}
			if ( CurrentContent.SecondaryText != null && CurrentContent.SecondaryText != "" ) {
				x = ContentRect.xMin + this.SecondaryTextOffset.x;
				y = ContentRect.yMin + this.SecondaryTextOffset.y;
				ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( x, y, ContentRect.width, ContentRect.height ), CurrentContent.SecondaryText, CurrentContent.SecondaryTextFont, this.CenterSecondaryTextHorizontally, this.CenterSecondaryTextVertically, CurrentContent.SecondaryTextMainColor );
			}
			currentX++;
			CurrentX += ContentRect.width;
			// Items fill rows left to right and then wrap to the next row.
			if ( currentX >= this.itemsPerRow ) {
				currentY++;
				CurrentY += ContentRect.height;
				currentX = 0;
				CurrentX = StartX;
			}
			// Converts to screen space for the mouseover test. This runs after layout has
			// advanced, so the layout is unaffected.
			if ( !this.NeverShowScrollbar ) {
				ContentRect.x += RenderBounds.x;
				ContentRect.y += RenderBounds.y;
				ContentRect.y -= scrollPosition.y;
			}
			if ( this.itemMouseoverDelegate != null && ContentRect.Contains( MousePositionFromTopLeft ) ) {
				this.itemMouseoverDelegate( CurrentItem );
			}
		}
		if ( !this.NeverShowScrollbar )
			GUI.EndScrollView();
		// A second click within 0.3 seconds counts as a harder click. The delegate runs through
		// the manager, not inside the GUI pass.
		if ( this.clickedItems.Count > 0 ) {
			bool AsHarderClick = false;
			if ( Time.time - this.lastClicked < 0.3 )
				AsHarderClick = true;
			foreach ( ItemType CurrentItem in this.clickedItems ) {
				if ( this.itemClickedDelegate != null )
					ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<ItemType>( this.itemClickedDelegate, CurrentItem, AsHarderClick );
			}
			this.lastClicked = Time.time;
		}
	}
}
