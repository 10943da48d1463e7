/*
 * Builds, stores and runs the steps of a lobby setup script as a tree of operations. An operation
 * is built from an XML element (CreateFromXmlElement), from one statement of the compact text
 * grammar (GrammarVersion2_CreateFromString), or from a serialization buffer. The text path uses
 * the Read helpers to split a statement into a name and parameters, and the parameter parser then
 * fills fields. All node kinds share one flat set of fields, and IfTrue, IfFalse and
 * ContainedOperations hold child operations. Execute works on variables and named sequences kept
 * on the TextScenario it is given, changes lobby controls, and returns a result that If and Loop
 * nodes use to stop or skip passes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Which fields matter for a node is decided by TypeData.Type, then ChangeType and the two operand
/// sources; a null child list means the node has no children of that kind.
/// </summary>
public class TextScenarioOperation
{
    /// <summary>
    /// Anything other than Success makes the list of operations being run stop at once. That list's
    /// owner either handles the value (a Loop absorbs TerminateLoop and GoBackToStartOfLoop) or
    /// returns it unchanged to its own caller.
    /// </summary>
    public enum OperationExecutionResultType
    {
        Success,//an operation that is in a series does this to say "I was successful; feel free to keep going with the rest of your list of operations"
        Error,//an operation does this when it hit some problem while being executed, and the whole thing needs to abort right there
        TerminateLoop,//a "TerminateLoop" operation does this, to indicate "stop the loop, but keep going with the rest of the script"
        TerminateScript,//a "TerminateScript" operation does this, to indicate that everything needs to stop right there
        GoBackToStartOfLoop //a "GoBackToStartOfLoop" operation does this, to indicate "just skip any remaining operations in this loop and go back to the start"
    }

    /// <summary>
    /// Shared entry from TextScenarioOperationTypeData.Lookup, chosen by operation type. Execute
    /// switches on its Type. The grammar-v2 path leaves it null for an unknown name, and
    /// GrammarVersion2_CreateFromString uses that null to return null.
    /// </summary>
    public TextScenarioOperationTypeData TypeData;

    //DECLARED VARIABLES

    //these all pertain to OperationType of either DeclareAndInitializeVariable or ChangeVariable; they're all ignored otherwise
    //this should be the variable you're writing to
    public string TargetVariableName = "";
    //DeclareAndInitializeVariable uses this to declare which variable it is making, it must be valid
    public TextScenarioVariableType NewVariableType = TextScenarioVariableType.None;
    //this is the operator between the below operands, IntOperator for int operations, StringOperator for string operations, None if the value is being assigned rather than calculated
    public TextScenarioIntOperatorType ExpressionIntOperatorType = TextScenarioIntOperatorType.None;
    /// <summary>
    /// EvaluateStringExpression has cases only for None, which passes operand 1 through, and
    /// Concatenate; any other value throws when the expression is evaluated.
    /// </summary>
    public TextScenarioStringOperatorType ExpressionStringOperatorType = TextScenarioStringOperatorType.None;
    //this indicates whether this is using Int1, Int2, IntVariable1, IntVariable2, String1, String2, StringVariable1, StringVariable2, GamestateInt1, GamestateInt2, GamestateString1, GamestateString2, or None
    public TextScenarioOperandSource Operand1Source = TextScenarioOperandSource.None;
    /// <summary>
    /// When left None, EvaluateIntOperand yields 0 and EvaluateStringOperand yields the empty
    /// string, so a plain assignment with operator None still evaluates the second operand without
    /// error.
    /// </summary>
    public TextScenarioOperandSource Operand2Source = TextScenarioOperandSource.None;

    //INTS/STRINGS
    //if (FirstValueSource == Int), this is the value that will be assigned
    public int Int1 = 0;
    //if (FirstValueSource == IntVariable), this is the name of the int variable that will be used as input
    public string IntVariable1Name = "";
    //if (FirstValueSource == GamestateInt), this is the type of int available from gamestate that will be used as input
    public TextScenarioIntGamestateInputType FirstIntGametateInputType = TextScenarioIntGamestateInputType.None;
    //if (FirstValueSource == String), this is the value that will be assigned
    public string String1 = "";
    //if (FirstValueSource == StringVariable), this is the name of the string variable that will be used as input
    public string StringVariable1Name = "";
    //if (FirstValueSource == GamestateString), this is the type of string available from gamestate that will be used as input
    public TextScenarioStringGamestateInputType FirstStringGametateInputType = TextScenarioStringGamestateInputType.None;
    //COMANDS: RANDOMIZE FROM INT RANGE: these are the min and max of the range

    //if (SecondValueSource == Int), this is the value that will be assigned
    public int Int2 = 0;
    //if (SecondValueSource == IntVariable), this is the name of the int variable that will be used as input
    public string IntVariable2Name = "";
    //if (SecondValueSource == GamestateInt), this is the type of int available from gamestate that will be used as input
    public TextScenarioIntGamestateInputType SecondIntGametateInputType = TextScenarioIntGamestateInputType.None;
    //if (SecondValueSource == String), this is the value that will be assigned
    public string String2 = "";
    //if (SecondValueSource == StringVariable), this is the name of the string variable that will be used as input
    public string StringVariable2Name = "";
    //if (SecondValueSource == GamestateString), this is the type of string available from gamestate that will be used as input
    public TextScenarioStringGamestateInputType SecondStringGametateInputType = TextScenarioStringGamestateInputType.None;


    //CONTAINED OPERATIONS
    //DeclareNamedSequenceOfOperations uses this, which defines a new storage location that can then be called by an operation of type ExecuteNamedSequenceOfOperations
    public List<TextScenarioOperation> ContainedOperations = null;

    //COMPARATION: THESE ALL DEAL WITH THE INT1 AND INT2 VALUES ABOVE
    public TextScenarioIntComparisonType IntComparisonType = TextScenarioIntComparisonType.None;
    /// <summary>
    /// Execute consults this only when IntComparisonType is None; if both are set, the int
    /// comparison wins.
    /// </summary>
    public TextScenarioStringComparisonType StringComparisonType = TextScenarioStringComparisonType.None;

    //if the given condition is true, which occurs if the comparison returns true or if there is no comparison
    public List<TextScenarioOperation> IfTrue = null;

    //if this is non-null, and IfTrue wasn't triggered, this is run instead
    public List<TextScenarioOperation> IfFalse = null;
    
    //MODIFY LOBBY
    public TextScenarioChangeType ChangeType = TextScenarioChangeType.None;

    //LOOPING: how many loops can we repeat before we would fail out
    public int MaximumIterations = 0;

    //keep track of the position that we read this from in the original input
    public int LineNumber = -1;
    /// <summary>
    /// Both stay -1 when the source carried no line information. LogError prints the line only when
    /// LineNumber isn't -1, and prints the position only inside that case.
    /// </summary>
    public int LinePosition = -1;
    //and debug the original xml text
    public string DebugOriginalXml = "";


    /// <summary>
    /// Private, so outside code gets instances from Create, DeserializeFrom or the two parsers. The
    /// grammar-v2 parser calls it directly and assigns TypeData itself.
    /// </summary>
    private TextScenarioOperation()
    {
    }

    public static TextScenarioOperation Create( TextScenarioOperationType Type )
    {
        TextScenarioOperation t = new TextScenarioOperation();
        // Lookup is indexed by the enum's int value, so its entries must sit at positions matching
        // TextScenarioOperationType; the new operation refers to that shared entry.
        t.TypeData = TextScenarioOperationTypeData.Lookup[(int)Type];
        return t;
    }

    /// <summary>
    /// Writes every persisted field in a fixed order that DeserializeFrom reads back one for one,
    /// so adding, removing or reordering a field here needs the same change there. Enums are
    /// written as ints. Each child list is written as a count followed by each child, serialized
    /// recursively and prefixed by a delimiter. DebugOriginalXml is not written, so a deserialized
    /// operation keeps the empty default.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer)
    {
        // The type goes first with no leading delimiter; DeserializeFrom reads it first and
        // returns null for None without reading further.
        Buffer.Add((int)this.TypeData.Type);
        Buffer.AddDelimiterAnd(this.TargetVariableName);
        Buffer.AddDelimiterAnd((int)this.NewVariableType);
        Buffer.AddDelimiterAnd((int)this.ExpressionIntOperatorType);
        Buffer.AddDelimiterAnd((int)this.ExpressionStringOperatorType);
        Buffer.AddDelimiterAnd((int)this.Operand1Source);
        Buffer.AddDelimiterAnd((int)this.Operand2Source);
        Buffer.AddDelimiterAnd(this.Int1);
        Buffer.AddDelimiterAnd(this.IntVariable1Name);
        Buffer.AddDelimiterAnd((int)this.FirstIntGametateInputType);
        Buffer.AddDelimiterAnd(this.String1);
        Buffer.AddDelimiterAnd(this.StringVariable1Name);
        Buffer.AddDelimiterAnd((int)this.FirstStringGametateInputType);
        Buffer.AddDelimiterAnd(this.Int2);
        Buffer.AddDelimiterAnd(this.IntVariable2Name);
        Buffer.AddDelimiterAnd((int)this.SecondIntGametateInputType);
        Buffer.AddDelimiterAnd(this.String2);
        Buffer.AddDelimiterAnd(this.StringVariable2Name);
        Buffer.AddDelimiterAnd((int)this.SecondStringGametateInputType);
        Buffer.AddDelimiterAnd((int)this.IntComparisonType);
        Buffer.AddDelimiterAnd((int)this.StringComparisonType);
        // A null list writes a zero marker and an empty list writes a count of 0. DeserializeFrom
        // adds nothing for a zero count, so both come back as a null list.
        if(this.ContainedOperations == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            Buffer.AddDelimiterAnd(this.ContainedOperations.Count);
            for(int i = 0; i < this.ContainedOperations.Count; i++)
            {
                // The delimiter separates the count, or the previous child's last field, from the
                // nested child's type, which the recursive call writes without a leading
                // delimiter.
                Buffer.AddDelimiter();
                this.ContainedOperations[i].SerializeTo(Buffer);
            }
        }
        if(this.IfTrue == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            Buffer.AddDelimiterAnd(this.IfTrue.Count);
            for(int i = 0; i < this.IfTrue.Count; i++)
            {
                Buffer.AddDelimiter();
                this.IfTrue[i].SerializeTo(Buffer);
            }
        }
        if(this.IfFalse == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            Buffer.AddDelimiterAnd(this.IfFalse.Count);
            for(int i = 0; i < this.IfFalse.Count; i++)
            {
                Buffer.AddDelimiter();
                this.IfFalse[i].SerializeTo(Buffer);
            }
        }
        // These trailing fields follow all three child lists, so each nested child, with its own
        // children, is fully written before its parent's ChangeType appears.
        Buffer.AddDelimiterAnd((int)this.ChangeType);
        Buffer.AddDelimiterAnd(this.MaximumIterations);
        Buffer.AddDelimiterAnd(this.LineNumber);
        Buffer.AddDelimiterAnd(this.LinePosition);
    }

    /// <summary>
    /// Rebuilds an operation by reading fields in exactly the order SerializeTo wrote them,
    /// recursing into each child list. Create restores TypeData from the lookup table. Child lists
    /// are filled through the Add helpers, so a count of 0 leaves a list null.
    /// FromWorldSerializationVersion is handed down to every child unchanged.
    /// </summary>
    public static TextScenarioOperation DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion)
    {
        TextScenarioOperation result = null;
        TextScenarioOperationType foundType = (TextScenarioOperationType)InputBuffer.ReadInt32();
        // None marks an absent operation: null is returned and none of the remaining fields are
        // consumed.
        if (foundType == TextScenarioOperationType.None)
        {
            return null;
        }

        // TypeData is rebuilt from the stored type value rather than read from the buffer.
        result = TextScenarioOperation.Create(foundType);
        result.TargetVariableName = InputBuffer.ReadString();
        result.NewVariableType = (TextScenarioVariableType)InputBuffer.ReadInt32();
        result.ExpressionIntOperatorType = (TextScenarioIntOperatorType)InputBuffer.ReadInt32();
        result.ExpressionStringOperatorType = (TextScenarioStringOperatorType)InputBuffer.ReadInt32();
        result.Operand1Source = (TextScenarioOperandSource)InputBuffer.ReadInt32();
        result.Operand2Source = (TextScenarioOperandSource)InputBuffer.ReadInt32();
        result.Int1 = InputBuffer.ReadInt32();
        result.IntVariable1Name = InputBuffer.ReadString();
        result.FirstIntGametateInputType = (TextScenarioIntGamestateInputType)InputBuffer.ReadInt32();
        result.String1 = InputBuffer.ReadString();
        result.StringVariable1Name = InputBuffer.ReadString();
        result.FirstStringGametateInputType = (TextScenarioStringGamestateInputType)InputBuffer.ReadInt32();
        result.Int2 = InputBuffer.ReadInt32();
        result.IntVariable2Name = InputBuffer.ReadString();
        result.SecondIntGametateInputType = (TextScenarioIntGamestateInputType)InputBuffer.ReadInt32();
        result.String2 = InputBuffer.ReadString();
        result.StringVariable2Name = InputBuffer.ReadString();
        result.SecondStringGametateInputType = (TextScenarioStringGamestateInputType)InputBuffer.ReadInt32();
        result.IntComparisonType = (TextScenarioIntComparisonType)InputBuffer.ReadInt32();
        result.StringComparisonType = (TextScenarioStringComparisonType)InputBuffer.ReadInt32();
        // Counts drive the recursion: each child read here consumes its own fields and children
        // before the next child or the parent's next list count is read.
        int len = InputBuffer.ReadInt32();
        for (int i = 0; i < len; i++)
        {
            result.AddContainedOperation(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));
        }
        len = InputBuffer.ReadInt32();
        for (int i = 0; i < len; i++)
        {
            result.AddOperationToPerformIfConditionIsTrue(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));
        }
        len = InputBuffer.ReadInt32();
        for (int i = 0; i < len; i++)
        {
            result.AddOperationToPerformIfConditionIsFalse(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));
        }
        // Read after the three child lists, matching the write order in SerializeTo.
        result.ChangeType = (TextScenarioChangeType)InputBuffer.ReadInt32();
        result.MaximumIterations = InputBuffer.ReadInt32();
        result.LineNumber = InputBuffer.ReadInt32();
        result.LinePosition = InputBuffer.ReadInt32();

        return result;
    }

    /// <summary>
    /// Creates the list on first use, so it stays null until something is added; Execute,
    /// SerializeTo and WriteDebugDescriptionToBuffer test for null before iterating.
    /// </summary>
    private void AddContainedOperation(TextScenarioOperation Operation)
    {
        if (this.ContainedOperations == null)
            this.ContainedOperations = new List<TextScenarioOperation>();

        this.ContainedOperations.Add(Operation);
    }

    /// <summary>
    /// Same lazy creation as AddContainedOperation, for the list run when the condition holds and
    /// for a Loop's body.
    /// </summary>
    private void AddOperationToPerformIfConditionIsTrue(TextScenarioOperation Operation)
    {
        if (this.IfTrue == null)
            this.IfTrue = new List<TextScenarioOperation>();

        this.IfTrue.Add(Operation);
    }

    /// <summary>
    /// Same lazy creation, for the else branch of a full IfElseBranch node.
    /// </summary>
    private void AddOperationToPerformIfConditionIsFalse(TextScenarioOperation Operation)
    {
        if (this.IfFalse == null)
            this.IfFalse = new List<TextScenarioOperation>();

        this.IfFalse.Add(Operation);
    }

    /// <summary>
    /// when parsing from the XML format, we give each op node a type and they may have elements nested within them
    /// if an element is nested within an IfTrue or IfFalse node (and there is only allowed to be at most one of each of those), then that inner node is parsed into the containing one
    /// </summary>
    /// <param name="Element">The top-level element that we need to parse into a usable operation</param>
    /// <returns></returns>
    public static TextScenarioOperation CreateFromXmlElement(System.Xml.XmlElement Element)
    {
        // ParseTextScenarioOperationTypeFromString fills these through ref parameters. A node
        // named after a change type sets foundChangeType, GetRandom sets the implicit operand
        // source and gamestate input, and If sets isIfElseBranch. Otherwise they keep the defaults
        // given here.
        TextScenarioChangeType foundChangeType = TextScenarioChangeType.None;
        TextScenarioOperandSource foundImplicitOperand1Source = TextScenarioOperandSource.None;
        TextScenarioIntGamestateInputType foundImplicitIntGamestateInputType1 = TextScenarioIntGamestateInputType.None;
        bool isIfElseBranch = false;

		// An element named after a change type, for example SetMapSeed when that isn't also an
		// operation type name, comes back as ChangeLobby with foundChangeType set. The defaults
		// derived from it let the element leave out ChangeType and Operand1.
		TextScenarioOperationType foundType = TextScenarioOperation.ParseTextScenarioOperationTypeFromString(Element.Name, ref foundChangeType, ref foundImplicitOperand1Source, ref foundImplicitIntGamestateInputType1, ref isIfElseBranch);
		// An unrecognised name yields None, which is still passed to Create.
		TextScenarioOperation result = TextScenarioOperation.Create(foundType);
		//don't panic; this will tell us what attribute names the game code looks for, and then we check to make sure that there are no attribute names that we didn't look for
		ZenmevelXML.StartRememberingRequestedAttributeNames();

		// Every attribute read from here on is recorded until GetRememberedRequestedAttributeNames
		// below. A new attribute must be read inside this span, or scripts that use it are
		// rejected by the check that follows.
		result.TargetVariableName = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "UniqueName");
		// The value read from UniqueName is passed as the third argument, the fallback when
		// TargetVariable is absent, so TargetVariable wins if both attributes appear.
		result.TargetVariableName = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "TargetVariable", result.TargetVariableName); //"UniqueName" was renamed to "TargetVariable", but both are allowed so that older scripts remain valid
		result.NewVariableType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioVariableType>(Element, "VariableType");
		result.ExpressionIntOperatorType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntOperatorType>(Element, "IntOperator");
		result.ExpressionStringOperatorType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringOperatorType>(Element, "StringOperator");
		// The default comes from the change type. A SetMapSeed node defaults to Int1 and a
		// SetMapStyle node to MapStyleLiteral, so the value can sit in the Int1 or String1
		// attribute without naming Operand1.
		result.Operand1Source = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioOperandSource>(Element, "Operand1", GetImplicitOperand1SourceBasedOnChangeType(foundChangeType));
		// Only a source that is still None takes the implicit one from the node name. For
		// GetRandom that is GamestateInt1, paired below with RandomInt so that Int1 and Int2 give
		// the range.
		if(result.Operand1Source == TextScenarioOperandSource.None)
			result.Operand1Source = foundImplicitOperand1Source; //allow for a default operand source if this is a node code that has one built in
		//so there are defaults for both Operand1Source and GamestateInt1Type, but if the defaults don't align, it's possible for Operand1Source=GamestateInt1 but no GamestateInt1 is found, which just uses the None result above
		result.Operand2Source = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioOperandSource>(Element, "Operand2", GetImplicitOperand2SourceBasedOnChangeType(foundChangeType));
		// Int1 and Int2 hold literal values, and they also hold the range bounds for RandomInt and
		// the two parts of a difficulty for XML difficulty nodes.
		result.Int1 = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "Int1");
		result.IntVariable1Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "IntVariable1");
		// The implicit gamestate input applies only to the first int input; GamestateInt2 gets no
		// default.
		result.FirstIntGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntGamestateInputType>(Element, "GamestateInt1", foundImplicitIntGamestateInputType1);
		result.String1 = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "String1");
		result.StringVariable1Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "StringVariable1");
		result.FirstStringGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringGamestateInputType>(Element, "GamestateString1");
		result.Int2 = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "Int2");
		result.IntVariable2Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "IntVariable2");
		result.SecondIntGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntGamestateInputType>(Element, "GamestateInt2");
		result.String2 = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "String2");
		result.StringVariable2Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "StringVariable2");
		result.SecondStringGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringGamestateInputType>(Element, "SeocndStringGamestateInput");
		result.IntComparisonType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntComparisonType>(Element, "IntComparison");
		result.StringComparisonType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringComparisonType>(Element, "StringComparison");
		// A ChangeLobby node may name ChangeType explicitly; for shortcut nodes it defaults to the
		// change type found from the element name.
		result.ChangeType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioChangeType>(Element, "ChangeType", foundChangeType);
		result.MaximumIterations = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "MaximumIterations");
		// Every name requested since StartRememberingRequestedAttributeNames forms the allowed
		// set, whether or not that attribute was present.
		List<string> mappedAttributes = ZenmevelXML.GetRememberedRequestedAttributeNames();
		// All attribute names actually present on this element, to be compared against the allowed
		// set.
		List<string> foundAttributes = ZenmevelXML.ZenmevelGetAllAttributeNames(Element);
		//catching any attributes that the code does not ask for helps to catch simple mistakes by the user in the form of misspellings, use of the wrong node, etc.
		for (int i = 0; i < foundAttributes.Count; i++)
		{
			// An attribute outside the allowed set, such as a misspelt Int1 or one that belongs to
			// another node kind, throws instead of being ignored.
			string s = foundAttributes[i];
			if (!mappedAttributes.Contains(s))
				//this would happen if there was a spelling error, if you specified an attribute that was not applicable to this particular node code, etc.
				throw new Exception("TestScenarioOperation.CreateFromXmlElement(): operation node had attribute named '" + s + "', which does not match any attribute name the game looks for.");
		}
		// Loop nodes parsed from XML must carry MaximumIterations between 1 and 99999 inclusive,
		// so 0 or 100000 fails here.
		if (result.TypeData.Type == TextScenarioOperationType.Loop &&
			(result.MaximumIterations <= 0 || result.MaximumIterations > 99999))
		{
			throw new Exception("TestScenarioOperation.CreateFromXmlElement(): operation node of type Loop had MaximumInterations value either undefined or outside allowed range of 1-99999");
		}
		// Only IfElseBranch and Loop nodes read nested operations into IfTrue and IfFalse.
		// DeclareNamedSequenceOfOperations reads them into ContainedOperations, and every other
		// node type ignores child elements.
		if (result.TypeData.Type == TextScenarioOperationType.IfElseBranch ||
			result.TypeData.Type == TextScenarioOperationType.Loop)
		{
			
			// A Loop always uses the simplified form, in which the node's own children are the
			// body, just like a node named If.
			isIfElseBranch = isIfElseBranch || result.TypeData.Type == TextScenarioOperationType.Loop; //can omit the "IfTrue" node if it is a "Loop"

			System.Xml.XmlElement ifTrueNode = null;

			// In the simplified form there is no wrapper: each child element of the node is parsed
			// as one body operation.
			if(isIfElseBranch)
				ifTrueNode = Element; //allow for a simplified "if" which is written without an ifTrue tag, within the node
			else
			{
				//look to see if we have an if true node with some internal values that will be hooked up to this operation
				List<System.Xml.XmlElement> foundOps = ZenmevelXML.ZenmevelGetChildrenOfType(Element, "IfTrue"); //"IfTrue" is intended to be a one-element node wrapper that contains all the things we want to run
				// More than one IfTrue wrapper throws. Having none is allowed and leaves IfTrue
				// null, so the branch does nothing when the condition holds.
				if (foundOps.Count > 1)
				{
					//this would happen if you had ifTrue on your node twice
					throw new Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing operation node, requires 0 or 1 IfTrue children, found " + foundOps.Count + "\nxml as follows:\n\n" + Element.OuterXml);
				}
				else if (foundOps.Count == 1)
					ifTrueNode = foundOps[0];
			}

			// Each child of the chosen element is parsed recursively, so nested Ifs and Loops
			// build a tree. Children are added in the order returned, which becomes their
			// execution order.
			if (ifTrueNode != null)
			{
				List<System.Xml.XmlElement> foundOps = ZenmevelXML.ZenmevelGetChildren(ifTrueNode);
				for (int i = 0; i < foundOps.Count; i++)
					result.AddOperationToPerformIfConditionIsTrue(TextScenarioOperation.CreateFromXmlElement(foundOps[i]));
			}

			System.Xml.XmlElement ifFalseNode = null;

			// Simplified If and Loop nodes never look for IfFalse, so an else branch needs the
			// full IfElseBranch form with IfTrue and IfFalse wrappers.
			if (!isIfElseBranch) //this could never have a false when it was tagged this way!
			{
				//look to see if we have an ifFalse false node with some internal values that will be hooked up to this operation
				List<System.Xml.XmlElement> foundOps = ZenmevelXML.ZenmevelGetChildrenOfType(Element, "IfFalse"); //"IfFalse" is intended to be a one-element node wrapper that contains all the things we want to run
				// Same rule as for IfTrue: at most one IfFalse wrapper.
				if (foundOps.Count > 1)
				{
					//this would happen if you had ifFalse on your node twice
					throw new Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing operation node, requires 0 or 1 IfFalse children, found " + foundOps.Count + "\nxml as follows:\n\n" + Element.OuterXml);
				}
				else if (foundOps.Count == 1)
					ifFalseNode = foundOps[0];
			}
			// With no IfFalse wrapper the list stays null and a false condition runs nothing.
			if (ifFalseNode != null)
			{
				List<System.Xml.XmlElement> foundOps = ZenmevelXML.ZenmevelGetChildren(ifFalseNode);
				for (int i = 0; i < foundOps.Count; i++)
					result.AddOperationToPerformIfConditionIsFalse(TextScenarioOperation.CreateFromXmlElement(foundOps[i]));
			}
		}
		else if (result.TypeData.Type == TextScenarioOperationType.DeclareNamedSequenceOfOperations)
		{
			// Each child element becomes one operation of the sequence; an empty sequence throws
			// because there would be nothing to run.
			List<System.Xml.XmlElement> foundOps = ZenmevelXML.ZenmevelGetChildren(Element);
			//this one requires a populated set of ops, unlike the previous ones
			if (foundOps.Count <= 0)
			{
				throw new Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing DeclareNamedSequenceOfOperations operation node, requires 1 or more children, found " + foundOps.Count + "\nxml as follows:\n\n" + Element.OuterXml);
			}
			else
			{
				// Children are parsed recursively, so a sequence may itself contain Ifs, Loops or
				// further declarations.
				for (int i = 0; i < foundOps.Count; i++)
					result.AddContainedOperation(TextScenarioOperation.CreateFromXmlElement(foundOps[i]));
			}
		}

		//in case there was an error, keep track of the original XML of this node for debugging
		result.DebugOriginalXml = Element.OuterXml;
		//keep track of the position that we read this from in the original input, which can be helpful for tracking down an error that happens later
		if (Element is System.Xml.IXmlLineInfo)
		{
			System.Xml.IXmlLineInfo info = (System.Xml.IXmlLineInfo)Element;
			// Without line information the fields keep their -1 defaults, which LogError treats as
			// unknown.
			if (info.HasLineInfo())
			{
				// These point at this element in the source document, so errors raised later at
				// execution time can name the place in the script.
				result.LineNumber = info.LineNumber;
				result.LinePosition = info.LinePosition;
			}
		}

		return result;
    }

    /// <summary>
    /// Parses one statement of the compact grammar, such as SetMapSeed(42); or
    /// IfLeftIntLessThanRightInt(i, 10) { ... }, starting at the beginning of OperationText. For
    /// SetMapSeed(42); the name is read up to '(', the list opens, 42 is read up to ')', the list
    /// closes and ';' ends the statement, giving ChangeLobby with Int1 = 42. Syntax errors are
    /// reported through ProcessAssertionFailure and return null. Wrong parameter counts or kinds
    /// throw from the parameter parser. Text after the statement is not examined.
    /// </summary>
    public static TextScenarioOperation GrammarVersion2_CreateFromString(string OperationText)
    {
        // readIndex is shared by reference with every Read helper and advances as text is
        // consumed.
        int readIndex = 0;
        //eat up all whitespace at the start
        ReadWhitespace(OperationText, ref readIndex);
        // Reading stops before '(', ',', ')' or whitespace. An empty result means the text was
        // blank or began with a character that can't start a symbol.
        string firstSymbol = ReadNextSymbol(OperationText, ref readIndex);
        // Blank text returns null without an assertion, so null alone doesn't tell a blank line
        // from a failed parse.
        if (!(firstSymbol.Length > 0))
            return null; //empty line

        // These keywords take a braced body instead of ending with ';'. The list has to stay in
        // step with the If and Loop cases of the parameter parser.
        bool isIfElseBranchWithNoElse = false;
        switch (firstSymbol)
        {
            //these operations are followed by a body between '{' and '}' instead of a terminating ';'
            case "IfLeftIntEqualToRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "IfLeftIntNotEqualToRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "IfLeftIntLessThanRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "IfLeftIntLessThanOrEqualToRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "IfLeftIntGreaterThanOrEqualToRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "IfLeftIntGreaterThanRightInt":
                isIfElseBranchWithNoElse = true;
                break;
            case "LoopForAtMostThisManyIterations":
                isIfElseBranchWithNoElse = true;
                break;
        }

        // Only whitespace, including line breaks, may sit between the name and '('.
        ReadWhitespace(OperationText, ref readIndex);
        if (!ReadOpeningOfParameterList(OperationText, ref readIndex))
        {
            // ProcessAssertionFailure reports the problem, and the method then returns null
            // itself.
            ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, operation name must be followed by a paramter list (which starts with the '(' character)");
            return null;
        }
        List<string> parameterSymbols = new List<string>();
        // Each pass first tries ')', so an empty list such as TerminateLoop() ends at once. For
        // Foo(a, 3) the symbols collected are a and 3, exactly as written.
        while (true)
        {
            if(ReadCloseOfParameterList(OperationText, ref readIndex))
            {
                break;
            }

            // Skipped for the first parameter, so Foo(a) needs no comma. Foo(a b) fails here
            // because b is found where ',' should be.
            if (parameterSymbols.Count > 0 && !ReadParameterListDelimiter(OperationText, ref readIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, ',' expected between parameters in parameter list");
                return null;
            }
            ReadWhitespace(OperationText, ref readIndex);

            string parameterSymbol = ReadNextSymbol(OperationText, ref readIndex);
            // A ',' or ')' where a parameter should be, as in Foo(,a) or Foo(a,), leaves the
            // symbol empty and fails here.
            if (!(parameterSymbol.Length > 0))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, parameter list or ')' expected after '('");
                return null;
            }
                
            parameterSymbols.Add(parameterSymbol);
        }

        // Bodied statements have no ';'; their '{' is read later, after the fields are filled.
        if (!isIfElseBranchWithNoElse)
        {
            // Whitespace may come before the ';', but any other character, or the end of the text,
            // refuses the statement.
            if (!ReadCloseOfStatement(OperationText, ref readIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, ';' expected after parameter list");
                return null;
            }
        }

        // Built with the private constructor, so TypeData starts null and is set by the parser
        // only for a recognised first symbol.
        TextScenarioOperation result = new TextScenarioOperation();
        TextScenarioOperation.GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols(firstSymbol, parameterSymbols, result);

        // Unknown first symbols have already been logged by the parameter parser.
        if (result.TypeData == null)
            return null;

        if (isIfElseBranchWithNoElse)
        {
            ReadWhitespace(OperationText, ref readIndex);
            // Whitespace, including line breaks, may sit between ')' and '{'.
            if (!ReadOpeningOfOperationBody(OperationText, ref readIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, If/Loop must be followed by a body (0 or more operations enclosed between '{' and '}')");
                return null;
            }
            
            // Each pass checks for '}' first, so an empty body {} leaves IfTrue null. A nested
            // statement is parsed by TextScenario.ReadOperationFromString with readIndex passed by
            // reference, so reading resumes after it.
            while (true)
            {
                // If the text ends without '}', this returns false and parsing another body
                // statement is attempted; a null from that ends with the unterminated-body
                // assertion.
                if (ReadCloseOfOperationBody(OperationText, ref readIndex))
                {
                    break;
                }
                
                TextScenarioOperation operationFromBody = TextScenario.ReadOperationFromString("(parsing body of operation, script name not available)", OperationText, ref readIndex);
                // Body operations go only to IfTrue: a grammar-v2 If has no else branch, and a
                // Loop's body is its IfTrue list.
                if (operationFromBody != null)
                    result.AddOperationToPerformIfConditionIsTrue(operationFromBody);
                else
                {
                    ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: If/Loop body must be terminated by a '}' (this error is also generated if the body cannot be parsed into a sequence of operations, see earlier log messages)");
                    return null;
                }
            }
        }

        // The whole input text is stored, not just this statement's span, so LogError and debug
        // output show everything that was passed in.
        result.DebugOriginalXml = OperationText;
        return result;
    }

    /// <summary>
    /// Skips whitespace and consumes a '}' when it is the next non-whitespace character. On any
    /// other character it returns false with the index left on that character, so a body statement
    /// can be parsed from there. At the end of the text it also returns false.
    /// </summary>
    private static bool ReadCloseOfOperationBody(string OperationText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < OperationText.Length)
        {
            char c = OperationText[ReadingFromIndex];
            switch (c)
            {
                case '}':
                    ReadingFromIndex += 1; 
                    return true;
            }
            if (!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Same scan for '{': whitespace is skipped, a '{' is consumed, and any other character or the
    /// end of the text gives false.
    /// </summary>
    private static bool ReadOpeningOfOperationBody(string OperationText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < OperationText.Length)
        {
            char c = OperationText[ReadingFromIndex];
            switch (c)
            {
                case '{':
                    ReadingFromIndex += 1; 
                    return true;
            }
            if (!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Same scan for ',': whitespace is skipped, a ',' is consumed and gives true, and anything
    /// else gives false without being consumed.
    /// </summary>
    private static bool ReadParameterListDelimiter(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch(c)
            { 
                case ',':
                    ReadingFromIndex += 1; 
                    return true;
            }
            if (!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Reads the ';' that indicates the end of an operation, eating up whitespace before it
    /// </summary>
    /// <param name="ScriptText"></param>
    /// <param name="ReadingFromIndex"></param>
    /// <returns></returns>
    private static bool ReadCloseOfStatement(string ScriptText, ref int ReadingFromIndex)
    {
        // On false, whitespace already skipped stays consumed, so the index rests on the offending
        // character rather than where the call began.
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case ';':
                    ReadingFromIndex += 1;
                    return true;
            }
            if (!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Reads the ')', eating up whitespace before it
    /// </summary>
    /// <param name="ScriptText"></param>
    /// <param name="ReadingFromIndex"></param>
    /// <returns></returns>
    private static bool ReadCloseOfParameterList(string ScriptText, ref int ReadingFromIndex)
    {
        // Called at the top of each parameter-loop pass. On false the index rests on the next
        // parameter's first character or on a ','.
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case ')':
                    ReadingFromIndex += 1;
                    return true;
            }
            if (!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Reads the '(', eating up whitespace before it
    /// </summary>
    /// <param name="ScriptText"></param>
    /// <param name="ReadingFromIndex"></param>
    /// <returns></returns>
    private static bool ReadOpeningOfParameterList(string ScriptText, ref int ReadingFromIndex)
    {
        // Used once per statement, right after the operation name.
        while(ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch(c)
            {
                case '(': 
                    ReadingFromIndex += 1;
                    return true;
            }
            if(!Char.IsWhiteSpace(c))
            {
                return false;
            }
            ReadingFromIndex += 1;
        }
        return false;
    }

    /// <summary>
    /// Eats up whitespace
    /// </summary>
    /// <param name="ScriptText"></param>
    /// <param name="ReadingFromIndex">IN/OUT</param>
    private static void ReadWhitespace(string ScriptText, ref int ReadingFromIndex)
    {
        // Leaves the index on the first non-whitespace character, or at Length when only
        // whitespace remains; Char.IsWhiteSpace counts tabs and line breaks too.
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            if (!Char.IsWhiteSpace(c))
            {
                return;
            }
            ReadingFromIndex += 1;
        }
    }

    /// <summary>
    /// Reads one symbol, which is either a string literal or a letter/digit/underscore name string; it stops at whitespace or one of the three symbol-ending punctuation characters and does not remove that trailing character
    /// </summary>
    /// <param name="ScriptText">Text to read from</param>
    /// <param name="ReadingFromIndex">In/Out param which will move forward</param>
    /// <returns></returns>
    private static string ReadNextSymbol(string ScriptText, ref int ReadingFromIndex)
    {
        // At or past the end of the text there is no symbol.
        if (!(ReadingFromIndex < ScriptText.Length))
            return "";

        // startingIndex marks where the symbol begins, and the length is measured from it once the
        // loop stops.
        int startingIndex = ReadingFromIndex;
        // The character that ends a symbol is left unread for the caller. A string literal is
        // lexed like a name, with its quotes simply being allowed characters, so a literal cannot
        // contain whitespace, '(', ')' or ','. Whether its quotes are balanced is checked later by
        // GetCategoryOfParameter.
        bool readPastSymbolEndingCharacters = false;
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case '(':
                case ')':
                case ',':
                    // '(', ')' and ',' end a symbol without becoming part of it.
                    readPastSymbolEndingCharacters = true;
                    break;
                default:
                    // Whitespace ends the symbol too. Any other character outside letters, digits,
                    // '_' and '"', for example ';' or '{', raises an assertion and yields an empty
                    // symbol, which callers treat as a syntax error.
                    if (Char.IsWhiteSpace(c))
                        readPastSymbolEndingCharacters = true;
                    else if (!Char.IsDigit(c) && !Char.IsLetter(c) && c != '_' && c != '"')
                    {
                        ZenmevelDebugging.ProcessAssertionFailure("ReadNextSymbol: syntax error: character '"+c+"' encountered where a symbol was expected; symbols must be composed of letters, digits, the underscore character, or (if it is a string literal) the double-quote character.");
                        return "";
                    }
                    break;
            }
            if(readPastSymbolEndingCharacters)
            {
                break;
            }
            ReadingFromIndex += 1;
        }
        // For SetMapSeed(42) read from index 0, the loop stops at index 10 on '(' and the
        // substring is the 10-character name.
        int length = (ReadingFromIndex - startingIndex);
        if (!(length > 0))
            return "";
        return ScriptText.Substring(startingIndex, length);
    }

    /// <summary>
    /// Gives the operand-1 source implied by a change-type node name when parsing XML. Plain
    /// numbers come from Int1. Enum-valued settings come from String1 through one of the Literal
    /// sources, which EvaluateIntOperand parses. Accessibility settings come from String1 as text.
    /// Any change type not listed, including None, gives None, so Operand1 must then be named
    /// explicitly or come from the node name's implicit default.
    /// </summary>
    private static TextScenarioOperandSource GetImplicitOperand1SourceBasedOnChangeType(TextScenarioChangeType ChangeTypeFromNodeName)
    {
        switch(ChangeTypeFromNodeName)
        {
            case TextScenarioChangeType.SetNumberOfPlanets: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetMapStyle: return TextScenarioOperandSource.MapStyleLiteral;
            case TextScenarioChangeType.SetCampaignType: return TextScenarioOperandSource.CampaignTypeLiteral;
            case TextScenarioChangeType.SetMapSeed: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetShipDifficulty: return TextScenarioOperandSource.ShipDifficultyLiteral;
            case TextScenarioChangeType.AddOptionalShipCategory: return TextScenarioOperandSource.OptionalShipCategoryLiteral;
            case TextScenarioChangeType.RemoveOptionalShipCategory: return TextScenarioOperandSource.OptionalShipCategoryLiteral;
            case TextScenarioChangeType.SetCombatStyle: return TextScenarioOperandSource.CombatStyleLiteral;
            case TextScenarioChangeType.SetUnitCapScale: return TextScenarioOperandSource.UnitCapScaleTypeLiteral;
            case TextScenarioChangeType.SetFogOfWarType: return TextScenarioOperandSource.FogOfWarTypeLiteral;
            case TextScenarioChangeType.SetMinorFactionIntensity: return TextScenarioOperandSource.MinorFactionLiteral;
            case TextScenarioChangeType.AddAIModifier: return TextScenarioOperandSource.AIModifierLiteral;
            case TextScenarioChangeType.RemoveAIModifier: return TextScenarioOperandSource.AIModifierLiteral;
            case TextScenarioChangeType.SetAutoAIPMagnitude: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetAutoAIPInterval: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity: return TextScenarioOperandSource.AIPlotLiteral;
            case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity: return TextScenarioOperandSource.AIPlotLiteral;
            case TextScenarioChangeType.SetFirstAIType: return TextScenarioOperandSource.AITypeLiteral;
            case TextScenarioChangeType.SetSecondAIType: return TextScenarioOperandSource.AITypeLiteral;
            case TextScenarioChangeType.SetShowUnexploredPlanets: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstAIDifficulty: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondAIDifficulty: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstAIHandicap: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondAIHandicap: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIType: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIType: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_MinorFactions: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_AIModifiers: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_AutoAIP: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots: return TextScenarioOperandSource.String1;
            case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots: return TextScenarioOperandSource.String1;
        }

        return TextScenarioOperandSource.None;
    }

    /// <summary>
    /// Operand-2 defaults for XML shortcut nodes. The intensity setters read their intensity
    /// through the Int1 source, since their first operand, the faction or plot, comes from String1.
    /// The AI difficulty setters use Int1 and Int2 as the two parts of the difficulty. Every other
    /// change type defaults to None.
    /// </summary>
    private static TextScenarioOperandSource GetImplicitOperand2SourceBasedOnChangeType(TextScenarioChangeType ChangeTypeFromNodeName)
    {
        switch (ChangeTypeFromNodeName)
        {
            case TextScenarioChangeType.SetMinorFactionIntensity: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity : return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity: return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstAIDifficulty: return TextScenarioOperandSource.Int2;
            case TextScenarioChangeType.SetSecondAIDifficulty: return TextScenarioOperandSource.Int2;
        }
        return TextScenarioOperandSource.None;
    }

	/// <summary>
	/// Maps an XML element name to an operation type, trying exact operation type names first, then
	/// change type names, then the case-insensitive shortcuts GetRandom and If. The ref parameters
	/// are written only when a shortcut or change type matches, so the values the caller passes in
	/// survive otherwise. A name that matches nothing is logged and yields None.
	/// </summary>
	public static TextScenarioOperationType ParseTextScenarioOperationTypeFromString(string Value, ref TextScenarioChangeType ChangeTypeOrNone, ref TextScenarioOperandSource Operand1Type, ref TextScenarioIntGamestateInputType GamestateIntInput1Type, ref bool IsIfElseBranchWithNoElse)
	{
		//fail out with none if it is not valid at all

		for (TextScenarioOperationType i = TextScenarioOperationType.DeclareAndInitializeVariable; i < TextScenarioOperationType.Length; i++)
		{
			// String.Equals with one argument is ordinal and case-sensitive, so ifelsebranch does
			// not match IfElseBranch; the loop stops before Length, so that name is never matched.
			if (i.ToString().Equals(Value))
				return i; //found it
		}
		// Because operation names are tried first, a change type sharing a name with an operation
		// type would be reached only as that operation type.
		for (TextScenarioChangeType j = TextScenarioChangeType.SetNumberOfPlanets; j < TextScenarioChangeType.Length; j++)
		{
			if (j.ToString().Equals(Value))
			{
				// The match is recorded so the caller can default ChangeType and the operand
				// sources from it.
				ChangeTypeOrNone = j;
				return TextScenarioOperationType.ChangeLobby; //this is a shortcut for lobby changes - the rest of them were written out as ChangeLobby with a custom change type. This remains to ensure backwards compatibility
			}
		}
		// A GetRandom node with TargetVariable x, Int1 1 and Int2 6 becomes ChangeVariable with
		// Operand1 GamestateInt1 and RandomInt, so Execute gives x a value drawn from the Int1 to
		// Int2 range.
		if (Value.Equals("GetRandom", StringComparison.InvariantCultureIgnoreCase))
		{
			Operand1Type = TextScenarioOperandSource.GamestateInt1;
			GamestateIntInput1Type = TextScenarioIntGamestateInputType.RandomInt;
			return TextScenarioOperationType.ChangeVariable; //this is an easier way to say "change variable, it is going to an int literal based off the min and max" - which uses GamestateInt1 and Int1 and Int2
		}
		else if (Value.Equals("If", StringComparison.InvariantCultureIgnoreCase))
		{
			// Only the short If name sets this; the full IfElseBranch name leaves it false, so
			// IfTrue and IfFalse wrappers are read.
			IsIfElseBranchWithNoElse = true; //this is an easier way to say "IfElseBranch" when there is no else
			return TextScenarioOperationType.IfElseBranch;
		}
		//print an error to the log and fall out with None to notate an error
		ZenmevelDebugging.ZenmevelDebugLog("Unknown TextScenarioOperationType '" + Value + "'", DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
		// Callers get None rather than an exception; CreateFromXmlElement still builds an
		// operation from it.
		return TextScenarioOperationType.None;
	}

    /// <summary>
    /// Fills OperationObject from a grammar-v2 name and its raw parameter symbols. Each case sets
    /// TypeData first, checks the exact parameter count and throws if it is wrong. It then
    /// classifies each parameter with GetCategoryOfParameter and throws if that kind isn't
    /// accepted. String literals lose their quotes, int literals go through Convert.ToInt32, and a
    /// bare name is stored as a variable name to be looked up when Execute runs. An unknown name
    /// leaves TypeData untouched, logs, and returns false.
    /// </summary>
    public static bool GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols(string FirstSymbol, List<string> ParameterSymbols, TextScenarioOperation OperationObject)
    {
        switch (FirstSymbol)
        {
            case "DeclareVariable":
                {
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.DeclareAndInitializeVariable];
                    // DeclareVariable("Int", "x") declares an int named x. No operand is set, so
                    // Execute evaluates None operands and x starts at 0, or at "" for a string.
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '"+FirstSymbol+"' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    // GetCategoryOfParameter throws on a malformed symbol before any of these
                    // cases runs.
                    switch(TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {   
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            {
                                string variableTypeString = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                                // The type name must match the enum member's name exactly, so
                                // "int" is rejected.
                                if (variableTypeString == TextScenarioVariableType.Int.ToString())
                                    OperationObject.NewVariableType = TextScenarioVariableType.Int;
                                else if (variableTypeString == TextScenarioVariableType.String.ToString())
                                    OperationObject.NewVariableType = TextScenarioVariableType.String;
                                else
                                    throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires that parameter 1 be either \"Int\" or \"String\"");
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                    }
                    // The variable name must be quoted, as in "x"; a bare x would be classed as a
                    // variable reference and throws.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))//TargetVariableName
                    {
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.TargetVariableName = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[1]);
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 2");
                    }
                }
                break;
            case "SetIntVariableToValue":
                {
                    // SetIntVariableToValue("x", 5) and SetIntVariableToValue("x", y) both map to
                    // ChangeVariable. The first stores 5 in Int1; the second names y as
                    // IntVariable1, whose value is read when Execute runs.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))//TargetVariableName
                    {
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.TargetVariableName = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    }
                    // An int literal or a bare variable name is accepted; a quoted string throws.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))//ValueSource (int variable, int literal)
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                                // Convert.ToInt32 throws on a value outside the int range, such as
                                // 3000000000.
                                OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[1]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                                OperationObject.IntVariable1Name = ParameterSymbols[1];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    }
                    
                }
                break;
            case "SetIntVariableToSum":
            case "SetIntVariableToLeftMinusRight":
                //according to the grammar, these two are combined
                {
                    // SetIntVariableToSum("x", a, 3) gives Add with IntVariable1 a and Int2 3, so
                    // with a = 4 Execute stores 7 in x. SetIntVariableToLeftMinusRight with the
                    // same arguments would store 1.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                    switch (FirstSymbol)
                    {
                        case "SetIntVariableToSum":
                            OperationObject.ExpressionIntOperatorType = TextScenarioIntOperatorType.Add;
                            break;
                        case "SetIntVariableToLeftMinusRight":
                            OperationObject.ExpressionIntOperatorType = TextScenarioIntOperatorType.Subtract;
                            break;
                    }
                    if (ParameterSymbols.Count != 3)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 3 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))//TargetVariableName
                    {
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.TargetVariableName = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    }
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))//ValueSource (int variable, int literal)
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                                OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[1]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                                OperationObject.IntVariable1Name = ParameterSymbols[1];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    }
                    // The right-hand side goes to operand 2: Int2 for a literal, IntVariable2Name
                    // for a variable.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[2]))//ValueSource (int variable, int literal)
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                                OperationObject.Int2 = Convert.ToInt32(ParameterSymbols[2]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                                OperationObject.IntVariable2Name = ParameterSymbols[2];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 3");
                    }

                }
                break;
            case "SetIntVariableToCurrentMinorFactionIntensity":
            case "SetIntVariableToCurrentFirstPlayerAIPlotIntensity":
            case "SetIntVariableToCurrentSecondPlayerAIPlotIntensity":
                {
                    // These copy a current lobby intensity into a variable. String1 holds the
                    // faction or plot name, which EvaluateIntOperand parses with Enum.Parse only
                    // when the operation executes, so a bad name fails then rather than here.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                    OperationObject.Operand1Source = TextScenarioOperandSource.GamestateInt1;
                    switch (FirstSymbol)
                    {
                        case "SetIntVariableToCurrentMinorFactionIntensity":
                            OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentMinorFactionIntensity;
                            break;
                        case "SetIntVariableToCurrentFirstPlayerAIPlotIntensity":
                            OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentFirstPlayerAIPlotIntensity;
                            break;
                        case "SetIntVariableToCurrentSecondPlayerAIPlotIntensity":
                            OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentSecondPlayerAIPlotIntensity;
                            break;
                    }
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))//TargetVariableName
                    {
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.TargetVariableName = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    }
                    // Parameter 2 must be quoted and ends up in String1 for EvaluateIntOperand to
                    // parse.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))//String1
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 2");
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.String1 = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[1]);
                            break;
                    }
                }
                break;
            case "SetIntVariableToRandom":
                {
                    // SetIntVariableToRandom("x", 1, 6) maps to the same fields as the XML
                    // GetRandom shortcut: GamestateInt1 with RandomInt, with the range running
                    // from Int1 = 1 to Int2 = 6.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];//this is "simpler" and the parser pattern-matches onto a more verbose grammar that does nearly the same thing, but more crafted to the internal implementation
                    OperationObject.Operand1Source = TextScenarioOperandSource.GamestateInt1;
                    OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.RandomInt;
                    if (ParameterSymbols.Count != 3)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 3 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))//TargetVariableName
                    {
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            OperationObject.TargetVariableName = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            break;
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    }
                    // Both bounds must be int literals; variables are refused, since the random
                    // source reads only Int1 and Int2.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))//Int1
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[1]);
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 2");
                    }
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[2]))//Int2
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            OperationObject.Int2 = Convert.ToInt32(ParameterSymbols[2]);
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 3");
                    }
                }
                break;
            case "SetNumberOfPlanets":
            case "SetMapSeed":
            case "SetAutoAIPMagnitude":
            case "SetAutoAIPInterval":
            case "SetFirstAIHandicap":
            case "SetSecondAIHandicap":
			case "SetShowUnexploredPlanets":
                {
                    // Single-int lobby settings. SetNumberOfPlanets(40) sets Int1 = 40, while
                    // SetMapSeed(seed) reads variable seed when Execute runs; range and membership
                    // checks happen only in Execute.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                    switch (FirstSymbol)
                    {
                        case "SetNumberOfPlanets":
                            OperationObject.ChangeType = TextScenarioChangeType.SetNumberOfPlanets;
                            break;
                        case "SetMapSeed":
                            OperationObject.ChangeType = TextScenarioChangeType.SetMapSeed;
                            break;
                        case "SetAutoAIPMagnitude":
                            OperationObject.ChangeType = TextScenarioChangeType.SetAutoAIPMagnitude;
                            break;
                        case "SetAutoAIPInterval":
                            OperationObject.ChangeType = TextScenarioChangeType.SetAutoAIPInterval;
                            break;
                        case "SetFirstAIHandicap":
                            OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIHandicap;
                            break;
                        case "SetSecondAIHandicap":
                            OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIHandicap;
                            break;
						case "SetShowUnexploredPlanets":
							OperationObject.ChangeType = TextScenarioChangeType.SetShowUnexploredPlanets;
							break;
					}
                    // Exactly one argument, either an int literal or a variable.
                    if (ParameterSymbols.Count != 1)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                                OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[0]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                                OperationObject.IntVariable1Name = ParameterSymbols[0];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    }
                }
                break;
            case "SetFirstAIDifficulty":
            case "SetSecondAIDifficulty":
                {
                    // SetFirstAIDifficulty(7, 5) stores 7 and 5 as the two operands that Execute
                    // combines into one FInt difficulty.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                    switch (FirstSymbol)
                    {
                        case "SetFirstAIDifficulty":
                            OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIDifficulty;
                            break;
                        case "SetSecondAIDifficulty":
                            OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIDifficulty;
                            break;
                    }
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                                OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[0]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                                OperationObject.IntVariable1Name = ParameterSymbols[0];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    }
                    // The second part goes to operand 2, as an int literal or a variable.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                                OperationObject.Int2 = Convert.ToInt32(ParameterSymbols[1]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                                OperationObject.IntVariable2Name = ParameterSymbols[1];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    }

                }
                break;
            case "SetMapStyle":
            case "SetCampaignType":
            case "SetShipDifficulty":
            case "SetCombatStyle":
            case "SetUnitCapScale":
            case "SetFogOfWarType":
            case "SetFirstAIType":
            case "SetSecondAIType":

            case "AddAIModifier":
            case "RemoveAIModifier":

            case "AddOptionalShipCategory":
            case "RemoveOptionalShipCategory":
                {
                    // Enum-valued settings take one quoted enum member name. It is stored in
                    // String1 together with the Literal operand source that matches the keyword,
                    // and EvaluateIntOperand later parses it into the value compared with the
                    // control's items.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                    // The source chosen by the switch below becomes Operand1Source once the
                    // argument proves to be a quoted string.
                    TextScenarioOperandSource expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.None;
                    switch (FirstSymbol)
                    {
                        case "SetMapStyle":
                            OperationObject.ChangeType = TextScenarioChangeType.SetMapStyle;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.MapStyleLiteral;
                            break;
                        case "SetCampaignType":
                            OperationObject.ChangeType = TextScenarioChangeType.SetCampaignType;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.CampaignTypeLiteral;
                            break;
                        case "SetShipDifficulty":
                            OperationObject.ChangeType = TextScenarioChangeType.SetShipDifficulty;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.ShipDifficultyLiteral;
                            break;
                        case "SetCombatStyle":
                            OperationObject.ChangeType = TextScenarioChangeType.SetCombatStyle;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.CombatStyleLiteral;
                            break;
                        case "SetUnitCapScale":
                            OperationObject.ChangeType = TextScenarioChangeType.SetUnitCapScale;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.UnitCapScaleTypeLiteral;
                            break;
                        case "SetFogOfWarType":
                            OperationObject.ChangeType = TextScenarioChangeType.SetFogOfWarType;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.FogOfWarTypeLiteral;
                            break;
                        case "SetFirstAIType":
                            OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIType;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AITypeLiteral;
                            break;
                        case "SetSecondAIType":
                            OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIType;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AITypeLiteral;
                            break;

                        case "AddAIModifier":
                            OperationObject.ChangeType = TextScenarioChangeType.AddAIModifier;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AIModifierLiteral;
                            break;
                        case "RemoveAIModifier":
                            OperationObject.ChangeType = TextScenarioChangeType.RemoveAIModifier;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AIModifierLiteral;
                            break;
                            
                        case "AddOptionalShipCategory":
                            OperationObject.ChangeType = TextScenarioChangeType.AddOptionalShipCategory;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.OptionalShipCategoryLiteral;
                            break;
                        case "RemoveOptionalShipCategory":
                            OperationObject.ChangeType = TextScenarioChangeType.RemoveOptionalShipCategory;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.OptionalShipCategoryLiteral;
                            break;
                    }
                    if (ParameterSymbols.Count != 1)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                    // An int literal or a variable is refused here, even though the value is
                    // eventually an int, because the enum name is what gets parsed.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            {
                                OperationObject.Operand1Source = expectedOperand1SourceForAssertionCheck;
                                OperationObject.String1 = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            }
                            break;
                    }
                }
                break;
            case "SetMinorFactionIntensity":
            case "SetFirstAIPlayerAIPlotIntensity":
            case "SetSecondAIPlayerAIPlotIntensity":
                {
                    // Takes the faction or plot name in quotes, then the intensity as an int
                    // literal or a variable. The keywords SetFirstAIPlayerAIPlotIntensity and
                    // SetSecondAIPlayerAIPlotIntensity map to the change types spelt
                    // SetFirstPlayerAIPlotIntensity and SetSecondPlayerAIPlotIntensity. Here the
                    // intensity goes in Int2 or IntVariable2.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                    TextScenarioOperandSource expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.None;
                    switch (FirstSymbol)
                    {
                        case "SetMinorFactionIntensity":
                            OperationObject.ChangeType = TextScenarioChangeType.SetMinorFactionIntensity;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.MinorFactionLiteral;
                            break;
                        case "SetFirstAIPlayerAIPlotIntensity":
                            OperationObject.ChangeType = TextScenarioChangeType.SetFirstPlayerAIPlotIntensity;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AIPlotLiteral;
                            break;
                        case "SetSecondAIPlayerAIPlotIntensity":
                            OperationObject.ChangeType = TextScenarioChangeType.SetSecondPlayerAIPlotIntensity;
                            expectedOperand1SourceForAssertionCheck = TextScenarioOperandSource.AIPlotLiteral;
                            break;
                    }
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            {
                                OperationObject.Operand1Source = expectedOperand1SourceForAssertionCheck;
                                OperationObject.String1 = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                            }
                            break;
                    }
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                                OperationObject.Int2 = Convert.ToInt32(ParameterSymbols[1]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                                OperationObject.IntVariable2Name = ParameterSymbols[1];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    }
                }
                break;
            case "AddAllOptionalShipCategories":
            case "RemoveAllOptionalShipCategories":
            case "RemoveAllAIModifiers":
            case "RemoveAllFirstPlayerAIPlots":
            case "RemoveAllSecondPlayerAIPlots":
            case "RemoveAllMinorFactions":
                {
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                    // The change type is found by comparing the keyword with change type names, so
                    // these keywords must equal enum member names exactly.
                    TextScenarioChangeType candidateChangeType = TextScenarioChangeType.SetNumberOfPlanets;
                    while (candidateChangeType < TextScenarioChangeType.Length)
                    {
                        if (candidateChangeType.ToString().Equals(FirstSymbol))
                        {
                            OperationObject.ChangeType = candidateChangeType;
                            break;
                        }
                        candidateChangeType++;
                    }
                    // No parameters are allowed: RemoveAllMinorFactions() is valid, while
                    // RemoveAllMinorFactions(1) throws.
                    if (ParameterSymbols.Count != 0)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 0 parameters, found " + ParameterSymbols.Count);
                }
                break;
            case "SetAccessibilityOf_FirstAIType":
            case "SetAccessibilityOf_SecondAIType":
            case "SetAccessibilityOf_FirstAIDifficulty":
            case "SetAccessibilityOf_SecondAIDifficulty":
            case "SetAccessibilityOf_FirstAIHandicap":
            case "SetAccessibilityOf_SecondAIHandicap":
            case "SetAccessibilityOf_MinorFactions":
            case "SetAccessibilityOf_AIModifiers":
            case "SetAccessibilityOf_AutoAIP":
            case "SetAccessibilityOf_FirstPlayerAIPlots":
            case "SetAccessibilityOf_SecondPlayerAIPlots":
                    {
                        OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                        // The change type is found by name, as for the RemoveAll keywords above.
                        TextScenarioChangeType candidateChangeType = TextScenarioChangeType.SetNumberOfPlanets;
                        while (candidateChangeType < TextScenarioChangeType.Length)
                        {
                            if (candidateChangeType.ToString().Equals(FirstSymbol))
                            {
                                OperationObject.ChangeType = candidateChangeType;
                                break;
                            }
                            candidateChangeType++;
                        }
                        if (ParameterSymbols.Count != 1)
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameters, found " + ParameterSymbols.Count);
                        // The argument's first and last characters are stripped, so
                        // SetAccessibilityOf_AutoAIP("ShowButLock") stores ShowButLock in String1.
                        // Execute accepts Normal, ShowButLock or LockAndDoNotShow in any letter
                        // case.
                        OperationObject.Operand1Source = TextScenarioOperandSource.String1;
                        OperationObject.String1 = TextScenarioOperation.GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                    }
                    break;
            case "TerminateLoop":
            case "SkipToNextLoopIteration":
                {
                    // TerminateLoop() and SkipToNextLoopIteration() map to operations whose
                    // Execute just returns the TerminateLoop or GoBackToStartOfLoop signal for the
                    // enclosing code to act on.
                    if (FirstSymbol == "TerminateLoop")
                        OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.TerminateLoop];
                    else if (FirstSymbol == "SkipToNextLoopIteration")
                        OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.GoBackToStartOfLoop];
                }
                break;
            case "IfLeftIntEqualToRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
            case "IfLeftIntNotEqualToRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
            case "IfLeftIntLessThanRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
            case "IfLeftIntLessThanOrEqualToRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
            case "IfLeftIntGreaterThanOrEqualToRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
            case "IfLeftIntGreaterThanRightInt":// TextScenarioOperationType.IfElseBranch: with a very simple shortcut format
                {
                    // IfLeftIntLessThanRightInt(i, 10) becomes an IfElseBranch with
                    // IntComparisonType LessThan, comparing operand 1 with operand 2. The braced
                    // body read afterwards becomes IfTrue.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.IfElseBranch];
                    switch (FirstSymbol)
                    {
                        case "IfLeftIntEqualToRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.EqualTo;
                            break;
                        case "IfLeftIntNotEqualToRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.NotEqualTo;
                            break;
                        case "IfLeftIntLessThanRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.LessThan;
                            break;
                        case "IfLeftIntLessThanOrEqualToRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.LessThanOrEqualTo;
                            break;
                        case "IfLeftIntGreaterThanOrEqualToRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.GreaterThanOrEqualTo;
                            break;
                        case "IfLeftIntGreaterThanRightInt":
                            OperationObject.IntComparisonType = TextScenarioIntComparisonType.GreaterThan;
                            break;
                    }
                    if (ParameterSymbols.Count != 2)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                    // Left side of the comparison: Int1 for a literal, IntVariable1Name for a
                    // variable.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                                OperationObject.Int1 = Convert.ToInt32(ParameterSymbols[0]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                                OperationObject.IntVariable1Name = ParameterSymbols[0];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    }
                    // Right side of the comparison: Int2 for a literal, IntVariable2Name for a
                    // variable.
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[1]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                                OperationObject.Int2 = Convert.ToInt32(ParameterSymbols[1]);
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.Variable:
                            {
                                OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                                OperationObject.IntVariable2Name = ParameterSymbols[1];
                            }
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    }
                }
                break;
            case "LoopForAtMostThisManyIterations"://TextScenarioOperationType.Loop:
                {
                    // LoopForAtMostThisManyIterations(5) { ... } runs its body up to 5 times with
                    // no condition, since no comparison is set. A count of 0 or less means the
                    // body never runs, because Execute decrements before testing.
                    OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.Loop];
                    if (ParameterSymbols.Count != 1)
                        throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                    switch (TextScenarioOperation.GetCategoryOfParameter(ParameterSymbols[0]))
                    {
                        case TextScenarioOperation.ParameterCategory.IntLiteral:
                            OperationObject.MaximumIterations = Convert.ToInt32(ParameterSymbols[0]);
                            break;
                        case TextScenarioOperation.ParameterCategory.StringLiteral:
                        case TextScenarioOperation.ParameterCategory.Variable:
                            throw new Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 1");
                    }
                }
                break;
            default:
                break;
        }
        // TypeData is still null only when no case matched, since each case assigns it before any
        // check that can throw.
        if (OperationObject.TypeData == null)
        {
            // Logged rather than thrown; GrammarVersion2_CreateFromString then returns null
            // because TypeData is still null.
            ZenmevelDebugging.ZenmevelDebugLog("Unknown TextScenarioOperationType '" + FirstSymbol + "'", DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Strips the first and last characters, so a 5-character symbol made of Int in quotes becomes
    /// the 3-character Int. The symbol must be at least two characters long.
    /// </summary>
    private static string GetActualStringLiteralFromParsedText(string ParsedText)
    {
        return ParsedText.Substring(1, ParsedText.Length - 2);
    }
    /// <summary>
    /// The three kinds of grammar-v2 parameter, decided from the first character in
    /// GetCategoryOfParameter.
    /// </summary>
    public enum ParameterCategory
    {
        IntLiteral,
        StringLiteral,
        Variable
    }
    /// <summary>
    /// A leading digit or '-' means an int literal, as in -12 or 40. A leading double quote means a
    /// string literal that must end with another double quote, with any quotes in between kept as
    /// content. Anything else is a variable name made of letters, digits and underscores. Malformed
    /// symbols throw rather than return a category.
    /// </summary>
    private static TextScenarioOperation.ParameterCategory GetCategoryOfParameter(string ParameterSymbol)
    {
        // An empty symbol throws before its first character is read.
        if (!(ParameterSymbol.Length > 0))
            throw new Exception("GetCategoryOfParameter: parameter length is zero");

        if (Char.IsDigit(ParameterSymbol[0]) || ParameterSymbol[0]=='-')
        {
            // Every character after the first must be a digit, so 12a or 1-2 throws.
            for(int i = 1; i < ParameterSymbol.Length; i++)
            {
                if (!Char.IsDigit(ParameterSymbol[i]))
                    throw new Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it starts with a digit or minus sign, denoting an int literal, but contains non-digit characters after the first character");
            }
            return ParameterCategory.IntLiteral;
        }
        else if (ParameterSymbol[0] == '"')
        {
            // A double-quote character alone fails the length test, while two of them make a valid
            // empty literal.
            if (!(ParameterSymbol.Length > 1 && ParameterSymbol[ParameterSymbol.Length - 1] == '"'))
                throw new Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it starts a double-quote character, denoting a string literal, but does not have a terminating double-quote character (double-quotes in the middle of the literal are considered part of it, it must end in a separate double-quote to be properly terminated)");
            return ParameterCategory.StringLiteral;
        }
        else
        {
            // Letters follow Char.IsLetter, so letters outside ASCII are accepted in variable
            // names.
            for(int i = 0; i < ParameterSymbol.Length; i++)
            {
                if (!Char.IsDigit(ParameterSymbol[i]) && !Char.IsLetter(ParameterSymbol[i]) && ParameterSymbol[i] != '_')
                    throw new Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it does not start with a digit, minus sign, or double-quote character, denoting a variable name, but contains characters that are not letters, digits, or the underscore character");
            }
            return ParameterCategory.Variable;
        }
    }

    /// <summary>
    /// Writes one multi-line entry to the lobby setup script log: a header with the line and
    /// position when known, the message, then the stored source text. Execute uses it for lobby
    /// values the controls don't offer, and then returns Error instead of throwing.
    /// </summary>
    public void LogError(string Message)
    {
        ZenmevelCharacterBuffer sb = new ZenmevelCharacterBuffer();
        sb.Add("------Error Encountered Executing Operation node");
        // Operations built by GrammarVersion2_CreateFromString never set line information, so
        // their entries omit the line.
        if (this.LineNumber != -1)
        {
            sb.Add(" at line ");
            sb.Add(this.LineNumber);
            if (this.LinePosition != -1)
            {
                sb.Add(", position ");
                sb.Add(this.LinePosition);
            }
        }
        sb.Add(Environment.NewLine);
        sb.Add("---Error message as follows:");
        sb.Add(Environment.NewLine);
        sb.Add(Message);

        sb.Add(Environment.NewLine);
        sb.Add(Environment.NewLine);
        sb.Add("---Original XML of Operation node as follows:");
        sb.Add(Environment.NewLine);
        // DebugOriginalXml holds the element's XML, the whole grammar-v2 input text, or nothing
        // for deserialized operations.
        sb.Add(this.DebugOriginalXml);

        ZenmevelDebugging.ZenmevelDebugLog(sb.ToString(), DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
    }

    /// <summary>
    /// Runs this operation against Scenario and reports how the enclosing list should proceed.
    /// Variables and named sequences live on Scenario and are found by name, so an operation can
    /// only use what earlier operations declared in run order. Invalid script state throws, while
    /// lobby values the controls don't offer are logged and returned as Error. Any exception is
    /// logged with this node's source text and rethrown.
    /// </summary>
    public OperationExecutionResultType Execute(TextScenario Scenario)
    {
        try
        {
            switch (this.TypeData.Type)
            {
                // None does nothing and falls through to Success.
                case TextScenarioOperationType.None:
                    break;
                case TextScenarioOperationType.DeclareAndInitializeVariable:
                    switch (this.NewVariableType)
                    {
                        case TextScenarioVariableType.None:
                            throw new Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had NewVariableType == None.");
                        case TextScenarioVariableType.Int:
                            {
                                if (this.TargetVariableName == "")
                                    throw new Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to the empty string.");
                                // Int and string variables share one namespace: declaring x as a
                                // string after x as an int throws, so for variables declared this
                                // way at most one lookup in ChangeVariable can match.
                                if (Scenario.GetIntVariableByUniqueName(this.TargetVariableName) != null
                                    || Scenario.GetStringVariableByUniqueName(this.TargetVariableName) != null)
                                    throw new Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to '" + this.TargetVariableName + "' which had already been declared");

                                TextScenarioIntVariable newVariable = TextScenarioIntVariable.Create();
                                newVariable.UniqueName = this.TargetVariableName;

                                // Both operands are always evaluated, even when the operator
                                // ignores the second; with operator None and Operand2 None the
                                // second is just 0. For example Int1 = 5 with Add and IntVariable2
                                // y = 3 stores 8.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);

                                int expressionResult = this.EvaluateIntExpression(Scenario, operand1Value, operand2Value);

                                newVariable.IntValue = expressionResult;
                                // The variable is added only after its value is evaluated, so a
                                // declaration can't use its own name as an operand; that lookup
                                // would throw as undeclared.
                                Scenario.DeclaredIntVariables.Add(newVariable);

                                // The log shows the declared value together with the node's source
                                // text.
                                ZenmevelDebugging.ZenmevelDebugLog("Declared int variable '" + newVariable.UniqueName + "' = " + newVariable.IntValue + "\n\n" + this.DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            }
                            break;
                        case TextScenarioVariableType.String:
                            {
                                if (this.TargetVariableName == "")
                                    throw new Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to the empty string.");
                                if (Scenario.GetIntVariableByUniqueName(this.TargetVariableName) != null
                                    || Scenario.GetStringVariableByUniqueName(this.TargetVariableName) != null)
                                    throw new Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to '" + this.TargetVariableName + "' which had already been declared");

                                TextScenarioStringVariable newVariable = TextScenarioStringVariable.Create();
                                newVariable.UniqueName = this.TargetVariableName;

                                // String operands also accept int sources as text, so declaring s
                                // with Int1 = 7 and operator None stores "7".
                                string operand1Value = this.EvaluateStringOperand(Scenario, this.Operand1Source);
                                string operand2Value = this.EvaluateStringOperand(Scenario, this.Operand2Source);

                                string expressionResult = this.EvaluateStringExpression(Scenario, operand1Value, operand2Value);

                                newVariable.StringValue = expressionResult;
                                Scenario.DeclaredStringVariables.Add(newVariable);

                                ZenmevelDebugging.ZenmevelDebugLog("Declared string variable '" + newVariable.UniqueName + "' = " + newVariable.StringValue + "\n\n" + this.DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            }
                            break;
                    }
                    break;
                case TextScenarioOperationType.ChangeVariable:
                    {
                        if (this.TargetVariableName == "")
                            throw new Exception("TextScenarioOperation.Execute(): operation type ChangeVariable had TargetVariableName equal to the empty string.");

                        // The target's existing kind decides how operands are evaluated: a string
                        // source throws for an int target, while a string target accepts int
                        // sources as text.
                        TextScenarioIntVariable intVariable = Scenario.GetIntVariableByUniqueName(this.TargetVariableName);
                        TextScenarioStringVariable stringVariable = Scenario.GetStringVariableByUniqueName(this.TargetVariableName);
                        // An int variable is preferred when both lookups match.
                        if (intVariable != null)
                        {
                            int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                            int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);

                            int expressionResult = this.EvaluateIntExpression(Scenario, operand1Value, operand2Value);

                            ZenmevelDebugging.ZenmevelDebugLog("Changed int variable '" + intVariable.UniqueName + "' : " + intVariable.IntValue + " => " + expressionResult + "\n\n" + this.DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);

                            // Logged before assignment so the entry shows old and new values; for
                            // a RandomInt source the new value was drawn by the evaluation just
                            // above.
                            intVariable.IntValue = expressionResult;
                        }
                        else if (stringVariable != null)
                        {
                            string operand1Value = this.EvaluateStringOperand(Scenario, this.Operand1Source);
                            string operand2Value = this.EvaluateStringOperand(Scenario, this.Operand2Source);

                            string expressionResult = this.EvaluateStringExpression(Scenario, operand1Value, operand2Value);

                            ZenmevelDebugging.ZenmevelDebugLog("Changed string variable '" + stringVariable.UniqueName + "' : " + stringVariable.StringValue + " => " + expressionResult + "\n\n" + this.DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);

                            stringVariable.StringValue = expressionResult;
                        }
                        else
                        {
                            throw new Exception("TextScenarioOperation.Execute(): operation type ChangeVariable but TargetVariableName '" + this.TargetVariableName + "' not declared as either int or string.");
                        }
                    }
                    break;
                case TextScenarioOperationType.DeclareNamedSequenceOfOperations:
                    {
                        // A sequence is declared when this operation executes, not when the script
                        // is parsed, so an ExecuteNamedSequenceOfOperations must run after it.
                        if (this.TargetVariableName == "")
                            throw new Exception("TextScenarioOperation.Execute(): operation type DeclareNamedSequenceOfOperations had UniqueName equal to the empty string.");
                        if (Scenario.GetNamedSequenceOfOperationsByUniqueName(this.TargetVariableName) != null)
                            throw new Exception("TextScenarioOperation.Execute(): operation type DeclareNamedSequenceOfOperations had UniqueName equal to '" + this.TargetVariableName + "' but that name has already been used for a previously declared sequence.");
                        // Created only after both checks pass, so a failed declaration leaves
                        // Scenario unchanged.
                        TextScenarioNamedSequenceOfOperations successfulRun = TextScenarioNamedSequenceOfOperations.Create();
                        successfulRun.UniqueName = this.TargetVariableName;
                        // The stored sequence refers to this node's own ContainedOperations list
                        // rather than a copy.
                        successfulRun.Operations = this.ContainedOperations;
                        Scenario.DeclaredNamedSequencesOfOperations.Add(successfulRun);
                    }
                    break;
                case TextScenarioOperationType.ExecuteNamedSequenceOfOperations:
                    {
                        // The name comes from a string operand, so it can be a literal in String1
                        // or a string variable; an int source gives its digits as the name.
                        string stringValueOfOperand1 = this.EvaluateStringOperand(Scenario, this.Operand1Source);
                        if (stringValueOfOperand1 == "")
                            throw new Exception("TextScenarioOperation.Execute(): operation type ExecuteNamedSequenceOfOperations had first operand that evaluated to the empty string.");
                        TextScenarioNamedSequenceOfOperations toExecute = Scenario.GetNamedSequenceOfOperationsByUniqueName(stringValueOfOperand1);
                        if (toExecute == null)
                            throw new Exception("TextScenarioOperation.Execute(): operation type ExecuteNamedSequenceOfOperations had first operand evaluated to '" + stringValueOfOperand1 + "' , which did not match any declared named sequence of operations.");

                        // Children run in order, and the first non-Success result is returned at
                        // once, so a TerminateLoop or GoBackToStartOfLoop inside the sequence
                        // reaches whatever loop executed this call.
                        for (int i = 0; i < toExecute.Operations.Count; i++)
                        {
                            TextScenarioOperation op = toExecute.Operations[i];
                            OperationExecutionResultType executeeResult = toExecute.Operations[i].Execute(Scenario);
                            switch (executeeResult)
                            {
                                case OperationExecutionResultType.Error:
                                case OperationExecutionResultType.TerminateLoop: //this would only happen in a nested child loop, within this one
                                case OperationExecutionResultType.TerminateScript:
                                case OperationExecutionResultType.GoBackToStartOfLoop: //this would only happen in a nested child loop, within this one
                                    return executeeResult;
                            }
                        }
                    }
                    break;
                case TextScenarioOperationType.IfElseBranch:
                case TextScenarioOperationType.Loop:
                    {
                        // If and Loop share one implementation. An If makes one pass and runs
                        // IfFalse when the condition fails. A Loop repeats its IfTrue body until
                        // the condition fails, a TerminateLoop arrives or the iteration budget is
                        // spent, and running out of budget simply ends it with Success.
                        bool isLoop = this.TypeData.Type == TextScenarioOperationType.Loop;
						// For an If the budget is 1, so the while body runs once and leaves on the
						// second check.
						int totalIterations = isLoop ? this.MaximumIterations : 1;
						while (true)
                        {
                            // Decrement before testing: with MaximumIterations = 3 the counter
                            // reads 2, 1 and 0 on the passes that run, and -1 on the fourth check,
                            // which breaks.
                            totalIterations--;
                            if (totalIterations < 0)
                                break;

							bool conditionResult;

							// The condition is evaluated again on every pass, so a loop can end
							// once its body changes a variable that makes the comparison false.
							if (this.IntComparisonType != TextScenarioIntComparisonType.None)
							{
								int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
								int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);

								// Operand 1 is the left side of the comparison and operand 2 the
								// right.
								conditionResult = this.EvaluateIntComparison(Scenario, operand1Value, operand2Value);
							}
							else if (this.StringComparisonType != TextScenarioStringComparisonType.None)
							{
								string operand1Value = this.EvaluateStringOperand(Scenario, this.Operand1Source);
								string operand2Value = this.EvaluateStringOperand(Scenario, this.Operand2Source);

								conditionResult = this.EvaluateStringComparison(Scenario, operand1Value, operand2Value);
							}
							else
							{
								// A Loop with no comparison runs until a TerminateLoop arrives or
								// its budget is spent.
								if (isLoop)
								{
									//enable us to have unconditional repeatable loops directly on the node code, just as a shortcut with less nesting when needed
									conditionResult = true;
								}
								else
								{
									// An If must have a comparison; only Loops may run
									// unconditionally.
									throw new Exception("TextScenarioOperation.Execute(): operation type IfElseBranch but both this.IntComparisonType and this.StringComparisonType are None; one must be specified.");
								}
							}

							//determine whether the if is true in this case
							if (conditionResult)
                            {
                                // IfTrue may be null, in which case a true pass does nothing and a
                                // Loop just spends an iteration.
                                if (this.IfTrue != null)
                                {
                                    // Set when this Loop catches GoBackToStartOfLoop, to abandon
                                    // the rest of the body.
                                    bool nextIterationBegunWithContinueToken = false;
                                    for (int i = 0; i < this.IfTrue.Count; i++)
                                    {
                                        TextScenarioOperation op = this.IfTrue[i];
                                        OperationExecutionResultType ifTrueResult = this.IfTrue[i].Execute(Scenario);
                                        // Error and TerminateScript always leave immediately;
                                        // lobby changes made by earlier steps stay in place.
                                        switch (ifTrueResult)
                                        {
                                            case OperationExecutionResultType.Error:
                                            case OperationExecutionResultType.TerminateScript:
                                                return ifTrueResult;
                                            // TerminateLoop stops only the innermost Loop: that
                                            // Loop turns it into Success, while an If passes it on
                                            // to the Loop around it.
                                            case OperationExecutionResultType.TerminateLoop:
                                                if (isLoop)
                                                {
                                                    //we are catching our terminate loop, and going to keep going after this loop
                                                    return OperationExecutionResultType.Success;
                                                }
                                                else
                                                {
                                                    //we are not catching a terminate, let it bubble up
                                                    return OperationExecutionResultType.TerminateLoop;
                                                }
                                            // GoBackToStartOfLoop skips the rest of the body: the
                                            // flag breaks out of the for, and the continue starts
                                            // the next pass of the while, which first spends one
                                            // iteration.
                                            case OperationExecutionResultType.GoBackToStartOfLoop:
                                                if (isLoop)
                                                    nextIterationBegunWithContinueToken = true;
                                                else
                                                    return OperationExecutionResultType.GoBackToStartOfLoop; //don't suppress the bubble up if you're not inside a loop
                                                break;
                                        }
                                        if (nextIterationBegunWithContinueToken)
                                            break; //break out of this looping "foreach" (really a for)
                                    }
                                    // The continue and the natural end of the body both lead to
                                    // the next pass; the flag matters only for leaving the for
                                    // early.
                                    if (nextIterationBegunWithContinueToken)
                                        continue; //anything we run at the end of the loop gets skipped as part of our continue to the next loop command
                                }
                            }
                            else
                            {
                                //a loop stops as soon as its condition fails; only an if runs its false branch
                                if (isLoop)
                                    break;

                                // IfFalse may be null, in which case a false If just succeeds.
                                // Signals from the false branch are all passed up, since an If
                                // never handles them itself.
                                if (this.IfFalse != null)
                                {
                                    for (int i = 0; i < this.IfFalse.Count; i++)
                                    {
                                        TextScenarioOperation op = this.IfFalse[i];
                                        // After this branch the while comes round, the counter
                                        // drops below 0 and the If ends.
                                        OperationExecutionResultType ifFalseResult = op.Execute(Scenario);
                                        switch (ifFalseResult)
                                        {
                                            case OperationExecutionResultType.Error:
                                            case OperationExecutionResultType.TerminateLoop:
                                            case OperationExecutionResultType.TerminateScript:
                                            case OperationExecutionResultType.GoBackToStartOfLoop:
                                                return ifFalseResult;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TextScenarioOperationType.ChangeLobby:
                    // Each lobby change first checks its operand against the items the target
                    // control currently offers, so an unavailable value is logged and returned as
                    // Error with the control left unchanged.
                    switch (this.ChangeType)
                    {
                        case TextScenarioChangeType.SetNumberOfPlanets:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                // The int itself must be one of the dropdown's values; for example
                                // 40 is accepted only if 40 is listed.
                                if (!(LobbyOptions.Instance.NumberOfPlanetsSelect.GetItems().Contains(operand1Value)))
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in the number-of-planets dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.NumberOfPlanetsSelect.SetSelectedItem(operand1Value);
                            }
                            break;
                        case TextScenarioChangeType.SetMapStyle:
                            {
                                // The enum operand is evaluated as an int. With the default
                                // MapStyleLiteral source, String1 is parsed into the enum, or one
                                // of several comma-separated names is picked at random, before the
                                // value is matched against each item's Style.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<MapStyleEntry> items = LobbyOptions.Instance.MapStyleSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Style == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                // The item to select is fetched from the shared dictionary by enum
                                // value, once the control is known to offer it.
                                LobbyOptions.Instance.MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[(MapStyle)operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetCampaignType:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<CampaignTypeData> items = LobbyOptions.Instance.CampaignTypeSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[(CampaignType)operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetMapSeed:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                // Seeds outside 1 through 1999999999 inclusive are refused.
                                if (operand1Value < 1 || operand1Value > 1999999999)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', the valid range is 1 through 1999999999.");
                                    return OperationExecutionResultType.Error;
                                }
                                // The seed is written into the textbox as decimal text, so 42
                                // becomes "42".
                                LobbyOptions.Instance.MapSeedTextbox.SetText(operand1Value.ToString());
                            }
                            break;
                        case TextScenarioChangeType.SetShipDifficulty:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<ShipDifficultyData> items = LobbyOptions.Instance.ShipDifficultySelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[(ShipDifficulty)operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.AddOptionalShipCategory:
                        case TextScenarioChangeType.RemoveOptionalShipCategory:
                            {
                                // Add and Remove share the check that the category is offered; the
                                // same dictionary entry is then added to or removed from the
                                // toggle set's selection.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<OptionalShipCategoryData> items = LobbyOptions.Instance.OptionalShipCategoryToggleSet.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Category == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that toggle set.");
                                    return OperationExecutionResultType.Error;
                                }
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.AddOptionalShipCategory:
                                        LobbyOptions.Instance.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[operand1Value]);
                                        break;
                                    case TextScenarioChangeType.RemoveOptionalShipCategory:
                                        LobbyOptions.Instance.OptionalShipCategoryToggleSet.RemoveSelectedItem(OptionalShipCategoryData.Dictionary[operand1Value]);
                                        break;
                                }
                            }
                            break;
                        case TextScenarioChangeType.AddAllOptionalShipCategories:
                            // No operand is read; the whole toggle set changes in one call.
                            LobbyOptions.Instance.OptionalShipCategoryToggleSet.SetAllSelected();
                            break;
                        case TextScenarioChangeType.RemoveAllOptionalShipCategories:
                            LobbyOptions.Instance.OptionalShipCategoryToggleSet.ClearSelection();
                            break;
                        case TextScenarioChangeType.SetCombatStyle:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<CombatStyleData> items = LobbyOptions.Instance.CombatStyleSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[(CombatStyle)operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetUnitCapScale:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<UnitCapScaleData> items = LobbyOptions.Instance.UnitCapScaleSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.UnitCapScaleSelect.SetSelectedItem(UnitCapScaleData.Dictionary[operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetFogOfWarType:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<FogOfWarTypeData> items = LobbyOptions.Instance.FogOfWarTypeSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[(FogOfWarType)operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetMinorFactionIntensity:
                            {
                                // The faction must be offered by the toggle set, and the intensity
                                // must lie between 0 and that entry's MaximumIntensity inclusive;
                                // with a maximum of 3, the values 0 to 3 pass and 4 is refused.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                AIMinorFactionData foundData = null;
                                List<AIMinorFactionData> items = LobbyOptions.Instance.MinorFactionToggleSet.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        foundData = items[i];
                                        break;
                                    }
                                if (foundData == null)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that toggle set.");
                                    return OperationExecutionResultType.Error;
                                }
                                // Evaluated only after the faction is found, so a bad faction is
                                // reported before any intensity problem.
                                int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);
                                if (operand2Value < 0 || operand2Value > foundData.MaximumIntensity)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but second operand evaluated to '" + (operand2Value) + "', the allowable range for first operand '" + (operand1Value) + "' is 0 through " + foundData.MaximumIntensity + " (inclusive).");
                                    return OperationExecutionResultType.Error;
                                }
                                // The found entry is passed with its intensity, so both values are
                                // applied in one call.
                                LobbyOptions.Instance.MinorFactionToggleSet.AddSelectedItem(foundData, operand2Value);
                            }
                            break;
                        case TextScenarioChangeType.RemoveAllMinorFactions:
                            LobbyOptions.Instance.MinorFactionToggleSet.ClearSelection();
                            break;
                        case TextScenarioChangeType.AddAIModifier:
                        case TextScenarioChangeType.RemoveAIModifier:
                            {
                                // Same membership check as the ship categories, against the AI
                                // modifier toggle set's items.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<AIModifierData> items = LobbyOptions.Instance.AIModifierToggleSet.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that toggle set.");
                                    return OperationExecutionResultType.Error;
                                }
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.AddAIModifier:
                                        LobbyOptions.Instance.AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[operand1Value]);
                                        break;
                                    case TextScenarioChangeType.RemoveAIModifier:
                                        LobbyOptions.Instance.AIModifierToggleSet.RemoveSelectedItem(AIModifierData.Dictionary[operand1Value]);
                                        break;
                                }
                            }
                            break;
                        case TextScenarioChangeType.AddAllAIModifiers:
                            LobbyOptions.Instance.AIModifierToggleSet.SetAllSelected();
                            break;
                        case TextScenarioChangeType.RemoveAllAIModifiers:
                            LobbyOptions.Instance.AIModifierToggleSet.ClearSelection();
                            break;
                        case TextScenarioChangeType.SetAutoAIPMagnitude:
                            {
                                // The magnitude is a plain int matched against the dropdown's int
                                // items.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<int> items = LobbyOptions.Instance.AutoAIProgressAmountSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if (items[i] == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.AutoAIProgressAmountSelect.SetSelectedItem(operand1Value);
                            }
                            break;
                        case TextScenarioChangeType.SetAutoAIPInterval:
                            {
                                // The interval is a plain int matched against the dropdown's int
                                // items.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                List<int> items = LobbyOptions.Instance.AutoAIProgressIntervalSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if (items[i] == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyOptions.Instance.AutoAIProgressIntervalSelect.SetSelectedItem(operand1Value);
                            }
                            break;
                        case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                        case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                            {
                                // The plot entry and its MaximumIntensity come from
                                // FirstAIPlayerPlotsToggleSet's items for both change types; only
                                // the set written to differs.
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                AIPlotData foundData = null;
                                List<AIPlotData> items = LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].Type == operand1Value)
                                    {
                                        foundData = items[i];
                                        break;
                                    }
                                if (foundData == null)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that toggle set.");
                                    return OperationExecutionResultType.Error;
                                }
                                int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);
                                if (operand2Value < 0 || operand2Value > foundData.MaximumIntensity)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but second operand evaluated to '" + (operand2Value) + "', the allowable range for first operand '" + (operand1Value) + "' is 0 through " + foundData.MaximumIntensity + " (inclusive).");
                                    return OperationExecutionResultType.Error;
                                }
                                // The change type picks the first or second player's plot set to
                                // receive the entry and intensity.
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                                        LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.AddSelectedItem(foundData, operand2Value);
                                        break;
                                    case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                                        LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.AddSelectedItem(foundData, operand2Value);
                                        break;
                                }
                            }
                            break;
                        case TextScenarioChangeType.RemoveAllFirstPlayerAIPlots:
                            LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.ClearSelection();
                            break;
                        case TextScenarioChangeType.RemoveAllSecondPlayerAIPlots:
                            LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.ClearSelection();
                            break;

                        case TextScenarioChangeType.SetFirstAIType:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                // An AI type item matches when the first entry of its AITypes
                                // equals the operand, and the selection uses AITypeData.Dictionary
                                // keyed by the same int.
                                List<AITypeData> items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].AITypes[0] == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[operand1Value]);
                            }
                            break;
                        case TextScenarioChangeType.SetSecondAIType:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                // The same lookup as for the first AI, against the second control
                                // set's dropdown.
                                List<AITypeData> items = LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAITypeSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if ((int)items[i].AITypes[0] == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[operand1Value]);
                            }
                            break;
						case TextScenarioChangeType.SetShowUnexploredPlanets:
							{
								int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
								// 0 switches the toggle off and 1 switches it on; any other number
								// is refused.
								if (operand1Value != 0 && operand1Value != 1)
								{
									this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', allowed values are 0 and 1.");
									return OperationExecutionResultType.Error;
								}
								LobbyOptions.Instance.ShowUnexploredPlanetsToggle.SetIsOn(operand1Value == 1);
							}
							break;
						case TextScenarioChangeType.SetFirstAIDifficulty:
                        case TextScenarioChangeType.SetSecondAIDifficulty:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                int operand2Value = this.EvaluateIntOperand(Scenario, this.Operand2Source);
                                // The two ints form one fixed-point value through FInt.FromParts,
                                // with the second scaled by 100. SetFirstAIDifficulty(7, 5) gives
                                // FromParts(7, 500), which must equal one of the dropdown's FInt
                                // items, and the error text shows it as 7.5.
                                FInt intValue = FInt.FromParts(operand1Value, operand2Value * 100);
                                bool found = false;
                                // Items are read from the first AI's control set for both change
                                // types; the switch below picks the set to update.
                                List<FInt> items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAIDifficultySelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if (items[i] == intValue)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand and second operand together evaluated to '" + (operand1Value) + "." + (operand2Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.SetFirstAIDifficulty:
                                        LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAIDifficultySelect.SetSelectedItem(intValue);
                                        break;
                                    case TextScenarioChangeType.SetSecondAIDifficulty:
                                        LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAIDifficultySelect.SetSelectedItem(intValue);
                                        break;
                                }
                            }
                            break;
                        case TextScenarioChangeType.SetFirstAIHandicap:
                        case TextScenarioChangeType.SetSecondAIHandicap:
                            {
                                int operand1Value = this.EvaluateIntOperand(Scenario, this.Operand1Source);
                                bool found = false;
                                // Handicap items are read from the first AI's control set for both
                                // change types; the switch below picks the set to update.
                                List<int> items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerHandicapSelect.GetItems();
                                for (int i = 0; i < items.Count; i++)
                                    if (items[i] == operand1Value)
                                    {
                                        found = true;
                                        break;
                                    }
                                if (!found)
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not an item in that dropdown.");
                                    return OperationExecutionResultType.Error;
                                }
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.SetFirstAIHandicap:
                                        LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectedItem(operand1Value);
                                        break;
                                    case TextScenarioChangeType.SetSecondAIHandicap:
                                        LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectedItem(operand1Value);
                                        break;
                                }
                            }
                            break;

                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIType:
                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIType:
                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty:
                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty:
                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap:
                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap:
                        case TextScenarioChangeType.SetAccessibilityOf_MinorFactions:
                        case TextScenarioChangeType.SetAccessibilityOf_AIModifiers:
                        case TextScenarioChangeType.SetAccessibilityOf_AutoAIP:
                        case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots:
                        case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots:
                            {
                                // The three accepted names compare case-insensitively, so normal
                                // or SHOWBUTLOCK work too; any other text is logged and returns
                                // Error.
                                string operand1Value = this.EvaluateStringOperand(Scenario, this.Operand1Source);
                                LobbySettingAccessibility found;
                                if (operand1Value.Equals("Normal", StringComparison.InvariantCultureIgnoreCase))
                                    found = LobbySettingAccessibility.Normal;
                                else if (operand1Value.Equals("ShowButLock", StringComparison.InvariantCultureIgnoreCase))
                                    found = LobbySettingAccessibility.ShowButLock;
                                else if (operand1Value.Equals("LockAndDoNotShow", StringComparison.InvariantCultureIgnoreCase))
                                    found = LobbySettingAccessibility.LockAndDoNotShow;
                                else
                                {
                                    this.LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + this.ChangeType + ", but first operand evaluated to '" + (operand1Value) + "', which is not a valid operand for this operation.");
                                    return OperationExecutionResultType.Error;
                                }
                                // Accessibility is stored on the per-AI control sets for AI type,
                                // difficulty and handicap, and on LobbyOptions for the shared
                                // settings.
                                switch (this.ChangeType)
                                {
                                    case TextScenarioChangeType.SetAccessibilityOf_FirstAIType:
                                        LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIType = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_SecondAIType:
                                        LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIType = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty:
                                        LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIDifficulty = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty:
                                        LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIDifficulty = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap:
                                        LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIHandicap = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap:
                                        LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIHandicap = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_MinorFactions:
                                        LobbyOptions.Instance.Accessibility_MinorFactions = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_AIModifiers:
                                        LobbyOptions.Instance.Accessibility_AIModifiers = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_AutoAIP:
                                        LobbyOptions.Instance.Accessibility_AutoAIP = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots:
                                        LobbyOptions.Instance.Accessibility_FirstPlayerAIPlots = found;
                                        break;
                                    case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots:
                                        LobbyOptions.Instance.Accessibility_SecondPlayerAIPlots = found;
                                        break;
                                }
                            }
                            break;
                    }
                    break;
                // These three signal operations do nothing but return their signal. The If, Loop
                // or named-sequence code that executed them decides what it means, and
                // TerminateScript passes through every level to Execute's caller.
                case TextScenarioOperationType.GoBackToStartOfLoop://something off in a nested loop somewhere is asking us to catch this signal and reset our iteration
                    return OperationExecutionResultType.GoBackToStartOfLoop;
                case TextScenarioOperationType.TerminateLoop://something off in a nested loop somewhere is asking us to catch this signal and break out of our loop, but keep running the rest of the script
                    return OperationExecutionResultType.TerminateLoop;
                case TextScenarioOperationType.TerminateScript://something off in a nested loop somewhere is asking us to catch this signal and break out of our loop AND the script
                    return OperationExecutionResultType.TerminateScript;
            }
        }
        catch (Exception e)
        {
            // Since each nested Execute has its own catch, a failure deep in a tree logs the
            // source text of every enclosing operation on the way up.
            ZenmevelDebugging.ZenmevelDebugLog("DebugOriginalXmlForInformationWithException:\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
            throw e;
        }

        // Normal completion, including a Loop whose condition became false or whose budget ran
        // out.
        return OperationExecutionResultType.Success;
    }

    /// <summary>
    /// Strings support only EqualTo and NotEqualTo.
    /// </summary>
    private bool EvaluateStringComparison(TextScenario Scenario, string Operand1Value, string Operand2Value)
    {
        switch (this.StringComparisonType)
        {
            case TextScenarioStringComparisonType.EqualTo:
                {
                    // String equality here is ordinal and case-sensitive, so "A" and "a" differ.
                    return Operand1Value == Operand2Value;
                }
            case TextScenarioStringComparisonType.NotEqualTo:
                {
                    return Operand1Value != Operand2Value;
                }
            default:
                throw new Exception("TextScenarioOperation.EvaluateStringComparison(): TextScenarioStringComparisonType."+(this.StringComparisonType.ToString())+ " has no case defined!");
        }
    }

    /// <summary>
    /// Operand 1 is the left side: with 3 and 5, LessThan is true and GreaterThan is false.
    /// </summary>
    private bool EvaluateIntComparison(TextScenario Scenario, int Operand1Value, int Operand2Value)
    {
        switch (this.IntComparisonType)
        {
            case TextScenarioIntComparisonType.EqualTo:
                {
                    return Operand1Value == Operand2Value;
                }
            case TextScenarioIntComparisonType.NotEqualTo:
                {
                    return Operand1Value != Operand2Value;
                }
            case TextScenarioIntComparisonType.LessThan:
                {
                    return Operand1Value < Operand2Value;
                }
            case TextScenarioIntComparisonType.LessThanOrEqualTo:
                {
                    return Operand1Value <= Operand2Value;
                }
            case TextScenarioIntComparisonType.GreaterThan:
                {
                    return Operand1Value > Operand2Value;
                }
            case TextScenarioIntComparisonType.GreaterThanOrEqualTo:
                {
                    return Operand1Value >= Operand2Value;
                }
            default:
                throw new Exception("TextScenarioOperation.EvaluateIntComparison(): TextScenarioIntComparisonType." + (this.IntComparisonType.ToString()) + " has no case defined!");
        }
    }
    
    /// <summary>
    /// None returns Operand1Value unchanged and ignores the second; Concatenate of "ab" and "cd"
    /// gives "abcd".
    /// </summary>
    private string EvaluateStringExpression(TextScenario Scenario, string Operand1Value, string Operand2Value)
    {
        switch (this.ExpressionStringOperatorType)
        {
            case TextScenarioStringOperatorType.None:
                {
                    return Operand1Value;
                }
            case TextScenarioStringOperatorType.Concatenate:
                {
                    return Operand1Value + Operand2Value;
                }
            default:
                throw new Exception("TextScenarioOperation.EvaluateStringExpression(): TextScenarioStringOperatorType." + (this.ExpressionStringOperatorType.ToString()) + " has no case defined!");
        }
    }
    /// <summary>
    /// Turns any source that can be read as text into a string. None gives the empty string, int
    /// literals and int variables give their decimal text (Int1 = -3 gives "-3"), and a variable
    /// that hasn't been declared throws. Gamestate string inputs support only EmptyString, while
    /// GamestateInt and Literal sources fall to the default case and throw.
    /// </summary>
    private string EvaluateStringOperand(TextScenario Scenario, TextScenarioOperandSource OperandSource)
    {
        string operand1Value;
        switch (OperandSource)
        {
            case TextScenarioOperandSource.None:
                operand1Value = "";
                break;
            case TextScenarioOperandSource.Int1:
            case TextScenarioOperandSource.Int2:
                operand1Value = (OperandSource == TextScenarioOperandSource.Int1 ? this.Int1 : this.Int2).ToString();
                break;
            case TextScenarioOperandSource.IntVariable1:
            case TextScenarioOperandSource.IntVariable2:
                {
                    // IntVariable1 and IntVariable2 differ only in which name field is used.
                    string variableName = (OperandSource == TextScenarioOperandSource.IntVariable1 ? this.IntVariable1Name : this.IntVariable2Name);
                    TextScenarioIntVariable variableValue = Scenario.GetIntVariableByUniqueName(variableName);
                    if (variableValue == null)
                        throw new Exception("TextScenarioOperation.Execute(): OperandSource of IntVariable1 or IntVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    operand1Value = variableValue.IntValue.ToString();
                }
                break;
            case TextScenarioOperandSource.String1:
            case TextScenarioOperandSource.String2:
                // String1 and String2 are returned as stored.
                operand1Value = OperandSource == TextScenarioOperandSource.String1 ? this.String1 : this.String2;
                break;
            case TextScenarioOperandSource.StringVariable1:
            case TextScenarioOperandSource.StringVariable2:
                {
                    string variableName = (OperandSource == TextScenarioOperandSource.StringVariable1 ? this.StringVariable1Name : this.StringVariable2Name);
                    TextScenarioStringVariable variableValue = Scenario.GetStringVariableByUniqueName(variableName);
                    if (variableValue == null)
                        throw new Exception("TextScenarioOperation.Execute(): OperandSource of StringVariable1 or StringVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    operand1Value = variableValue.StringValue;
                }
                break;
            case TextScenarioOperandSource.GamestateString1:
            case TextScenarioOperandSource.GamestateString2:
                {
                    // GamestateString1 reads FirstStringGametateInputType, and GamestateString2
                    // reads the second one.
                    TextScenarioStringGamestateInputType type = OperandSource == TextScenarioOperandSource.GamestateString1 ? this.FirstStringGametateInputType : this.SecondStringGametateInputType;
                    switch (type)
                    {
                        case TextScenarioStringGamestateInputType.None:
                            throw new Exception("TextScenarioOperation.Execute(): OperandSource of GamestateString1Type or GamestateString2Type used, but was TextScenarioStringGamestateInputType.None; this must be specified.");
                        case TextScenarioStringGamestateInputType.EmptyString:
                            {
                                operand1Value = "";
                            }
                            break;
                        default:
                            throw new Exception("TextScenarioOperation.Execute(): OperandSource of GamestateString1Type or GamestateString2Type used, but was TextScenarioStringGamestateInputType." + type.ToString() + " which had no case defined.");
                    }
                }
                break;
            default:
                throw new Exception("TextScenarioOperation.Execute(): evaluating int expression found invalid OperandSource: " + OperandSource.ToString());
        }

        return operand1Value;
    }

    /// <summary>
    /// None passes Operand1Value through; Add and Subtract combine left and right, so 10 and 4 give
    /// 14 or 6.
    /// </summary>
    private int EvaluateIntExpression(TextScenario Scenario, int Operand1Value, int Operand2Value)
    {
        switch(this.ExpressionIntOperatorType)
        {
            case TextScenarioIntOperatorType.None:
                {
                    return Operand1Value;
                }
            case TextScenarioIntOperatorType.Add:
                {
                    return Operand1Value + Operand2Value;
                }
            case TextScenarioIntOperatorType.Subtract:
                {
                    return Operand1Value - Operand2Value;
                }
            default:
                throw new Exception("TextScenarioOperation.EvaluateIntExpression(): TextScenarioIntOperatorType."+(this.ExpressionIntOperatorType.ToString())+" has no case defined!");
        }
    }

    /// <summary>
    /// Resolves a source to an int. None is 0, Int1 and Int2 are literals, and variables are looked
    /// up at call time. Gamestate inputs draw a random number or read the lobby, and Literal
    /// sources parse String1 as a member name of the matching enum. String sources have no case
    /// here and throw, which is how an int target rejects string input.
    /// </summary>
    private int EvaluateIntOperand(TextScenario Scenario, TextScenarioOperandSource OperandSource)
    {
        int operand1Value;
        switch (OperandSource)
        {
            case TextScenarioOperandSource.None:
                operand1Value = 0;
                break;
            case TextScenarioOperandSource.Int1:
            case TextScenarioOperandSource.Int2:
                // Int1 and Int2 are returned as stored.
                operand1Value = OperandSource==TextScenarioOperandSource.Int1 ? this.Int1 : this.Int2;
                break;
            case TextScenarioOperandSource.IntVariable1:
            case TextScenarioOperandSource.IntVariable2:
                {
                    // The variable is looked up on every evaluation, so a loop sees values changed
                    // by earlier passes.
                    string variableName = (OperandSource == TextScenarioOperandSource.IntVariable1 ? this.IntVariable1Name : this.IntVariable2Name);
                    TextScenarioIntVariable variableValue = Scenario.GetIntVariableByUniqueName(variableName);
                    if (variableValue == null)
                        throw new Exception("TextScenarioOperation.Execute(): OperandSource of IntVariable1 or IntVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    operand1Value = variableValue.IntValue;
                }
                break;
            case TextScenarioOperandSource.GamestateInt1:
            case TextScenarioOperandSource.GamestateInt2:
                {
                    // GamestateInt1 reads FirstIntGametateInputType, and GamestateInt2 reads the
                    // second one.
                    TextScenarioIntGamestateInputType type = OperandSource == TextScenarioOperandSource.GamestateInt1 ? this.FirstIntGametateInputType : this.SecondIntGametateInputType;
                    switch (type)
                    {
                        case TextScenarioIntGamestateInputType.None:
                            throw new Exception("TextScenarioOperation.Execute(): OperandSource of GamestateInt1Type or GamestateInt2Type used, but was TextScenarioIntGamestateInputType.None; this must be specified.");
                        case TextScenarioIntGamestateInputType.RandomInt:
                            {
                                // Both bounds come from this operation's Int1 and Int2 whichever
                                // gamestate slot is used, and a new value is drawn on every
                                // evaluation, so each loop pass can differ.
                                operand1Value = Configuration.NonSimRandom.NextWithInclusiveUpperBound(this.Int1, this.Int2);
                            }
                            break;
                        case TextScenarioIntGamestateInputType.CurrentMinorFactionIntensity:
                            {
                                // String1 names the faction. Enum.Parse throws on a name that
                                // isn't in AIMinorFaction, and the enum's int value keys the data
                                // entry whose current intensity the toggle set reports.
                                AIMinorFaction faction = (AIMinorFaction)Enum.Parse(typeof(AIMinorFaction), this.String1);
                                operand1Value = LobbyOptions.Instance.MinorFactionToggleSet.GetCurrentValueOf(AIMinorFactionData.Dictionary[(int)faction]);
                            }
                            break;
                        case TextScenarioIntGamestateInputType.CurrentFirstPlayerAIPlotIntensity:
                            {
                                // Same pattern as the faction case, parsing String1 as an AIPlot
                                // and reading the first player's plot set.
                                AIPlot faction = (AIPlot)Enum.Parse(typeof(AIPlot), this.String1);
                                operand1Value = LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(AIPlotData.Dictionary[(int)faction]);
                            }
                            break;
                        case TextScenarioIntGamestateInputType.CurrentSecondPlayerAIPlotIntensity:
                            {
                                // Same as above, but reading the second player's plot set.
                                AIPlot faction = (AIPlot)Enum.Parse(typeof(AIPlot), this.String1);
                                operand1Value = LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(AIPlotData.Dictionary[(int)faction]);
                            }
                            break;
                        default:
                            throw new Exception("TextScenarioOperation.Execute(): OperandSource of GamestateInt1Type or GamestateInt2Type used, but was TextScenarioIntGamestateInputType." + type.ToString() + " which had no case defined.");
                    }
                }
                break;
            case TextScenarioOperandSource.MapStyleLiteral:
            case TextScenarioOperandSource.CampaignTypeLiteral:
            case TextScenarioOperandSource.ShipDifficultyLiteral:
            case TextScenarioOperandSource.OptionalShipCategoryLiteral:
            case TextScenarioOperandSource.CombatStyleLiteral:
            case TextScenarioOperandSource.UnitCapScaleTypeLiteral:
            case TextScenarioOperandSource.FogOfWarTypeLiteral:
            case TextScenarioOperandSource.MinorFactionLiteral:
            case TextScenarioOperandSource.AIModifierLiteral:
            case TextScenarioOperandSource.AIPlotLiteral:
            case TextScenarioOperandSource.AITypeLiteral:
                {
                    // Picks the enum whose member names String1 is expected to hold, based on
                    // which Literal source this is.
                    Type enumType;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.MapStyleLiteral:
                            enumType = typeof(MapStyle);
                            break;
                        case TextScenarioOperandSource.CampaignTypeLiteral:
                            enumType = typeof(CampaignType);
                            break;
                        case TextScenarioOperandSource.ShipDifficultyLiteral:
                            enumType = typeof(ShipDifficulty);
                            break;
                        case TextScenarioOperandSource.OptionalShipCategoryLiteral:
                            enumType = typeof(OptionalShipCategory);
                            break;
                        case TextScenarioOperandSource.CombatStyleLiteral:
                            enumType = typeof(CombatStyle);
                            break;
                        case TextScenarioOperandSource.UnitCapScaleTypeLiteral:
                            enumType = typeof(UnitCapScaleType);
                            break;
                        case TextScenarioOperandSource.FogOfWarTypeLiteral:
                            enumType = typeof(FogOfWarType);
                            break;
                        case TextScenarioOperandSource.MinorFactionLiteral:
                            enumType = typeof(AIMinorFaction);
                            break;
                        case TextScenarioOperandSource.AIModifierLiteral:
                            enumType = typeof(AIModifier);
                            break;
                        case TextScenarioOperandSource.AIPlotLiteral:
                            enumType = typeof(AIPlot);
                            break;
                        case TextScenarioOperandSource.AITypeLiteral:
                            enumType = typeof(AIType);
                            break;
                        default:
                            throw new Exception("Script Compiler Error, no case to define enumType for " + OperandSource);
                    }
					// String1 may list several names separated by commas. Each one is validated
					// first, so a bad entry throws with its name even if it wouldn't have been
					// picked; then one is chosen at random.
					string[] enumValueStrings = String1.Split(',');
                    for (int i = 0; i < enumValueStrings.Length; i++) //just to see if we should throw an error
						try
						{
							Enum.Parse(enumType, enumValueStrings[i]);
						}
						catch
						{
							throw new Exception("String1 given for " + OperandSource + " operand contained " + enumValueStrings[i] + " which is not a valid value of that enum");
						}
					//pick a random one of our string values!
					string valueString = enumValueStrings[Configuration.NonSimRandom.Next(0, enumValueStrings.Length)];
                    // The chosen name is parsed again to get its value, because the validation
                    // pass above keeps no results.
                    int value = (int)Enum.Parse(enumType, valueString);
                    operand1Value = value;
                }
                break;
            default:
                throw new Exception("TextScenarioOperation.Execute(): evaluating int expression found invalid OperandSource: " + OperandSource.ToString());
        }

        return operand1Value;
    }

    /// <summary>
    /// Writes an indented outline: one tab per level, the operation type, then the stored source
    /// text. Only IfTrue children are walked; IfFalse and ContainedOperations are not.
    /// </summary>
    public void WriteDebugDescriptionToBuffer(ZenmevelCharacterBuffer Buffer, int IndentLevel)
    {
        for (int i = 0; i < IndentLevel; i++)
            Buffer.Add('\t');
        Buffer.Add(this.TypeData.Type.ToString());
        // With no IfTrue children, the type and source text share one line; otherwise the source
        // text gets its own line before the children.
        if (this.IfTrue != null && this.IfTrue.Count > 0)
        {
            Buffer.Add('\n');
            Buffer.Add(this.DebugOriginalXml);
            Buffer.Add('\n');
            for (int i = 0; i < this.IfTrue.Count; i++)
            {
                TextScenarioOperation op = this.IfTrue[i];
                // Each child is written at IndentLevel + 1 and in turn walks its own IfTrue
                // children.
                op.WriteDebugDescriptionToBuffer(Buffer, IndentLevel + 1);
            }
        }
        else
            Buffer.Add(this.DebugOriginalXml).Add('\n');
    }

}
