/*
 * Builds per-scale copies of a unit type's combat, economy and strength stats, and sets up the
 * animator and images that draw the type. ComputeUnitScaleAlternates fills scaleAlternatives with
 * one stats set per cap-scale ordinal, starting from base values and shifting them by a power of
 * two when the type uses scaled caps, auto-build points or insta-kill. The animator overloads
 * funnel into one method that reuses or creates a ForegroundObjectAnimator in the static
 * ForegroundObject.TypeAnimators cache, keyed by close-zoom image type.
 * LoadStaticImagesIfNotLoadedAndInitialize loads textures before that step, and SetFarZoomCircle
 * only uses the far-zoom image size if the animator is already set.
 */
using System;
using UnityEngine;
using Lidgren.Network;


public partial class ForegroundUnitTypeImmutable
{

    /// <summary>
    /// Base area that feeds ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation; it is
    /// shifted along with the other stats when the type uses scaled caps.
    /// </summary>
    public int BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
    /// <summary>
    /// One entry per UnitCapScaleType ordinal, indexed by casting the scale type to int. Stays null
    /// when ComputeUnitScaleAlternates returns early because none of its three conditions hold.
    /// </summary>
    public UnitDataScaledStatisticsSet[] scaleAlternatives;
    /// <summary>
    /// Readonly, so only a constructor can set these two; ComputeUnitScaleAlternates copies them
    /// into every set and scales them up or down with the other stats.
    /// </summary>
    public readonly FInt BaseStrength;
    public readonly FInt BaseStrengthIgnoringMark;
    /// <summary>
    /// Scales opposite to strength: when strength is multiplied by 2^exponent this is divided by
    /// it, so fewer units fit into one strength unit.
    /// </summary>
    public FInt BaseNumberThatFitInOneStrengthIgnoringMark;


