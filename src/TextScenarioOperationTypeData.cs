/*
 * Holds per-type data for scripted text-scenario operations in a static table indexed by the
 * enum's integer value. Initialize builds one object for each value from 0 to 10 and ignores
 * repeat calls. The constructor checks each type against its list of known cases and throws for
 * any other, so an enum value without a case fails during Initialize.
 */
using System;

public class TextScenarioOperationTypeData
{
    public TextScenarioOperationType Type;

    public TextScenarioOperationTypeData( TextScenarioOperationType Type )
    {
        this.Type = Type;
        switch (this.Type)
        {
            case TextScenarioOperationType.None:
            case TextScenarioOperationType.Length:
                break;
            case TextScenarioOperationType.DeclareAndInitializeVariable:
            case TextScenarioOperationType.ChangeVariable:
            case TextScenarioOperationType.DeclareNamedSequenceOfOperations:
            case TextScenarioOperationType.ExecuteNamedSequenceOfOperations:
            case TextScenarioOperationType.IfElseBranch:
            case TextScenarioOperationType.Loop:
            case TextScenarioOperationType.TerminateLoop:
            case TextScenarioOperationType.GoBackToStartOfLoop:
            case TextScenarioOperationType.ChangeLobby:
            case TextScenarioOperationType.TerminateScript:
                break;
            default:
                throw new Exception( "TextScenarioOperationTypeData.ctor: no switch case defined for TextScenarioOperationType '" + this.Type.ToString() + "'!" );
        }
    }

    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // The bound 11 matches Lookup's length; each slot gets the object for the enum value with
        // that number.
        for ( var i = TextScenarioOperationType.None; (int)i < 11; i++ )
            Lookup[(int)i] = new TextScenarioOperationTypeData( i );
    }

    /// <summary>
    /// Entries stay null until Initialize has run.
    /// </summary>
    public static TextScenarioOperationTypeData[] Lookup = new TextScenarioOperationTypeData[11];

    private static bool HasInitialized = false;
}
