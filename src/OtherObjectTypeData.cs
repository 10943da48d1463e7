/// <summary>
/// Holds the per-type settings for shots, explosions, the shield effect, junk and rock scenery,
/// energy capsules and wormholes. The constructor switches on the ForegroundObjectType to set
/// speed, collision radius, sounds, shader, flags and a localized shot label, and calls
/// InitializeAnimator to attach animation data. After the switch it derives Radius2X and the Needs*
/// flags from what the chosen case set. InitializeAnimator either reuses the animator cached per
/// type in ForegroundObject.TypeAnimators or builds and loads a new one; shield and explosion types
/// stay out of that cache. GetAnimatorForUse then gives callers either the shared animator or, for
/// those uncached types, a fresh copy with its own counter.
/// </summary>
public class OtherObjectTypeData
{
	public ForegroundObjectType Type = ForegroundObjectType.None;
	/// <summary>
	/// Holds one or two sound names per shot type, for example two for the missiles, bombs and
	/// double lasers. It stays null for types whose case sets no sound, such as junk, rocks,
	/// wormholes, the shield and most explosions.
	/// </summary>
	public string[] ShotSounds;

	/// <summary>
	/// Additive unless a case overrides it; the junk, rock, energy capsule and wormhole cases
	/// switch to Normal.
	/// </summary>
	public ShaderType Shader = ShaderType.Additive;

	/// <summary>
	/// A static table with a fixed length of 2291 slots. Every entry starts as null until something
	/// assigns it.
	/// </summary>
	static public OtherObjectTypeData[] List = new OtherObjectTypeData[2291];

	/// <summary>
	/// For shield and explosion types UsesTypeAnimator is false, so GetAnimatorForUse builds a
	/// separate animator per caller and this one acts only as the template that copy is taken from.
	/// </summary>
	public ForegroundObjectAnimator BaseAnimator = null; //Every OtherObject created for this type gets the same animator; they only pull their Images from this BaseAnimator

	/// <summary>
	/// These four flags are only set inside the constructor switch, and the code after the switch
	/// reads them to decide which Needs* flags to raise.
	/// </summary>
	public bool IsWormhole = false;
	public bool IsExplosion = false;
	public bool IsShot = false;
	public bool IsResource = false;

	/// <summary>
	/// Only the four missile cases (ShotMissile, ShotArmorPiercingMissle,
	/// ShotArmorPiercingMissleFast and ShotMLRSMissile) set this to true.
	/// </summary>
	public bool CanAcquireNewTargetIfFirstGoesAway = false;

	/// <summary>
	/// Among the shots that set a speed, values run from 48 (the grenades) to 414 (ShotFastLazer).
	/// Any value above zero also forces NeedsMobileData at the end of the constructor.
	/// </summary>
	public int MoveSpeed = 0; //When the OtherObject initializes, if this is greater than zero, it gets a Mobile WITH ZERO OUTWARD MOVEMENT; ie it's just for turning
	/// <summary>
	/// Set by ExplosionGrenade and the two lightning-ball explosions. Each of these has MoveSpeed
	/// 0, so this flag is what makes them need mobile data.
	/// </summary>
	public bool MovesNonSim = false;

	public bool RemovedAtDestination = false; //Remove this object when it succesfully reaches it's target; Remove it at the target then give the target no damage; for basic shots

	/// <summary>
	/// Only the three wormhole cases give this a nonzero value, FInt.FromParts(0, 90); every other
	/// type keeps Mat.Zero.
	/// </summary>
	public FInt OtherRotationSpeed = Mat.Zero;

	//Animator data:
	public bool DiesWithAnimatorNonSim = false; //If this is true, when the Animator finishes it's animation, the OtherObject will remove itself
	public bool DiesWithFadingOutNonSim = false; //If this is true, after the OtherObject finishes fading out, it will remove itself
	/// <summary>
	/// Only the two lightning-ball explosions set this, to 0.4, and neither of them sets
	/// DiesWithAnimatorNonSim.
	/// </summary>
	public float StartingRemainingSecondsNonSim = 0f;

	public int Radius = 0; //When the OtherObject initializes, if this isn't zero, it gets a SphereCollider with this range; ie it can hit stuff
	/// <summary>
	/// Always equal to Radius + Radius and recomputed once after the switch, so it is 0 for types
	/// that leave Radius at 0. For example, the lightning balls with Radius 512 get 1024.
	/// </summary>
	public int Radius2X = 0;

    /// <summary>
    /// A localized label taken from Language. It stays empty for types that set none: junk, rocks,
    /// wormholes, the capsule, the shield and most explosions.
    /// </summary>
    public string ShotType = "";

