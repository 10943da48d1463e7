public partial class ForegroundUnitTypeImmutable {
    public enum RelativeStrengthComputationType {
        Undefined, //if this is undefined, it'll just be the same as UsesShipCap , but it'll force you to explicitly set it for each type. It should never be undefined after you do a DatabaseContent creation cycle and then test it with TemplateEditorController with a lower StatusLevel . If you don't want it to contribute to a ship cap or fleet strength, then manually explicitly set it to not that
        OverrideRelativeStrengthInCaps, 
        UsesShipCap, 
        IsAlwaysTreatedAsStrengthOneForReinforcementPurposes,
        BaseShipCapScaled, 
        BaseShipCapUnscaled,
        Default,
    }

    public void DoPostAllImmutableCreationChecks() {
        CalculateUnhittableTypes();

        // Only a unit limited to one builder, not a foldout and not consuming anything it is built
        // on, marks that builder; otherwise the builder's cap rule is left alone.
        if (BuildLimitedToType != ForegroundObjectType.None &&
            !IsFoldout &&
            MustBeBuiltOnAndConsumes == ForegroundObjectType.None) {
            //note that this makes IsFoldtout mutually exclusive
            ForegroundUnitTypeImmutable build = DatabaseContent.ImmutableUnitTypes[(int)BuildLimitedToType];
            // If several types name the same builder, the last one checked wins.
            build.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld = Type;
        }
    }
}
