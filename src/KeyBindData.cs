/*
 * A context menu item that fires a key bind on left click, and optionally a second bind on right
 * click, along with the table of per-bind names and descriptions it reads. A click adds the bind
 * to the game's set of binds activated by the GUI that frame, unless it is already there, so one
 * bind fires at most once per frame. The item's caption appends the bind's current key combination
 * in parentheses. KeyBindData.Initialize must run before any item is built, because items fetch
 * their data from its table.
 */
using System;

public class KeyBindContextMenuItem : ContextMenuItem
{
	private readonly KeyBind keyBind;

	private readonly KeyBindData bindData;

	private readonly string bindingDescription;

	public string DisplayText;

	private readonly KeyBind rightClickKeyBind = KeyBind.None;

	private readonly KeyBindData rightClickKeyBindData = null;

	public KeyBindContextMenuItem(KeyBind KeyBind, string DisplayText)
	{
		keyBind = KeyBind;
		bindData = KeyBindData.GetDataForBind(KeyBind);
		// The suffix becomes " (keys)" when the binding has a non-empty description, and stays
		// empty otherwise.
		bindingDescription = "";
		if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(keyBind))
		{
			InputBindings.InputKeyBinding inputKeyBinding = Game.Instance.GameSettings.Bindings.Bindings[keyBind];
			bindingDescription = inputKeyBinding.GetHumanReadableDescription();
			if (bindingDescription.Length > 0)
			{
				bindingDescription = " (" + bindingDescription + ")";
			}
		}
		this.DisplayText = DisplayText;
	}

	/// <summary>
	/// Joins the keys of both binds into one suffix. For example, left "A" and right "B" give " (A
	/// / B)", and only right "B" gives " (B)". The closing parenthesis is added once, at the end,
	/// if anything was written.
	/// </summary>
	public KeyBindContextMenuItem(KeyBind KeyBind, KeyBind RightClickKeyBind, string DisplayText)
	{
		keyBind = KeyBind;
		bindData = KeyBindData.GetDataForBind(KeyBind);
		rightClickKeyBind = RightClickKeyBind;
		// The right-click bind is looked up even when it is None. None has a table entry with
		// empty texts.
		rightClickKeyBindData = KeyBindData.GetDataForBind(RightClickKeyBind);
		bindingDescription = "";
		if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(keyBind))
		{
			InputBindings.InputKeyBinding inputKeyBinding = Game.Instance.GameSettings.Bindings.Bindings[keyBind];
			string humanReadableDescription = inputKeyBinding.GetHumanReadableDescription();
			if (humanReadableDescription.Length > 0)
			{
				bindingDescription = " (" + humanReadableDescription;
			}
		}
		if (rightClickKeyBind != KeyBind.None && Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(rightClickKeyBind))
		{
			InputBindings.InputKeyBinding inputKeyBinding2 = Game.Instance.GameSettings.Bindings.Bindings[rightClickKeyBind];
			string humanReadableDescription2 = inputKeyBinding2.GetHumanReadableDescription();
			if (humanReadableDescription2.Length > 0)
			{
				bindingDescription = ((bindingDescription.Length <= 0) ? (" (" + humanReadableDescription2) : (bindingDescription + " / " + humanReadableDescription2));
			}
		}
		if (bindingDescription.Length > 0)
		{
			bindingDescription += ")";
		}
		this.DisplayText = DisplayText;
	}

	public override void HandleClick(ContextMenuClickData ClickData)
	{
		// A left click fires the main bind. A right click fires the second bind only if one was
		// given, and other clicks do nothing.
		if (ClickData.IsLeftClick)
		{
			if (!Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains(keyBind))
			{
				Game.Instance.PlaySound("TabChange", SoundType.Interface);
				Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add(keyBind);
				// Auto-close is requested only when the bind has a binding entry flagged for it.
				if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(keyBind) && Game.Instance.GameSettings.Bindings.Bindings[keyBind].TriesToAutoCloseContextMenu)
				{
					Game.Instance.CheckForContextMenuAutoClose();
				}
			}
		}
		else if (rightClickKeyBind != KeyBind.None && ClickData.IsRightClick && !Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains(rightClickKeyBind))
		{
			Game.Instance.PlaySound("TabChange", SoundType.Interface);
			Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add(rightClickKeyBind);
			if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(rightClickKeyBind) && Game.Instance.GameSettings.Bindings.Bindings[rightClickKeyBind].TriesToAutoCloseContextMenu)
			{
				Game.Instance.CheckForContextMenuAutoClose();
			}
		}
	}
	/// <summary>
	/// One buffer builds both the tooltip and the caption. Each use reads and resets it, so they do
	/// not mix.
	/// </summary>
	private readonly ZenmevelCharacterDoubleBuffer HandleMouseover_tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
	public override void HandleMouseover()
	{
		// Adds nothing unless this ActiveKeyBinds entry is set.
		if (Game.Instance.ActiveKeyBinds[189])
		{
			// A single bind shows only its description. A pair shows separate left-click and
			// right-click sections, each under its label.
			if (rightClickKeyBind == KeyBind.None)
			{
				HandleMouseover_tooltipBuffer.Add(bindData.Description);
			}
			else
			{
				HandleMouseover_tooltipBuffer.Add(Language.Current.GetValue("KeyBindContextMenuItem_LeftClick"));
				HandleMouseover_tooltipBuffer.Add('\n');
				HandleMouseover_tooltipBuffer.Add(bindData.Description);
				HandleMouseover_tooltipBuffer.Add("\n\n");
				HandleMouseover_tooltipBuffer.Add(Language.Current.GetValue("KeyBindContextMenuItem_RightClick"));
				HandleMouseover_tooltipBuffer.Add('\n');
				HandleMouseover_tooltipBuffer.Add(rightClickKeyBindData.Description);
				HandleMouseover_tooltipBuffer.Add('\n');
			}
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(HandleMouseover_tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
		}
	}

	public override string GetStringForDisplay()
	{
		// The caption is DisplayText followed by the key suffix built in the constructor.
		HandleMouseover_tooltipBuffer.Add(DisplayText);
		HandleMouseover_tooltipBuffer.Add(bindingDescription);
		return HandleMouseover_tooltipBuffer.GetStringAndResetForNextUpdate();
	}
}
/// <summary>
/// Name and description of one key bind, read from language entries keyed by the bind's enum name.
/// A static table holds one instance per bind.
/// </summary>
public class KeyBindData
{
	public readonly KeyBind Bind;

