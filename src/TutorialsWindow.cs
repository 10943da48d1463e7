/*
 * Lists every tutorial plus a separator and two help entries as a selectable button set. The
 * chosen entry runs on a double-click or through the Play Selected button. Each entry is a
 * TutorialItem: one built from a Tutorial starts it and closes the window, and one built from an
 * identifier dispatches in Process to a document, a web page or an error popup. The Main Menu
 * button hides this window and shows the main menu.
 */
using System.Collections.Generic;

public class TutorialsWindow : AbstractZenmevelWindow {
  public static TutorialsWindow Instance = new TutorialsWindow();

  /// <summary>
  /// The Tutorial constructor leaves Identifier null and the string constructor leaves Tutorial
  /// null; Process branches on whether Tutorial is null.
  /// </summary>
  public class TutorialItem {
    public string Identifier;
    public string Text;
    public Tutorial Tutorial;

    public TutorialItem(string Identifier, string Text) {
      this.Identifier = Identifier;
      this.Text = Text;
    }

    public TutorialItem(Tutorial Tutorial) {
      this.Tutorial = Tutorial;
      this.Text = Tutorial.ToString();
    }

    public override string ToString() {
      return Text;
    }

    public void Process() {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      if (Tutorial != null) {
        Tutorial.Start();

        // Starting a tutorial hides the window, while the identifier branches leave it open.
        Instance.ShouldBeDrawnNextGUIFrame = false;
      }
      else {
        switch (this.Identifier) {
          case "Manual":
            // Opens the first PDF if it exists, otherwise the second path without checking it.
            // Process.Start hands the path to the operating system's default handler.
            string manualFilePath = Configuration.CurrentBaseDirectory + "/VendorAIWarManual.pdf";
            if (System.IO.File.Exists(manualFilePath))
              System.Diagnostics.Process.Start(manualFilePath);
            else
              System.Diagnostics.Process.Start(Configuration.CurrentBaseDirectory + "/AIWarManual.pdf");
            break;
          case "FastFacts":
            System.Diagnostics.Process.Start("http://wiki.example/mediawiki/index.php?title=AI_War_-_Fast_Facts");
            break;
          case "Strategy":
            System.Diagnostics.Process.Start("http://wiki.example/mediawiki/index.php?title=AI_War:Fleet_Command");
            break;
          // The "---" separator entry gives the same no-selection popup as pressing Play Selected
          // without a single choice.
          case "---":
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("TutorialNoTutorialSelectedErrorHeader"), Language.Current.GetValue("TutorialNoTutorialSelectedErrorMessage"));
            break;
          // An unknown identifier does nothing beyond the sound already played.
          default:
            return;
        }
      }
    }
  }

  private ZenmevelButtonToggleSet<TutorialItem> tutorialButtonSet = null;

  private TutorialsWindow()
    : base(WindowOrderTier.Bottom) {
    AllowsDragging = false;
  }

  protected override void SubclassReinitializeForNewGame() {
  }

  protected override void SubclassInit() {
    ToolbarText = Language.Current.GetValue("TutorialWindowHeader");

    AddLabel(800, 20, Language.Current.GetValue("TutorialHeader")).InnerColor = ColorMath.Yellow;
    AddLabel(800, 120, Language.Current.GetValue("TutorialText"));
    tutorialButtonSet = this.AddButtonToggleSet<TutorialItem>(800, 208, ZenmevelSize.Create(750, 26),
      null,
      (TutorialItem Item, bool IsDoubleClick) => {
        // Keeps the selection to one item: when a click leaves several items selected, only the
        // clicked item remains. A double-click then runs that item at once.
        if (tutorialButtonSet.SelectedItemCount > 1) {
          tutorialButtonSet.ClearSelection();
          tutorialButtonSet.AddSelectedItem(Item);
        }

        if (IsDoubleClick) {
          Item.Process();
        }
      },
      (TutorialItem Item) => {
        return ZenmevelGUIContent.GetNextFree(Item.Text);
      });
    tutorialButtonSet.ClearItems();
    int lastLevel = 0;
    foreach (Tutorial tut in Tutorial.Tutorials) {
      if (lastLevel != tut.TutorialLevel) {
        lastLevel = tut.TutorialLevel;
      }
      tutorialButtonSet.AddItem(new TutorialItem(tut));
    }
    tutorialButtonSet.AddItem(new TutorialItem("---", "---"));
    tutorialButtonSet.AddItem(new TutorialItem("FastFacts", Language.Current.GetValue("TutorialFastFacts")));
    tutorialButtonSet.AddItem(new TutorialItem("Strategy", Language.Current.GetValue("TutorialWiki")));
    // The first entry starts selected. The three fixed entries added above guarantee that index 0
    // exists.
    tutorialButtonSet.AddSelectedItem(tutorialButtonSet.GetItems()[0]);

    this.BeginRow();
    AddButton(100, 26, Language.Current.GetValue("MainMenu"), () => {
      Game.Instance.PlaySound("TabChange", SoundType.Interface);
      this.ShouldBeDrawnNextGUIFrame = false;
      MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    });
    AddLabel(20, 20, "");
    AddButton(200, 26, Language.Current.GetValue("PlaySelected"), () => {
      List<TutorialItem> items = new List<TutorialItem>(tutorialButtonSet.GetSelectedItems());

      // Both zero and several selected items show the error popup instead of running anything.
      if (items.Count != 1) {
        Game.Instance.PlaySound("TabChange", SoundType.Interface);
        Game.Instance.ShowModelessPopup(Language.Current.GetValue("TutorialNoTutorialSelectedErrorHeader"), Language.Current.GetValue("TutorialNoTutorialSelectedErrorMessage"));
        return;
      }

      items[0].Process();
    });
    this.EndRow();

    SetFromControls();
  }

  protected override void SubclassPreShow() {
  }

  protected override bool SubclassPreRender() {
    CenterWindow();
    return true;
  }
}
