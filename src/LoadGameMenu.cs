/*
 * Lists the .sav files in the Save folder and lets the player load, delete or re-sort them, or
 * dump one in debug mode. SubclassPreShow rebuilds the list from disk and is called again after a
 * delete or a sort toggle to refresh it. The refresh and every button handler share the static
 * tempFileDataList as scratch and clear it before each use. Loading and dumping require exactly
 * one selected save and a RunStatus of GameStart. The list stores names without extension, so
 * paths are rebuilt as CurrentDirectory + "Save/" + name + ".sav".
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoadGameMenu : AbstractZenmevelWindow
{
    public static LoadGameMenu Instance = new LoadGameMenu();

    private ZenmevelButtonFileDataSet saveGameToggleSet = null;
    private ZenmevelButton dumpButton = null;

    private LoadGameMenu() : base( WindowOrderTier.Bottom )
        => AllowsDragging = false;

    protected override void SubclassReinitializeForNewGame() { }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "WindowHeader_LoadGame" );

        saveGameToggleSet = AddButtonFileDataSet( 800, 400, ZenmevelSize.Create( 400, 20 ), null, ( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick ) =>
        {
            // A left double-click with at most one item selected loads the clicked save. Any other
            // click narrows a multi-selection to the clicked item, unless Shift or Ctrl is held,
            // in which case the multi-selection is kept.
            if (!IsDoubleClick || ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Left || saveGameToggleSet.SelectedItemCount > 1)
            {
                if (saveGameToggleSet.SelectedItemCount > 1)
                {
                    bool flag = Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift] || Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl];
                    if (!flag)
                    {
                        saveGameToggleSet.ClearSelection();
                        saveGameToggleSet.AddSelectedItem(Item);
                    }
                }
            }
            else
            {
                saveGameToggleSet.AddSelectedItem(Item);
                HandleRequestToActuallyLoadGame();
            }
        } );

        BeginRow();

        // Spacer width is the list's child width minus 700 for the buttons and gaps to its right.
        // For example, a width of 800 leaves a spacer of 100, pushing the buttons to the right.
        AddLabel( (int)saveGameToggleSet.childBounds.width - 120 - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, "" );

        dumpButton = AddButton( 120, 26, Language.Current.GetValue( "Dump" ), delegate
        {
            tempFileDataList.Clear();
            tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );

            if ( tempFileDataList.Count == 1 &&
                 Game.Instance.RunStatus == RunStatus.GameStart )
            {
                string source = Configuration.CurrentDirectory + "Save/" + tempFileDataList[0].Filename + ".sav";
                string[] sourceLines = File.ReadAllLines( source );
                // A dumpable file has a header line starting with COMP followed by a line of
                // GZip-compressed text. Anything else, including a file with a single line, gets
                // the too-old popup.
                if ( sourceLines.Length > 1 && sourceLines[0].StartsWith( "COMP" ) )
                {
                    string compressedText = sourceLines[1];
                    string sourceText = Compressor.DecompressStringGZip( compressedText, false );
                    // Dropping the reference to the compressed string before the GC.Collect below
                    // lets that large string be reclaimed right after the dump.
                    compressedText = null;

                    string target = source + ".dmp";
                    // Deleting first matters because the writes below append; without it, an old
                    // dump would stay ahead of the new content.
                    if ( File.Exists( target ) )
                        File.Delete( target );
                    // The dump keeps the original header line and puts the decompressed text in
                    // place of the compressed line.
                    Configuration.AppendTextToFile( target, sourceLines[0] + "\n", 0 );
                    Configuration.AppendTextToFile( target, sourceText, 0 );

                    GC.Collect();
                }
                else
                {
                    Game.Instance.ShowModelessPopup( "Could not dump", "Dump file is from too old of a version of the game to dump." );
                }
            }
        } );

        _ = AddLabel( 20, 20, "" );

        _ = AddButton( 100, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
        } );

        _ = AddLabel( 20, 20, "" );

        _ = AddButton( 100, 26, Language.Current.GetValue( "Delete" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );

            tempFileDataList.Clear();
            tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );

            // A selection of zero or several saves is refused, so only one save can be deleted at
            // a time.
            if ( tempFileDataList.Count != 1 )
            {
                Game.Instance.ShowModelessPopup( Language.Current.GetValue( "NoSave" ),
                    Language.Current.GetValue( "DeleteNoSaveSelected" ) );
            }
            else
            {
                string fileToDelete = tempFileDataList[0].Filename;
                // The file name is captured before the popup opens, so confirming later deletes
                // the save that was selected when Delete was pressed.
                ConfirmPopup.Instance.Show( "DeleteSave '" + fileToDelete + "'?", delegate
                {
                    File.Delete( Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav" );
                    // Rebuilds the list so the deleted save disappears from it.
                    SubclassPreShow();
                }, null );
            }
        } );

        _ = AddLabel( 20, 20, "" );

        _ = AddButton( 140, 26, Language.Current.GetValue( "SortByDate" ), delegate
        {
            // The flag flips on each press, and the list is rebuilt at once in the new order.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            SubclassPreShow();
        } );

        _ = AddLabel( 20, 20, "" );

        _ = AddButton( 140, 26, Language.Current.GetValue( "Load" ), delegate
        {
            HandleRequestToActuallyLoadGame();
        } );

        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        try
        {
            string directory = Configuration.CurrentDirectory + "Save/";
            // Creates the Save folder on first use so that GetFiles does not throw on a missing
            // directory.
            if ( !Directory.Exists( directory ) )
                _ = Directory.CreateDirectory( directory );
            string[] filenames = Directory.GetFiles( directory, "*.sav", SearchOption.TopDirectoryOnly );

            tempFileDataList.Clear();
            foreach ( var filename in filenames )
            {
                tempFileDataList.Add( new ZenmevelButtonFileDataSet.FileData(
                    Path.GetFileNameWithoutExtension( filename ), File.GetLastWriteTime( filename ) ) );
            }

            if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
            {
                // Newest first; saves with equal write times fall back to name order, so B and A
                // written at the same moment list as A, then B. Without the flag, the order is
                // whatever Directory.GetFiles returns.
                tempFileDataList.Sort( ( ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 ) =>
                {
                    int result = s2.LastUpdated.CompareTo( s1.LastUpdated );
                    return result != 0 ? result : s1.Filename.CompareTo( s2.Filename );
                } );
            }

            saveGameToggleSet.SetItems( tempFileDataList );
        }
        catch ( Exception e )
        {
            _ = e;
        }
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        // This runs every frame, so turning debug output on or off shows or hides Dump without
        // reopening the window.
        dumpButton.IsVisible = Game.Instance.DebugOutputOn;
        return true;
    }

    private void HandleRequestToActuallyLoadGame()
    {
        tempFileDataList.Clear();
        tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
        // With no selection, several selections, or a status other than GameStart, nothing happens
        // and the window stays open.
        if ( tempFileDataList.Count == 1 )
        {
            if ( Game.Instance.RunStatus == RunStatus.GameStart )
            {
                ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.DoLoadGame(
                    Configuration.CurrentDirectory + "Save/" + tempFileDataList[0].Filename + ".sav" );
            }
        }
    }

    /// <summary>
    /// Shared scratch list; because it is static, all handlers reuse one instance, and each use
    /// clears it first.
    /// </summary>
    private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();
}