	/// <summary>
	/// Starts true and is set again on each InitializeAnimator call, which turns it false only for
	/// the shield and explosion types listed there. Types that never call InitializeAnimator keep
	/// true.
	/// </summary>
	public bool UsesTypeAnimator = true;
    /// <summary>
    /// The three Needs* flags are computed only at the end of the constructor, so changing IsShot,
    /// MoveSpeed or the other inputs afterwards does not update them.
    /// </summary>
    public bool NeedsMobileData = false;
    public bool NeedsShotData = false;
    public bool NeedsWormholeData = false;
    /// <summary>
    /// Sets Type first because InitializeAnimator switches on this.Type and keys the animator cache
    /// by it. Each case then fills in its fields, and the code after the switch derives the rest.
    /// </summary>
    public OtherObjectTypeData(ForegroundObjectType Type)
	{
		this.Type = Type;

		//Shots:

		switch (Type)
		{
			// Each shot case follows the same pattern: load a single frame (index 0) from the
			// Shots folder, set a radius of 16 to 64 and a speed, remove the shot on arrival, mark
			// it as a shot, and pick sounds and a label.
			case ForegroundObjectType.ShotBasic:
				{
					InitializeAnimator("Shots/Basic", 0, 0);
					Radius = 32;
					MoveSpeed = 117;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotBasic" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotDouble:
				{
					InitializeAnimator("Shots/Double", 0, 0);
					Radius = 32;
					MoveSpeed = 141;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotDouble" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotStar:
				{
					InitializeAnimator("Shots/Star", 0, 0);
					Radius = 32;
					MoveSpeed = 135;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotStar" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotShotgun:
				{
					InitializeAnimator("Shots/Star", 0, 0);
					Radius = 32;
					MoveSpeed = 135;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotShotgunIKP" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotIon:
				{
					InitializeAnimator("Shots/Ion", 0, 0);
					Radius = 64;
					MoveSpeed = 356;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotIon" };
					ShotType = Language.ShotIonBeam;
					break;
				}
			case ForegroundObjectType.ShotMassDriver:
				{
					InitializeAnimator("Shots/MassDriver", 0, 0);
					Radius = 64;
					MoveSpeed = 208;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotMassDriver" };
					ShotType = Language.ShotMassDriver;
					break;
				}
			case ForegroundObjectType.ShotEnergyWave:
				{
					InitializeAnimator("Shots/EnergyWave", 0, 0);
					Radius = 64;
					MoveSpeed = 178;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotEnergyWave" };
					ShotType = Language.ShotEnergyWave;
					break;
				}
			case ForegroundObjectType.ShotFlameWave:
				{
					InitializeAnimator("Shots/FlameWave", 0, 0);
					Radius = 64;
					MoveSpeed = 178;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotFlameWave" };
					ShotType = Language.ShotFlameWave;
					break;
				}
			case ForegroundObjectType.ShotArtillery:
				{
					InitializeAnimator("Shots/Artillery", 0, 0);
					Radius = 64;
					MoveSpeed = 178;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotArtillery" };
					ShotType = Language.ShotArtillery;
					break;
				}
			case ForegroundObjectType.ShotAcid:
				{
					InitializeAnimator("Shots/Acid", 0, 0);
					Radius = 64;
					MoveSpeed = 88;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotAcid" };
					ShotType = Language.ShotAcid;
					break;
				}
			case ForegroundObjectType.ShotImpulseReactive:
				{
					InitializeAnimator("Shots/ImpulseReactive", 0, 0);
					Radius = 32;
					MoveSpeed = 72;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotImpulseReactive" };
					ShotType = Language.ShotImpulseReactive;
					break;
				}
			// The seven implosion variants share one animator folder, radius, speed and sound.
			// Only the label differs, and the nested switch below chooses it.
			case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
			case ForegroundObjectType.ShotImplosionHalfOfAPercent:
			case ForegroundObjectType.ShotImplosionOnePercent:
			case ForegroundObjectType.ShotImplosionTwoPercent:
			case ForegroundObjectType.ShotImplosionThreePercent:
			case ForegroundObjectType.ShotImplosionFourPercent:
			case ForegroundObjectType.ShotImplosionFivePercent:
				{
					InitializeAnimator("Shots/ImpulseReactive", 0, 0);
					Radius = 32;
					MoveSpeed = 130;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotImpulseReactive" };
					// Two of these labels come from Language.Current.GetValue with a key string,
					// while the others read a named member of Language.
					switch (Type)
					{
						case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
							ShotType = Language.ShotImplosionQuarterOfAPercent;
							break;
						case ForegroundObjectType.ShotImplosionHalfOfAPercent:
							ShotType = Language.ShotImplosionHalfOfAPercent;
							break;
						case ForegroundObjectType.ShotImplosionOnePercent:
							ShotType = Language.ShotImplosionOnePercent;
							break;
						case ForegroundObjectType.ShotImplosionTwoPercent:
							ShotType = Language.ShotImplosionTwoPercent;
							break;
						case ForegroundObjectType.ShotImplosionThreePercent:
							ShotType = Language.Current.GetValue("ShotImplosionThreePercent");
							break;
						case ForegroundObjectType.ShotImplosionFourPercent:
							ShotType = Language.ShotImplosionFourPercent;
							break;
						case ForegroundObjectType.ShotImplosionFivePercent:
							ShotType = Language.Current.GetValue("ShotImplosionFivePercent");
							break;
					}
					break;
				}
			case ForegroundObjectType.ShotTiny:
				{
					InitializeAnimator("Shots/Tiny", 0, 0);
					Radius = 32;
					MoveSpeed = 108;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotTiny" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotTinyRapid:
				{
					InitializeAnimator("Shots/TinyRapid", 0, 0);
					Radius = 32;
					MoveSpeed = 129;
					RemovedAtDestination = true;
					IsShot = true;
					// ShotSounds has no field initializer, so it is null at this point in the
					// constructor and this assignment runs.
					if (ShotSounds == null) ShotSounds = new string[1] { "ShotTinyRapid" };
					ShotType = Language.ShotShell;
					break;
				}
			case ForegroundObjectType.ShotMissile:
				{
					InitializeAnimator("Shots/Missile", 0, 0);
					Radius = 32;
					MoveSpeed = 54;
					CanAcquireNewTargetIfFirstGoesAway = true;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotMissile3", "ShotMissile3A" };
					ShotType = Language.ShotMissile;
					break;
				}
			case ForegroundObjectType.ShotArmorPiercingMissle:
				{
					InitializeAnimator("Shots/ArmorPiercingMissile", 0, 0);
					Radius = 32;
					MoveSpeed = 58;
					CanAcquireNewTargetIfFirstGoesAway = true;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotMissile2", "ShotMissile2A" };
					ShotType = Language.ShotMissile;
					break;
				}
			case ForegroundObjectType.ShotArmorPiercingMissleFast:
				{
					InitializeAnimator("Shots/ArmorPiercingMissile", 0, 0);
					Radius = 32;
					MoveSpeed = 120;
					CanAcquireNewTargetIfFirstGoesAway = true;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotMissile2", "ShotMissile2A" };
					ShotType = Language.ShotMissile;
					break;
				}
			case ForegroundObjectType.ShotMLRSMissile:
				{
					InitializeAnimator("Shots/MLRSMissile", 0, 0);
					Radius = 32;
					MoveSpeed = 64;
					CanAcquireNewTargetIfFirstGoesAway = true;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotMissile", "ShotMissileA" };
					ShotType = Language.ShotMissile;
					break;
				}
			case ForegroundObjectType.ShotBasicLazer:
				{
					InitializeAnimator("Shots/BasicLazer", 0, 0);
					Radius = 32;
					MoveSpeed = 324;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotBasicLazer" };
					ShotType = Language.ShotLaser;
					break;
				}
			case ForegroundObjectType.ShotDoubleLazer:
				{
					InitializeAnimator("Shots/DoubleLazer", 0, 0);
					Radius = 32;
					MoveSpeed = 324;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotDoubleLazer", "ShotDoubleLazer2" };
					ShotType = Language.ShotLaser;
					break;
				}
			// The five colour variants differ only in the animator folder picked by the nested
			// switch. Everything after that switch is shared and matches ShotDoubleLazer.
			case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
			case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
			case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
			case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
			case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
				{
					switch (Type)
					{
						case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
							InitializeAnimator("Shots/HitmanNLaserDoubleRed", 0, 0);
							break;
						case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
							InitializeAnimator("Shots/HitmanNLaserDoubleOrange", 0, 0);
							break;
						case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
							InitializeAnimator("Shots/HitmanNLaserDoubleGreen", 0, 0);
							break;
						case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
							InitializeAnimator("Shots/HitmanNLaserDoubleBlue", 0, 0);
							break;
						case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
							InitializeAnimator("Shots/HitmanNLaserDoublePurple", 0, 0);
							break;
					}
					Radius = 32;
					MoveSpeed = 324;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotDoubleLazer", "ShotDoubleLazer2" };
					ShotType = Language.ShotLaser;
					break;
				}
			case ForegroundObjectType.ShotFastLazer:
				{
					InitializeAnimator("Shots/FastLazer", 0, 0);
					Radius = 32;
					MoveSpeed = 414;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotBasicLazer" };
					ShotType = Language.ShotLaser;
					break;
				}
			case ForegroundObjectType.ShotElectric:
				{
					InitializeAnimator("Shots/Electric", 0, 0);
					Radius = 32;
					MoveSpeed = 196;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotElectric" };
					ShotType = Language.ShotMinElec;
					break;
				}
			case ForegroundObjectType.ShotLightning:
			case ForegroundObjectType.ShotTranslocationLightning:
				{
					// Passing "" as the far-zoom name gives the same result as the three-argument
					// overload, since both reach the main overload with an empty far-zoom name.
					InitializeAnimator("Shots/Lightning", "", 0, 0);
					Radius = 64;
					MoveSpeed = 236;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotLightning" };
					ShotType = Language.ShotMinElec;
					break;
				}
			case ForegroundObjectType.ShotEnergyBurst:
			case ForegroundObjectType.ShotHaltingEnergyBurst:
				{
					InitializeAnimator("Shots/EnergyBurst", 0, 0);
					Radius = 32;
					MoveSpeed = 98;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotElectric" };
					ShotType = Language.ShotEnergyBurst;
					break;
				}
			case ForegroundObjectType.ShotParalyzer:
				{
					InitializeAnimator("Shots/Paralyzer", 0, 0);
					Radius = 32;
					MoveSpeed = 118;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotNegativeEnergy" };
					ShotType = Language.ShotFlare;
					break;
				}
			case ForegroundObjectType.ShotNegativeEnergy:
				{
					InitializeAnimator("Shots/NegativeEnergy", 0, 0);
					Radius = 32;
					MoveSpeed = 118;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotNegativeEnergy" };
					ShotType = Language.ShotDarkMatter;
					break;
				}
			case ForegroundObjectType.ShotFlare:
				{
					InitializeAnimator("Shots/Flare", 0, 0);
					Radius = 32;
					MoveSpeed = 170;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotFlare" };
					ShotType = Language.ShotFlare;
					break;
				}
			case ForegroundObjectType.ShotNegativeEnergyFlare:
				{
					InitializeAnimator("Shots/NegativeEnergyFlare", 0, 0);
					Radius = 32;
					MoveSpeed = 170;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[1] { "ShotFlare" };
					ShotType = Language.ShotFlare;
					break;
				}
			case ForegroundObjectType.ShotEnergyBomb:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					Radius = 32;
					MoveSpeed = 68;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotEnergyBomb;
					break;
				}
			case ForegroundObjectType.ShotSiegePlasma:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					Radius = 32;
					MoveSpeed = 68;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotEnergyBomb;
					break;
				}
			case ForegroundObjectType.ShotAntimatterBomb:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					Radius = 32;
					MoveSpeed = 196;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotAntimatterBomb;
					break;
				}
			case ForegroundObjectType.ShotGrenade:
			case ForegroundObjectType.ShotGrenadeII:
			case ForegroundObjectType.ShotGrenadeIII:
			case ForegroundObjectType.ShotGrenadeIV:
			case ForegroundObjectType.ShotGrenadeV:
				{
					InitializeAnimator("Shots/Grenade", 0, 0);
					Radius = 32;
					MoveSpeed = 48;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotEnergyBomb;
					break;
				}
			case ForegroundObjectType.ShotFlakGrenade:
			case ForegroundObjectType.ShotFlakGrenadeII:
			case ForegroundObjectType.ShotFlakGrenadeIII:
			case ForegroundObjectType.ShotFlakGrenadeIV:
			case ForegroundObjectType.ShotFlakGrenadeV:
				{
					InitializeAnimator("Shots/Grenade", 0, 0);
					Radius = 16;
					MoveSpeed = 200;
					RemovedAtDestination = true;
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotEnergyBomb;
					break;
				}
			// These five shot types set no Radius and no MoveSpeed, so both stay 0 and Radius2X
			// ends up 0. IsShot still sets NeedsShotData and NeedsMobileData.
			case ForegroundObjectType.ShotBlades:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					IsShot = true;
					ShotSounds = new string[1] { "ShotBlades" };
					ShotType = Language.ShotBlades;
					break;
				}
			case ForegroundObjectType.ShotFusionCutter:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					IsShot = true;
					ShotSounds = new string[1] { "ShotFusionCutter" };
					ShotType = Language.ShotFusionCutter;
					break;
				}
			case ForegroundObjectType.ShotRam:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					IsShot = true;
					ShotSounds = new string[2] { "ShotBomb", "ShotBomb2" };
					ShotType = Language.ShotRam;
					break;
				}
			case ForegroundObjectType.ShotBeamWeapon:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					IsShot = true;
					ShotSounds = new string[1] { "ShotElectric" };
					ShotType = Language.ShotBeamWeapon;
					break;
				}
			case ForegroundObjectType.ShotRailgun:
				{
					InitializeAnimator("Shots/EnergyBomb", 0, 0);
					IsShot = true;
					ShotSounds = new string[1] { "ShotSniperLazer" };
					ShotType = Language.ShotRailgun;
					break;
				}