    /// <summary>
    /// Fills scaleAlternatives only for types with scaled caps, auto-build points or insta-kill;
    /// other types keep a null array. Each category scales only the fields it owns, so a type with
    /// just insta-kill gets base values except attack power and recharge time.
    /// </summary>
    private void ComputeUnitScaleAlternates()
    {
        bool hasScaledStats = this.UsesScaledShipCaps;
        // Either auto-build figure being positive counts as having a build-queue alternative.
        bool hasBuildQueueAlternative = this.BaseAutoCreateAtBuildPointCount > 0 || this.BaseAbstractedAutoFactoryBuildPointsPerShip > 0;
        bool hasInstaKill = this.InstaKillsLowerShips;

        if ( !hasScaledStats && !hasBuildQueueAlternative && !hasInstaKill )
            return;

        // Sized so every ordinal up to LargestOrdinal has a slot, including ones the switch below
        // sends to the default exponent.
        this.scaleAlternatives = new UnitDataScaledStatisticsSet[ (int)UnitCapScaleData.LargestOrdinal + 1 ];

        int exponent;
        UnitCapScaleType type;
        UnitDataScaledStatisticsSet set;

        for ( int i = 0; i < this.scaleAlternatives.Length; i++ )
        {
            type = (UnitCapScaleType)i;
            // Starts from the default value on each pass so nothing from the previous scale
            // carries into this one.
            set = default( UnitDataScaledStatisticsSet );
            
            switch( type )
            {
                // Smaller cap scales get larger exponents: UltraLow multiplies stats by 8, Low by
                // 4, Normal by 2, and High or any other ordinal keeps base values.
                case UnitCapScaleType.UltraLow: exponent = 3; break;
                case UnitCapScaleType.Low: exponent = 2; break;
                case UnitCapScaleType.Normal: exponent = 1; break;
                case UnitCapScaleType.High: exponent = 0; break;
                default: exponent = 0; break;
            }

            bool positiveExponent = exponent < 0;
            if ( positiveExponent )
                exponent = -exponent;

            // Base values are copied first, so fields whose category is off, and every field when
            // the exponent is 0, keep their unscaled values. Metal cost folds BaseOtherMetalCost
            // into the total.
            set.ScaledMetalCost = this.BaseMetalCost + this.BaseOtherMetalCost;
            set.ScaledEnergyUse = this.BaseEnergyUse;
            set.ScaledMaxHealth = this.BaseMaxHealth;
            set.ScaledRegenPerSecond = this.BaseRegenPerSecond;
            set.ScaledGetsEatenPerSecond = this.BaseGetsEatenPerSecond;
            set.ScaledAttackPower = this.BaseAttackPower;
            set.ScaledArmorRating = this.BaseArmorRating;
            set.ScaledArmorPiercing = this.BaseArmorPiercing;
            set.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
            set.ScaledMunitionsBoostCircularArea = this.BaseMunitionsBoostCircularArea;
            set.ScaledShieldBoostCircularArea = this.BaseShieldBoostCircularArea;
            // Ship-cap scale of exactly one, the value the zero-exponent case keeps.
            set.ShipCapScaleRawValue = Mat.One.RawValue;
            set.ScaledAutoCreateAtBuildPointCount = this.BaseAutoCreateAtBuildPointCount;
            set.ScaledAbstractedAutoFactoryBuildPointsPerShip = this.BaseAbstractedAutoFactoryBuildPointsPerShip;
            set.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = this.BaseAbstractedAutoFactoryMaxShipsQuasiStored;
            set.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = this.BaseAbstractedAutoFactoryMinimumShipsForSpawn;
            set.ScaledAttackRechargeSeconds = this.BaseAttackRechargeSeconds;

            set.ScaledStrength = this.BaseStrength;
            set.ScaledStrengthIgnoringMark = this.BaseStrengthIgnoringMark;
            set.ScaledNumberThatFitIntoOneStrengthIgnoringMark = this.BaseNumberThatFitInOneStrengthIgnoringMark;
            // The shifts and the minimum-of-one clamps below apply only to nonzero exponents.
            if ( exponent != 0 )
            {
                if ( positiveExponent )
                {
                    if ( hasScaledStats )
                    {
                        set.ScaledMetalCost = (this.BaseMetalCost >> exponent) + (this.BaseOtherMetalCost >> exponent);
                        set.ScaledEnergyUse = this.BaseEnergyUse >> exponent;
                        set.ScaledMaxHealth = this.BaseMaxHealth >> exponent;
                        set.ScaledRegenPerSecond = this.BaseRegenPerSecond >> exponent;
                        set.ScaledGetsEatenPerSecond = this.BaseGetsEatenPerSecond >> exponent;
                        set.ScaledAttackPower = this.BaseAttackPower >> exponent;
                        set.ScaledArmorRating = this.BaseArmorRating >> exponent;
                        set.ScaledArmorPiercing = this.BaseArmorPiercing >> exponent;
                        set.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation >> exponent;
                        set.ScaledMunitionsBoostCircularArea = this.BaseMunitionsBoostCircularArea >> exponent;
                        set.ScaledShieldBoostCircularArea = this.BaseShieldBoostCircularArea >> exponent;
                        set.ShipCapScaleRawValue = Mat.One.RawValue << exponent;
                        set.ScaledStrength = this.BaseStrength >> exponent;
                        set.ScaledStrengthIgnoringMark = this.BaseStrengthIgnoringMark >> exponent;
                        set.ScaledNumberThatFitIntoOneStrengthIgnoringMark = this.BaseNumberThatFitInOneStrengthIgnoringMark << exponent;
                    }
                    if ( hasBuildQueueAlternative )
                    {
                        set.ScaledAutoCreateAtBuildPointCount = this.BaseAutoCreateAtBuildPointCount >> exponent;
                        set.ScaledAbstractedAutoFactoryBuildPointsPerShip = this.BaseAbstractedAutoFactoryBuildPointsPerShip >> exponent;
                        set.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = this.BaseAbstractedAutoFactoryMaxShipsQuasiStored << exponent;
                        set.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = this.BaseAbstractedAutoFactoryMinimumShipsForSpawn << exponent;
                    }
                    if ( hasInstaKill )
                    {
                        set.ScaledAttackRechargeSeconds = this.BaseAttackRechargeSeconds >> exponent;
                        // Insta-kill scales attack power even when hasScaledStats is false, giving
                        // the same shifted value the scaled-stats block would.
                        set.ScaledAttackPower = this.BaseAttackPower >> exponent;
                    }
                }
                else
                {
                    // Left shifts multiply by 2^exponent and right shifts divide. For UltraLow
                    // (exponent 3) a MaxHealth of 500 becomes 4000, while the ship-cap scale drops
                    // to Mat.One's raw value shifted right by 3, an eighth of one.
                    if ( hasScaledStats )
                    {
                        set.ScaledMetalCost = (this.BaseMetalCost << exponent) + (this.BaseOtherMetalCost << exponent);
                        set.ScaledEnergyUse = this.BaseEnergyUse << exponent;
                        set.ScaledMaxHealth = this.BaseMaxHealth << exponent;
                        set.ScaledRegenPerSecond = this.BaseRegenPerSecond << exponent;
                        set.ScaledGetsEatenPerSecond = this.BaseGetsEatenPerSecond << exponent;
                        set.ScaledAttackPower = this.BaseAttackPower << exponent;
                        set.ScaledArmorRating = this.BaseArmorRating << exponent;
                        set.ScaledArmorPiercing = this.BaseArmorPiercing << exponent;
                        set.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation << exponent;
                        set.ScaledMunitionsBoostCircularArea = this.BaseMunitionsBoostCircularArea << exponent;
                        set.ScaledShieldBoostCircularArea = this.BaseShieldBoostCircularArea << exponent; ;
                        set.ShipCapScaleRawValue = Mat.One.RawValue >> exponent;
                        set.ScaledStrength = this.BaseStrength << exponent;
                        set.ScaledStrengthIgnoringMark = this.BaseStrengthIgnoringMark << exponent;
                        set.ScaledNumberThatFitIntoOneStrengthIgnoringMark = this.BaseNumberThatFitInOneStrengthIgnoringMark >> exponent;
                    }
                    if ( hasBuildQueueAlternative )
                    {
                        // Build points needed per ship grow while the stored-ship maximum and
                        // spawn minimum shrink, so at exponent 2 a maximum of 8 stored ships
                        // becomes 2.
                        set.ScaledAutoCreateAtBuildPointCount = this.BaseAutoCreateAtBuildPointCount << exponent;
                        set.ScaledAbstractedAutoFactoryBuildPointsPerShip = this.BaseAbstractedAutoFactoryBuildPointsPerShip << exponent;
                        set.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = this.BaseAbstractedAutoFactoryMaxShipsQuasiStored >> exponent;
                        set.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = this.BaseAbstractedAutoFactoryMinimumShipsForSpawn >> exponent;
                    }
                    if ( hasInstaKill )
                    {
                        set.ScaledAttackRechargeSeconds = this.BaseAttackRechargeSeconds << exponent;
                        set.ScaledAttackPower = this.BaseAttackPower << exponent;
                    }
                }

                // Max health is always raised to at least 1 here, even when the
                // base is 0, but only for nonzero exponents.
                if ( set.ScaledMaxHealth < 1 )
                    set.ScaledMaxHealth = 1;

                // Each stat that was at least 1 in the base is kept from shifting down to 0; a
                // stat that was 0 stays 0. Max health is the exception above and is clamped even
                // from a zero base.
                if ( this.BaseRegenPerSecond >= 1 && set.ScaledRegenPerSecond < 1 )
                    set.ScaledRegenPerSecond = 1;

                if ( this.BaseGetsEatenPerSecond >= 1 && set.ScaledGetsEatenPerSecond < 1 )
                    set.ScaledGetsEatenPerSecond = 1;

                if ( this.BaseAttackPower >= 1 && set.ScaledAttackPower < 1 )
                    set.ScaledAttackPower = 1;
                if ( this.BaseArmorRating >= 1 && set.ScaledArmorRating < 1 )
                    set.ScaledArmorRating = 1;
                if ( this.BaseArmorPiercing >= 1 && set.ScaledArmorPiercing < 1 )
                    set.ScaledArmorPiercing = 1;

                // The raw cap scale never falls below the smallest positive raw value, even after
                // a right shift.
                if ( set.ShipCapScaleRawValue < 1 )
                    set.ShipCapScaleRawValue = 1;

                if ( this.BaseAttackRechargeSeconds >= 1 && set.ScaledAttackRechargeSeconds < 1 )
                    set.ScaledAttackRechargeSeconds = 1;

                // These fixed-point values are clamped on their raw value, so a positive base
                // never scales to exactly zero but may become the smallest representable step.
                if ( this.BaseStrength > 0 && set.ScaledStrength.RawValue < 1 )
                    set.ScaledStrength.RawValue = 1;
                if ( this.BaseStrengthIgnoringMark > 0 && set.ScaledStrengthIgnoringMark.RawValue < 1 )
                    set.ScaledStrengthIgnoringMark.RawValue = 1;
                if ( this.BaseNumberThatFitInOneStrengthIgnoringMark > 0 && set.ScaledNumberThatFitIntoOneStrengthIgnoringMark.RawValue < 1 )
                    set.ScaledNumberThatFitIntoOneStrengthIgnoringMark.RawValue = 1;
            }
            
            // The finished set for this scale is stored at its ordinal's slot.
            this.scaleAlternatives[ i ] = set;
        }
    }
    


