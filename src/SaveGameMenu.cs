/*
 * Provides the full-screen save-game window as a single static instance: a clickable list of .sav
 * files from the Save folder, a name textbox and Cancel, Delete, sort-by-date and Save buttons.
 * Clicking a file copies its name into the textbox, and a double-click or Save calls DoSave. Each
 * time the window is shown, SubclassPreShow rebuilds the file list from disk, and Delete and the
 * sort toggle call it again to refresh. A static scratch list is shared between the delete handler
 * and the list rebuild.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class SaveGameMenu : AbstractZenmevelWindow
{
	public static SaveGameMenu Instance = new SaveGameMenu();
	private ZenmevelButtonFileDataSet saveGameToggleSet = null;
	private ZenmevelTextbox saveNameTextbox = null;

    /// <summary>
    /// Reused scratch buffer; each user clears it first, and its contents are only valid until the
    /// next Clear.
    /// </summary>
    private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();

	private SaveGameMenu() : base( WindowOrderTier.Bottom )
	{
		this.AllowsDragging = false;
		this.SuppressesGameHUD = true;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "WindowHeader_SaveGame" );
        saveGameToggleSet = AddButtonFileDataSet( 800, 400, ZenmevelSize.Create( 400, 20 ), null,
                delegate( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick )
                {
                    // Without Shift or Ctrl held, a click on a multi-selection collapses it to the
                    // clicked file.
                    if ( saveGameToggleSet.SelectedItemCount > 1 && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift] && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] )
                    {
                        saveGameToggleSet.ClearSelection();
						saveGameToggleSet.AddSelectedItem( Item );
                    }
                    saveNameTextbox.SetText( Item.Filename );
					if ( IsDoubleClick )
						DoSave();
                } );
		this.saveNameTextbox = AddTextbox( 700, 26, "" );

        this.BeginRow();
		this.AddLabel( 20, 20, "" );
		this.AddButton(100, 26, Language.Current.GetValue("Cancel"), delegate
			{
				this.ShouldBeDrawnNextGUIFrame = false;
			});
		this.AddLabel( 20, 20, "" );
        this.AddButton( 100, 26, Language.Current.GetValue("Delete"), delegate
            {
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                tempFileDataList.Clear(); tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
                // Deletion needs exactly one selected file; none or several only show a popup.
                if ( tempFileDataList.Count != 1 )
                {
                    Game.Instance.ShowModelessPopup( Language.Current.GetValue("NoSave"), Language.Current.GetValue( "DeleteNoSaveSelected" ) );
                    return;
                }
                string fileToDelete = tempFileDataList[0].Filename;
                ConfirmPopup.Instance.Show( "DeleteSave '" + fileToDelete + "'?",
                    delegate
                    {
                        // The path is rebuilt from the Save folder, the listed name and the .sav
                        // extension, and the listing is refreshed once the file has been deleted.
                        File.Delete( Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav" );
                        SubclassPreShow();
                    },
                    null );
            } );
		this.AddLabel( 20, 20, "" );
		this.AddButton(140, 26, Language.Current.GetValue("SortByDate"), delegate
			{
				// Flips the stored sort preference and rebuilds the list so the new order shows at
				// once.
				Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
				SubclassPreShow();
			});
		this.AddLabel( 20, 20, "" );
		this.AddButton(140, 26, Language.Current.GetValue("Save"), delegate
			{
				DoSave();
			});
        this.EndRow();
        this.SetFromControls();
    }

	private void DoSave()
	{
		string inputtedSaveName = saveNameTextbox.GetText();
		// A name that fails validation is silently ignored, and the window stays open.
		if ( !Configuration.ValidateFilename( inputtedSaveName ) )
			return;
		string validFileName = Configuration.CurrentDirectory + "Save/" + inputtedSaveName + ".sav";
        // No save is made while the run status is GameStart; otherwise the window closes and the
        // game saves to the built path.
        if ( Game.Instance.RunStatus != RunStatus.GameStart )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
			Game.Instance.DoSaveGame( validFileName, true );
        }
    }

	protected override void SubclassPreShow()
	{
		try
		{
			string modDir = Configuration.CurrentDirectory + "Save/";
			// The Save folder is created on first show so the file listing does not fail.
			if ( !Directory.Exists( modDir ) )
				Directory.CreateDirectory( modDir );
			string[] fileNames = Directory.GetFiles( modDir, "*.sav", SearchOption.TopDirectoryOnly );
            
            tempFileDataList.Clear();
			foreach ( string fileNameTemp in fileNames )
			{
				// Files are listed by name without the extension, paired with their last write
				// time.
				tempFileDataList.Add( new ZenmevelButtonFileDataSet.FileData( Path.GetFileNameWithoutExtension( fileNameTemp ), File.GetLastWriteTime( fileNameTemp ) ) );
			}
			// With date sorting on, the newest files come first and equal times fall back to name
			// order; otherwise the order from Directory.GetFiles is kept.
			if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
				tempFileDataList.Sort( ( ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 ) => { int dateComp = s2.LastUpdated.CompareTo( s1.LastUpdated ); if ( dateComp != 0 ) return dateComp; return s1.Filename.CompareTo( s2.Filename ); } );
            // An exception during listing skips this call, so the control keeps the items it had
            // before.
            saveGameToggleSet.SetItems( tempFileDataList );
		}
		catch ( Exception )
		{
		}
	}

	protected override bool SubclassPreRender()
	{
        // Recentred on every render, and returning true lets the window draw.
        this.CenterWindow();
		return true;
	}
}