			//Explosions:

			case ForegroundObjectType.Shield:
				{
					// MaxAnimationIndex 22 with no sprite dictionary makes InitializeAnimator load
					// an image list numbered 1 to 22 under "Shield/".
					InitializeAnimator("Shield/", 22, 0);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionLarge:
				{
					// Because a SpriteDict is passed, InitializeAnimator skips its own image
					// loading and leaves the sheet to the animator. The last argument is the
					// sprite image size, 256 here and 128 for ExplosionSmall.
					InitializeAnimator("Explosion/Large/Large", 25, 0, SpriteDict.d1024_1024, 256);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionLarge2:
				{
					InitializeAnimator("Explosion/Large2/Large2", 32, 0, SpriteDict.d1024_1024, 256);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionLargeGreen:
				{
					InitializeAnimator("Explosion/Green/Green", 29, 0, SpriteDict.d1024_1024, 256);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionLargeBlue:
				{
					InitializeAnimator("Explosion/Blue/Blue", 15, 0, SpriteDict.d1024, 256);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionSmall:
				{
					InitializeAnimator("Explosion/Small/Small", 18, 0, SpriteDict.d1024, 128);
					Radius = 16;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionLargeGrenade:
				{
					// ExplosionLargeGrenade and ExplosionGrenade use the same animation.
					// ExplosionGrenade also gets Radius 256, MovesNonSim, a sound and a shot
					// label, which makes it the only sprite-sheet explosion with those.
					InitializeAnimator("Explosion/GrenadeExplosion/GrenadeExplosion", 32, 0, SpriteDict.d1024_1024, 256);
					Radius = 64;
					MoveSpeed = 0;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					break;
				}
			case ForegroundObjectType.ExplosionGrenade:
				{
					InitializeAnimator("Explosion/GrenadeExplosion/GrenadeExplosion", 32, 0, SpriteDict.d1024_1024, 256);
					Radius = 256;
					MoveSpeed = 0;
					MovesNonSim = true;
					DiesWithAnimatorNonSim = true;
					IsExplosion = true;
					ShotSounds = new string[1] { "ShipExplode" };
					ShotType = Language.ShotEnergyBomb;
					break;
				}
			case ForegroundObjectType.ExplosionLightningBall:
				{
					// The folder is chosen from the ReduceVisualStimulation setting at the moment
					// this data is built. Both folders load as a one-frame list because
					// MaxAnimationIndex is 1.
					if (Game.Instance.GameSettings.ReduceVisualStimulation) InitializeAnimator("Explosion/ReducedVisLightningBall/", 1, 0);
					else InitializeAnimator("Explosion/LightningBall/", 1, 0);
					Radius = 512;
					MoveSpeed = 0;
					MovesNonSim = true;
					// These explosions do not set DiesWithAnimatorNonSim; instead they start with
					// 0.4 seconds remaining.
					StartingRemainingSecondsNonSim = 0.4f;
					IsExplosion = true;
					if (ShotSounds == null) ShotSounds = new string[1] { "ShotLightning" };
					ShotType = Language.ShotMajElec;
					break;
				}
			case ForegroundObjectType.ExplosionTazerLightningBall:
				{
					if (Game.Instance.GameSettings.ReduceVisualStimulation) InitializeAnimator("Explosion/ReducedVisLightningBall/", 1, 0);
					else InitializeAnimator("Explosion/LightningBall/", 1, 0);
					Radius = 512;
					MoveSpeed = 0;
					MovesNonSim = true;
					MovesNonSim = true;
					StartingRemainingSecondsNonSim = 0.4f;
					IsExplosion = true;
					if (ShotSounds == null) ShotSounds = new string[1] { "ShotIKPTazer" };
					ShotType = Language.ShotMajElec;
					break;
				}

			//Other junk:

			case ForegroundObjectType.Junk1:
				{
					// The enum name becomes the image path by inserting a slash, so Junk1 becomes
					// "Junk/1" and Junk10 becomes "Junk/10". The Junk groups below differ only in
					// Radius (128, 64, 32 or 16).
					InitializeAnimator(Type.ToString().Replace("Junk", "Junk/"), 0, 0);
					Radius = 128;
					MoveSpeed = 0;
					// BaseAnimator may be the shared cached instance, so this value is written
					// onto the animator every object of this type uses.
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Junk3:
			case ForegroundObjectType.Junk5:
			case ForegroundObjectType.Junk6:
			case ForegroundObjectType.Junk11:
			case ForegroundObjectType.Junk19:
			case ForegroundObjectType.Junk20:
			case ForegroundObjectType.Junk21:
			case ForegroundObjectType.Junk22:
			case ForegroundObjectType.Junk24:
			case ForegroundObjectType.Junk26:
			case ForegroundObjectType.Junk28:
			case ForegroundObjectType.Junk29:
				{
					InitializeAnimator(Type.ToString().Replace("Junk", "Junk/"), 0, 0);
					Radius = 64;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Junk4:
			case ForegroundObjectType.Junk13:
			case ForegroundObjectType.Junk14:
			case ForegroundObjectType.Junk23:
			case ForegroundObjectType.Junk27:
			case ForegroundObjectType.Junk30:
			case ForegroundObjectType.Junk31:
			case ForegroundObjectType.Junk32:
			case ForegroundObjectType.Junk33:
			case ForegroundObjectType.Junk34:
			case ForegroundObjectType.Junk35:
			case ForegroundObjectType.Junk36:
				{
					InitializeAnimator(Type.ToString().Replace("Junk", "Junk/"), 0, 0);
					Radius = 32;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Junk2:
			case ForegroundObjectType.Junk7:
			case ForegroundObjectType.Junk8:
			case ForegroundObjectType.Junk9:
			case ForegroundObjectType.Junk10:
			case ForegroundObjectType.Junk12:
			case ForegroundObjectType.Junk15:
			case ForegroundObjectType.Junk16:
			case ForegroundObjectType.Junk17:
			case ForegroundObjectType.Junk18:
			case ForegroundObjectType.Junk25:
			case ForegroundObjectType.Junk37:
			case ForegroundObjectType.Junk38:
				{
					InitializeAnimator(Type.ToString().Replace("Junk", "Junk/"), 0, 0);
					Radius = 16;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			// Rock paths are built the same way as junk paths, for example Rock8 becomes "Rock/8".
			// The Rock groups differ only in Radius: 32, 16, 8, or 64 for Rock8.
			case ForegroundObjectType.Rock1:
			case ForegroundObjectType.Rock2:
				{
					InitializeAnimator(Type.ToString().Replace("Rock", "Rock/"), 0, 0);
					Radius = 32;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Rock3:
			case ForegroundObjectType.Rock4:
			case ForegroundObjectType.Rock5:
			case ForegroundObjectType.Rock6:
			case ForegroundObjectType.Rock7:
				{
					InitializeAnimator(Type.ToString().Replace("Rock", "Rock/"), 0, 0);
					Radius = 16;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Rock9:
			case ForegroundObjectType.Rock10:
			case ForegroundObjectType.Rock11:
			case ForegroundObjectType.Rock12:
				{
					InitializeAnimator(Type.ToString().Replace("Rock", "Rock/"), 0, 0);
					Radius = 8;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.Rock8:
				{
					InitializeAnimator(Type.ToString().Replace("Rock", "Rock/"), 0, 0);
					Radius = 64;
					MoveSpeed = 0;
					if (BaseAnimator != null) BaseAnimator.SkipIfSmallerThan = 8;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.EnergyCapsule:
				{
					// Uses 5 frames, skip count 6, a far-zoom icon that does not rotate, and
					// looping animation. IsResource makes it need mobile data even though
					// MoveSpeed is 0.
					InitializeAnimator("Resources/EnergyCapsule/", "GalaxyView/EnergyCapsuleIcon", 5, 6, false, Mat.Zero, true);
					Radius = 16;
					MoveSpeed = 0;
					IsResource = true;
					Shader = ShaderType.Normal;
					break;
				}

			case ForegroundObjectType.Wormhole:
				{
					// The three wormhole cases differ only in their image folders. Each uses one
					// frame and a far-zoom icon that rotates, and does not loop.
					InitializeAnimator("Resources/Wormhole/", "GalaxyView/Wormhole", 1, 0, true, Mat.Zero, false);
					Radius = 128;
					MoveSpeed = 0;
					OtherRotationSpeed = FInt.FromParts(0, 90);
					IsWormhole = true;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.WormholeActive:
				{
					InitializeAnimator("Resources/WormholeActive/", "GalaxyView/WormholeActive", 1, 0, true, Mat.Zero, false);
					Radius = 128;
					MoveSpeed = 0;
					OtherRotationSpeed = FInt.FromParts(0, 90);
					IsWormhole = true;
					Shader = ShaderType.Normal;
					break;
				}
			case ForegroundObjectType.WormholeOffroad:
				{
					InitializeAnimator("Resources/WormholeOffroad/", "GalaxyView/WormholeOffroad", 1, 0, true, Mat.Zero, false);
					Radius = 128;
					MoveSpeed = 0;
					OtherRotationSpeed = FInt.FromParts(0, 90);
					IsWormhole = true;
					Shader = ShaderType.Normal;
					break;
				}

			// These types fall through with every default: no animator, Radius 0, and no flags, so
			// none of the Needs* flags is raised.
			case ForegroundObjectType.None:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactor:
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalDeposit:
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvester:
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalManufactory:
			case ForegroundObjectType.DeprecatedDoNotRemove_MetalManufactory:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorII:
			case ForegroundObjectType.UnusedPermaMineOld:
			case ForegroundObjectType.UnusedCommandPostOld:
			case ForegroundObjectType.UnusedStealthCommandPostOld:
			case ForegroundObjectType.UnusedCoreCommandStationOld:
			case ForegroundObjectType.UnusedCoreCommandPostOld:
			case ForegroundObjectType.UnusedCoreCommandPostStealthOld:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIII:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorRemains:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIRemains:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIIRemains:
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterII:
			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterIII:
			case ForegroundObjectType.Unused1:
			case ForegroundObjectType.Unused2:
			case ForegroundObjectType.Unused4:
			case ForegroundObjectType.Unused5:
			case ForegroundObjectType.Unused6:
			case ForegroundObjectType.Unused7:
			case ForegroundObjectType.Unused8:
			case ForegroundObjectType.Unused12:
			case ForegroundObjectType.Unused13:
			case ForegroundObjectType.Unused14:
			case ForegroundObjectType.Unused15:
			case ForegroundObjectType.Unused16:
			case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII:
			case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary:
			case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers:
			case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000:
			case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues:
			case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky:
			case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets:
			case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS:
			case ForegroundObjectType.UnusedControlNodeSniperFocusFire:
			case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
			case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost:
			case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
			case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary:
			case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement:
				{
					break;
				}

			// Any enum value not named in a case, including values added to ForegroundObjectType
			// later, throws here. New types must therefore get a case before they are constructed.
			default:
				throw new System.Exception("Tried to initialize " + Type + " on OtherObject!");
		}

		// This runs after every case that does not throw, so cases never set Radius2X themselves.
		Radius2X = Radius + Radius;

		if (IsWormhole) NeedsWormholeData = true;
		if (IsShot) NeedsShotData = true;
		// Mobile data follows from any shot, wormhole, resource or explosion, or from movement.
		// For example, ShotBlades with MoveSpeed 0 still needs it through NeedsShotData, while
		// Junk and Rock types, which set none of these, do not.
		if (IsResource || IsExplosion || NeedsWormholeData || NeedsShotData || MoveSpeed > 0 || MovesNonSim) NeedsMobileData = true;
	}

	/// <summary>
	/// This overload and the four below only fill in defaults for the nine-argument version: an
	/// empty far-zoom name, no rotation, a zero offset, no looping, SpriteDict.None and size 0.
	/// This one also uses MaxAnimationIndex 1 and skip count 0.
	/// </summary>
	public void InitializeAnimator(string BaseImageName)
	{
        InitializeAnimator(BaseImageName, "", 1, 0, false, Mat.Zero, false, SpriteDict.None, 0);
	}
	/// <summary>
	/// This is the overload most cases call. With MaxAnimationIndex 0 it leads to a single image
	/// rather than a numbered list.
	/// </summary>
	public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount)
	{
		InitializeAnimator(BaseImageName, "", MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict.None, 0);
	}
	/// <summary>
	/// Keeps the far-zoom defaults but passes the sprite dictionary and image size through to the
	/// main overload, as the sprite-sheet explosions need.
	/// </summary>
	public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, SpriteDict SpriteDict, int SpriteDictImageSize)
	{
		InitializeAnimator(BaseImageName, "", MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict, SpriteDictImageSize);
	}
	/// <summary>
	/// Takes a far-zoom name but keeps rotation, looping and the sprite dictionary at their
	/// defaults.
	/// </summary>
	public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount)
	{
		InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict.None, 0);
	}
	/// <summary>
	/// Used by the capsule and wormhole cases to set far-zoom rotation and looping. The sprite
	/// dictionary stays None, so images load through Game.Instance.
	/// </summary>
	public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping)
	{
        InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffsetRadians, IsAnimationLooping, SpriteDict.None, 0);
    }
    public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping, SpriteDict SpriteDict, int SpriteDictImageSize)
	{
		// Reset on every call so a later call for the same Type decides the flag again instead of
		// inheriting an earlier value.
		UsesTypeAnimator = true;
		switch (Type)
		{
			case ForegroundObjectType.Shield:
			case ForegroundObjectType.ExplosionLarge:
			case ForegroundObjectType.ExplosionSmall:
			case ForegroundObjectType.ExplosionLarge2:
			case ForegroundObjectType.ExplosionLargeGrenade:
			case ForegroundObjectType.ExplosionGrenade:
			case ForegroundObjectType.ExplosionLargeGreen:
			case ForegroundObjectType.ExplosionLargeBlue:
				{
					UsesTypeAnimator = false;
					break;
				}
		}

		// Reuses the animator cached for this Type if there is one. Inside the constructor
		// BaseAnimator is still null at this point, so a cached entry is taken regardless of its
		// image name; the name check only matters when this method is called again later on the
		// same instance.
		if (UsesTypeAnimator && ForegroundObject.TypeAnimators.ContainsKey(Type) && (BaseAnimator == null || BaseAnimator.BaseImageName == BaseImageName))
		{
			BaseAnimator = ForegroundObject.TypeAnimators[Type];
		}
		else
		{
			// Builds a new animator when caching does not apply. This covers shield and explosion
			// types, the first build for a type, and a later call whose BaseImageName differs from
			// the current animator's.
			BaseAnimator = new ForegroundObjectAnimator(Type);
			BaseAnimator.IsTypeBasedAnimator = UsesTypeAnimator;

			// Writing the cache before the fields and images are set replaces any earlier entry
			// for this Type. Later constructions for the same Type then pick up this animator
			// through the branch above.
			if (UsesTypeAnimator) ForegroundObject.TypeAnimators[Type] = BaseAnimator;

			BaseAnimator.BaseImageName = BaseImageName;
			BaseAnimator.FarZoomImageName = FarZoomImageName;
			BaseAnimator.MaxAnimationIndex = MaxAnimationIndex;
			BaseAnimator.MaxAnimationSkipCount = MaxAnimationSkipCount;
			BaseAnimator.FarZoomImageRotates = FarZoomImageRotates;
			BaseAnimator.FarZoomImageRotationOffsetRadians = FarZoomImageRotationOffsetRadians;
			// Stores the rotation offset in both radians and degrees, so a change to one must be
			// mirrored in the other.
			BaseAnimator.FarZoomImageRotationOffsetDegrees = Mat.RadiansToDegrees(FarZoomImageRotationOffsetRadians);
			BaseAnimator.IsAnimationLooping = IsAnimationLooping;
			BaseAnimator.SpriteDict = SpriteDict;
			BaseAnimator.SpriteDictImageSize = SpriteDictImageSize;
			// Images are loaded once here. Reused animators skip this and keep whatever images
			// they already hold. Sprite dictionaries load their own sheets; single frames and the
			// far-zoom icon (at the ships' icon size) are loaded first so the animator finds them
			// (a missing file falls back to the placeholder image).
			if (SpriteDict == SpriteDict.None && BaseImageName != "")
			{
				// MaxAnimationIndex of 1 or more loads frames numbered 1 through that index (for
				// example 22 for the shield); 0 loads a single unnumbered image. Both use the base
				// part size and always-compressed textures.
				if (MaxAnimationIndex >= 1)
					Game.Instance.LoadImageList(BaseImageName, 1, MaxAnimationIndex, Configuration.BaseImagePartSize, false, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);
				else
					Game.Instance.LoadImage(BaseImageName, Configuration.BaseImagePartSize, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);
			}
			// The far-zoom icon loads at size 32 without compression, independently of the sprite
			// dictionary setting.
			if (FarZoomImageName != "")
				Game.Instance.LoadImage(FarZoomImageName, 32, CompressionType.None, UnityEngine.TextureWrapMode.Clamp);
			// Runs after the loads above so the images it looks up have already been requested.
			// Reused animators never reach this line.
			BaseAnimator.InitializeImages(false, true, true);
		}
	}
	/// <summary>
	/// Returns the shared BaseAnimator for cached types. For types whose case set no animator, this
	/// returns null, since UsesTypeAnimator keeps its default of true.
	/// </summary>
	public ForegroundObjectAnimator GetAnimatorForUse()
	{
		if (UsesTypeAnimator) return BaseAnimator;
		else
		{
			// The copy takes the template's settings and image fields as they are, but builds a
			// new Counter from the template counter's increment, bounds and mode. Each shield or
			// explosion therefore advances its own animation frame.
			return new ForegroundObjectAnimator(Type)
			{
				IsTypeBasedAnimator = false,
				BaseImageName = BaseAnimator.BaseImageName,
				FarZoomImageName = BaseAnimator.FarZoomImageName,
				MaxAnimationIndex = BaseAnimator.MaxAnimationIndex,
				MaxAnimationSkipCount = BaseAnimator.MaxAnimationSkipCount,
				FarZoomImageRotates = BaseAnimator.FarZoomImageRotates,
				FarZoomImageRotationOffsetRadians = BaseAnimator.FarZoomImageRotationOffsetRadians,
				FarZoomImageRotationOffsetDegrees = BaseAnimator.FarZoomImageRotationOffsetDegrees,
				IsAnimationLooping = BaseAnimator.IsAnimationLooping,
				Images = BaseAnimator.Images,
				Image = BaseAnimator.Image,
				ColorMaskImage = BaseAnimator.ColorMaskImage,
				FarZoomImage = BaseAnimator.FarZoomImage,
				FarZoomBorderImage = BaseAnimator.FarZoomBorderImage,
				counter = new Counter(BaseAnimator.counter.Increment, BaseAnimator.counter.MinIntCount, BaseAnimator.counter.MaxIntCount, BaseAnimator.counter.CountsUpAndDown, BaseAnimator.counter.UsesRealtime),
			};
		}
	}
}
