/*
 * Keeps the index passed at construction in a read-only field.
 */
using System;

internal partial class ConstructionTemplateLoader
{
	private readonly int Index;

	public ConstructionTemplateLoader(int index)
	{
		Index = index;
	}
}
