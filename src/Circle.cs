/*
 * Holds a fixed set of circle sprites, one per supported radius, plus the shared animation state
 * used when drawing them. Initialize must run first: it records the UI-less flag, then builds
 * every size, and each constructor reads that flag to decide whether to load images.
 * UpdateCircleRotationNonSim advances the shared rotations, the 0 to 40 bouncing offset and
 * several counters once per frame. Every Render method draws with the same rotation angle, so all
 * circles spin in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Circle {
  /// <summary>
  /// Keyed by radius; only the radii added in Initialize exist, so indexing with any other radius
  /// throws.
  /// </summary>
  public static Dictionary<int, Circle> Sizes = new Dictionary<int, Circle>();
  public static Dictionary<int, Circle> NonStandardSizes = new Dictionary<int, Circle>();
  public static GameImage RangeImage;
  public static GameImage RangeImageFilled;
  public static bool IsUILess = false;

  public int Radius;
  public int ImageSize;
  public GameImage Image = null;
  public GameImage ImageFill = null;
  public GameImage ImageStealth = null;
  public GameImage ImageForce = null;
  public bool CanDrawLobby = false;

  public int InscriptionOffset = 0;
  public int InscriptionOffsetFromCenter = 0;
  public int InscriptionDoubleOffset = 0;

  /// <summary>
  /// Inscription values derive from the radius and offset: radius 20 with offset 6 gives
  /// InscriptionOffsetFromCenter 14 and InscriptionDoubleOffset 12.
  /// </summary>
  public Circle(int Radius, int ImageSize, bool HasStealth, int InscriptionOffset) {
    this.Radius = Radius;
    this.InscriptionOffset = InscriptionOffset;
    this.InscriptionOffsetFromCenter = Radius - InscriptionOffset;
    this.InscriptionDoubleOffset = this.InscriptionOffset + this.InscriptionOffset;

    // A non-positive ImageSize (the -1 entries) or UI-less mode skips all loading, leaving the
    // images null and ImageSize at 0. The stealth and force images additionally require
    // HasStealth.
    if ( ImageSize > 0 && !Circle.IsUILess ) {
      this.ImageSize = ImageSize;
      Image = Game.Instance.LoadImage("Circles/" + Radius, ImageSize, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
      ImageFill = Game.Instance.LoadImage("Circles/" + Radius + "Fill", ImageSize, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
      if ( HasStealth )
        ImageStealth = Game.Instance.LoadImage("Circles/" + Radius + "Stealth", ImageSize, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
      if ( HasStealth )
        ImageForce = Game.Instance.LoadImage("Circles/" + Radius + "Force", ImageSize, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
    }
  }

  /// <summary>
  /// IsUILess is set before any Circle is built because each constructor reads it.
  /// </summary>
  public static void Initialize( bool UILess ) {
    IsUILess = UILess;

    //add new ones here as needed
    Sizes[4] = new Circle(4, -1, false, 1);
    Sizes[5] = new Circle(5, -1, false, 1);
    Sizes[7] = new Circle(7, -1, false, 2);
    Sizes[10] = new Circle(10, 32, true, 2);
    Sizes[16] = new Circle(16, -1, false, 4);
    Sizes[20] = new Circle(20, 64, true, 6); //hit radius
    Sizes[25] = new Circle(25, -1, false, 4);
    Sizes[29] = new Circle(29, -1, false, 3);
    Sizes[30] = new Circle(30, 64, true, 3);
    Sizes[34] = new Circle(34, -1, false, 5);
    Sizes[40] = new Circle(40, 128, true, 6);
    Sizes[60] = new Circle(60, 128, true, 10);
    Sizes[70] = new Circle(70, -1, false, 11);
    Sizes[80] = new Circle(80, 256, true, 12); //hit radius
    Sizes[100] = new Circle(100, 256, true, 16);
    Sizes[110] = new Circle(110, -1, false, 18);
    Sizes[120] = new Circle(120, 256, true, 20);
    Sizes[130] = new Circle(130, -1, false, 22);
    Sizes[256] = new Circle(256, 512, true, 47);
    Sizes[384] = new Circle(384, 1024, true, 60);
    Sizes[512] = new Circle(512, 1024, true, 78);

    // The 512 radius supplies the shared range images; in UI-less mode they stay null.
    if ( !Circle.IsUILess ) {
      RangeImageFilled = Sizes[512].ImageFill;
      RangeImage = Sizes[512].Image;
    }
  }

  public static FInt Offset50NonSim = Mat.Zero;
  public static bool IsOffset50NonSimUp = true;
  private static FInt rotationDegreesNonSim = Mat.Zero;
  private static FInt oneEighthRotationDegreesNonSim = Mat.Zero;
  private static FInt inverseRotationDegreesNonSim = Mat.Zero;
  private static FInt inverseRotationDegreesNonSim2 = Mat.Zero;

  public static float RotationDegreesFloatNonSim = 0;
  public static float OneEighthRotationDegreesFloatNonSim = 0;
  public static float InverseRotationDegreesFloatNonSim = 0;
  public static float InverseRotationDegreesFloatNonSim2 = 0;

  /// <summary>
  /// Meant to be called once per frame. Each step is proportional to the real frame time, so the
  /// speeds hold at any frame rate.
  /// </summary>
  public static void UpdateCircleRotationNonSim() {
    FInt rotateStep = FInt.CreateFromDoubleNonSim(5.7f * Game.Instance.RealFullDeltaTime);
    FInt rotateStepOneEighth = rotateStep / (FInt)8;
    FInt otherRotateStep = FInt.CreateFromDoubleNonSim(1.1f * Game.Instance.RealFullDeltaTime);
    FInt offset50Step = FInt.CreateFromDoubleNonSim(100 * Game.Instance.RealFullDeltaTime);

    // Wrap-around resets to exactly 0 or 360 rather than keeping the overshoot, so any part of a
    // step that crosses the boundary is dropped.
    rotationDegreesNonSim += rotateStep;
    if ( rotationDegreesNonSim > (FInt)360 )
      rotationDegreesNonSim = Mat.Zero;
    oneEighthRotationDegreesNonSim += rotateStepOneEighth;
    if ( oneEighthRotationDegreesNonSim > (FInt)360 )
      oneEighthRotationDegreesNonSim = Mat.Zero;
    inverseRotationDegreesNonSim -= rotateStep;
    if ( inverseRotationDegreesNonSim < Mat.Zero )
      inverseRotationDegreesNonSim = (FInt)360;
    inverseRotationDegreesNonSim2 -= otherRotateStep;
    if ( inverseRotationDegreesNonSim2 < Mat.Zero )
      inverseRotationDegreesNonSim2 = (FInt)360;

    // The float copies are refreshed on every call, and the render methods read only these.
    RotationDegreesFloatNonSim = rotationDegreesNonSim.ToFloatNonSim();
    OneEighthRotationDegreesFloatNonSim = oneEighthRotationDegreesNonSim.ToFloatNonSim();
    InverseRotationDegreesFloatNonSim = inverseRotationDegreesNonSim.ToFloatNonSim();
    InverseRotationDegreesFloatNonSim2 = inverseRotationDegreesNonSim2.ToFloatNonSim();

    // Offset50NonSim bounces between 0 and 40. With a frame time of 0.1 it climbs 10 per call and
    // sits at 40 after four calls. On the fifth call it reaches 50, is clamped to 40, and turns
    // downward.
    if ( IsOffset50NonSimUp ) {
      Offset50NonSim += offset50Step;
      if ( Offset50NonSim > 40 ) {
        Offset50NonSim = (FInt)40;
        IsOffset50NonSimUp = false;
      }
    } else {
      Offset50NonSim -= offset50Step;
      if ( Offset50NonSim < 0 ) {
        Offset50NonSim = Mat.Zero;
        IsOffset50NonSimUp = true;
      }
    }

    Offset64FastNonSim.Update();
    Offset32MediumNonSim.Update();
    Offset32SlowNonSim.Update();
    Offset8SlowNonSim.Update();

    // UseAltColorForBuilding is true whenever the counter's current value is 1 or more.
    if ( useAltCounter.Update() >= 1 )
      UseAltColorForBuilding = true;
    else
      UseAltColorForBuilding = false;
  }

  public static Counter Offset64FastNonSim = new Counter(16 * 16, 1, 64, false, false);
  public static Counter Offset32MediumNonSim = new Counter(8 * 16, 1, 32, false, false);
  public static Counter Offset32SlowNonSim = new Counter(5.625f * 16, 1, 32, false, false);
  public static Counter Offset8SlowNonSim = new Counter(1 * 16, 1, 8, false, false);

  public static bool UseAltColorForBuilding = false;
  private static Counter useAltCounter = new Counter(3,0,2,false,true);

  /// <summary>
  /// Only sizes built with HasStealth and a positive image size have a force or stealth image; for
  /// any other size these draws pass null to DrawImage.
  /// </summary>
  public void RenderForce(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, DrawFrom DrawFrom, DrawLayer Layer) {
    R.DrawImage(this.ImageForce, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom, Layer);
  }

  public void RenderStealth(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, DrawFrom DrawFrom, DrawLayer Layer) {
    R.DrawImage(this.ImageStealth, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom, Layer);
  }

  public void Render(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, bool IsFilled, DrawFrom DrawFrom, DrawLayer Layer) {
    R.DrawImage(IsFilled ? this.ImageFill : this.Image, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, DrawFrom, Layer);
  }

  public void RenderScaled(UnityRenderer R, ZenmevelPoint Center, UnityEngine.Color Diffuse, bool IsFilled, float Scale, DrawFrom DrawFrom, DrawLayer Layer) {
    R.DrawImageScaled(IsFilled ? this.ImageFill : this.Image, Center.X, Center.Y, Diffuse, ShaderType.Normal, RotationDegreesFloatNonSim, Scale, DrawFrom, Layer);
  }
}
