/*
 * Loads and steps the frame images for one foreground object type. InitializeImages fills Images
 * either by slicing one or more sprite sheets or by loading numbered separate files, and it sets
 * Image to the first frame. It also resolves the far-zoom icon and border, with small-size
 * fallbacks, and builds the frame counter. UpdateNonSim then advances that counter each frame and
 * swaps Image when the frame index changes. The public configuration fields must be set before
 * InitializeImages, and UpdateNonSim depends on the Images and counter it builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForegroundObjectAnimator {
  public ForegroundObjectType Type;
  public string BaseImageName = "";
  public string FarZoomImageName = "";
  /// <summary>
  /// Position of FarZoomImageName in a list shared by all animators; stays -1 when there is no
  /// far-zoom name.
  /// </summary>
  public int FarZoomImageNameIndex = -1;

  public IGameImage Image = null;
  public IGameImage ColorMaskImage = null;
  public IGameImage[] Images;
  public IGameImage FarZoomImage = null;
  public IGameImage FarZoomBorderImage = null;
  public FInt FarZoomImageRotationOffsetDegrees = Mat.Zero;
  public FInt FarZoomImageRotationOffsetRadians = Mat.Zero;
  public bool FarZoomImageRotates = false;
  public bool IsTypeBasedAnimator = true;
  public IGameImage FarZoomImageSmall = null;
  public IGameImage FarZoomBorderImageSmall = null;
  public int SkipIfSmallerThan = 0;
  public int MaxAnimationIndex = 0;
  public int MaxAnimationSkipCount = 0;
  public bool IsAnimationLooping = false;
  public SpriteDict SpriteDict = SpriteDict.None;
  public int SpriteDictImageSize = 0;
  public TextureWrapMode WrapMode = TextureWrapMode.Clamp;
  public Counter counter;
  public int LastAnimation = 0;
  /// <summary>
  /// Numbers successive sprite sheets: the first load uses no suffix, and later ones append 2, 3
  /// and so on.
  /// </summary>
  private int dictionaryAddCallNumber = 1;

  public ForegroundObjectAnimator(ForegroundObjectType Type) {
    this.Type = Type;
  }
  /// <summary>
  /// In UI-less mode nothing is loaded and counter is left unset.
  /// </summary>
  public void InitializeImages(bool LoadColorMask, bool LoadImmediately, bool UsesRealtime) {
    if ( Game.IsUILess ) return;

    // Shared write position into Images; each sheet call continues where the previous one stopped.
    int index = 0;
    switch ( SpriteDict ) {
      // Every sprite-sheet layout sizes Images to MaxAnimationIndex, then fills it from one sheet
      // per listed size, in order. For d1024_512 with 128-pixel tiles, the first sheet yields up
      // to 64 frames and the second up to 16.
      case SpriteDict.d64:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(64, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d128:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(128, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d128_128:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(128, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(128, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d512:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(512, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d512_512:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(512, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(512, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_1024:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_1024_1024:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_1024_512:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(512, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_1024_256:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(256, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_512:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(512, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.d1024_1024_1024_1024:
        Images = new IGameImage[MaxAnimationIndex];
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        AddImagesFromDictionary(1024, SpriteDictImageSize, WrapMode, ref index, LoadImmediately);
        break;
      case SpriteDict.None:
        // Without a sheet, a frame count of 1 or more loads files named BaseImageName1,
        // BaseImageName2 and so on. A count of 0 loads one file under the bare name. Any missing
        // file throws with a localized message.
        if ( BaseImageName != "" ) {
          GameImage gi;
          if ( MaxAnimationIndex >= 1 ) {
            Images = new GameImage[MaxAnimationIndex];
            for ( int i = 0; i < Images.Length; i++ ) {
              gi = Game.Instance.GetGameImage(BaseImageName + (i + 1), LoadImmediately, WrapMode);
              if ( gi == null )
                throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + BaseImageName + (i + 1));
              Images[i] = gi;
            }
          } else {
            Images = new GameImage[1];
            gi = Game.Instance.GetGameImage(BaseImageName, LoadImmediately, WrapMode);
            if ( gi == null )
              throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + BaseImageName);
            Images[0] = gi;
          }

          this.Image = Images[0];

          // The color mask is loaded only on this separate-file path.
          if ( LoadColorMask ) {
            gi = Game.Instance.GetGameImage(BaseImageName + "ColorMask", LoadImmediately, WrapMode);
            if ( gi == null )
              throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + BaseImageName + "ColorMask");
            ColorMaskImage = gi;
          }
        }
        break;
    }
    // Sheet layouts set the first frame here; a zero MaxAnimationIndex leaves Images empty and
    // Image null.
    if ( SpriteDict != SpriteDict.None && Images.Length > 0 )
      this.Image = Images[0];

    if ( FarZoomImageName != "" ) {
      //See if maybe there are sub-images...
      FarZoomImage = Game.Instance.GetGameImage(FarZoomImageName + "/Icon", LoadImmediately, WrapMode);
      FarZoomBorderImage = Game.Instance.GetGameImage(FarZoomImageName + "/Border", LoadImmediately, WrapMode);

      if ( FarZoomImage == null ) //fallback
        FarZoomImage = Game.Instance.GetGameImage(FarZoomImageName, LoadImmediately, WrapMode);

      // When no 32-sized icon exists, the small fields reuse the full-size icon and border.
      FarZoomImageSmall = Game.Instance.GetGameImage(FarZoomImageName + "/Icon32", LoadImmediately, WrapMode);
      if ( FarZoomImageSmall != null )
        FarZoomBorderImageSmall = Game.Instance.GetGameImage(FarZoomImageName + "/Border32", LoadImmediately, WrapMode);
      else {
        FarZoomImageSmall = FarZoomImage;
        FarZoomBorderImageSmall = FarZoomBorderImage;
      }

      // A name seen for the first time is appended, so every animator sharing a far-zoom name gets
      // the same index.
      int index2 = ForegroundObjectAnimator.FarZoomImageNameIndexes.IndexOf(FarZoomImageName);
      if ( index2 >= 0 )
        FarZoomImageNameIndex = index2;
      else {
        ForegroundObjectAnimator.FarZoomImageNameIndexes.Add(FarZoomImageName);
        FarZoomImageNameIndex = ForegroundObjectAnimator.FarZoomImageNameIndexes.Count - 1;
      }
    }

    // The integer division happens before the float conversion: a skip count of 2 gives 20 / 3 =
    // 6, not 6.67.
    float animationTime = 20 / (MaxAnimationSkipCount + 1);
    // A sprite-dict value of None with an empty BaseImageName leaves Images null here, so a frame
    // count of 0 is used then.
    counter = new Counter(animationTime, 0, Images == null ? 0 : Images.Length, !IsAnimationLooping, UsesRealtime);
  }
  /// <summary>
  /// Slices one square sheet into equal tiles: a 1024 sheet with 128-pixel tiles gives 8 per side
  /// and 64 images. SpriteDictImageSize is used as a divisor, so it must be non-zero.
  /// </summary>
  private void AddImagesFromDictionary(int DictionaryImageSize, int SpriteDictImageSize, TextureWrapMode WrapMode, ref int CurrentIndex, bool LoadImmediately) {
    int tilesOnASide = DictionaryImageSize / SpriteDictImageSize;
    int totalImages = tilesOnASide * tilesOnASide;

    GameImage baseImage = Game.Instance.LoadImage(BaseImageName + "_Dict" + (dictionaryAddCallNumber > 1 ? dictionaryAddCallNumber.ToString() : ""), false, CompressionType.AlwaysCompressed, WrapMode);

    int v = 0;
    // Stops at whichever runs out first, the sheet's tiles or the free slots in Images. Extra
    // tiles are ignored, and a short sheet leaves the later slots for the next call.
    while ( v < totalImages && CurrentIndex < Images.Length ) {
      Images[CurrentIndex] = new GameImageIndexer(baseImage, SpriteDictImageSize, v);
      v++;
      CurrentIndex++;
    }
    dictionaryAddCallNumber++;
  }

  private static List<string> FarZoomImageNameIndexes = new List<string>();

  /// <summary>
  /// Image is replaced only when the counter's value differs from LastAnimation, so frames that do
  /// not change cost just one counter update.
  /// </summary>
  public void UpdateNonSim() {
    // An empty BaseImageName returns before Images is read, which covers the case where Images was
    // never allocated.
    if ( BaseImageName == "" || Images.Length == 1 )
      return; //no animation possible

    int newAnimation = counter.Update();
    if ( newAnimation != LastAnimation ) { //we are indicating that we have a new Image
      LastAnimation = newAnimation;
      Image = Images[LastAnimation];
    }
  }
}
