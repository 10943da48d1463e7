using System;
using System.Collections.Generic;

/// <summary>AI modifier container when generating a map.</summary>
public class AIModifierData
{
	#region Fields

	#region Instance
	/// <summary>Type of AI modifier this thing represents.</summary>
	public readonly AIModifier Type;
	/// <summary>Name of AI modifier.</summary>
	public readonly string Name = "";
	/// <summary>Description of AI modifier.</summary>
	public readonly string Description = "";
	/// <summary>This modifier is deprecated.</summary>
	private readonly bool IsDeprecated;
	/// <summary>Does this modifier require an expansion?</summary>
	private readonly Expansion RequiresExpansion;
	#endregion
	#region Static
	/// <summary>Data per AI modifier.</summary>
	public static readonly AIModifierData[] Dictionary = new AIModifierData[11];
	/// <summary>List of AI modifier data ordered by type.</summary>
	public static readonly List<AIModifierData> List = new List<AIModifierData>();
	#endregion
	#endregion

	#region Static methods
	/// <summary>Build dictionarie and list with all AI modifiers.</summary>
	public static void Initialize()
	{
		AIModifierData d;
		// The loop bound 11 matches the Dictionary size and must follow the AIModifier enum.
		// Deprecated entries still fill their Dictionary slot so older saved indices resolve, but
		// they are kept out of List.
		for ( AIModifier c = AIModifier.Schizophrenic; (int)c < 11; c++ ) {
			d = new AIModifierData( c );
			if ( d.IsDeprecated == false )
				AIModifierData.List.Add( d );
			AIModifierData.Dictionary[(int)c] = d;
		}
	}
	#endregion
	#region Instance methods
	/// <summary>Constructor.</summary>
	/// <param name="Type">Type of AI modifier the new AI modifier should be.</param>
	public AIModifierData( AIModifier Type )
	{
		this.Type = Type;
		switch ( this.Type ) {
			// Setting RequiresExpansion to Length makes GetShouldBeShown always false. Every other
			// modifier keeps the default RequiresExpansion, which is the enum's zero value.
			case AIModifier.DeprecatedDoNotRemove_NonNebulaChampions:
				this.RequiresExpansion = Expansion.Length;
				IsDeprecated = true;
				break;
		}
		// Deprecated modifiers load no text and keep empty Name and Description.
		if ( this.IsDeprecated == false ) {
			this.Name = Language.Current.GetValue( "AIModifier_Name_" + this.Type );
			this.Description = Language.Current.GetValue( "AIModifier_Desc_" + this.Type );
		}
	}

	/// <summary>This AI Entity should be shown to the user. This will restrict visibility of entities based on EXPANSION DLC so that users without DLC do not see things they could not use.</summary>
	public bool GetShouldBeShown()
	{
		// None is always shown and Length never is. Any other expansion is shown only when it is
		// enabled in the current game's options, so this needs Game.Instance.Options.
		if ( this.RequiresExpansion == Expansion.None )
			return true;
		if ( this.RequiresExpansion == Expansion.Length )
			return false;
		if ( Game.Instance.Options.EnabledExpansions[(int)this.RequiresExpansion] == true )
			return true;
		return false;
	}
	#endregion
}
