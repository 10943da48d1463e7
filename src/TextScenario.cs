/*
 * Holds a lobby setup script: the expansions it requires, the operations run at setup, and the
 * int, string and named-sequence declarations that those operations can look up by name. A
 * scenario is built either from an XML template or from a serialization buffer that reads back
 * exactly what SerializeTo wrote. In a template, grammar version 1 maps child elements to
 * operations, and version 2 parses operation text split on ; and balanced braces.
 * ExecuteStartOfScenarioOperations then runs the operations in order and passes the scenario to
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;

public class TextScenario
{
	public string Name = "";
    public string Description = "";
	/// <summary>The lower sort order will be listed first in the Lobby game type menu</summary>
	public int SortOrder = 999;
    public readonly List<Expansion> RequiredExpansions = new List<Expansion>();
	/// <summary>
	/// ExecuteStartOfScenarioOperations runs these in list order, and SerializeTo writes them as
	/// its second section.
	/// </summary>
	public readonly List<TextScenarioOperation> LobbySetupScriptOperations = new List<TextScenarioOperation>();

    public readonly List<TextScenarioIntVariable> DeclaredIntVariables = new List<TextScenarioIntVariable>();
    public readonly List<TextScenarioStringVariable> DeclaredStringVariables = new List<TextScenarioStringVariable>();
    public readonly List<TextScenarioNamedSequenceOfOperations> DeclaredNamedSequencesOfOperations = new List<TextScenarioNamedSequenceOfOperations>();

    /// <summary>
    /// Private, so instances come only from CreateBrandNew, DeserializeFrom or the template loader.
    /// </summary>
    private TextScenario()
    {
	}
    private static TextScenario CreateBrandNew()
    {
        TextScenario toReturn = new TextScenario();
        return toReturn;
    }

    /// <summary>
    /// Writes five sections in a fixed order, each as a count followed by its items: required
    /// expansions as ints, setup operations, int variables, string variables, then named sequences.
    /// Name, Description and SortOrder are not written, so a scenario read back keeps their
    /// defaults.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer)
    {
        //Setup
        Buffer.Add(RequiredExpansions.Count);
        for(int i = 0; i < RequiredExpansions.Count; i++) Buffer.AddDelimiterAnd((int)RequiredExpansions[i]);

        //Start of Script procedure
        Buffer.AddDelimiterAnd(LobbySetupScriptOperations.Count);
        for (int i = 0; i < LobbySetupScriptOperations.Count; i++)
        {
            Buffer.AddDelimiter();
            LobbySetupScriptOperations[i].SerializeTo(Buffer);
        }

        //Declared Vars
        Buffer.AddDelimiterAnd(DeclaredIntVariables.Count);
        for (int i = 0; i < DeclaredIntVariables.Count; i++)
        {
            Buffer.AddDelimiter();
            DeclaredIntVariables[i].SerializeTo(Buffer);
        }

        Buffer.AddDelimiterAnd(DeclaredStringVariables.Count);
        for (int i = 0; i < DeclaredStringVariables.Count; i++)
        {
            Buffer.AddDelimiter();
            DeclaredStringVariables[i].SerializeTo(Buffer);
        }

        Buffer.AddDelimiterAnd(DeclaredNamedSequencesOfOperations.Count);
        for (int i = 0; i < DeclaredNamedSequencesOfOperations.Count; i++)
        {
            Buffer.AddDelimiter();
            DeclaredNamedSequencesOfOperations[i].SerializeTo(Buffer);
        }
    }
    /// <summary>
    /// Reads the sections in the same order that SerializeTo writes them, so reordering either side
    /// breaks every later section. The version number is not used here but is handed on to each
    /// element reader.
    /// </summary>
    public static TextScenario DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion)
    {
        TextScenario toReturn = new TextScenario();

        //Setup
        int count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++) toReturn.RequiredExpansions.Add((Expansion)InputBuffer.ReadInt32());

        //Start of Script procedure
        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++) toReturn.LobbySetupScriptOperations.Add(TextScenarioOperation.DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        //Declared Vars
        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++) toReturn.DeclaredIntVariables.Add(TextScenarioIntVariable.DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++) toReturn.DeclaredStringVariables.Add(TextScenarioStringVariable.DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++) toReturn.DeclaredNamedSequencesOfOperations.Add(TextScenarioNamedSequenceOfOperations.DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        return toReturn;
    }

	public static TextScenario CreateBrandNewFromTemplateFilename(string XMLFilename)
	{
		TextScenario toReturn = CreateBrandNew();
        XmlElement document = ZenmevelXML.ZenmevelLoadRootElement(XMLFilename);

        if (document == null)
        {
            ZenmevelDebugging.ProcessAssertionFailure("Unable to parse lobby script " + XMLFilename);
            return null;
        }

        string requiresExpansions = ZenmevelXML.ZenmevelGetAttributeAsString(document, "RequiresExpansions");
        // The attribute is a comma-separated list of integers, and an entry that fails to parse is
        // dropped, so "1,x,3" yields expansions 1 and 3.
        if (requiresExpansions.Length > 0)
        {
            string[] items = requiresExpansions.Split(new char[]{','});
            for (int i = 0; i < items.Length; i++)
            {
                try
                {
                    int index = Convert.ToInt32(items[i]);
                    toReturn.RequiredExpansions.Add((Expansion)index);
                }
                catch
                {
                    //don't worry about parse failures, just ignore them
                }
            }
        }

		toReturn.Name = ZenmevelXML.ZenmevelGetAttributeAsString(document, "Name");
        toReturn.Description = ZenmevelXML.ZenmevelGetAttributeAsString(document, "Description");

        // An absent SortOrder keeps 999, and an absent GrammarVersion is read as 1.
        toReturn.SortOrder = ZenmevelXML.ZenmevelGetAttributeAsInt(document, "SortOrder", toReturn.SortOrder);

        int version = ZenmevelXML.ZenmevelGetAttributeAsInt(document, "GrammarVersion", 1);

        List<XmlElement> startOfGameOperations = ZenmevelXML.ZenmevelGetChildrenOfType(document, "LobbySetupScriptOperations");
        // Having no setup block fails the whole load and returns null, and so does having several.
        if (startOfGameOperations.Count != 1)
        {
            ZenmevelDebugging.ProcessAssertionFailure("TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", requires exactly 1 LobbySetupScriptOperations child node; found " + startOfGameOperations.Count);
            return null;
        }

        // A GrammarVersion other than 1 or 2 adds no operations and still returns the scenario.
        if (version == 1)
        {
            List<XmlElement> ops = ZenmevelXML.ZenmevelGetChildren(startOfGameOperations[0]);
            for (int i = 0; i < ops.Count; i++)
            {
                toReturn.LobbySetupScriptOperations.Add(TextScenarioOperation.CreateFromXmlElement(ops[i]));
            }
        }
        else if (version == 2)
        {
            string scriptText = startOfGameOperations[0].InnerText;
            // Without RegexOptions.Singleline the dot stops at a line break, so each // removes
            // only the rest of its own line.
            scriptText = System.Text.RegularExpressions.Regex.Replace(scriptText, "//.*", ""); //Removes // comments
            int readingFromIndex = 0;
            // readingFromIndex carries over between calls, so each call starts where the previous
            // operation ended. A null from any cause, including trailing whitespace, ends the
            // loop, and any text after it is not read.
            while (true)
            {
                TextScenarioOperation operation = ReadOperationFromString(XMLFilename, scriptText, ref readingFromIndex);
                if (operation != null)
                    toReturn.LobbySetupScriptOperations.Add(operation);
                else
                    break;
            }
        }

        return toReturn;
	}

    /// <summary>
    /// Scans from readingFromIndex to the end of one operation, leaving the index just past it, and
    /// returns that text parsed as a grammar version 2 operation. A ; ends an operation only
    /// outside braces, and a } that brings the depth back to 0 ends it too, so "if (x) { y; }" is
    /// one operation. Every ;, { and } counts wherever it appears.
    /// </summary>
    public static TextScenarioOperation ReadOperationFromString(string XMLFilename, string scriptText, ref int readingFromIndex)
    {
        TextScenarioOperation op = null;
        int startingIndex = readingFromIndex;
        bool wordEncountered = false;
        bool operationTerminated = false;
        bool curlyBracedFound = false;
        int curlyBraceDepth = 0;

        while (readingFromIndex < scriptText.Length)
        {
            char c = scriptText[readingFromIndex];
            switch (c)
            {
                case ';':
                    wordEncountered = true;
                    if (curlyBraceDepth == 0)
                        operationTerminated = true; //only do this outside of any curly braces
                    break;
                case '{':
                    wordEncountered = true;
                    curlyBraceDepth++;
                    break;
                case '}':
                    wordEncountered = true;
                    // A } with no open { is reported and ends parsing, since the caller stops on
                    // null.
                    if (curlyBraceDepth <= 0)
                    {
                        ZenmevelDebugging.ProcessAssertionFailure("TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", } encountered in context where there is no { to match; " 
                            + Environment.NewLine + "Text tried to parse for this operation: " 
                            + Environment.NewLine + scriptText.Substring(startingIndex, readingFromIndex - startingIndex)
                            + Environment.NewLine + "Text of script up to this point:" 
                            + Environment.NewLine + scriptText.Substring(0, readingFromIndex) );
                        return null;
                    }
                    curlyBraceDepth--;
                    if (curlyBraceDepth == 0)
                        operationTerminated = true;
                    break;
                default:
                    // Only the first non-whitespace character matters here: it marks that an
                    // operation has begun, which decides below whether running out of text is an
                    // error.
                    if (!wordEncountered)
                    { //if we've not encountered a word, we really don't care about anything but empty spaces
                        //to know whether something has started!
                        if (!char.IsWhiteSpace(c))
                            wordEncountered = true;
                    }
                    break;
            }

            // The terminating character is consumed too, so the next call starts after it.
            if (operationTerminated)
            {
                readingFromIndex++;
                break;
            }
            readingFromIndex++;
        }

        // Reaching the end after reading only whitespace is the normal end of the script and
        // returns null quietly; reaching it in the middle of an operation is reported first.
        if (!operationTerminated)
        { //Do some error checking and return nothing
            if (!curlyBracedFound && wordEncountered)
            { //Start of a word but we ran off the end of the file
                ZenmevelDebugging.ProcessAssertionFailure("TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", } encountered operation with no termination (either ; or a body enclosed in { and } ); " 
                    + Environment.NewLine + "Text tried to parse for this operation: " 
                    + Environment.NewLine + scriptText.Substring(startingIndex, readingFromIndex - startingIndex)
                    + Environment.NewLine + "Text of script up to this point:" 
                    + Environment.NewLine + scriptText.Substring(0, readingFromIndex) );
            }
            //Otherwise, we probably just went beyond the length of the file
            return null;
        } //Otherwise everything is successful, get our operation and return
        //Index just past the last character, presumably the `;` or `}`
        int lastIndex = readingFromIndex > scriptText.Length ? scriptText.Length : readingFromIndex;
        if (lastIndex > startingIndex)
        {
            // The text includes any leading whitespace and the terminating ; or }. For "  a;{b;}",
            // the first call returns "  a;" and leaves the index at 4, and the next call returns
            // "{b;}".
            string opText = scriptText.Substring(startingIndex, lastIndex - startingIndex);
            op = TextScenarioOperation.GrammarVersion2_CreateFromString(opText);
        }
        return op;
    }

	public void ExecuteStartOfScenarioOperations()
	{
        // When debug output is on, every operation is described to the lobby setup log before any
        // of them runs.
        if (Game.Instance.DebugOutputOn == true)
        {
            ZenmevelCharacterBuffer lobbyBuffer = new ZenmevelCharacterBuffer();
            lobbyBuffer.Add("Calling ExecuteStartOfScenarioOperations on" + this.Name + ", operations:\n");
            for (int iOp = 0; iOp < this.LobbySetupScriptOperations.Count; iOp++)
            {
                TextScenarioOperation operationToExecute = this.LobbySetupScriptOperations[iOp];
                operationToExecute.WriteDebugDescriptionToBuffer(lobbyBuffer, 0);
            }
            ZenmevelDebugging.ZenmevelDebugLog(lobbyBuffer.ToString(), DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
        }

        for (int iOp = 0; iOp < this.LobbySetupScriptOperations.Count; iOp++)
		{
			TextScenarioOperation operationToExecute = this.LobbySetupScriptOperations[iOp];
			// Error and TerminateScript stop the remaining operations, while TerminateLoop and any
			// other result move on to the next one.
			switch (operationToExecute.Execute(this))
			{
                case TextScenarioOperation.OperationExecutionResultType.Error:
				case TextScenarioOperation.OperationExecutionResultType.TerminateScript:
					return; //just completely return
				case TextScenarioOperation.OperationExecutionResultType.TerminateLoop:
					//just continue, this doesn't make much sense for something like a top level lobby script, but could help debugging
					//or prevent bad map gens from completely ruining things...
				default:
					break;
			}
		}
	}

    /// <summary>
    /// Linear search by exact, case-sensitive name: the first declared match wins, and null means
    /// there is no such variable. The two methods below work the same way on their own lists.
    /// </summary>
    public TextScenarioIntVariable GetIntVariableByUniqueName(string UniqueName)
    {
        for (int i = 0; i < DeclaredIntVariables.Count; i++)
        {
            TextScenarioIntVariable searchFor = DeclaredIntVariables[i];
            if (searchFor.UniqueName == UniqueName)
                return searchFor;
        }
        return null;
    }

    public TextScenarioStringVariable GetStringVariableByUniqueName(string UniqueName)
    {
        for (int i = 0; i < DeclaredStringVariables.Count; i++)
        {
            TextScenarioStringVariable searchFor = DeclaredStringVariables[i];
            if (searchFor.UniqueName == UniqueName)
                return searchFor;
        }
        return null;
    }

    public TextScenarioNamedSequenceOfOperations GetNamedSequenceOfOperationsByUniqueName(string UniqueName)
    {
        for (int i = 0; i < DeclaredNamedSequencesOfOperations.Count; i++)
        {
            TextScenarioNamedSequenceOfOperations searchFor = DeclaredNamedSequencesOfOperations[i];
            if (searchFor.UniqueName == UniqueName)
                return searchFor;
        }
        return null;
    }
}
