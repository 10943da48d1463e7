using System;
using System.Collections.Generic;

/// <summary>Fog of war type.</summary>
public enum FogOfWarType { None = 0, PlanetOwnershipAlwaysVisible = 1, Full = 2, Extra = 3 }

/// <summary>Data about a fog of war type, what users see not the inner workings.</summary>
public class FogOfWarTypeData
{
	#region Fields

	#region Instance
	/// <summary>Fog of war type.</summary>
	public readonly FogOfWarType Type;
	/// <summary>Text representation of fog of war type.</summary>
	public readonly string Text;
	/// <summary>Extra info about how fog of war works with scope of the type.</summary>
	public readonly string Description;
	#endregion
	#region Static
	/// <summary>Data per fog of war type.</summary>
	public static readonly Dictionary<FogOfWarType, FogOfWarTypeData> Dictionary = new Dictionary<FogOfWarType, FogOfWarTypeData>();
	/// <summary>List of fog of war type data ordered by type value.</summary>
	public static readonly List<FogOfWarTypeData> List = new List<FogOfWarTypeData>();
	#endregion
	#endregion

	#region Static methods
	/// <summary>Build dictionarie and list with all fog of war types.</summary>
	public static void Initialize()
	{
		FogOfWarTypeData data;
		// Dictionary.Add throws on a repeated key, so Initialize must run only once; List follows
		// enum order.
		for ( FogOfWarType type = FogOfWarType.None; type <= FogOfWarType.Extra; type++ ) {
			data = new FogOfWarTypeData( type );
			List.Add( data );
			Dictionary.Add( type, data );
		}
	}
	#endregion
	#region Instance methods
	/// <summary>Constructor.</summary>
	/// <param name="Type">Fog of war type this data represents.</param>
	public FogOfWarTypeData( FogOfWarType Type )
	{
		this.Type = Type;
		// Each type maps to its own localized name and description keys.
		switch(Type) {
			case FogOfWarType.None:
				Text = Language.Current.GetValue( "CompleteVis" );
				Description = Language.Current.GetValue( "NNoFog" );
				break;
			case FogOfWarType.PlanetOwnershipAlwaysVisible:
                Text = Language.Current.GetValue( "PlanetColorVis" );
                Description = Language.Current.GetValue( "NPartialFog" );
				break;
			case FogOfWarType.Full:
                Text = Language.Current.GetValue( "FullFogVis" );
                Description = Language.Current.GetValue( "NFullFog" );
				break;
			case FogOfWarType.Extra:
                Text = Language.Current.GetValue( "ExtraFogVis" );
                Description = Language.Current.GetValue( "NExtraFog" );
				break;
			default:
				// Only reached for values outside the enum; Description stays null here.
				Text = "";
				break;
		}
	}
	#endregion
}
