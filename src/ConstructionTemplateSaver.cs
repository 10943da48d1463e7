using System;

/// <summary>
/// Stores only the index passed to it.
/// </summary>
internal class ConstructionTemplateSaver
{
	private readonly int Index;

	public ConstructionTemplateSaver(int index)
	{
		Index = index;
	}
}