	public readonly string Name;

	public readonly string Description;

	/// <summary>
	/// Holds one entry per KeyBind value below Length; a value at or above Length throws in
	/// GetDataForBind.
	/// </summary>
	private static readonly KeyBindData[] internalArray = new KeyBindData[(int)KeyBind.Length];

	public KeyBindData(KeyBind Bind)
	{
		this.Bind = Bind;
		if (Bind == KeyBind.None)
		{
			// None gets empty texts without a language lookup.
			Name = "";
			Description = "";
			return;
		}
		string text = Bind.ToString();
		// Drops "_UKB" and everything after it, so binds that differ only after that marker read
		// the same language entries.
		int num = text.IndexOf("_UKB");
		string elementKey = ((num < 0) ? text : text.Substring(0, num));
		Name = Language.Current.GetValueOnce("KeyBind_Name_" + elementKey);
		Description = Language.Current.GetValueOnce("KeyBind_Description_" + elementKey);
	}

	public static void Initialize()
	{
		// Builds every entry from None upward. It reads Language.Current, so the current language
		// must be set first.
		for (KeyBind keyBind = KeyBind.None; (int)keyBind < internalArray.Length; keyBind++)
		{
			internalArray[(int)keyBind] = new KeyBindData(keyBind);
		}
	}

	public static KeyBindData GetDataForBind(KeyBind Bind)
	{
		// Returns null for any bind if Initialize has not run yet.
		return internalArray[(int)Bind];
	}
}