	/// <summary>
	/// Convenience overloads that fill in a non-rotating far-zoom image with zero offset and no
	/// looping.
	/// </summary>
	private void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount)
	{
		this.InitializePlayerTypeAnimator( FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
	}
	private void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset)
	{
		this.InitializePlayerTypeAnimator( FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, false);
	}
	/// <summary>
	/// Reuses the cached animator for this close-zoom image type if one exists; otherwise derives
	/// the image folder as "Ships/" plus the type name and goes through the overload that applies
	/// per-type color-mask exceptions.
	/// </summary>
	private void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping)
	{
		if (ForegroundObject.TypeAnimators.ContainsKey(this.LoadedCloseZoomImageType))
		{
			this.Animator = ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType];
			return;
		}
		this.InitializeAnimator("Ships/" + this.LoadedCloseZoomImageType + "/", FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, IsAnimationLooping);
	}

	/// <summary>
	/// Overloads with no far-zoom image name; the single-argument form uses one frame and no skip.
	/// </summary>
	private void InitializeAnimator(string BaseImageName)
	{
		this.InitializeAnimator( BaseImageName, "", 1, 0, false, Mat.Zero, false);
	}
	private void InitializeAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount)
	{
		this.InitializeAnimator( BaseImageName, "", MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
	}
	private void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount)
	{
		this.InitializeAnimator( BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
	}

	/// <summary>
	/// Loads the close-zoom frame "1", an optional "ColorMask", the far-zoom ship icon and
	/// optionally buy and tech images, then initializes the animator. A blank folder only logs a
	/// message, and nothing is loaded or initialized.
	/// </summary>
	private void LoadStaticImagesIfNotLoadedAndInitialize(string BaseImageFolder, string FarZoomImageName, int BaseImageSideLength, bool HasColorMask, int FarZoomImageSideLength, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadius, bool IncludeBuyImages, bool IncludeTechImages)
	{
		if (BaseImageFolder == "")
		{
			ZenmevelDebugging.ZenmevelDebugLog("Blank image!" + this.Type, Verbosity.Displayed);
		}
		else
		{
			Expansion expansion = this.AssociatedExpansion;
            // This folder's images load with Expansion.None instead of the type's expansion; the
            // far-zoom icon check below does the same for its own name.
            if (BaseImageFolder == "Ships/HitmanMissileModuleV/")
            {
                expansion = Expansion.None;
            }

            Expansion associatedExpansion = this.AssociatedExpansion;
            if (FarZoomImageName == "GalaxyView/Module")
            {
                associatedExpansion = Expansion.None;
            }

            string file = BaseImageFolder + "1";
			Game.Instance.LoadImage(file, BaseImageSideLength, (int)expansion, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
			if (HasColorMask)
			{
                string file2 = BaseImageFolder + "ColorMask";
                Game.Instance.LoadImage(file2, BaseImageSideLength, (int)expansion, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
			}
            Game.Instance.LoadShipIcon(FarZoomImageName, FarZoomImageSideLength, (int)associatedExpansion);

			// Calls the eight-argument overload directly, so the color-mask flag passed in is used
			// as is and the per-type exceptions in the seven-argument overload do not apply.
			this.InitializeAnimator(BaseImageFolder, FarZoomImageName, 1, 1, FarZoomImageRotates, FarZoomImageRotationOffsetRadius, false, HasColorMask);
			if (IncludeBuyImages)
			{
				// An empty BuyText is filled from the close-zoom image type, or from Type when
				// that is None, and the value stays on the object for later calls.
				if (this.BuyText == "")
				{
					if (this.LoadedCloseZoomImageType != ForegroundObjectType.None)
					{
						this.BuyText = this.LoadedCloseZoomImageType.ToString();
					}
					else
					{
						this.BuyText = this.Type.ToString();
					}
				}
				Game.Instance.LoadImage("Buy/" + this.BuyText, 64, (int)this.AssociatedExpansion, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
			}
			if (IncludeTechImages)
			{
				// The tech image name reuses BuyText, which the buy step above may just have
				// filled in.
				Game.Instance.LoadImage("Tech/Unlock" + this.BuyText, 64, (int)this.AssociatedExpansion, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
			}
		}
	}

	/// <summary>
	/// Starts from the current LoadColorMask and forces it off for the listed object types and ship
	/// types before forwarding; other types keep the existing setting.
	/// </summary>
	private void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping)
	{
        bool loadColorMask = this.LoadColorMask;
        switch (this.Type)
        {
            case ForegroundObjectType.WormholeAI:
            case ForegroundObjectType.ForcefieldModule:
            case ForegroundObjectType.ForcefieldModuleII:
            case ForegroundObjectType.ForcefieldModuleIII:
            case ForegroundObjectType.ForcefieldModuleIV:
            case ForegroundObjectType.Reptite:
            case ForegroundObjectType.Pysite:
            case ForegroundObjectType.Xampite:
            case ForegroundObjectType.Ebonite:
            case ForegroundObjectType.Adamantite:
			case ForegroundObjectType.Titanite:
            case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
            case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
                loadColorMask = false;
                break;
        }
        switch( this.ShipType )
        {
            case ShipType.Command_Post:
            case ShipType.Guardian:
            case ShipType.AIBeachhead:
            case ShipType.WormholeGuardPost:
            case ShipType.AISentinel:
                loadColorMask = false;
                break;
        }
		this.InitializeAnimator( BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffsetRadians, IsAnimationLooping, loadColorMask);
	}

	/// <summary>
	/// The first successful call wins: an existing Animator or a cached one for the same close-zoom
	/// image type is reused, and the remaining arguments are then ignored.
	/// </summary>
	private void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping, bool LoadColorMask)
	{
        if (this.Animator != null)
            return;
		if (ForegroundObject.TypeAnimators.ContainsKey(this.LoadedCloseZoomImageType))
		{
			this.Animator = ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType];
			return;
		}
		// Registered in the shared static cache before configuration, so every unit type with the
		// same close-zoom image type shares this instance and these settings.
		this.Animator = new ForegroundObjectAnimator(this.LoadedCloseZoomImageType);
		this.Animator.IsTypeBasedAnimator = true;
		ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType] = this.Animator;
		this.Animator.BaseImageName = BaseImageName;
		this.Animator.FarZoomImageName = FarZoomImageName;
		this.Animator.MaxAnimationIndex = MaxAnimationIndex;
		this.Animator.MaxAnimationSkipCount = MaxAnimationSkipCount;
		this.Animator.FarZoomImageRotates = FarZoomImageRotates;
		this.Animator.FarZoomImageRotationOffsetRadians = FarZoomImageRotationOffsetRadians;
		// Degrees are derived once from the radians argument so both forms stay consistent.
		this.Animator.FarZoomImageRotationOffsetDegrees = Mat.RadiansToDegrees(FarZoomImageRotationOffsetRadians);
		this.Animator.IsAnimationLooping = IsAnimationLooping;
		this.LoadColorMask = LoadColorMask;
		// Fighter, MissileShip and Bomber count directly; any other type counts only if its
		// ShipType appears in AllBonusShipTypes, found by a linear scan.
		bool isShipOrBonusShip = false;
		switch (this.Type)
		{
		case ForegroundObjectType.Fighter:
		case ForegroundObjectType.MissileShip:
		case ForegroundObjectType.Bomber:
			isShipOrBonusShip = true;
			break;
		default:
			for (int i = 0; i < DatabaseContent.AllBonusShipTypes.Length; i++)
			{
				ShipType other = DatabaseContent.AllBonusShipTypes[i];
				if (other == this.ShipType)
				{
					isShipOrBonusShip = true;
					break;
				}
			}
			break;
		}
		this.Animator.InitializeImages(this.LoadColorMask, isShipOrBonusShip, true);
		// Without a far-zoom image the type cannot be drawn when zoomed out, so this throws unless
		// running without a UI.
		if (!Game.IsUILess && this.Animator.FarZoomImage == null)
		{
			throw new Exception("No far zoom image set for " + this.Type + "!");
		}
	}

	/// <summary>
	/// An explicit FarZoomCircleSize wins and must be a valid Circle.Sizes index. Otherwise a
	/// far-zoom image wider than 32 gives size 30, so a 64-pixel image picks Sizes[30]; then
	/// half-height types get 10 and the rest 20.
	/// </summary>
	public void SetFarZoomCircle()
	{
		if (this.FarZoomCircleSize > 0)
		{
			this.FarZoomCircle = Circle.Sizes[this.FarZoomCircleSize];
		}
		else if (this.Animator != null && this.Animator.FarZoomImage != null && this.Animator.FarZoomImage.DesiredImageSize > 32)
		{
			this.FarZoomCircle = Circle.Sizes[30];
		}
		else if (this.IsHalfHeightFarZoom)
		{
			this.FarZoomCircle = Circle.Sizes[10];
		}
		else
		{
			this.FarZoomCircle = Circle.Sizes[20];
		}
	}
}
