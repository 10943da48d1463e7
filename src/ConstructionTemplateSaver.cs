/*
 * Keeps the index passed at construction in a read-only field.
 */
using System;

internal partial class ConstructionTemplateSaver
{
	private readonly int Index;

	public ConstructionTemplateSaver(int index)
	{
		Index = index;
	}
}
